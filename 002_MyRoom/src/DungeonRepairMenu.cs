/*
 * Works out whether the player can use the repair-point item set for the platform, then reports a
 * yes/no and the item number to the creator's callback and destroys itself. Create stores the
 * callback, Start runs InitInfo, and InitInfo asks CheckHaveOpenItem, which first claims the item
 * from system mail if it is attached and then checks the bag. A held item leads to a yes/no
 * confirmation, while a missing one opens the buy dialog and, on OK, checks ownership again.
 */
using UnityEngine;
using System.Collections;

public class DungeonRepairMenu : MonoBehaviour {

	InventoryListResponsePacket.Bag[] Bag { get { return QuestOrderCategoryMenu.instance.Bag; } }
	InventoryListResponsePacket.Bag[] Garage { get { return QuestOrderCategoryMenu.instance.Garage; } }

	private System.Action<bool,int> m_Result;

	public static DungeonRepairMenu Create( System.Action<bool,int> in_result )
	{
		// m_Result is set here, before Start's coroutine can reach WindowClose.
		DungeonRepairMenu component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, @"DungeonRepair/DungeonRepairMenu").GetComponent<DungeonRepairMenu>();
		component.m_Result = in_result;
		return component;
	}

	private void Start()
	{
		StartCoroutine(InitInfo());
	}

	IEnumerator InitInfo()
	{
		var repair_point_item_no = TorrelixSetting.Instance.GetDataOnPlatform().ACShopItemIdDungeonPoint;
		// An item number of zero or less means no repair item is configured, so the menu closes
		// with false at once.
		if( repair_point_item_no > 0 )
		{
			bool isHaveItem = false;
			// isHaveItem is filled before this yield finishes, because CheckHaveOpenItem calls its
			// callback as its last step.
			yield return CheckHaveOpenItem( (res)=>{
					isHaveItem = res;
				}
				, repair_point_item_no
			);
			if( isHaveItem )
			{
				var item_data = GlobalResources.GLOBAL_RESOURCES.itemData.find( repair_point_item_no );
				YesNoExec.Create( (res2)=>{
						if( res2 )
						{
							WindowClose( true, repair_point_item_no );
						}
						else
						{
							WindowClose( false, repair_point_item_no );
						}
					}
					,
					StringTable.GetStringTable( StringTable.TableData.DUNGEON_REPAIR_WINDOW_TITLE )
					,
					StringTable.GetStringTable( StringTable.TableData.DUNGEON_REPAIR_WINDOW_BODY ) + " " + item_data.jpName
					,
					true
					);
			}
			else
			{
				DungeonRepairItemBuyDialog.Create( (res2)=>{
						if( res2 == GameConstants.WindowResult.OK )
						{
							// Ownership is checked again after the buy dialog, so the result shows
							// whether the item actually arrived.
							StartCoroutine(
								CheckHaveOpenItem(
									(have_item)=>
									{
										WindowClose(have_item, repair_point_item_no);
									}
									,
									repair_point_item_no
								)
							);
						}
						else if( res2 == GameConstants.WindowResult.Sub ) //運営報酬を取る
						{
							WindowClose(false, repair_point_item_no);
						}else if( res2 == GameConstants.WindowResult.Back ) //アイテムもらわない
						{
							WindowClose(false, repair_point_item_no);
						}
					}
				);
			}
		}else
		{
			WindowClose(false, repair_point_item_no);
		}
	}

	private void WindowClose( bool b, int item_no )
	{
		// The callback runs before the object is destroyed.
		m_Result( b, item_no );
		Object.Destroy(gameObject);
	}

	IEnumerator CheckHaveOpenItem( System.Action<bool> result, int itemNo )
	{
		CommonUtilBase.CreateConnectDialog();

		//運営報酬にアイテムを持っているかを確認
		MailInfo? mailInfo = default(MailInfo?);
		yield return CommonApi.MailLoadListStart((MailInfo[] dst) =>
		{
			foreach(var element in dst)
			{
				if( element.appended_item_count > 0 )
				{
					// Only the first system mail carrying this item is kept.
					if( element.appended_item_no == itemNo ) //指定したアイテムを持っている
					{
						mailInfo = element;
						break;
					}
				}
			}
		}, MailGroup.SYSTEM);
		if( mailInfo.HasValue )
		{
			//持っているなら受け取る
			yield return CommonApi.MailGainItemStart((res)=>
			{
			} , MailGroup.SYSTEM, mailInfo.Value.mail_no, 1);
		}

		// The bag is checked whatever the claim returned, so true means the item is held, whether
		// from before or from mail.
		bool inBag=false;
		//実際に持てたか確認
		yield return CommonApi.GetInventoryItemListStart((res) => {
			
			for( int i = 0; i < res.inBag.Length; ++i )
			{
				var bag = res.inBag[i];
				if( bag.itemNo == itemNo )
				{
					inBag = true;
					break;
				}
			}
		});
	
		// The connection dialog is removed before the result is reported.
		CommonUtilBase.DeleteConnectDialog();
		
		if( inBag ) //修理ポイントを持ってるならフィールドで使用する？はい、いいえ
		{
			result(true);
		}else //修理ポイントを持ってないならダイアログを出して閉じる？はい、いいえ
		{
			result(false);
		}
	}
}
