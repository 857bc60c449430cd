/*
 * Shows the materials a second job unlock needs, compares them with the items held by
 * SecondJobChangeMenuManager, and lets the player unlock the job with those materials or with a
 * separate unlock item. Awake builds the material dictionary and sets texts and focus, and Init
 * must then be called with the target job. The OK button and the item button both end in
 * LiberationJob; when the server accepts the unlock, UnlockSuccessMessage performs the job change,
 * refreshes the manager's data and returns to the main menu. m_isClick allows one click or back
 * key per frame, and m_isBackKey blocks the back key while server calls or dialogs are open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SecondJobChangeUnlockMenu : UiPanelControl
{
	//! ラベル(UI)
	[SerializeField] private UILabel m_TitleLabel;
	//! ラベル(UI)
	[SerializeField] private UILabel m_MsgLabel;
	//! ラベル(UI)
	[SerializeField] private UILabel m_Msg2Label;
	//! ラベル(UI)
	[SerializeField] private UILabel m_OKButtonLabel;
	//! ラベル(UI)
	[SerializeField] private UILabel m_CancelButtonLabel;
	//! ラベル(UI)
	[SerializeField] private UILabel m_NeedMatLabel;
	//! ラベル(UI)
	[SerializeField] private UILabel m_HaveCntLabel;
	//! パネル(UI)
	[SerializeField] private MatDispPanel m_MatDescPanel;
	[SerializeField] private UISprite m_OKButtonSprite;
	[SerializeField] private UILabel m_ItemButtonLabel;
	/// <summary>
	/// Set by the first click or back key in a frame and cleared in Update, so only one input is
	/// handled per frame.
	/// </summary>
	private bool m_isClick = false;
	// バックキーが有効か
	private bool m_isBackKey = false;

	/// <summary>
	/// Keyed by required item number; each inner map holds itemUniqueNo to count for every owned
	/// stack of that item, rebuilt on each Init.
	/// </summary>
	private CompactDictionary<int, CompactDictionary<long, int>> m_MatItemDict = null;
	private JobElement m_JobInfo;
	/// <summary>
	/// Number of storage entries that have a second-feature setting; it chooses the unlock item
	/// index and the item button text.
	/// </summary>
	private int m_UnlockJobCount = 0;

	protected override void Awake()
	{
		base.Awake();

		m_isBackKey = true;

		// Created here so the Clear in Init always has a dictionary to work on.
		m_MatItemDict = new CompactDictionary<int, CompactDictionary<long, int>>();
		// テキスト設定
		SetText();
		// フォーカス設定
		SetFocus();
	}

	// =========================

	///////////////
	// テキスト設定
	///////////////

	// テキスト設定
	private void SetText()
	{
		m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.SECOND_JOBCHANGE_18	);
		// Same text as the title until Init finds every material held and replaces it with the
		// job-specific message.
		m_MsgLabel.text = StringTable.GetStringTable( StringTable.TableData.SECOND_JOBCHANGE_18	);
		m_Msg2Label.text = StringTable.GetStringTable( StringTable.TableData.SECOND_JOBCHANGE_22	);
		m_CancelButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.CANCEL	);
		m_OKButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.SECOND_JOBCHANGE_23	);
		m_NeedMatLabel.text = StringTable.GetStringTable( StringTable.TableData.SECOND_JOBCHANGE_20	);
		m_HaveCntLabel.text = StringTable.GetStringTable( StringTable.TableData.SECOND_JOBCHANGE_21	);
		m_ItemButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.SECOND_JOBCHANGE_26	);
	}

	// ----------------------------
	// 以下、パブリック

	///////////////
	// 毎フレーム
	///////////////
	void Update()
	{
		m_isClick = false;
	}

	public void Init(JobElement jobInfo)
	{
		// 解放済みの転職回数
		m_UnlockJobCount = 0;
		// Counts only storage entries whose job_no has a second-feature setting; entries without
		// one are ignored.
		foreach (JobStrageRespons.JobStrageInfo storageInfo in SecondJobChangeMenuManager.Inst.JobStrageList) {
			SecondFeatureSettingElement setting = GlobalResources.GLOBAL_RESOURCES.secondFeatureSettingData.find(storageInfo.job_no); 
			if(setting != null) {
				m_UnlockJobCount++;
			}
		}
		
		// 転職可能パラメータ
		SecondFeatureSettingElement data = GlobalResources.GLOBAL_RESOURCES.secondFeatureSettingData.find(jobInfo.id);
		m_MatItemDict.Clear();
		m_JobInfo = jobInfo;

		// 必要素材情報の取得
		foreach(int i in data.unlockItemDict.Keys)
		{
			// Every required item gets an entry even when none are owned, so the lookup below
			// finds an empty map and sums to 0.
			m_MatItemDict.Add(i, new CompactDictionary<long, int>());
			foreach (InventoryListResponsePacket.Bag bag in SecondJobChangeMenuManager.Inst.ItemList)
			{
				if(bag.itemNo == i)
				{
					// Stacks of the same item are stored separately by unique number and added
					// together in the next loop.
					m_MatItemDict[i].Add(bag.itemUniqueNo, bag.itemCount);
				}
			}
		}

		string matStr = string.Empty;
		string countStr = string.Empty;
		// 保持アイテム数の取得
		bool isAll = true;
		foreach (int i in data.unlockItemDict.Keys)
		{
			ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(i);
			// Adds one line per required item, holding its name and required count.
			matStr += string.Format(StringTable.GetStringTable( StringTable.TableData.RESERVE_MSG_FORMAT), item.jpName, data.unlockItemDict[i]);
			
			int num = 0;
			foreach (KeyValuePair<long, int> pair in m_MatItemDict[i].GetEnumerable())
			{
				num += pair.Value;
			}
			// Example: a requirement of 5 with owned stacks of 2 and 2 gives num 4, so isAll
			// becomes false and the OK button is grayed out.
			if(num < data.unlockItemDict[i])
			{
				isAll = false;
			}
			countStr += string.Format( StringTable.GetStringTable( StringTable.TableData.SECOND_JOBCHANGE_27), num.ToString());
		}

		if (isAll)
		{
			m_MsgLabel.text = string.Format(StringTable.GetStringTable( StringTable.TableData.SECOND_JOBCHANGE_19	), jobInfo.name);
			m_OKButtonSprite.color = Color.white;
			m_OKButtonLabel.color = Color.white;
			// The collider sits on the button's parent object; while it is disabled, clicks never
			// reach OnChildClick.
			m_OKButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
		}
		else
		{
			m_OKButtonSprite.color = Color.gray;
			m_OKButtonLabel.color = Color.gray;
			m_OKButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
		}
		// 素材表示
		m_MatDescPanel.CountLabel.text = countStr;
		m_MatDescPanel.DescText = matStr;

		bool isItemBuy = IsUnlockItemBuy();
		// The item button's parent object is hidden unless an unlock item may be used for this
		// job.
		m_ItemButtonLabel.transform.parent.gameObject.SetActive( isItemBuy );
	}

	/// <summary>
	/// Returns false when either the platform setting or AcShopManager turns the shop off.
	/// Otherwise it sets the item button text from the same storage count as Init, then returns
	/// IsStoneUnlockOk for m_JobInfo, or false when that job has no setting. It relies on m_JobInfo
	/// being set by Init.
	/// </summary>
	private bool IsUnlockItemBuy()
	{
		if(!TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop)
		{
			if (!AcShopManager.ignore_ac_shop)
			{
				int num = 0;
				foreach(JobStrageRespons.JobStrageInfo storageInfo in SecondJobChangeMenuManager.Inst.JobStrageList)
				{
					SecondFeatureSettingElement setting = GlobalResources.GLOBAL_RESOURCES.secondFeatureSettingData.find(storageInfo.job_no);
					if(setting != null)
					{
						num ++;
					}
				}

				if (num == 0)
				{
					m_ItemButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.SECOND_JOBCHANGE_26);
				}
				else
				{
					m_ItemButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.SECOND_JOBCHANGE_30);
				}

				SecondFeatureSettingElement data = GlobalResources.GLOBAL_RESOURCES.secondFeatureSettingData.find(m_JobInfo.id);
				if(data != null)
				{
					return data.IsStoneUnlockOk;
				}
			}
		}
		return false;
	}

	// クリックされた場合
	public override void OnChildClick(GameObject component)
	{
		// クリック中(1F)
		if(m_isClick)
		{
			return;
		}
		m_isClick = true;

		// Buttons are told apart by their GameObject name; any other name does nothing, but it
		// still uses up this frame's click.
		string nowPressed = component.name;
		// OKボタン
		if(nowPressed != null && nowPressed.Equals("Button_OK"))
		{
			StartCoroutine(ClickOKButton());
		}
		// アイテムでアンロック
		else if(nowPressed != null && nowPressed.Equals("Button_Item"))
		{
			ClickUnlockItemButton();
		}
		// メインメニューに戻る
		else if(nowPressed != null && nowPressed.Equals("Button_Cancel"))
		{
			SecondJobChangeMenuManager.Inst.ChangeMainMenu();
		}
	}

	public override void OnBackKey()
	{
		// The back key shares m_isClick with button clicks, so both cannot fire in the same frame.
		if(m_isBackKey)
		{
			if(!m_isClick)
			{
				m_isClick = true;
				
				SecondJobChangeMenuManager.Inst.ChangeMainMenu();
			}
		}
	}

	private IEnumerator ClickOKButton()
	{
		// Material unlock; the item path calls LiberationJob with true instead.
		yield return LiberationJob(false);
	}

	private IEnumerator LiberationJob(bool isStone)
	{
		m_isBackKey = false;
		CommonUtilBase.CreateConnectDialog();
		// Starts as FAIL, so unless the callback reports OK, the failure message is shown.
		ServerApiResult res = ServerApiResult.GAMEAPIRESULT_FAIL;

		if (isStone)
		{
			yield return CommonApi.LiberationJobStoneStart((ServerApiResult arg1) =>
			{
				res = arg1;
			}, m_JobInfo.id);
		}
		else
		{
			yield return CommonApi.LiberationJobStart((ServerApiResult arg1) =>
			{
				res = arg1;
			}, m_JobInfo.id);
		}
		CommonUtilBase.DeleteConnectDialog();

		if (res == ServerApiResult.GAMEAPIRESULT_OK)
		{
			yield return UnlockSuccessMessage();
		}
		else
		{
			yield return UnlockFailedMessage();
		}
	}

	private void ClickUnlockItemButton()
	{
		StartCoroutine( ClickUnlockItemButtonTask() );
	}

	private IEnumerator ClickUnlockItemButtonTask()
	{
		m_isBackKey = false;
		bool isHaveStone = false;
		int itemNo = 0;
		// The constant holds two item numbers: index 0 is used when no job is unlocked yet, index
		// 1 otherwise; itemNo stays 0 if the constant is missing.
		ConstElement data = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.SECOND_JOBCHANGE_UNLOCK_ITEM_NO );
		// 転職がなにもできない状態の時
		if(m_UnlockJobCount == 0)
		{
			if(data != null)
			{
				itemNo = int.Parse(data.value[0]);
			}
		}
		else
		{
			if(data != null)
			{
				itemNo = int.Parse(data.value[1]);
			}
		}
		yield return CheckHaveStoneItem((bool res) =>
		{
			isHaveStone = res;
		}, itemNo);

		// The panel is hidden while the confirm or purchase dialog is open, and each dialog's
		// callback shows it again.
		gameObject.SetActive( false );
		if(isHaveStone)
		{
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find( itemNo );
			YesNoExec.Create(
				(bool res) =>
				{
					gameObject.SetActive( true );
					if(res)
					{
						// 転職可能にする
						StartCoroutine( LiberationJob(true));
					}
				}, 
				StringTable.GetStringTable( StringTable.TableData.SECOND_JOBCHANGE_26 ),
				StringTable.GetStringTable( StringTable.TableData.SECOND_JOBCHANGE_29 ) + "\n（" + itemElement.jpName,
				true
				);
		}
		else
		{
			// Reached when the unlock item is in neither the bag nor system mail; the purchase
			// dialog gets the unlock count, and OK starts the item unlock.
			SecondJobChangeUnlockItemBuyDialog.Create((GameConstants.WindowResult res) =>
			{
				gameObject.SetActive( true );
				m_isBackKey = true;
				if(res == GameConstants.WindowResult.OK)
				{
					// 転職可能にする
					StartCoroutine( LiberationJob(true));
				}
			}, m_UnlockJobCount);
		}
	}

	/// <summary>
	/// Reports true if the bag holds itemNo. Otherwise it searches system mail for the first mail
	/// that carries itemNo with a count above 0, claims one item from it, and reports true whatever
	/// result the claim callback receives. It reports false when no such mail exists. The connect
	/// dialog is removed on every path before the result is reported.
	/// </summary>
	private IEnumerator CheckHaveStoneItem(System.Action<bool> result, int itemNo)
	{
		bool inBag = false;
		// Nullable so that HasValue tells whether a matching mail was found.
		MailInfo? mailInfo = null;

		CommonUtilBase.CreateConnectDialog();

		yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket arg1) =>
		{
			foreach (InventoryListResponsePacket.Bag bag in arg1.inBag)
			{
				if(bag.itemNo == itemNo)
				{
					inBag = true;
					break;
				}
			}
		});

		//指定アイテムを所持している
		if(inBag)
		{
			CommonUtilBase.DeleteConnectDialog();
			result(true);
		}
		//指定アイテムがない
		else
		{
			yield return CommonApi.MailLoadListStart((MailInfo[] dst) =>
			{
				foreach (MailInfo info in dst)
				{
					// アイテム番号が一致した場合
					if(info.appended_item_no == itemNo)
					{
						//Item付きでアイテム数が1以上
						if(info.appended_item_count > 0)
						{
							mailInfo = info;
							break;
						}
					}
				}
			}, MailGroup.SYSTEM);

			if (mailInfo.HasValue)
			{
				yield return CommonApi.MailGainItemStart((ServerApiResult res) => { }, MailGroup.SYSTEM, mailInfo.Value.mail_no, 1);
				CommonUtilBase.DeleteConnectDialog();
				result(true);
			}
			else
			{
				CommonUtilBase.DeleteConnectDialog();
				result(false);
			}
		}
	}

	/// <summary>
	/// Runs after a successful unlock and performs the actual job change for m_JobInfo. The window
	/// shows an error or a success message, and the method waits until the window closes before
	/// going on.
	/// </summary>
	private IEnumerator UnlockSuccessMessage()
	{
		m_isBackKey = false;
		ServerApiResult res = ServerApiResult.GAMEAPIRESULT_FAIL;
		int takeOff = 0;

		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.JobChangeStart((ServerApiResult arg1, int arg2) =>
		{
			res = arg1;
			takeOff = arg2;
		}, m_JobInfo.id);
		CommonUtilBase.DeleteConnectDialog();

		GameObject resultDialog = CommonApi.CreateUi("UI/Dialog/", GameConstants.PREFAB_OK_WINDOW);
		OKWindow resultWindow = resultDialog.AddComponent<OKWindow>();
		resultWindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData.OK));
		if (res != ServerApiResult.GAMEAPIRESULT_OK)
		{
			resultWindow.SetText(StringTable.GetStringTable(StringTable.TableData.TITLE_ERROR), StringTable.GetStringTable(StringTable.TableData.MSG_ERROR));
		}
		else
		{
			resultWindow.SetText(StringTable.GetStringTable(StringTable.TableData.SECOND_JOBCHANGE_18), string.Format(StringTable.GetStringTable(StringTable.TableData.SECOND_JOBCHANGE_24), m_JobInfo.name));
		}
		resultWindow.SetModal();
		// Waits frame by frame until the OK window deactivates its own object, then destroys it.
		while (resultDialog.activeSelf)
		{
			yield return null;
		}
		DestroyImmediate(resultDialog);
		m_isBackKey = true;

		if (res == ServerApiResult.GAMEAPIRESULT_OK)
		{
			CommonUtilBase.CreateConnectDialog();
			// Runs only after a successful job change: it reloads stats and storage, removes
			// equipment and skills, and reloads items, storage and stats again before returning to
			// the main menu and playing the effect.
			yield return SecondJobChangeMenuManager.Inst.StartCoroutine(SecondJobChangeMenuManager.Inst.GetCharStat());
			yield return SecondJobChangeMenuManager.Inst.StartCoroutine(SecondJobChangeMenuManager.Inst.GetJobStrageInfo());
			yield return SecondJobChangeMenuManager.Inst.StartCoroutine(SecondJobChangeMenu.RemoveEquip());
			yield return SecondJobChangeMenu.RemoveSkill();
			yield return SecondJobChangeMenuManager.Inst.GetMyItem();
			yield return SecondJobChangeMenuManager.Inst.GetJobStrageInfo();
			yield return SecondJobChangeMenuManager.Inst.GetCharStat();
			CommonUtilBase.DeleteConnectDialog();
			SecondJobChangeMenuManager.Inst.ChangeMainMenu();
			EffectManager.inst.StartJob2Effect();
		}
	}

	/// <summary>
	/// Shows the unlock failure message and turns the back key back on once the player closes it.
	/// </summary>
	private IEnumerator UnlockFailedMessage()
	{
		GameObject errorDialog = CommonApi.CreateUi("UI/Dialog/", GameConstants.PREFAB_OK_WINDOW);
		OKWindow errorWindow = errorDialog.AddComponent<OKWindow>();
		errorWindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData.OK));
		errorWindow.SetText(StringTable.GetStringTable(StringTable.TableData.SECOND_JOBCHANGE_18), StringTable.GetStringTable(StringTable.TableData.SECOND_JOBCHANGE_25));
		errorWindow.SetModal();
		while (errorDialog.activeSelf)
		{
			yield return null;
		}
		m_isBackKey = true;
		DestroyImmediate(errorDialog);
	}

	///////////////////
	// フォーカスの設定
	///////////////////
	private void SetFocus()
	{
		// 転職ボタンのフォーカス
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
	}

	//! フォーカス用のオブジェクトリストを取得
	private List<GameObject> GetFocusObjList()
	{
		// Focus order is the material panel's objects, then the item, OK and cancel buttons.
		List<GameObject> objList = new List<GameObject>();
		objList.AddRange(m_MatDescPanel.GetFocusObjList());
		objList.Add(m_ItemButtonLabel.transform.parent.gameObject);
		objList.Add(m_OKButtonLabel.transform.parent.gameObject);
		objList.Add(m_CancelButtonLabel.transform.parent.gameObject);
		return objList;
	}
}
