/*
 * Runs a shop purchase panel that ties a count input to a lineup window, so choosing a product
 * resets the quantity limits and refreshes the quantity and price labels. A "Buy" click waits on a
 * yes/no dialog and then takes one of four routes: the monthly-course handler, a ban-level
 * refusal, a not-enough-gems dialog, or a web API purchase. While a result dialog is shown, the
 * lineup model display and shop clicks are switched off, and they are switched back on afterwards.
 * UpdateCountText computes m_Price, and both the confirmation text and the gem check read it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AcShopItemBuyWindow : UiPanelControl {

	[SerializeField]
	private UILabel m_NumLabel;
	[SerializeField]
	private UILabel m_BuyButtonLabel;
	[SerializeField]
	private CountInput m_CountInput;
    [SerializeField]
    private AcShopLineupWindow m_AcShopLineupWindow;

	private UIFocusableComponent m_FocusCom;
	/// <summary>
	/// Purchases are refused when NetManager's ban level is at or above this value: a ban level of
	/// 2 or 3 goes to FailBuyItem, and 1 carries on to the gem check.
	/// </summary>
	private readonly int NON_BUY_BANLV = 2;
	private readonly string MONTHLY_COURSE_TYPE_CODE = "CG_PREMIUM";

	/// <summary>
	/// Holds the total for the current quantity. For monthly-course products, or when nothing is
	/// selected, it is not recomputed and keeps the last value.
	/// </summary>
	private int m_Price = 1;

	public static AcShopItemBuyWindow Create(ACShopProductData[] items,ACShopProductData select_data){
		AcShopItemBuyWindow component = CommonApiBase.CreateUi ("Acshop/AcshopItemBuyWindow", "AcshopItemBuyWindow").GetComponent<AcShopItemBuyWindow>();
		component.Init (items,select_data);
		return component;
	}

    private void Init(ACShopProductData[] items, ACShopProductData select_data) {
        m_AcShopLineupWindow.Init(items, select_data);
    }

	protected override void Awake(){
		base.Awake();

		m_CountInput.CountChangeFunc = delegate(int value) {
			UpdateCountText();
		};

        // A bar with an Element restarts the quantity at 1, capped at the element's maxStack. A
        // bar with only product data just shows or hides the count input and keeps the earlier
        // limits. A bar with neither returns before the labels are refreshed.
        m_AcShopLineupWindow.InfoUpdateAction = delegate(AcShopIconBar bar) {
            if (bar.Element != null) {
                m_CountInput.gameObject.SetActive(true);
                m_CountInput.MinCnt = 1;
                m_CountInput.NowCnt = 1;
                m_CountInput.MaxCnt = bar.Element.maxStack;
            } else {
                if (bar.ProductData == null) {
                    return;
                } else {
                    if (bar.ProductData.product_type == MONTHLY_COURSE_TYPE_CODE) {
                        m_CountInput.gameObject.SetActive(false);
                    } else {
                        m_CountInput.gameObject.SetActive(true);
                    }
                }
            }

            UpdateCountText();
        };
	}

	/// <summary>
	/// SetFocus has to run first, because RequestFocus takes the m_FocusCom it creates.
	/// </summary>
	void Start(){
		SetFocus();

		UIFocusManager.RequestFocus(m_FocusCom);
	}

	/// <summary>
	/// 購入ウィンドウの更新を行います
	/// </summary>
	private void UpdateCountText(){
        if (m_AcShopLineupWindow.SelectProductData == null) {
            m_NumLabel.text = string.Empty;
            m_BuyButtonLabel.text = string.Empty;
            return;
        }else if (m_AcShopLineupWindow.SelectProductData.product_type == MONTHLY_COURSE_TYPE_CODE) {
            m_BuyButtonLabel.text = StringTable.GetStringTable(2713);
            return;
        }

        m_NumLabel.text = string.Format(StringTable.GetStringTable(2733),m_CountInput.NowCnt);
        // For example, a price of 120 with NowCnt 3 gives m_Price 360, which format 2734 then
        // displays.
        m_Price = m_AcShopLineupWindow.SelectProductData.price * m_CountInput.NowCnt;
        m_BuyButtonLabel.text =string.Format( StringTable.GetStringTable(2734), m_Price);
	}

	public override void OnChildClick(GameObject component){
		
		// Only a child named "Buy" is handled; clicks on any other child are ignored.
		switch(component.name){
			case "Buy":
				StartCoroutine(BuyButtonTask(component));
				break;
		}
	}

	private IEnumerator BuyButtonTask(GameObject component){
		if (m_AcShopLineupWindow.SelectProductData == null) {
			yield break;
		}
		bool result = false;
		bool dialogWait = true;

		// The callback stores the answer and clears dialogWait, and the loop below polls once per
		// frame until that happens.
		YesNoExec yn = YesNoExec.Create((_result) => {
			result = _result;
			dialogWait = false;
		}, string.Empty, string.Empty);

		// The confirmation shows m_Price as UpdateCountText last computed it.
		yn.SetLabel(StringTable.GetStringTable(2605),
			m_AcShopLineupWindow.SelectProductData.name + string.Empty + string.Format(StringTable.GetStringTable(2635), StringTable.GetStringTable(41), m_Price, StringTable.GetStringTable(2647), m_CountInput.NowCnt, StringTable.GetStringTable(2637)),
			StringTable.GetStringTable(10),
			StringTable.GetStringTable(2));

		while (dialogWait) {
			yield return null;
		}

		if (result) {
			ClickBuyButton();
		}
	}

	/// <summary>
	/// 購入ボタンを押した時の処理です
	/// </summary>
	private void ClickBuyButton(){
        if (m_AcShopLineupWindow.SelectProductData == null) {
			return;
        } else if (m_AcShopLineupWindow.SelectProductData.product_type == MONTHLY_COURSE_TYPE_CODE) {
            GameSystem.inst.StartCoroutine(AcShopManager.Inst._AcShopTopWindow.ClickCource());
            return;
        }

		// The ban level is checked before the gem balance. A price equal to the balance is
		// allowed, so a 360 price with 360 gems buys.
		if(NON_BUY_BANLV <= NetManager.inst.banLv){
			StartCoroutine(FailBuyItem());
		}else if(m_Price <= AcShopManager.Inst.NumGem) {
            StartCoroutine(BuyItem());
        } else {
            StartCoroutine(LessMoneyDialog());
        }

	}


	/// <summary>
	/// アイテムの購入を行ってきます
	/// オンラインから返答が来た時のみダイアログを表示する
	/// </summary>
	private IEnumerator BuyItem(){
		// The model is hidden and clicks are off for the whole request. A transport error closes
		// the shop from its OK window, and every other path turns them back on.
		m_AcShopLineupWindow.ModelDisp = false;
		AcShopManager.Inst.SetClickOnOff(false);
		CommonUtilBase.CreateConnectDialog();

		string api = GameConstants.WebAPIHttpHost;
		string str = WWWUtil.GetWebAPIRequestParamBase ();


		JSONObject json;
		Dictionary<string,string> data;

        // Appends the product id and the chosen quantity to the base parameter string.
        str += string.Format( WebAPI.PurchaseProduct,m_AcShopLineupWindow.SelectProductData.product_id,m_CountInput.NowCnt);

        string result_text = null;
		string result_error = null;

		//データの取得が終わるまで待つ
		yield return WWWUtil.WebAPIRequestTask((string _wwwText, string _error, string _status) => {
			result_text = _wwwText;
			result_error = _error;
		}, api, Protocol.NHttp, str, this);

		//接続中ダイアログ消し
		CommonUtilBase.DeleteConnectDialog ();

		// The call counts as failed when no text came back or an error string was set.
		bool is_error = result_text == null || result_error != null;

		if (is_error) {
			ACShopOKWindow.Create (() => {
				AcShopManager.Inst.Close();
			}, StringTable.GetStringTable(2718), StringTable.GetStringTable(2721));
			yield break;
		}else{
			json = new JSONObject(result_text);
			data = json.ToDictionary();


			string result_message = data[WebAPIConstants.kMessage];
			string error_message = string.Empty;

			switch (result_message) {
				case "RESULT_SUCCESS":
					ACShopBuyCompleteWindow item_buy_window = ACShopBuyCompleteWindow.Create(m_AcShopLineupWindow.ItemBarBase.IconSprite.spriteName,m_AcShopLineupWindow.ItemBarBase.NameLabel.text,m_CountInput.NowCnt);
					// Polls each frame until the complete window is destroyed, since a destroyed
					// Unity object tests as false.
					while (item_buy_window) {
						yield return null;
					}
					break;
				case "RESULT_ERROR_A":
					error_message = StringTable.GetStringTable(2727);
					break;
				case "RESULT_ERROR_B":
					error_message = StringTable.GetStringTable(2728);
					break;
				case "RESULT_LESS_MONEY":
					// This leaves error_message empty, so after the dialog the flow reaches the
					// coin refresh branch below.
					yield return GameSystem.inst.StartCoroutine(LessMoneyDialog());
					break;
				default:
					error_message = StringTable.GetStringTable(2721);
					break;
			}

			// An empty message means success or the not-enough-gems case, and both refresh the
			// coin info before turning clicks back on.
			if (error_message != string.Empty) {
				ACShopOKWindow.Create (() => {
					//接続画面戻ったときに直しそびれ防止
					m_AcShopLineupWindow.ModelDisp = true;
					AcShopManager.Inst.SetClickOnOff(true);
				}, StringTable.GetStringTable(2718), error_message);
			} else {
				CommonUtilBase.CreateConnectDialog();
				yield return AcShopManager.Inst._AcShopTopWindow.UpdateCoinInfo();
				CommonUtilBase.DeleteConnectDialog();

				//接続画面戻ったときに直しそびれ防止
				m_AcShopLineupWindow.ModelDisp = true;
				AcShopManager.Inst.SetClickOnOff(true);
			}
        }
	}

	/// <summary>
	/// 購入できなかった場合の処理
	/// </summary>
	private IEnumerator FailBuyItem(){
		m_AcShopLineupWindow.ModelDisp = false;
		AcShopManager.Inst.SetClickOnOff (false);

		ACShopOKWindow ok = ACShopOKWindow.Create (StringTable.GetStringTable(2718), StringTable.GetStringTable(2721));

		// Waits until the OK window has been destroyed before restoring the display.
		while (ok) {
			yield return null;
		}

		m_AcShopLineupWindow.ModelDisp = true;
		AcShopManager.Inst.SetClickOnOff(true);
		

		yield break;
	}

	private IEnumerator LessMoneyDialog(){
		m_AcShopLineupWindow.ModelDisp = false;
		AcShopManager.Inst.SetClickOnOff (false);

		ACShopOKWindow ok = ACShopOKWindow.Create (StringTable.GetStringTable (2718), StringTable.GetStringTable (2719));

		while (ok) {
			yield return null;
		}

		// Starts the coin purchase flow on GameSystem without waiting for it, then restores the
		// display right away.
		GameSystem.inst.StartCoroutine (AcShopManager.Inst._AcShopTopWindow.ClickACBuyButton());

		m_AcShopLineupWindow.ModelDisp = true;
		AcShopManager.Inst.SetClickOnOff (true);
	}

    private void SetFocus() {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);

        // The cancel key moves focus to the top window's back button and does not close the panel.
        m_FocusCom.onCancelKeyAction = delegate() {
            m_FocusCom.SelectObject(AcShopManager.Inst._AcShopTopWindow.BackButtonObj, false);
        };
    }

    /// <summary>
    /// Vertical focus order: back button, coin buy button, the buy button (the label's parent),
    /// then the lineup window's objects, then the count input's objects.
    /// </summary>
    private List<GameObject> GetFocusObjList() {
        List<GameObject> focus_objs = new List<GameObject>();

        focus_objs.Add(AcShopManager.Inst._AcShopTopWindow.BackButtonObj);
        focus_objs.Add(AcShopManager.Inst._AcShopTopWindow.CoinBuyButtonObj);
        focus_objs.Add(m_BuyButtonLabel.transform.parent.gameObject);

        focus_objs.AddRange(m_AcShopLineupWindow.GetFocusObjList());
        focus_objs.AddRange(m_CountInput.GetFocusObjList());

        return focus_objs;
    }
}
