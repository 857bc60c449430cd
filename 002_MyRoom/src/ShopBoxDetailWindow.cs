/*
 * Shows the details of one item waiting in the shop box mail and lets the player receive it.
 * Create builds the panel and links it to the owning ShopBoxWindow. The Bags setter has to be
 * given the current inventory before SetInfo, because SetInfo caps the receivable count by the
 * amount already held. The receipt button leads through OnChildClick to ReceiptTask, which calls
 * the mail gain API and shows a result dialog. On success, closing that dialog makes the owning
 * window refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopBoxDetailWindow : UiPanelControl {
	[SerializeField]UILabel m_TitleLabel;
	[SerializeField]UILabel m_ReceiptButtonLabel;
	[SerializeField]UILabel m_CountTextLabel;
	[SerializeField]UILabel m_TextLabel;

	[SerializeField]DispItemBarBase	m_DispItemBar;
	[SerializeField]ItemDescPanel	m_ItemDescPanel;
	[SerializeField]CountInput m_CountInput;

	/// <summary>
	/// Set true when ReceiptTask starts. It goes back to false only after the result dialog has
	/// closed, so it stays true through an automatic retry.
	/// </summary>
	public virtual bool isReceiving{get ; protected set;}

	ShopBoxWindow.ShopBoxItemInfo m_ItemInfo;

	/// <summary>
	/// Counts consecutive ALREADY_GAINED retries. Every other result resets it to 0, so one request
	/// chain retries at most three times.
	/// </summary>
	int m_RetryCount = 0;
	InventoryListResponsePacket.Bag[] bags;
	public InventoryListResponsePacket.Bag[] Bags{
		set {
			bags = value;
		}
	}

	/// <summary>
	/// Returns the itemCount of the first bag whose itemNo matches, or 0 when no bag matches. It
	/// reads bags, so Bags must be assigned first.
	/// </summary>
	int GetItemNum(int item_no) {
		foreach (var bag in bags) {
			if (item_no == bag.itemNo) {
				return bag.itemCount;
			}
		}

		return 0;
	}

	private ShopBoxWindow shopBoxWindow;

	/// <summary>
	/// The bag parameter is the owning ShopBoxWindow. ReceiptTask's dialogs call its InfoUpdate
	/// after a successful receipt.
	/// </summary>
	public static ShopBoxDetailWindow Create(ShopBoxWindow bag) {
		var comp = CommonApiBase.CreateUi("ShopBoxDetailWindow", "ShopBoxDetailWindow").GetComponent<ShopBoxDetailWindow>();
		comp.shopBoxWindow = bag;
		comp.transform.SetLocalPosZ(0f);
		return comp;
	}

	protected override void Awake() {
		base.Awake();

		m_ReceiptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_STATUS_MES_4_398);
		m_CountTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_MESSAGE_MES_0_19);
	}

	public void SetInfo(ShopBoxWindow.ShopBoxItemInfo info) {
		m_ItemInfo = info;
		var item = m_ItemInfo.element;

		m_TitleLabel.text = item.jpName;

		// Caps the count by the mail's count and by the room left in the stack. Example:
		// item_count 10, maxStack 99, 95 held gives Min(10, 4) = 4. With 99 held the result is 0,
		// and MaxCnt below is raised to 1.
		var max = Mathf.Min(m_ItemInfo.item_count, item.maxStack - GetItemNum(item.itemNo));
		m_CountInput.MinCnt = 1;
		m_CountInput.MaxCnt = Mathf.Max(1, max);
		m_CountInput.NowCnt = m_ItemInfo.item_count;

		// アイテムの説明
		m_ItemDescPanel.DescText = item.jpDescription + "\n" + ItemBagUIManager.ItemStatusText(item);

		m_DispItemBar.NameLabel.text = item.jpName;
		m_DispItemBar.ParamLabel.text = ItemBagUIManager.ItemEffectGet(item);

		// アイテムのアイコンを設定.
		m_DispItemBar.SetItemIcon(item);
		// Cleared here so that an element icon appears only when the equipment branch below finds
		// a non-empty path.
		m_DispItemBar.ElementIconPath = string.Empty;

		// パネル呼び出し共通化.(アイテム画面と同条件にする)
		m_DispItemBar.CommonParts.SetInfo(item, true);
		// 装備品はSLOT有り
		if (item.itemKind == 2 || (item.itemKind == 3 && item.itemsubKind != 42)) {
			m_DispItemBar.CommonParts.SetSlotIcon(item.slot_cap, 0);

			// 装備アイテムのエレメント.
			var icon_path = item.GetFixElementIconPath();
			if (!string.IsNullOrEmpty(icon_path)) {
				m_DispItemBar.ElementIcon.enabled = true;
				m_DispItemBar.ElementIconPath = icon_path;
			}
		}

		m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_MESSAGE_MES_0_22);	// メール本文.

		// For pets the plain description is blanked. A level-1 PetData is built from
		// generalValue1, and the icon is swapped to the pet's own icon when its data is found. The
		// status text arrives later through the coroutine callback and then fills the description.
		if (item.isPet) {
			m_ItemDescPanel.DescText = string.Empty;
			m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_MESSAGE_MES_0_34);

			PetData pet = new PetData();
			pet.pet_no = item.generalValue1;
			pet.st_lv = 1;

			PetsElement pets_element = GlobalResources.GLOBAL_RESOURCES.petsData.find(item.generalValue1);
			if (pets_element != null) {
				AtlasResources.inst.SetItemSpriteAtlas(m_DispItemBar.IconSprite, pets_element.icon_path);
				m_DispItemBar.IconWaku.atlas = m_DispItemBar.IconSprite.atlas;	// アトラスが違うかもしれないので設定.
			}

			StartCoroutine(PetStatusWindow.GetStatusText((string text) => {
				m_ItemDescPanel.DescText = text;
			}, pet));
		}

		// Runs after the pet block, so for an item flagged as both, this furniture message is the
		// one left in m_TextLabel.
		if (item.isFurniture) {
			m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_MESSAGE_MES_0_35);
		}
	}

	/// <summary>
	/// Sends the mail id and the count currently chosen in m_CountInput. The connecting dialog
	/// stays up through the request and any shortcut update.
	/// </summary>
	IEnumerator ReceiptTask() {
		isReceiving = true;

		CommonUtil.CreateConnectDialog();

		ServerApiResult s_res = ServerApiResult.None;
		OkWindowExec okw = null;

		yield return CommonApi.MailGainItemStart( (ServerApiResult res) => {
			s_res = res;
		},
			MailGroup.SYSTEM,
			m_ItemInfo.mail_id,
			m_CountInput.NowCnt);

		if (s_res == ServerApiResult.GAMEAPIRESULT_OK && m_ItemInfo.element.itemKind == 1 && m_ItemInfo.element.isShortCut == 1) {
			// ショートカットに登録した(なおかつ数が0持)はずなので更新.
			yield return ShortCutManager.m_inst.ItemShortCutUpdate(m_ItemInfo.element.itemNo);
		}

		CommonUtil.DeleteConnectDialog();
		okw = null;

		// Each success dialog refreshes the owning window when closed. Only the general item
		// branch records the item and count as a quest progress target.
		if (s_res == ServerApiResult.GAMEAPIRESULT_OK) {
			m_RetryCount = 0;

			if (m_ItemInfo.element.isVoice) {
				okw = OkWindowExec.Create(
					(bool res) => {
						StartCoroutine(shopBoxWindow.InfoUpdate());
					},
					StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_SHOP_2571),
					string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_SHOP_2586), m_ItemInfo.element.jpName),
					false, true);
			} else if (m_ItemInfo.element.isPet) {
				okw = OkWindowExec.Create(
					(bool res) => {
						StartCoroutine(shopBoxWindow.InfoUpdate());
					},
					StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_SHOP_2571),
					string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_STATUS_MES_3924), m_ItemInfo.element.jpName),
					false, true);
			} else if (m_ItemInfo.element.isFurniture) {
				okw = OkWindowExec.Create(
					(bool res) => {
						StartCoroutine(shopBoxWindow.InfoUpdate());
					},
					StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_SHOP_2571),
					string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_MESSAGE_MES_0_37), m_ItemInfo.element.jpName),
					false, true);
			} else {
				// 受け取りへの目安アイテムを設定.
				SceneManager.questProgressManager.SetTargetItemInfo(m_ItemInfo.element.itemNo, m_CountInput.NowCnt);

				okw = OkWindowExec.Create(
					(bool res) => {
						StartCoroutine(shopBoxWindow.InfoUpdate());
					},
					StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_SHOP_2571),
					string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_MESSAGE_MES_0_71), m_ItemInfo.element.jpName + "×" + m_CountInput.NowCnt),
					false, true);
			}
		} else if (s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW || s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_WEIGHT_OVER) {
			// Stack or weight overflow shows an error dialog with no follow-up action. Its message
			// is chosen by pet or voice, furniture, or other.
			m_RetryCount = 0;

			if (m_ItemInfo.element.isPet || m_ItemInfo.element.isVoice) {
				okw = OkWindowExec.Create (
					(bool res) => {},
					StringTable.GetStringTable ( StringTable.TableData.STRING_TABLE_STATUS_MES_1678 ),
					StringTable.GetStringTable ( StringTable.TableData.STRING_TABLE_STATUS_MES_3925 ),
					false, true
				);
			} else if (m_ItemInfo.element.isFurniture) {
				okw = OkWindowExec.Create (
					(bool res) => {},
					StringTable.GetStringTable ( StringTable.TableData.STRING_TABLE_STATUS_MES_1678 ),
					StringTable.GetStringTable ( StringTable.TableData.STRING_TABLE_MESSAGE_MES_0_45 ),
					false, true
				);
			} else {
				okw = OkWindowExec.Create (
					(bool res) => {},
					StringTable.GetStringTable ( StringTable.TableData.STRING_TABLE_STATUS_MES_1678 ),
					StringTable.GetStringTable ( StringTable.TableData.STRING_TABLE_STATUS_MES_3685 ),
					false, true
				);
			}
		} else if (s_res == ServerApiResult.GAMEAPIRESULT_TOO_MANY_PET_AMOUNT || s_res == ServerApiResult.GAMEAPIRESULT_TOO_MANY_AMOUNT) {
			// Amount-limit results are handled like the overflow case, with the same three-way
			// message choice.
			m_RetryCount = 0;

			if (m_ItemInfo.element.isPet || m_ItemInfo.element.isVoice) {
				okw = OkWindowExec.Create (
					(bool res) => {},
					StringTable.GetStringTable ( StringTable.TableData.STRING_TABLE_STATUS_MES_1678 ),
					StringTable.GetStringTable ( StringTable.TableData.STRING_TABLE_STATUS_MES_3925 ),
					false, true
				);
			} else if (m_ItemInfo.element.isFurniture) {
				okw = OkWindowExec.Create (
					(bool res) => {},
					StringTable.GetStringTable ( StringTable.TableData.STRING_TABLE_STATUS_MES_1678 ),
					StringTable.GetStringTable ( StringTable.TableData.STRING_TABLE_MESSAGE_MES_0_37 ),
					false, true
				);
			} else {
				okw = OkWindowExec.Create (
					(bool res) => {},
					StringTable.GetStringTable ( StringTable.TableData.STRING_TABLE_STATUS_MES_1678 ),
					StringTable.GetStringTable ( StringTable.TableData.STRING_TABLE_STATUS_MES_1685 ),
					false, true
				);
			}
		} else if (s_res == ServerApiResult.GAMEAPIRESULT_ALREADY_GAINED && m_RetryCount < 3) {
			// Another attempt starts 5 seconds later. The yield break skips the dialog wait, so
			// isReceiving stays true. A fourth consecutive ALREADY_GAINED falls to the generic
			// error branch below.
			++m_RetryCount;
			StartCoroutine(ReceiptRetryExec(5));
			yield break;
		} else {
			m_RetryCount = 0;
			okw = OkWindowExec.Create (
				(bool res) => {},
				StringTable.GetStringTable ( StringTable.TableData.STRING_TABLE_STATUS_MES_1678 ),
				StringTable.GetStringTable ( StringTable.TableData.STRING_TABLE_MESSAGE_MES_0_24 ),
				false, true
			);
		}

		// Keeps isReceiving true until the result dialog reference reads as null.
		yield return new WaitWhile(() => okw != null);

		isReceiving = false;
	}

	/// <summary>
	/// Shows the connecting dialog during the wait, then starts ReceiptTask as a separate
	/// coroutine. The original click coroutine has already returned by then.
	/// </summary>
	IEnumerator ReceiptRetryExec(int time) {
		CommonUtil.CreateConnectDialog();

		yield return new WaitForSeconds(time);

		StartCoroutine(ReceiptTask());
	}

	/// <summary>
	/// Dispatches by the clicked GameObject's name inside a coroutine, so the receipt flow can
	/// yield.
	/// </summary>
	public override void OnChildClick (GameObject component) {
		StartCoroutine(OnClickTask(component));
	}

	IEnumerator OnClickTask(GameObject component) {
		switch (component.name) {
		// Only the receipt button is handled, and any other child click does nothing.
		case "ReceiptButton":
			yield return ReceiptTask();
			break;
		}
	}

	/// <summary>
	/// Returns focus targets in order: description panel, count input, then the receipt button. The
	/// button is found as the parent of its label.
	/// </summary>
	public List<GameObject> GetFocusObjList() {
		var add_list = new List<GameObject>();
		add_list.AddRange(m_ItemDescPanel.GetFocusObjList());
		add_list.AddRange(m_CountInput.GetFocusObjList());

		// 受け取りボタン.
		add_list.Add(m_ReceiptButtonLabel.transform.parent.gameObject);

		return add_list;
	}
}
