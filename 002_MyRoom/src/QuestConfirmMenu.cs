/*
 * Runs a quest confirmation dialog that asks the player to accept or stop a quest, sends that
 * request to the server, and then decides where the player goes next. InitInfo must run first: it
 * stores the quest, bag, equipment, achievement and clear data that every later step reads, and it
 * fills in the labels. Button clicks go from OnChildClick into a coroutine that dispatches by
 * object name to ClickOkButton, the cancel path or OnClickOpenQuest. After a successful request,
 * ClickOkButton may offer entry to an instance map, a collect-quest completion, or a teleport, and
 * otherwise returns to the quest menus. The panel closes through WindowSubmitClose, which
 * refreshes the order category menu according to m_confirmType, or through WindowCancelClose,
 * which re-shows the detail and list menus. The dialog and isBackKey fields let the back key
 * dismiss a pending yes/no dialog without closing the panel a second time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;

/// <summary>
/// The panel is hidden with WindowOFF while requests and follow-up dialogs run. It is destroyed
/// only through WindowClose, so its coroutines keep running after it disappears from view.
/// </summary>
public class QuestConfirmMenu : UiPanelControl
{
	/// <summary>ConfirmType</summary>
	public enum ConfirmType
	{
		ACCEPT,					//受注確認
		STOP,					//受注中止確認
		/// <summary>
		/// InitInfo sets no title, info or OK label for FINISH. The type is switched to FINISH only
		/// after a successful open-quest purchase, so that WindowSubmitClose calls
		/// InitStartAfterFinish.
		/// </summary>
		FINISH,					//完了確認
	}
	//	ラベル
	[SerializeField] private UILabel m_titleLabel;		//受注、受注中止
	[SerializeField] private UILabel m_questInfoLabel;	//受注・重複受注、中止
	[SerializeField] private UILabel m_confirmInfoLabel;	//受注可、受注不可
	[SerializeField] private UILabel m_okButtonLabel;		//OKボタン
	[SerializeField] private UILabel m_cancelButtonLabel;	//Cancelボタン
	[SerializeField] private UILabel m_openQuestButtonButtonLabel;	//クエストを開くボタン

	private ConfirmType m_confirmType = ConfirmType.ACCEPT;
	private QuestElement m_questElement = null;
	private QuestUtilInfo.OrderCategory m_category = QuestUtilInfo.OrderCategory.NO_ORDER;
	private QuestAcceptInfo? m_acceptQuestInfo = null;
	/// <summary>
	/// Bag and equipment data are passed on to text building, progress calculation and the finish
	/// dialog; they are not changed here.
	/// </summary>
	private InventoryListResponsePacket.Bag[] m_bag = null;
	private EquipListResponsePacket m_eqinfo = null;
	private int[] m_achieve = null;
	/// <summary>
	/// When this is null, CheckUnlockQuestClear returns false and the teleport offer is skipped.
	/// </summary>
	private QuestClearInfo[] m_questClearInfo = null;
	/// <summary>
	/// Defaults to a no-op so ClickOkButton can report success or failure even when no listener was
	/// set. The property is set-only.
	/// </summary>
	System.Action<bool> m_suspendRes = (_res) =>
	{
	};
	public System.Action<bool> SuspendRes
	{
		set { m_suspendRes = value; }
	}

	private RoutineCampaignElement campaignElement { get; set; } = null;

	[SerializeField]
	GameObject m_accOdrOpenQuestButtonObj = null;
	[SerializeField]
	GameObject m_okButtonObj = null;
	[SerializeField]
	GameObject m_cancelButtonObj = null;
	[SerializeField]
	GameObject m_questInfoFrameObj = null;
	[SerializeField]
	GameObject m_titleBarObj = null;
	[SerializeField]
	GameObject m_backgroundObj = null;

	/// <summary>
	/// Holds the yes/no dialog that is currently open so that OnBackKey can forward the back key to
	/// it instead of closing this panel.
	/// </summary>
	private YesNoExec dialog = null;
	/// <summary>
	/// Set by OnBackKey just before it dismisses dialog. The dialog's negative callback then skips
	/// WindowSubmitClose, and the flag is reset there.
	/// </summary>
	private bool isBackKey = false;
	private GameObject tutorialGuideFingerObject = null;
	private QuestFinishMenu finishMenu = null;

	/// <summary>
	/// 次回クエスト概略window起動時に行う処理を判定する為のキーを取得
	/// </summary>
	private string TransferPrefsKey
	{
		get
		{
			if (this.m_questElement == null)
			{
				return string.Empty;
			}
			string prefsInfo = string.Empty;
			// Only account quests put the player number into the key. For other quests the first
			// format argument is an empty string, so the key depends only on the quest id.
			if (this.m_questElement.isAccountQuest)
			{
				prefsInfo = NetManager.inst.mainPlayer.playerNo.ToString();
			}
			return string.Format(GameConstants.PREFS_KEY_TRANSFER, prefsInfo, this.m_questElement.quest_id);
		}
	}

	/// <summary>
	/// 次回クエスト概略window起動時に行う処理を判定する為のキーを取得
	/// </summary>
	private string ReturnPrefsKey
	{
		get
		{
			if (this.m_questElement == null)
			{
				return string.Empty;
			}
			string prefsInfo = string.Empty;
			// Built the same way as TransferPrefsKey but from the return format, so the two flags
			// for one quest are stored under separate keys.
			if (this.m_questElement.isAccountQuest)
			{
				prefsInfo = NetManager.inst.mainPlayer.playerNo.ToString();
			}
			return string.Format(GameConstants.PREFS_KEY_RETURN, prefsInfo, this.m_questElement.quest_id);
		}
	}

	protected override void Awake()
	{
		// The cancel label is fixed here. All other labels depend on the confirm type and are
		// filled in InitInfo.
		base.Awake();

		//	ボタンラベル
		m_cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SC_MENU_TRANSMIT_TORITOME);
		// Only OK and Cancel take part in horizontal focus; the open-quest button is not in the
		// list.
		SetFocus();
	}

	private void CreateTutorialGuideFinger()
	{
		//	チュートリアルクエストの誘導指
		if (this.m_questElement.quest_id == QuestOrderCategoryMenu.instance.TutorialQuestId && QuestOrderCategoryMenu.instance.TutorialQuestId != null)
		{
			// The finger is created with the OK button, which is the parent of the OK label, as
			// its reference object.
			tutorialGuideFingerObject = QuestTutorialGuideCreate.CreateQuestTapGuide(new Vector3(96, -48, -100), m_okButtonLabel.transform.parent.gameObject);
		}
	}

	private void DestroyTutorialGuideFinger()
	{
		if (tutorialGuideFingerObject)
		{
			//	指削除
			Destroy(tutorialGuideFingerObject);
			// The reference is cleared so that a second WindowClose call does not try to destroy
			// the finger again.
			tutorialGuideFingerObject = null;
		}
	}

	/// <summary>
	/// 情報設定
	/// </summary>
	/// <param name="ConfirmType _confirmType">確認タイプ</param>
	/// <param name="QuestElement _questElement">クエスト要素情報</param>
	/// <param name="RoutineCampaignElement _campaignElement">キャンペーン情報</param>
	/// <param name="QuestUtilInfo.OrderCategory _category">オーダータイプ</param>
	/// <param name="QuestAcceptInfo? _acceptQuestInfo">受注情報(キャンペーンオーダークエストの場合のみNULL以外が入ってくる)</param>
	/// <param name="InventoryListResponsePacket.Bag[] _bag">受注情報(bag)</param>
	/// <param name="EquipListResponsePacket _eqinfo">受注情報(eqinfo)</param>
	/// <param name="int[] _achieve">達成数</param>
	public void InitInfo(ConfirmType _confirmType, QuestElement _questElement, RoutineCampaignElement _campaignElement, QuestUtilInfo.OrderCategory _category, QuestAcceptInfo? _acceptQuestInfo, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo, int[] _achieve, QuestClearInfo[] _questClearInfo)
	{
		// Passing string.Empty makes the full overload build the quest summary text itself.
		this.InitInfo(_confirmType, _questElement, _campaignElement, _category, _acceptQuestInfo, _bag, _eqinfo, string.Empty, _achieve, _questClearInfo);
	}

	/// <summary>
	/// 情報設定
	/// </summary>
	/// <param name="ConfirmType _confirmType">確認タイプ</param>
	/// <param name="QuestElement _questElement">クエスト要素情報</param>
	/// <param name="RoutineCampaignElement _campaignElement">キャンペーン情報</param>
	/// <param name="QuestUtilInfo.OrderCategory _category">オーダータイプ</param>
	/// <param name="QuestAcceptInfo? _acceptQuestInfo">受注情報(キャンペーンオーダークエストの場合のみNULL以外が入ってくる)</param>
	/// <param name="InventoryListResponsePacket.Bag[] _bag">受注情報(bag)</param>
	/// <param name="EquipListResponsePacket _eqinfo">受注情報(eqinfo)</param>
	/// <param name="string _quest_text">文言データ</param>
	/// <param name="int[] _achieve">達成数</param>
	public void InitInfo(ConfirmType _confirmType, QuestElement _questElement, RoutineCampaignElement _campaignElement, QuestUtilInfo.OrderCategory _category, QuestAcceptInfo? _acceptQuestInfo, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo, string _quest_text, int[] _achieve, QuestClearInfo[] _questClearInfo)
	{
		this.m_confirmType = _confirmType;
		this.m_questElement = _questElement;
		this.m_category = _category;
		this.m_acceptQuestInfo = _acceptQuestInfo;
		this.m_bag = _bag;
		this.m_eqinfo = _eqinfo;
		this.m_achieve = _achieve;
		this.m_questClearInfo = _questClearInfo;
		this.campaignElement = _campaignElement;
		// Caller text is shown unchanged. Otherwise the summary is built from the stored quest,
		// category, accept info, bag, equipment and achievement data.
		if (_quest_text == string.Empty)
		{
			//	文言文字列が空の場合は作成する
			this.m_questInfoLabel.text = QuestUtil.ConvertQuestSimpleString(this.m_questElement, this.m_category, this.m_acceptQuestInfo, this.m_bag, this.m_eqinfo, null, this.m_achieve);
		}
		else
		{
			this.m_questInfoLabel.text = _quest_text;
		}
		if (_confirmType == ConfirmType.ACCEPT)
		{
			this.m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_RECEIPT_CONFIRM);
			// For item-use quests, a line naming the trigger item comes before the general accept
			// notice.
			if (_questElement.isItemUseQuest)
			{
				this.m_confirmInfoLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_RECEIPT_ITEM_CONFIRM_INFO), QuestUtil.ConvertQuestTrigItemString(_questElement)) + GameConstants.NEW_LINE + StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_RECEIPT_CONFIRM_INFO);
			}
			else
			{
				this.m_confirmInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_RECEIPT_CONFIRM_INFO);
			}
			this.m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_RECEIPT);
			CreateTutorialGuideFinger();
		}
		else
		if (_confirmType == ConfirmType.STOP)
		{
			this.m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_ABORT_CONFIRM);
			this.m_confirmInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_ABORT_CONFIRM_INFO);
			this.m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_ABORT);
		}
		// The open-quest button is offered for ACCEPT and FINISH but never for STOP.
		if (this.m_questElement.isEnableOpenQuest && _confirmType != ConfirmType.STOP)
		{
			//	「クエストを開く」ボタンを表示
			this.m_accOdrOpenQuestButtonObj.SetActive(true);
			this.m_openQuestButtonButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SC_QUEST_OPEN);
		}
		else
		{
			this.m_accOdrOpenQuestButtonObj.SetActive(false);
			// Without the third button, OK and Cancel are placed symmetrically, and the frame,
			// title bar and background get fixed widths for the two-button layout.
			m_okButtonObj.transform.SetLocalPosX(-150);
			m_cancelButtonObj.transform.SetLocalPosX(150);
			m_questInfoFrameObj.transform.SetLocalScaleX(710);
			m_titleBarObj.transform.SetLocalScaleX(710);
			m_backgroundObj.transform.SetLocalScaleX(730);
		}
	}

	/// <summary>
	/// ウィンドウOFF
	/// </summary>
	public void WindowOFF()
	{
		// Hides the dialog but keeps the object alive; callers that finish the flow must still
		// call WindowClose.
		CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
	}

	/// <summary>
	/// ウィンドウキャンセル時の処理
	/// </summary>
	void WindowCancelClose()
	{
		//	詳細メニューウィンドウを再表示
		QuestDetailMenu.instance.WindowON();
		// Restores the menus that were on screen before the dialog opened, then destroys the
		// dialog.
		QuestListMenu.instance.WindowON();
		this.WindowClose();
	}

	/// <summary>
	/// アカウント受注型アイテム使用クエストにおける
	/// 「クエストを開く」ボタン押下時の処理
	/// </summary>
	IEnumerator OnClickOpenQuest()
	{
		// The dialog is hidden and replaced by the item purchase dialog. Success, failure and
		// cancel are all handled inside its callback.
		if (this.m_questElement.isEnableOpenQuest)
		{
			this.WindowOFF();
			AcShopItemBuyMenu.Create((success, bag) =>
			{
				if (success)
				{
					CommonUtilBase.CreateConnectDialog();
					// Accept request made after a successful purchase. Its result callback picks
					// between the finish dialog and an ordinary close.
					CommonApi.QuestAcceptStart(
							code =>
							{
								ServerApiResult result = (ServerApiResult)code;
								switch (result)
								{
									case ServerApiResult.GAMEAPIRESULT_OK:
									{
										// Switching to FINISH before onFinish is hooked makes the
										// later WindowSubmitClose call refresh the category menu
										// as a completed quest.
										this.m_confirmType = ConfirmType.FINISH;
										//	クエスト完了ダイアログ（アイテム使用時）
										finishMenu = OpenQuestFinishDialog();
										// The purchased item's unique number from the purchase
										// callback is passed on, along with the title text shown
										// in this dialog.
										finishMenu.InitUseOpenItemStart(this.m_questElement, this.campaignElement, this.m_category, this.m_bag, this.m_eqinfo, this.m_titleLabel.text, bag.itemUniqueNo);
										QuestUtil.AddNewAcceptQuest(this.m_questElement.quest_id);
										finishMenu.onFinish += this.WindowSubmitClose;
									}
									break;

									default:
									{
										// On any non-OK code the dialog closes with m_confirmType
										// unchanged, so the category menu is refreshed for the
										// original confirm type.
										this.WindowSubmitClose();
									}
									break;
								}
							},
							m_questElement.quest_id,
							true);
					CommonUtilBase.DeleteConnectDialog();
					// Clears the stored transfer, return and report flags and the quest menu icon
					// for this quest after the purchase.
					DeleteTransferReturnUsedFlags();
				}
				else
				{
					// A cancelled or failed purchase goes back to the detail and list menus.
					WindowCancelClose();
				}
			}, QuestUtil.GetQuestOpenItemID(this.m_questElement), IndividualWebItemBuyDialog.ProductSituationCodeType.quest_open, StringTable.GetStringTable(StringTable.TableData.ST_DIALOG_YES));
		}
		// All work happens in callbacks, so the coroutine ends at once; OnClickTask can still
		// yield on it.
		yield break;
	}

	/// <summary>
	/// 次回クエスト概略window起動時に行う処理をリセット
	/// </summary>
	void DeleteTransferReturnUsedFlags()
	{
		// Each key is deleted only if it exists. The key getters read m_questElement, so this must
		// run after InitInfo.
		if (PlayerPrefs.HasKey(this.TransferPrefsKey) == true)
		{
			PlayerPrefs.DeleteKey(this.TransferPrefsKey);
		}
		if (PlayerPrefs.HasKey(this.ReturnPrefsKey) == true)
		{
			PlayerPrefs.DeleteKey(this.ReturnPrefsKey);
		}
		// Unlike the transfer and return keys, the report keys always include the player number,
		// whether or not the quest is an account quest.
		if (PlayerPrefs.HasKey(string.Format(GameConstants.PREFS_KEY_QUEST_REPORT_FIRST, NetManager.inst.mainPlayer.playerNo, this.m_questElement.quest_id)) == true)
		{
			PlayerPrefs.DeleteKey(string.Format(GameConstants.PREFS_KEY_QUEST_REPORT_FIRST, NetManager.inst.mainPlayer.playerNo, this.m_questElement.quest_id));
		}
		if (PlayerPrefs.HasKey(GameConstants.GetPrefsKey_ReportableQuest(NetManager.inst.mainPlayer.playerNo, this.m_questElement.quest_id)) == true)
		{
			PlayerPrefs.DeleteKey(GameConstants.GetPrefsKey_ReportableQuest(NetManager.inst.mainPlayer.playerNo, this.m_questElement.quest_id));
		}
		if (MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.Quest) == true)
		{
			MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Quest);
			// When the quest icon is removed, its field and quest numbers are reset to 0.
			GameSystem.inst.menuIconDatas.fieldNo = 0;
			GameSystem.inst.menuIconDatas.questNo = 0;
		}
	}

	/// <summary>
	/// クエスト完了Dialogを開く
	/// </summary>
	private QuestFinishMenu OpenQuestFinishDialog()
	{
		// Instantiates the finish dialog under the UI root. The caller must initialize it with
		// InitStart or InitUseOpenItemStart.
		var prefabData = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.QUEST_FINISH_DIALOG_PATH);
		QuestFinishMenu questfinishMenu = prefabData.GetComponent<QuestFinishMenu>();
		return questfinishMenu;
	}

	/// <summary>
	/// ウィンドウ受注完了時の処理
	/// </summary>
	void WindowSubmitClose()
	{
		// Reactivates the category and list menus before repositioning them, because
		// MoveOrderCategoryPos adjusts for the changed window size.
		QuestOrderCategoryMenu.instance.gameObject.SetActive(true);
		QuestListMenu.instance.gameObject.SetActive(true);
		//	ウィンドウのサイズが変わる為移動を行う
		QuestListMenu.instance.MoveOrderCategoryPos();
		// The refresh matches the confirm type: after accept, after stop, or after finish.
		if (this.m_confirmType == ConfirmType.ACCEPT)
		{
			QuestOrderCategoryMenu.instance.InitStartAfterAccept();
		}
		else
		if (this.m_confirmType == ConfirmType.STOP)
		{
			QuestOrderCategoryMenu.instance.InitStartAfterStop();
		}
		else
		if (this.m_confirmType == ConfirmType.FINISH)
		{
			QuestOrderCategoryMenu.instance.InitStartAfterFinish();
		}
		this.WindowClose();
	}

	/// <summary>
	/// ウィンドウを閉じる場合の処理
	/// </summary>
	void WindowClose()
	{
		// The tutorial finger is destroyed explicitly before the dialog object itself is
		// destroyed.
		DestroyTutorialGuideFinger();

		Destroy(this.gameObject);
	}
	/// <summary>
	/// 子供のオブジェクトが押された時の処理
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		// Runs as a coroutine so that OK and open-quest handling can wait on server requests and
		// dialogs.
		StartCoroutine(this.OnClickTask(component));
	}
	/// <summary>
	/// 子供のオブジェクトが押された時の処理(コルーチン)
	/// </summary>
	private IEnumerator OnClickTask(GameObject component)
	{
		// Buttons are identified by GameObject name. Renaming OkButton, CancelButton or
		// QuestOpenButton in the prefab silently disables that button.
		string componentName = component.name;
		//	OKボタン
		if (componentName == "OkButton")
		{
			yield return this.ClickOkButton();
		}
		//	キャンセル
		else if (componentName == "CancelButton")
		{
			WindowCancelClose();
		}
		//	クエストを開くボタン
		else if (componentName == "QuestOpenButton")
		{
			yield return this.OnClickOpenQuest();
		}
	}
	/// <summary>
	/// BackKeyが押された時の処理
	/// </summary>
	public override void OnBackKey()
	{
		//	クエスト完了ダイアログ表示中チェック
		if (finishMenu != null && finishMenu.gameObject.activeSelf == true)
		{
			// A visible finish dialog takes priority: the back key closes through the submit path,
			// as finishing would.
			WindowSubmitClose();
			return;
		}

		//OKWindowが開いていたら先にOKWindowを閉じて戻る
		if (dialog != null)
		{
			// The flag must be set before dialog.OnBackKey, because that call can run the dialog's
			// callback, which reads isBackKey.
			isBackKey = true;
			dialog.OnBackKey();
			dialog = null;
			return;
		}

		// With no finish dialog and no pending yes/no dialog, the back key behaves like Cancel.
		WindowCancelClose();
	}
	/// <summary>
	/// フォーカスをセットする
	/// </summary>
	private void SetFocus()
	{
		List<GameObject> objectList = new List<GameObject>();

		objectList.Add(m_okButtonLabel.transform.parent.gameObject);
		objectList.Add(m_cancelButtonLabel.transform.parent.gameObject);

		// Focus moves horizontally between the two button objects, which are the parents of their
		// labels.
		UIFocusableComponent.CreateAndSetFocus(objectList.ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);	
	}

	/// <summary>
	/// 探索開始処理
	/// </summary>
	private IEnumerator MakeEnterInstanceMap()
	{
		WindowOFF();
		bool result = false;
		// The callback reduces the server result to true only for GAMEAPIRESULT_OK.
		yield return QuestUtil.MakeInstanceMap((_result)=> { result = _result == ServerApiResult.GAMEAPIRESULT_OK; }, m_questElement);
		// Only a failure returns to the quest menus here. On success the dialog stays hidden and
		// is not closed by this method.
		if (result == false)
		{
			WindowSubmitClose();
		}
	}

	/// <summary>
	/// OKボタン押下時の処理
	/// </summary>
	private IEnumerator ClickOkButton()
	{
		// Without quest data there is nothing to send, so the click is ignored and the dialog
		// stays visible.
		if (this.m_questElement == null)
		{
			yield break;
		}
		this.WindowOFF();
		CommonUtilBase.CreateConnectDialog();
		// Starts as OK and is overwritten by QuestTransmission's callback. FINISH sends no request
		// and keeps OK.
		ServerApiResult transmissionResult = ServerApiResult.GAMEAPIRESULT_OK;
		//	受注または中止
		yield return this.QuestTransmission((_result) => { transmissionResult = _result; });
		CommonUtilBase.DeleteConnectDialog();
		if (transmissionResult != ServerApiResult.GAMEAPIRESULT_OK)
		{
			// The error dialog's OK button closes through WindowSubmitClose, and the listener is
			// told the request failed.
			ErrorMessageDisp(transmissionResult);
			this.m_suspendRes(false);
			yield break;
		}
		this.m_suspendRes(true);
		if (this.m_confirmType == ConfirmType.ACCEPT)
		{
			QuestUtil.AddNewAcceptQuest(this.m_questElement.quest_id);
			UISoundManager.PlaySound(UISoundManager.SoundType.QuestOrder);
			// Progress data is set only when progressQuestId is negative. The accepted list is
			// fetched, and the matching entry is registered unless the quest's category is 7.
			if (SceneManager.questProgressManager.progressQuestId < 0)
			{
				CommonUtilBase.CreateConnectDialog();
				yield return CommonApi.QuestAcceptListStart((_obj) =>
				{
					QuestAcceptInfo[] orderQuestInfo = _obj.infoS;
					for (int i = 0; i < orderQuestInfo.Length; i++)
					{
						QuestAcceptInfo orderQuest = orderQuestInfo[i];
						if (this.m_questElement.quest_id == orderQuest.quest_id && this.m_questElement.category != 7)
						{
							SceneManager.questProgressManager.SetQuestData(this.m_questElement, orderQuest, this.m_bag, this.m_eqinfo, null);
						}
					}
				});
				CommonUtilBase.DeleteConnectDialog();
				// Waits about one frame after the list request finishes before continuing.
				yield return new WaitForSeconds(Time.deltaTime);
			}
		}
		else if (this.m_confirmType == ConfirmType.STOP)
		{
			// After a successful stop, the quest is removed from progress tracking and from the
			// new-accept list.
			SceneManager.questProgressManager.RemoveAcceptQuest(this.m_questElement.quest_id);
			QuestUtil.DeleteNewAcceptQuest(this.m_questElement.quest_id);
		}

		// A special defeat quest accepted here asks whether to start right away. Every outcome of
		// that question ends this coroutine, so the collect and transfer checks below are skipped.
		if (m_questElement.isSpecialDefeatKind && this.m_confirmType == ConfirmType.ACCEPT)
		{
			bool result = false;
			YesNoExec yesNoDialog = YesNoExec.Create(
				(res) =>
				{
					result = res;
				},
				StringTable.GetStringTable(StringTable.TableData.SC_DIALOG_QUEST), StringTable.GetStringTable(StringTable.TableData.SC_DIALOG_QUEST_INFO) + GameConstants.NEW_LINE + StringTable.GetStringTable(StringTable.TableData.SC_DIALOG_Q));
			yesNoDialog.SetButtonText(StringTable.GetStringTable(StringTable.TableData.SC_DIALOG_YES), StringTable.GetStringTable(StringTable.TableData.SC_MENU_TRANSMIT_TORITOME));
			dialog = yesNoDialog;
			// Polls once per frame until yesNoDialog compares equal to null, that is, until the
			// dialog has been closed.
			while (yesNoDialog != null)
			{
				yield return null;
			}
			if (result)
			{
				//	探索を開始
				yield return this.MakeEnterInstanceMap();
			}
			else
			{
				// If the back key dismissed the dialog, WindowSubmitClose is skipped and only the
				// flag is cleared.
				if (isBackKey == false)
				{
					WindowSubmitClose();
				}
				isBackKey = false;
			}
			yield break;
		}

		if (m_questElement.isCollectKind)
		{
			bool isClear = false;
			bool isCondition = false;
			//	収集クエストの達成状況を確認
			yield return CommonUtilBase.StartCoroutine(CheckCollectQuestClear((_ok, _condition) =>
			{
				isClear = _ok;
				isCondition = _condition;
			}));
			if (isClear)
			{
				//	クエスト完了ダイアログ
				QuestFinishMenu questFinishMenu = this.OpenQuestFinishDialog();
				questFinishMenu.InitStart(this.m_questElement, this.campaignElement, this.m_category, this.m_bag, this.m_eqinfo, this.m_questInfoLabel.text, false);
				// WindowClose is used instead of WindowSubmitClose, so the quest menus are not
				// reactivated while the finish dialog is shown.
				this.WindowClose();
				yield break;
			}
			if (isCondition)
			{
				// Progress is complete but the player declined, so the dialog returns to the
				// menus. If progress is incomplete, the checks below continue.
				WindowSubmitClose();
				yield break;
			}
		}

		if (this.m_confirmType == ConfirmType.STOP)
		{
			WindowSubmitClose();
			yield break;
		}

		// A teleport is offered only when the quest names a transfer map different from the
		// current channel field. Example: transferMap 12 while channelFieldNo is 12 closes
		// directly.
		if (m_questElement.HasTransferMap && m_questElement.transferMap != NetManager.inst.channelFieldNo)
		{
			//	瞬間移動
			CheckTransferExec();
		}
		else
		{
			WindowSubmitClose();
		}
	}

	/// <summary>
	/// エラーメッセージ表示
	/// </summary>
	void ErrorMessageDisp(ServerApiResult _result)
	{
		WindowOFF();
		string title = string.Empty;
		// The generic error text is kept for any result code not listed in the switch. The title
		// stays empty for FINISH.
		string message = StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_ERROR);
		if (this.m_confirmType == ConfirmType.ACCEPT || this.m_confirmType == ConfirmType.STOP)
		{
			if (this.m_confirmType == ConfirmType.ACCEPT)
			{
				title = StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_RECEIPT_CONFIRM);
			}
			else
			{
				title = StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_ABORT_CONFIRM);
			}
			switch (_result)
			{
				case ServerApiResult.GAMEAPIRESULT_ALREADY_ACCEPT_QUEST:
					message = StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_ERROR_ALREADY_ACCEPTED);
					break;
				case ServerApiResult.GAMEAPIRESULT_MAXNUM_ACCEPT_QUEST:
					message = StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_ERROR_ACCEPT_LIMIT);
					break;
				case ServerApiResult.GAMEAPIRESULT_ALREADY_CLEAR_QUEST:
					message = StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_ERROR_ALREADY_CLEARED);
					break;
				case ServerApiResult.GAMEAPIRESULT_NOT_CLEAR_TRIGGER:
					message = StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_ERROR_CONDITION_NOT_MET);
					break;
				case ServerApiResult.GAMEAPIRESULT_TOO_LOW_AMOUNT:
					message = StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_ERROR_ITEM_SHORTAGE);
					break;
				case ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW:
					message = StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_ERROR_BAG_FULL);
					break;
				case ServerApiResult.GAMEAPIRESULT_INVENTRY_WEIGHT_OVER:
					message = StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_ERROR_EQUIP_FULL);
					break;
			}
		}
		OkWindowExec.Create((_ret) =>
			   	{//  OKでウィンドウを閉じる
				// Dismissing the error returns to the quest menus through the submit path.
				WindowSubmitClose();
			   	}, title, message );
	}

	/// <summary>
	/// 対象条件チェック
	/// </summary>
	private void CheckTransferExec()
	{
		// The teleport is offered only if the target field is unlocked and found in field data;
		// otherwise the dialog returns to the menus.
		if (CheckUnlockQuestClear(this.m_questElement.transferMap))
		{
			FieldElement targetField = GlobalResources.GLOBAL_RESOURCES.fieldData.find(m_questElement.transferMap);
			if (targetField != null)
			{
				//	瞬間移動
				dialog = YesNoExec.Create(
					(res) =>
					{
						if (res == true)
						{
							FieldEntranceElement info;
							// When the target field has an entrance entry at index 0, the player
							// moves there with its position and angle; otherwise an instance map
							// is requested for the field.
							info = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(m_questElement.transferMap, 0);
							if (info != null)
							{
								GameCommandApi.RequestCommand("movemap", info.field_no, info.position_x, info.position_y, info.position_z, info.angle);
							}
							else
							{
								GameCommandApi.RequestCommand("instancemap", m_questElement.transferMap);
							}
						}
						else
						{
							// A refusal closes the dialog unless the back key caused it, in which
							// case only the flag is reset.
							if (isBackKey == false)
							{
								WindowSubmitClose();
							}
							else
							{
								isBackKey = false;
							}
						}
					},
					StringTable.GetStringTable(StringTable.TableData.SC_MENU_TRANSMIT_GHOME), string.Format(StringTable.GetStringTable(StringTable.TableData.SC_MENU_TRANSMIT_CONFIRM_INFO), targetField.field_jname), false);
				dialog.SetButtonText(StringTable.GetStringTable(StringTable.TableData.SC_MENU_TRANSMIT), StringTable.GetStringTable(StringTable.TableData.ST_DIALOG_CANCEL));
			}
			else
			{
				WindowSubmitClose();
			}
		}
		else
		{
			WindowSubmitClose();
		}
	}

	/// <summary>
	/// クリア条件チェック
	/// </summary>
	private bool CheckUnlockQuestClear(int transferMap)
	{
		// Decides whether transferMap is unlocked, using the mainTowerTransportData rows for that
		// map and the cleared-quest list.
		if (this.m_questClearInfo == null)
		{
			//	クリア情報が無いなら変更出来ない
			return false;
		}
		// An empty match means the field has no unlock conditions, so the move is allowed.
		var targetFields = GlobalResources.GLOBAL_RESOURCES.mainTowerTransportData.elements.Where(m => m.mapId == transferMap);
		if (!targetFields.Any())
		{
			//	該当フィールドが無いなら変更出来る
			return true;
		}
		bool isChange = false;
		//	探索地連鎖(あくまで直接ひもづけられているクエストクリア)
		foreach (var targetField in targetFields)
		{
			// Any row with neither unlock quest set unlocks the map immediately, no matter what
			// the other rows contain.
			if (targetField.unlock_quest_id1 <= 0 && targetField.unlock_quest_id2 <= 0)
			{
				//	解放条件が無いなら変更出来る
				return true;
			}
			if (targetField.unlock_quest_id1 > 0)
			{
				// isChange is overwritten for each row, so for rows that have conditions, the last
				// one examined decides the result.
				isChange = (this.m_questClearInfo.Any(m => m.quest_id == targetField.unlock_quest_id1));
			}
			// The second quest is checked only when the first is unset or already cleared.
			// Example: unlock ids 10 and 20 with only 10 cleared gives true, then false; the map
			// stays locked.
			if (targetField.unlock_quest_id2 > 0 && (targetField.unlock_quest_id1 <= 0 || isChange))
			{
				isChange = (this.m_questClearInfo.Any(m => m.quest_id == targetField.unlock_quest_id2));
			}
		}
		return isChange;
	}

	/// <summary>
	/// 収集オーダークエストの達成判定(サーバーと必ずしも一致するとは限りません)
	/// </summary>
	private IEnumerator CheckCollectQuestClear(System.Action<bool,bool> res)
	{
		// The reported progress is a client-side calculation from the accepted-quest list plus the
		// stored bag, equipment and achievement data.
		QuestElement AcceptQuest = null;
		bool result = false;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.QuestAcceptListStart(_obj =>
			{
				QuestAcceptInfo[] list = _obj.infoS;
				for(int i = 0; i < list.Length; i++)
				{
					if (m_questElement.quest_id == list[i].quest_id)
					{
						AcceptQuest = GlobalResources.GLOBAL_RESOURCES.questData.find(list[i].quest_id);
						//	進行度の計算
						if (QuestUtil.GetQuestProgress(AcceptQuest, list[i], m_bag, m_eqinfo, m_achieve) >= 100)
						{
							result = true;
						}
						break;
					}
				}
			});
		CommonUtilBase.DeleteConnectDialog();
		if (result == false)
		{
			// When progress is incomplete or the quest is not in the accepted list, the callback
			// gets false twice and no dialog is shown.
			res(false, result);
			yield break;
		}
		//	達成済みなら完了するかを確認
		bool isOK = false;
		YesNoWindowWithFrame collectDialog = YesNoWindowWithFrame.CreateWihtScroll(
				(_isOK) =>
				{
					isOK = _isOK;
				});
		collectDialog.TitleLabel.text = m_titleLabel.text;
		collectDialog.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_RECEIPT_YES), StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_RECEIPT_NO));
		collectDialog.Msg.pivot = UIWidget.Pivot.Center;
		collectDialog.SetMsgLabel(m_titleLabel.text, StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_RECEIPT_COLLECT_CONDITION), this.GetTargetItemText(AcceptQuest), string.Empty);
		// Waits frame by frame until the dialog object is destroyed; isOK then holds the player's
		// answer.
		while (collectDialog)
		{
			yield return null;
		}
		res(isOK, result);
	}

	/// <summary>
	/// 収集対象アイテムの文言
	/// </summary>
	private string GetTargetItemText(QuestElement quest)
	{
		// A heading line followed by the collect-item text, computed from m_questElement and the
		// stored bag and equipment data.
		return StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_RECEIPT_COLLECT_ITEM) + GameConstants.NEW_LINE + QuestUtil.GetCollectItemText(m_questElement, m_bag, m_eqinfo);
	}

	/// <summary>
	/// クエストの瞬間移動
	/// </summary>
	/// <param name="res">結果</param>
	IEnumerator QuestTransmission(System.Action<ServerApiResult> res)
	{
		// Stays OK when m_confirmType is FINISH, because neither request is sent in that case.
		ServerApiResult _result = ServerApiResult.GAMEAPIRESULT_OK;
		if (m_confirmType == ConfirmType.ACCEPT)
		{
			//	受注開始
			yield return CommonApi.QuestAcceptStart(
				code =>
				{
					ServerApiResult result = (ServerApiResult)code;
					_result = result;
				},
				m_questElement.quest_id,
				true);
		}
		else if (m_confirmType == ConfirmType.STOP)
		{
			//	受注中止
			yield return CommonApi.QuestStopStart(
				code =>
				{
					ServerApiResult result = (ServerApiResult)code;
					_result = result;
				},
				m_questElement.quest_id,
				true);
			// The quest is marked suspended locally only when the stop request succeeds, before the
			// result is reported.
			if (_result == ServerApiResult.GAMEAPIRESULT_OK)
			{
				SceneManager.questProgressManager.SuspendQuest(m_questElement.quest_id);
			}
		}
		// The callback is optional; the requests and the local suspend run either way.
		if (res != null)
		{
			res(_result);
		}
	}
}
