/*
 * Lets the player pick pets with two lists: every pet passed in starts on the paged left list,
 * clicking a left bar moves it to the right list, and clicking a right bar moves it back. Each
 * change goes through UpdateInfo, which rebuilds the left list as all pets minus the right ones,
 * recreates the right bars, refreshes the mode's price labels and rebuilds focus. Sell mode sums
 * prices locally from master data, while fusion mode asks the server for experience and cost. A
 * click flag is set on each accepted click and cleared in LateUpdate, so at most one click acts
 * per frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class PetChooseMenu : UiPanelControl
{
	public enum MenuMode
	{
		SELL_SELECT,
		FUSION_SELECT,
	}

	/// <summary>
	/// Left bars are created once at this count and reused for every page; the same number is the
	/// page size, so page index 2 shows left pets 20 to 29.
	/// </summary>
	const int LEFT_MAX_BAR_NUM = 10;

	[SerializeField] UILabel m_LeftTitleLabel;						// 素材選択タイトルのラベル
	[SerializeField] UILabel m_LeftMsgLabel;						// 素材選択メッセージのラベル

	[SerializeField] UILabel m_RightTitleLabel;						// 決定時タイトルのラベル
	[SerializeField] UILabel m_RightMsgLabel1;						// 決定時メッセージ1のラベル
	[SerializeField] UILabel m_RightMsgLabel2;						// 決定時メッセージ2のラベル

	[SerializeField] UILabel m_RightParamNameLabel1;				// 決定時パラメータ名1のラベル
	[SerializeField] UILabel m_RightParamValLabel1;					// 決定時パラメータ値1のラベル

	[SerializeField] UILabel m_RightParamNameLabel2;				// 決定時パラメータ名2のラベル
	[SerializeField] UILabel m_RightParamValLabel2;					// 決定時パラメータ値2のラベル

	[SerializeField] UILabel m_RightParamNameLabel3;				// 決定時パラメータ名3のラベル
	[SerializeField] UILabel m_RightParamValLabel3;					// 決定時パラメータ値3のラベル

	[SerializeField] UILabel m_OKButtonLabel;						// OKボタンのラベル
	[SerializeField] UILabel m_CancelButtonLabel;					// キャンセルボタンのラベル

	[SerializeField] ScrollBarPanel_lambda	m_LeftScrollPanel;		// 左のスクロールパネル
	[SerializeField] ScrollBarPanel_lambda	m_RightScrollPanel;		// 右のスクロールパネル

	[SerializeField] BarPageControl	m_LeftPageCtrl;					// 左ページコントロール

	[SerializeField] UICheckbox		m_DetailCheck;					// 詳細のチェック
	[SerializeField] UILabel		m_DetailCheckLabel;				// 詳細のラベル

	/// <summary>
	/// Init replaces this with the caller's list reference; the left list is always derived from
	/// it.
	/// </summary>
	List<PetData>					m_AllPetList;					// ペット総リスト

	List<PetData>					m_LeftPetList;					// 左リスト
	/// <summary>
	/// Selected pets; Contains checks before every Add keep it free of duplicates, and OK hands
	/// this list on.
	/// </summary>
	List<PetData>					m_RightPetList;					// 右リスト

	List<PetBar>					m_LeftBarList;					// 左バーリスト
	List<PetBar>					m_RightBarList;					// 右バーリスト

	System.Action<GameConstants.WindowResult, List<PetData>>	m_CallBack;			// コールバックアクション
	MenuMode						m_MenuMode;						// メニューモード

	PetData							m_BasePetData;					// ベースペットデータ
	UIFocusableComponent			m_FocusCom;						// フォーカスコンポーネント

	/// <summary>
	/// The defaults below apply only when the matching constant entry is missing; Awake overwrites
	/// them otherwise.
	/// </summary>
	int								m_FusionLimitNum = 30;			// フュージョンの限界素材数
	int								m_FusionBonusStartNum = 11;		// フュージョンの素材ボーナススタート数
	int								m_FusionBonusExp = 10;			// フュージョンの素材ボーナス経験値

	float							m_FusionCampaign = 1.0f;		// フュージョンのキャンペーン

	/// <summary>
	/// Set on the first accepted click of a frame and cleared in LateUpdate; while the panel is
	/// inactive LateUpdate does not run, so it stays set until the panel is shown again.
	/// </summary>
	bool							m_isAlreadyClick;				// もうクリックしたかどうか

	/// <summary>
	/// Allocates the lists and wires the bar, button and page handlers that Init and UpdateInfo
	/// rely on.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		m_AllPetList = new List<PetData>();

		m_LeftPetList = new List<PetData>();
		m_RightPetList = new List<PetData>();

		m_LeftBarList = new List<PetBar>();
		m_RightBarList = new List<PetBar>();

		// バークリック時の処理
		m_LeftScrollPanel.BarClickFunc = (GameObject bar) =>
		{
			ClickLeftBar(bar);
		};
		m_RightScrollPanel.BarClickFunc = (GameObject bar) =>
		{
			ClickRightBar(bar);
		};

		// ボタンのクリック通知先をこのパネルにする
		m_OKButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_CancelButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		// 左ページ推移
		m_LeftPageCtrl.UpdateFunc = (int page) =>
		{
			// バーの更新
			UpdateLeftBar();
		};

		// 定数の取得
		var constEle = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.PET_FUSION_LIMIT_NUM);
		// int.Parse throws if the stored value is not numeric; the field keeps its default only
		// when the entry is absent.
		if (constEle != null) m_FusionLimitNum = int.Parse(constEle.value[0]);

		constEle = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.PET_FUSION_BUNDLE_BONUS);
		if (constEle != null)
		{
			m_FusionBonusStartNum = int.Parse(constEle.value[0]);
			m_FusionBonusExp = int.Parse(constEle.value[1]);
		}

		constEle = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.PET_FUSION_CAMPAIGN_VALUE);
		if (constEle != null) m_FusionCampaign = float.Parse(constEle.value[0]);
	}

	/// <summary>
	/// Loads the prefab without a base pet, so m_BasePetData stays null; the fusion branches of
	/// SetText and CalcFusionPrice read it, so fusion mode goes through the other overload.
	/// </summary>
	public static PetChooseMenu Create(System.Action<GameConstants.WindowResult, List<PetData>> callBack, MenuMode mode, List<PetData> petList)
	{
		var obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "PetChoose");
		var comp = obj.GetComponent<PetChooseMenu>();
		comp.Init(callBack, mode, petList);
		return comp;
	}

	public static PetChooseMenu Create(System.Action<GameConstants.WindowResult, List<PetData>> callBack, MenuMode mode, List<PetData> petList, PetData base_pet)
	{
		var obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "PetChoose_F");
		var comp = obj.GetComponent<PetChooseMenu>();
		// Must be set before Init, because Init's SetText and UpdateInfo read the base pet in
		// fusion mode.
		comp.m_BasePetData = base_pet;
		comp.Init(callBack, mode, petList);
		return comp;
	}

	// ペット素材選択メニュー初期化
	public void Init(System.Action<GameConstants.WindowResult, List<PetData>> callBack, MenuMode mode, List<PetData> petList)
	{
		m_CallBack = callBack;
		m_MenuMode = mode;
		m_AllPetList = petList;

		// テキスト設定
		SetText();

		// 所持ゴールドの取得
		StartCoroutine(GetMyMoney());

		// 左スクロールバーの生成
		m_LeftScrollPanel.CreateAndSetBar<PetBar>((bar, idx) =>
		{
			bar.gameObject.AddComponent<UIDragPanelContents>().draggablePanel = m_LeftScrollPanel.draggablePanel;
		}, (list) =>
		{
			m_LeftBarList = list;
		}, LEFT_MAX_BAR_NUM, PetBar.BAR_RES_PATH);

		// All left bars start hidden; UpdateLeftBar shows only those that receive a pet for the
		// current page.
		foreach (PetBar bar in m_LeftBarList)
		{
			bar.gameObject.SetActive(false);
		}

		SetFocus();

		// バー情報を更新
		UpdateInfo();
	}

	/// <summary>
	/// 所持ゴールドの取得
	/// </summary>
	System.Collections.IEnumerator GetMyMoney()
	{
		CommonUtilBase.CreateConnectDialog();

		yield return CommonApi.GetCharaStatusStart((resPacket) =>
		{
			switch (m_MenuMode)
			{
				case MenuMode.SELL_SELECT:
					m_RightParamValLabel2.text = string.Format(StringTable.GetStringTable((StringTable.TableData) 3979), resPacket.inHaveMoney);
					break;
				case MenuMode.FUSION_SELECT:
					m_RightParamValLabel3.text = string.Format(StringTable.GetStringTable((StringTable.TableData) 3983), resPacket.inHaveMoney);
					break;
			}
		});

		CommonUtilBase.DeleteConnectDialog();
	}

	// テキスト設定
	void SetText()
	{
		switch (m_MenuMode)
		{
			case MenuMode.SELL_SELECT:
				m_LeftTitleLabel.text					= StringTable.GetStringTable((StringTable.TableData) 3952);
				m_LeftMsgLabel.text						= StringTable.GetStringTable((StringTable.TableData) 3954);

				m_RightTitleLabel.text					= StringTable.GetStringTable((StringTable.TableData) 3953);
				m_RightMsgLabel1.enabled				= false;
				m_RightMsgLabel2.text					= StringTable.GetStringTable((StringTable.TableData) 3957);

				m_RightParamNameLabel1.text				= StringTable.GetStringTable((StringTable.TableData) 3955);

				m_RightParamNameLabel2.text				= StringTable.GetStringTable((StringTable.TableData) 3956);

				m_RightParamNameLabel3.enabled			= false;
				m_RightParamValLabel3.enabled			= false;

				m_OKButtonLabel.text					= StringTable.GetStringTable((StringTable.TableData) 3958);
				m_CancelButtonLabel.text				= StringTable.GetStringTable((StringTable.TableData) 1);

				break;
			case MenuMode.FUSION_SELECT:
				// ペットデータエレメントの取得
				PetsElement element = GlobalResources.GLOBAL_RESOURCES.petsData.find(m_BasePetData.pet_no);

				m_LeftTitleLabel.text					= StringTable.GetStringTable((StringTable.TableData) 3988);
				m_LeftMsgLabel.text						= StringTable.GetStringTable((StringTable.TableData) 3991);

				m_RightTitleLabel.text					= string.Format(StringTable.GetStringTable((StringTable.TableData) 3989), element.pet_name, m_BasePetData.st_lv);
				m_RightMsgLabel1.text					= StringTable.GetStringTable((StringTable.TableData) 3992);
				m_RightMsgLabel2.text					= StringTable.GetStringTable((StringTable.TableData) 3994);

				m_RightParamNameLabel1.text				= StringTable.GetStringTable((StringTable.TableData) 3993);

				m_RightParamNameLabel2.text				= StringTable.GetStringTable((StringTable.TableData) 3981);

				m_RightParamNameLabel3.text				= StringTable.GetStringTable((StringTable.TableData) 3982);

				m_OKButtonLabel.text					= StringTable.GetStringTable((StringTable.TableData) 3990);
				m_CancelButtonLabel.text				= StringTable.GetStringTable((StringTable.TableData) 1);

				break;
		}

		m_DetailCheckLabel.text						= StringTable.GetStringTable((StringTable.TableData) 3968);
	}

	// クリック時のコールバック
	public override void OnChildClick(GameObject component)
	{
		// The flag is set for any child click, even one that matches neither button, so it uses up
		// the frame's single click.
		if (m_isAlreadyClick == true) return;

		m_isAlreadyClick = true;

		string btnName = component.name;
		if (btnName != null)
		{
			if (component == m_OKButtonLabel.transform.parent.gameObject)
			{
				ClickOKButton();
			}
			else if (component == m_CancelButtonLabel.transform.parent.gameObject)
			{
				ClickCancelButton();
			}
		}
	}

	// 戻るキー
	public override void OnBackKey()
	{
		// Ignored while a connecting dialog is open, i.e. while the money or fusion cost request
		// is running.
		if (ConnectingDialogBase.IsExist == true) return;
		ClickCancelButton();
	}

	// OKボタン
	void ClickOKButton()
	{
		// Nothing happens with an empty selection; IsOKButton also disables the button's collider
		// in that case.
		if (m_RightPetList.Count == 0) return;

		switch (m_MenuMode)
		{
			case MenuMode.SELL_SELECT:
				// The sell confirm callback sees this variable, which is assigned before the
				// window can answer; on OK the caller gets a null list and both windows are
				// destroyed, otherwise this panel is shown again.
				PetSellConfirmMenu menu = null;
				menu = PetSellConfirmMenu.Create((GameConstants.WindowResult res) =>
				{
					if (res != GameConstants.WindowResult.OK) 
					{ 
						gameObject.SetActive(true);
						return;
					}

					m_CallBack(res, null);
					Destroy(menu.gameObject);
					Destroy(gameObject);
				}, m_RightPetList);

				// Hiding the panel also stops its LateUpdate, so the click flag stays set until
				// the confirm window reactivates it.
				gameObject.SetActive(false);
				break;
			case MenuMode.FUSION_SELECT:
				PetSynthesisMenu.Create((GameConstants.WindowResult res) =>
				{
					if (res != GameConstants.WindowResult.OK)
					{
						gameObject.SetActive(true);
						return;
					}

					// Unlike sell mode, fusion passes the selected list to the caller.
					m_CallBack(res, m_RightPetList);
					Destroy(gameObject);
				}, m_RightPetList, m_BasePetData);

				gameObject.SetActive(false);
				break;
		}
	}

	// キャンセルボタン
	void ClickCancelButton()
	{
		// Reports Cancel with a fresh empty list rather than the current selection.
		m_CallBack(GameConstants.WindowResult.Cancel, new List<PetData>());
	}

	// 左のバークリック
	void ClickLeftBar(GameObject bar)
	{
		if (m_isAlreadyClick == true) return;

		var selectBar = bar.GetComponent<PetBar>();

		// Only fusion mode caps the selection at m_FusionLimitNum (30 by default); this check runs
		// before the flag is set, so a rejected click does not block another this frame.
		if (m_RightPetList.Count >= m_FusionLimitNum)
		{
			if (m_MenuMode == MenuMode.FUSION_SELECT) return;
		}

		m_isAlreadyClick = true;

		// ペットの状態確認
		if (m_DetailCheck.isChecked == true)
		{
			// フォーカスを無効に
			gameObject.SetActive(false);

			// 「素材決定」をしたら右に追加する
			PetStatusWindow menu = null;
			menu = PetStatusWindow.Create(btnName =>
			{
				if (btnName == PetStatusWindow.ACTION_OK)
				{
					gameObject.SetActive(true);
					if (!m_RightPetList.Contains(selectBar.PetData))
					{
						m_RightPetList.Add(selectBar.PetData);
					}
					UpdateInfo();
					Destroy(menu.gameObject);
				}
				else if (btnName == PetStatusWindow.ACTION_CANCEL)
				{
					gameObject.SetActive(true);
					Destroy(menu.gameObject);
				}

			}, selectBar.PetData, selectBar.Element, PetManageWindow.WindowMode.Status);

			menu.ToFeedButtonObj.SetActive(false);
			menu.OkButtonLabel.text = StringTable.GetStringTable((StringTable.TableData) 3961);
			menu.CancelButtonLabel.text = StringTable.GetStringTable((StringTable.TableData) 2);
		}
		else
		{
			// Guards against adding the same pet twice.
			if (!m_RightPetList.Contains(selectBar.PetData))
			{
				m_RightPetList.Add(selectBar.PetData); // 追加
			}

			// 情報を更新
			UpdateInfo();
		}
	}

	// 右のバークリック
	void ClickRightBar(GameObject bar)
	{
		// Mirrors ClickLeftBar but removes the pet from the selection, with no limit check.
		if (m_isAlreadyClick == true) return;

		var selectBar = bar.GetComponent<PetBar>();

		m_isAlreadyClick = true;

		// ペットの状態確認
		if (m_DetailCheck.isChecked == true)
		{
			// フォーカスを無効に
			gameObject.SetActive(false);

			// 「素材決定」をしたら右から外す
			PetStatusWindow menu = null;
			menu = PetStatusWindow.Create(btnName =>
			{
				if (btnName == PetStatusWindow.ACTION_OK)
				{
					gameObject.SetActive(true);
					m_RightPetList.Remove(selectBar.PetData);
					UpdateInfo();
					Destroy(menu.gameObject);
				}
				else if (btnName == PetStatusWindow.ACTION_CANCEL)
				{
					gameObject.SetActive(true);
					Destroy(menu.gameObject);
				}

			}, selectBar.PetData, selectBar.Element, PetManageWindow.WindowMode.Status);

			menu.ToFeedButtonObj.SetActive(false);
			menu.OkButtonLabel.text = StringTable.GetStringTable((StringTable.TableData) 3965);
			menu.CancelButtonLabel.text = StringTable.GetStringTable((StringTable.TableData) 2);
		}
		else
		{
			// Remove does nothing if the pet is not in the list.
			m_RightPetList.Remove(selectBar.PetData);

			// バー情報を更新
			UpdateInfo();
		}
	}

	// バーの情報更新
	void UpdateInfo()
	{
		// 左リストの生成
		CreateLeftPetList();

		// 右リストの更新
		UpdateRightBar();

		switch (m_MenuMode)
		{
			case MenuMode.SELL_SELECT:
				m_RightParamValLabel1.text = string.Format(StringTable.GetStringTable((StringTable.TableData) 3959), CalcSellPrice(m_RightPetList));
				break;
			case MenuMode.FUSION_SELECT:
				// An empty fusion selection shows zero experience and cost without contacting the
				// server.
				if (0 < m_RightPetList.Count)
				{
					StartCoroutine(CalcFusionPrice(m_BasePetData, m_RightPetList));
				}
				else
				{
					m_RightParamValLabel1.text = string.Format(StringTable.GetStringTable((StringTable.TableData) 4040), 0);
					m_RightParamValLabel2.text = string.Format(StringTable.GetStringTable((StringTable.TableData) 3959), 0);
				}
				break;
		}
		// 左のバーの更新
		UpdateLeftBar();

		// フォーカスの更新
		UpdateFocus();
	}

    /// <summary>
    /// 左のペットリストの生成
    /// </summary>
    void CreateLeftPetList()
	{
		// Rebuilt from scratch each time, keeping the order of m_AllPetList and skipping pets
		// already on the right.
		m_LeftPetList.Clear();

		foreach (PetData pet in m_AllPetList)
		{
			// 右側に存在したら生成しない
			if (m_RightPetList.Contains(pet)) continue;
			m_LeftPetList.Add(pet);
		}

		// ページングの計算
		m_LeftPageCtrl.CalcMaxPage(m_LeftPetList.Count, LEFT_MAX_BAR_NUM);

		// 現在のページが最大ページを超えていれば、現在ページの変更
		if (m_LeftPageCtrl.MaxPage < m_LeftPageCtrl.NowPage)
		{
			m_LeftPageCtrl.NowPage = m_LeftPageCtrl.MaxPage;
		}
	}

    /// <summary>
    /// 左の縦バーの更新
    /// </summary>
    void UpdateLeftBar()
	{
		// ページング分を加えたインデックスにしておく
		int idx = m_LeftPageCtrl.NowPageAsIdx * LEFT_MAX_BAR_NUM;

        foreach (PetBar bar in m_LeftBarList)
		{
			// ペットデータの入れ替え
			if (idx < m_LeftPetList.Count)
			{
				// 表示
				bar.gameObject.SetActive(true);
				bar.PetData = m_LeftPetList[idx];

				// 通常処理
				bar.ChangeNormal();
			}
			else
			{
				// 非表示
				bar.gameObject.SetActive(false);
			}
			idx++;
		}

		// バーが0本の場合
		if (m_LeftPetList.Count == 0)
		{
			// 0本の時は何もないを表示しておく
			if (0 < m_LeftBarList.Count)
			{
				// 表示
				m_LeftBarList[0].gameObject.SetActive(true);
				m_LeftBarList[0].ChangeNoneBar(StringTable.GetStringTable((StringTable.TableData) 3967));
			}
		}

		// スクロールが壊れてたら直す
		m_LeftScrollPanel.ScrollReset();
	}

    /// <summary>
    /// 右の縦バーの更新
    /// </summary>
    void UpdateRightBar()
	{
		// 右バーリストのクリア
		m_RightBarList.Clear();

		// バーを先に削除しておく
		m_RightScrollPanel.AllBarDestroy();

		// 本数の計算
		int barNum = m_RightPetList.Count;

		// 0本の場合は、1本生成
		if (m_RightPetList.Count == 0) barNum = 1;

		// バーレイアウト生成
		m_RightScrollPanel.CreateAndSetBar<PetBar>((bar, idx) =>
		{
			if (idx < m_RightPetList.Count)
			{
				bar.PetData = m_RightPetList[idx];
			}
			else
			{
				bar.ChangeNoneBar(StringTable.GetStringTable((StringTable.TableData) 3966));
			}

			var dragCont = bar.gameObject.AddComponent<UIDragPanelContents>();
			dragCont.draggablePanel = m_RightScrollPanel.draggablePanel;

		}, (list) =>
		{
			m_RightBarList = list;

		}, barNum, PetBar.BAR_RES_PATH);

		// スクロールが壊れてたら直す
		m_RightScrollPanel.ScrollReset();

		// OKボタンの更新
		IsOKButton();
    }

    /// <summary>
    /// 売却価格計算
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public static int CalcSellPrice(List<PetData> list)
	{
		// Adds each pet's master sell_price; pets with no master entry add nothing, and an empty
		// list gives 0.
		int price = 0;

		foreach (PetData pet in list)
		{
			// ペットマスターデータの取得
			PetsElement element = GlobalResources.GLOBAL_RESOURCES.petsData.find(pet.pet_no);
			if (element == null) continue;

			price += element.sell_price;
		}

		return price;
	}

	/// <summary>
	/// フュージョン価格計算
	/// </summary>
	System.Collections.IEnumerator CalcFusionPrice(PetData base_pet, List<PetData> list)
	{
		CommonUtilBase.CreateConnectDialog();

		// Sends the base pet uid and the material uids; each UpdateInfo starts a new request for
		// the current selection.
		List<long> uid= new List<long>();
		foreach (PetData pet in list)
		{
			uid.Add(pet.pet_uid);
		}

		yield return CommonApi.PetMixCalcStart((res, lv, exp, cost) =>
		{
			m_RightParamValLabel1.text	= string.Format(StringTable.GetStringTable((StringTable.TableData) 4040), exp);
			m_RightParamValLabel2.text	= string.Format(StringTable.GetStringTable((StringTable.TableData) 3980), cost);

			// 所持ゴールドによる色の変更
			if (cost <= PlayerController.inst.playerStatus.money)
			{
				m_RightParamValLabel2.color = Color.white;
			}
			else
			{
				m_RightParamValLabel2.color = Color.red;
			}
		}, base_pet.pet_uid, uid.ToArray());

		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// OKボタンの有無の更新
	/// </summary>
	void IsOKButton()
	{
		// The chained assignment colours the label and the button's sprite the same; the collider
		// is what actually allows or blocks clicks.
		if (0 < m_RightPetList.Count)
		{
			// 押せる
			m_OKButtonLabel.color = (m_OKButtonLabel.transform.parent.Find("OK/100").GetComponent ("UISprite") as UISprite).color = Color.white;
			(m_OKButtonLabel.transform.parent.GetComponent<Collider>()).enabled = true;
		}
		else
		{
			// 押せない
			m_OKButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
			m_OKButtonLabel.color = (m_OKButtonLabel.transform.parent.Find("OK/100").GetComponent("UISprite") as UISprite).color = Color.gray;
		}
	}

	/// <summary>
	/// フォーカス部分の設定
	/// </summary>
	void SetFocus()
	{
		// フォーカスを設定
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);

		// 戻るキーのアクションを変更
		m_FocusCom.onCancelKeyAction = () =>
		{
			m_FocusCom.SelectObject(m_CancelButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// フォーカスの更新
	/// </summary>
	void UpdateFocus()
	{
		// 再設定
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	/// <summary>
	/// フォーカスが当たる対象のゲームオブジェクトリスト取得
	/// </summary>
	/// <returns></returns>
	List<GameObject> GetFocusObjList()
	{
		// The order sets vertical navigation: checkbox, left bars, page controls, right bars, then
		// OK and Cancel; hidden left bars are included as well.
		List<GameObject> list = new List<GameObject>();

		// 詳細のチェックボックス
		list.Add(m_DetailCheck.gameObject);

		// 左のバー
		foreach (PetBar bar in m_LeftBarList)
		{
			list.Add(bar.gameObject);
		}

		// 左ページ切り替え部分
		list.AddRange(m_LeftPageCtrl.GetFocusObjList());

		// 右のバー
		foreach (PetBar bar in m_RightBarList)
		{
			list.Add(bar.gameObject);
		}

		// OK・キャンセルボタン
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		list.Add(m_CancelButtonLabel.transform.parent.gameObject);

		return list;
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();
		// Clears the flag at the end of each frame the panel is active, allowing the next frame's
		// click through.
		m_isAlreadyClick = false;
	}
}
