/*
 * Lets the player discard part or all of one bag item stack. Create instantiates the window
 * prefab, and Init fills the item bar and sets the count input to a range of 1 up to the stack
 * size. Pressing the destroy button hides the window and asks yes/no. CheckValuableItem then
 * fetches full item info and, if the valuable finder matches, asks for a second confirmation
 * before DestroyTask sends the dump request. On OK, matching shortcuts are cleared or given the
 * remaining count, quest progress is updated, and a completion dialog reports Success through
 * m_Result; the NG results, back paths and cancels report Cancel and destroy the GameObject.
 */
#pragma warning disable 0219
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アイテム破棄.
/// </summary>
public class ItemDestroyWindow : UiPanelControl
{
	[SerializeField]
	UILabel m_TitleLabel;
	[SerializeField]
	UILabel m_DestroyButtonLabel;
	[SerializeField]
	UILabel m_BackButtonLabel;
	[SerializeField]
	UILabel m_TextLabel;
	[SerializeField]
	DispItemBarBase m_DispItemBar;
	[SerializeField]
	CountInput m_CountInput;

	/// <summary>
	/// The stack being discarded: itemUniqueNo identifies it to the server and to shortcuts, and
	/// itemCount is the upper bound of the count input.
	/// </summary>
	InventoryListResponsePacket.Bag m_Bag;
	ItemElement m_Element;

	/// <summary>
	/// Callback set in Init; each closing path calls it with Cancel or Success just before
	/// DestroyImmediate.
	/// </summary>
	System.Action<GameConstants.WindowResult> m_Result;

	UIFocusableComponent m_FocusCom;
	/// <summary>
	/// False while the window is hidden behind confirmation dialogs, so OnBackKey ignores back
	/// presses then; set true in Awake and again when the player answers No.
	/// </summary>
	bool isWindowDisp{ get; set; }

	public static ItemDestroyWindow Create(System.Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag in_Bag)
	{
		ItemDestroyWindow comp = CommonApiBase.CreateUi("DLCPrefab/ItemCRUDRoot", "ItemDestroyWindow").GetComponent<ItemDestroyWindow>();
		// Init runs right after the component is fetched, so the caller gets a window already
		// bound to the bag and callback.
		comp.Init(res, in_Bag);
		return comp;
	}

	private void Init(System.Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag in_Bag)
	{
		m_Result = res;
		m_Bag = in_Bag;
		// Looked up by itemNo and reused for the icon, the displayed name, quest progress and the
		// ItemInfo rebuilt for shortcuts.
		m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Bag.itemNo);

		m_DispItemBar.SetItemIcon(m_Element);
		// Element icon and parameter text start cleared; SetWeaponInfo or SetArmorInfo can fill
		// them afterwards for equipment.
		m_DispItemBar.ElementIconPath = string.Empty;
		m_DispItemBar.ParamLabel.text = string.Empty;
		m_DispItemBar.NameLabel.text = m_Element.jpName;
		m_DispItemBar.CommonParts.Reset();

		m_CountInput.MinCnt = 1;//最小数
		// The count defaults to the whole stack: a stack of 5 gives a range of 1 to 5, starting at
		// 5.
		m_CountInput.MaxCnt = m_Bag.itemCount;
		m_CountInput.NowCnt = m_Bag.itemCount;
	}

	public void SetWeaponInfo( CommonUtilBase.WeaponUniqueInfos weapon )
	{
		m_DispItemBar.NameLabel.text = weapon.name;
		m_DispItemBar.ParamLabel.text = weapon.param;
		m_DispItemBar.ElementIconPath = weapon.ElementIconPath;
		m_DispItemBar.CommonParts.SetInfoEx( weapon );
	}

	public void SetArmorInfo( CommonUtilBase.ClothUniqueInfos cloth )
	{
		m_DispItemBar.NameLabel.text = cloth.name;
		m_DispItemBar.ParamLabel.text = cloth.param;
		m_DispItemBar.ElementIconPath = cloth.ElementIconPath;
		m_DispItemBar.CommonParts.SetInfoEx( cloth );
	}

	protected override void Awake()
	{
		base.Awake();
		isWindowDisp = true;

		m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.ST_335 );
		m_TextLabel.text = StringTable.GetStringTable( StringTable.TableData.ST_336 );
		m_DestroyButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.ST_337 );
		m_BackButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.ST_001 );//"戻る"

		SetFocus();
	}

	IEnumerator DestroyTask()
	{
		while(true)
		{
			InventoryDumpResponsePacket inventoryDumpResPacket = null;

			// 通信中表示
			CommonUtilBase.CreateConnectDialog();
			// インベントリダンプ(アイテム破棄)
			yield return NetManager.inst.ExchangePacket<InventoryDumpResponsePacket>( (InventoryDumpResponsePacket dst) => { inventoryDumpResPacket = dst;} , 
				new InventoryDumpRequestPacket(m_Bag.itemUniqueNo, (short)m_CountInput.NowCnt));
			// 通信中表示削除
			CommonUtilBase.DeleteConnectDialog();

			// Each NG result shows an OK dialog with its own message and ends the task; any other
			// result falls through to the OK check below.
			switch (inventoryDumpResPacket.inResult) {
			case InventoryDumpResponsePacket.Result.NG_EQUIP:
				OkWindowExec.Create(
					(bool res)=>{
						// The NG_EQUIP, NG_NON and NG dialogs all report Cancel to the caller. Only
						// the OK path reports Sussece.
						m_Result(GameConstants.WindowResult.Cancel);
						DestroyImmediate(this.gameObject);
					},
					StringTable.GetStringTable(StringTable.TableData.ST_299),	// タイトル　手動
					StringTable.GetStringTable(StringTable.TableData.ST_310)
				);
				yield break;
			case InventoryDumpResponsePacket.Result.NG_NON:
				OkWindowExec.Create(
					(bool res)=>{
						m_Result(GameConstants.WindowResult.Cancel);
						DestroyImmediate(this.gameObject);
					},
					StringTable.GetStringTable(StringTable.TableData.ST_299),	// タイトル　手動
					StringTable.GetStringTable(StringTable.TableData.ST_311)
				);
				yield break;
			case InventoryDumpResponsePacket.Result.NG:
				OkWindowExec.Create(
					(bool res)=>{
						m_Result(GameConstants.WindowResult.Cancel);
						DestroyImmediate(this.gameObject);
					},
					StringTable.GetStringTable(StringTable.TableData.ST_299),	// タイトル　手動
					StringTable.GetStringTable(StringTable.TableData.ST_312)
				);
				yield break;
			default:
				break;
			}

			// Only OK gets past this point. Any result not listed above ends the task here
			// with no dialog and no call to m_Result, and the window stays hidden.
			if (inventoryDumpResPacket.inResult != InventoryDumpResponsePacket.Result.OK)
				yield break;

			//ショートカットに登録されているアイテムなら削除する
			int n = m_Bag.itemCount - m_CountInput.NowCnt;
			// n is what stays in the stack after the discard. With 5 held and 3 discarded, n is 2,
			// and matching shortcuts get a new ItemInfo with count 2. Discarding all 5 gives 0, so
			// the slot is emptied and saved.
			object[] shortcutArray = ShortCutManager.m_inst.myCharaShortcut.shortcutData;
			ItemShortcutData data;
			// Walks every shortcut slot, skips entries that are not item shortcuts, and acts only
			// on slots holding this stack's unique id.
			for (int i = 0; i < shortcutArray.Length; i++)
			{
				if (shortcutArray[i] is ItemShortcutData)
				{
					data = (ItemShortcutData)shortcutArray[i];
					if (data.itemUniqueID == m_Bag.itemUniqueNo)
					{
						//ショートカットを破棄
						if (n <= 0)
						{
							data.itemUniqueID = 0;
							data.itemInfo = null;
							ShortCutManager.m_inst.ShortcutSave<ItemShortcutData> (data, ShortcutKind.Item, i, data.itemUniqueID.ToString ()) ;
						}
						else
						{
							ItemInfo info = new ItemInfo(m_Bag.itemUniqueNo, m_Bag.itemNo, n, m_Bag.locked);
							info.SetInfo(m_Element);
							data.itemInfo = info;
							// The partial-discard path updates the slot with ShortcutSet rather
							// than ShortcutSave.
							ShortCutManager.m_inst.myCharaShortcut.ShortcutSet<ItemShortcutData>(i, data);
						}

						// Buttons are refreshed once for each matching slot.
						ShortCutManager.m_inst.ShortCutButtonUpdate();
					}
				}
			}

			// アイテム所持数クエスト進捗処理
			SceneManager.questProgressManager.SetTargetItemInfo(m_Element.itemNo, -m_CountInput.NowCnt);

			//破棄完了ダイアログ
			OkWindowExec.Create(
				(bool res)=>{
					m_Result(GameConstants.WindowResult.Success);
					DestroyImmediate(this.gameObject);
				},
				StringTable.GetStringTable(StringTable.TableData.ST_340),
				string.Format(StringTable.GetStringTable(StringTable.TableData.ST_341), "\n\n\n" + m_Element.jpName + "\n" + m_CountInput.NowCnt + "個")
			);

			yield break;
		}
	}

	public override void OnChildClick(GameObject component)
	{
		// Each click runs as its own coroutine; the while loops in these tasks all end with yield
		// break on their first pass, so each runs once.
		StartCoroutine(OnClickTask(component));
	}

	IEnumerator OnClickTask(GameObject component)
	{
		while(true)
		{
			string name = component.name;

			// 破棄ボタン
			if( name == "DestroyButton" )
			{
				// The window is hidden before the yes/no dialog. Answering No reactivates the
				// whole object and clears the back-key guard; answering Yes moves on to the
				// valuable-item check.
				isWindowDisp = false;

				CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);

				// 破棄確認
				// -> 貴重品チェック
				YesNoExec.Create(
					(bool res)=>{
						if( res )
						{
							StartCoroutine(CheckValuableItem());
						}
						else
						{
							CommonUtilBase.SetActiveRecursively(this.gameObject, true);
							isWindowDisp = true;
						}
					},
					StringTable.GetStringTable(StringTable.TableData.ST_339),
					string.Format(StringTable.GetStringTable(StringTable.TableData.ST_305), "\n\n\n"+m_Element.jpName+"\n"+m_CountInput.NowCnt+ "個を破棄しますか?") + "\n" + StringTable.GetStringTable(StringTable.TableData.ST_306) );
			}
			// 戻るボタン
			if( name == "BackButton" )
			{
				ClickBackButton();
			}

			yield break;
		}
	}

	IEnumerator CheckValuableItem()
	{
		while (true)
		{
			// Only this one stack is converted to full item info, from the bag inventory.
			long[] uniqueIds = new long[]{ m_Bag.itemUniqueNo };

            FullItemInfo[] items = new FullItemInfo[] { };

            CommonUtilBase.CreateConnectDialog();
            yield return CommonUtil.ConvertUniqueIdsToFullItemInfos(uniqueIds, InventoryType.BAG, (result) =>
            {
                ItemFinderDirector itemFinderDirector = new ItemFinderDirector();
                ItemFinder itemFinder = itemFinderDirector.Create(new ValuableItemFinderBuilder());

                // The valuable finder keeps only matching items. The first match's amount is
                // overwritten with the discard count, so the confirmation receives the number
                // being discarded rather than the number held.
                items = itemFinder.FindItems(result);

				if( items.Length > 0 )
				{
					// 破棄数を上書き
					items[0].item_amount = (short)m_CountInput.NowCnt;
				}
            });
            CommonUtilBase.DeleteConnectDialog();

            // items starts as an empty array, so when nothing valuable is found the dump starts
            // without the extra confirmation.
            if (items.Length > 0 )
            {
                CommonUtil.CreateValuableItemConfirmationWindow(
                    (confirmation_result) =>
                    {
						// Cancelling the valuable confirmation closes the whole window with Cancel
						// instead of returning to the count screen.
						if (confirmation_result == ValuableItemConfirmationResult.kConfirmationCancel)
						{
							ClickBackButton();
						}
						else
						{
							StartCoroutine(DestroyTask());
						}
                    },
					StringTable.GetStringTable(StringTable.TableData.ST_4427),
					StringTable.GetStringTable(StringTable.TableData.ST_4428),
					StringTable.GetStringTable(StringTable.TableData.ST_4429),
					StringTable.GetStringTable(StringTable.TableData.ST_337), //"破棄する"
                    items,
                    gameObject);
                // Both branches break out of the loop after starting the next step, so the check
                // runs once.
                break;
            }
            else
            {
                StartCoroutine(DestroyTask());
                break;
            }
        }
	}

	void ClickBackButton()
	{
		m_Result(GameConstants.WindowResult.Cancel);
		DestroyImmediate(this.gameObject);
	}

	public override void OnBackKey()
	{
		// Ignored while a confirmation dialog is up, so the back key cannot close the window from
		// behind it.
		if (isWindowDisp == true)
		{
			m_Result(GameConstants.WindowResult.Cancel);
			DestroyImmediate(this.gameObject);
		}
	}

	void SetFocus()
	{
		// Focus moves horizontally over the count input's objects, then the destroy button and the
		// back button; the parents of their labels are used as the focus targets.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray() , UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject );
	}

	List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();

		objList.AddRange( m_CountInput.GetFocusObjList() );
		objList.Add( m_DestroyButtonLabel.transform.parent.gameObject );
		objList.Add( m_BackButtonLabel.transform.parent.gameObject );
		
		return objList;
	}
}
