/*
 * Runs an item deposit and retrieve screen. It loads items from one of three sources: the
 * inventory bag, a garage listing, or a server retrieve list. It keeps the items with a known item
 * element, sorts them into per-kind lists, and runs the confirm, server exchange and result
 * dialogs. Start opens the select window, and each deposit or retrieve window reopens it from its
 * close callback. The per-kind lists are shared state, rebuilt by DepositInit or RetrieveInit
 * before each window and each deposit or retrieve task.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class SyvoDexUIManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so other windows reach the live manager through it; a later instance
	/// overwrites it.
	/// </summary>
	public static SyvoDexUIManager inst;

	/// <summary>
	/// MAX is only a bound, because Awake creates one list for each value below it. A new kind must
	/// go before MAX or its lookups will miss.
	/// </summary>
	public enum ItemKind
	{
		ALL,
		USE,
		WEAPON,
		CLOTH,
		AVA_WEAPON,
		AVA_CLOTH,
		COLLECT,

		SORT_FILTER,

		MAX
	}

	/// <summary>
	/// The deposit path uses the constructor, which leaves serialCode empty. The retrieve path
	/// starts from the default struct and fills itemNo and serialCode itself.
	/// </summary>
	public struct SyvoDexData
	{
		public InventoryListResponsePacket.Bag bag;
		public string serialCode;
		public SyvoDexData(InventoryListResponsePacket.Bag bag)
		{
			this.bag = bag;
			this.serialCode = string.Empty;
		}
	}

	private bool isWait;
	public bool IsWait {
		get{
			return isWait;
		}
		set{
			isWait = value;
		}
	}
	/// <summary>
	/// An accepted item sits in the ALL list and, when its kind matches, in one kind list as well.
	/// </summary>
	private CompactDictionary<ItemKind, List<SyvoDexData>> itemDic;
		

	//!< インベントリデータのBagを返す
	public InventoryListResponsePacket.Bag[] GetItemBagInfos()
	{
		// Projects into a new array on each call, so callers get a snapshot rather than the stored
		// list.
		return itemDic[ItemKind.ALL].Select(m => m.bag).ToArray();
	}
	public List<InventoryListResponsePacket.Bag> GetItemBagInfos(ItemKind kind)
	{
		return itemDic[kind].Select(m => m.bag).ToList();
	}
	public int GetItemBagInfosCount(ItemKind kind)
	{
		return itemDic[kind].Count;
	}
	public List<SyvoDexData> GetSyvoDexData()
	{
		// Returns the stored list itself; the next DepositInit or RetrieveInit clears and refills
		// it in place.
		return itemDic[ItemKind.ALL];
	}

	/// <summary>
	/// Records the source of the last DepositInit so that ItemDepositTask reloads from the same
	/// source.
	/// </summary>
	private bool isInventoryIsBag = true;

	/** 各アイテムのリストをクリア */
	private void AllListClear()
	{
		foreach(var item in itemDic.Values)
		{
			item.Clear();
		}
	}

	//!< 各アイテム分類ごとにDicを追加
	private void AddItemDic(SyvoDexData item)
	{
		// Every item goes into ALL first, then into at most one kind list. ARMOR maps to CLOTH and
		// AVA_ARMOR to AVA_CLOTH; any other kind stays only in ALL.
		this.itemDic[ItemKind.ALL].Add(item);

		switch ((ItemElementBase.NewItemKind)item.bag.itemElement.itemKind)
		{
			case ItemElementBase.NewItemKind.USE:
				this.itemDic[ItemKind.USE].Add(item);
				break;

			case ItemElementBase.NewItemKind.WEAPON:
				this.itemDic[ItemKind.WEAPON].Add(item);
				break;

			case ItemElementBase.NewItemKind.ARMOR:
				this.itemDic[ItemKind.CLOTH].Add(item);
				break;

			case ItemElementBase.NewItemKind.AVA_WEAPON:
				this.itemDic[ItemKind.AVA_WEAPON].Add(item);
				break;

			case ItemElementBase.NewItemKind.AVA_ARMOR:
				this.itemDic[ItemKind.AVA_CLOTH].Add(item);
				break;

			case ItemElementBase.NewItemKind.COLLECT:
				this.itemDic[ItemKind.COLLECT].Add(item);
				break;

		}
	}

	void Awake()
	{
		inst = this;

		// Hides the main UI for the lifetime of this screen; allDelete shows it again.
		UIManager.MainUIVisible = false;

		itemDic = new CompactDictionary<ItemKind, List<SyvoDexData>>();
		// Creates a list for every kind from ALL up to SORT_FILTER, so indexing itemDic by any
		// kind never misses. This must run before any Init call.
		for(var i = 0; i < (int)ItemKind.MAX; i++)
		{
			itemDic.Add((ItemKind)i,new List<SyvoDexData>());
		}
	}

	// Use this for initialization
	void Start () {
		
		CreateSelectWindow();
	}

	public void CreateSelectWindow()
	{
		SyvoDexSelectWindow.Create();
	}
	
	public IEnumerator CreateDepositWindow()
	{
		CommonUtilBase.CreateConnectDialog();
		// Waiting on the nested coroutine keeps the connect dialog up until the lists are filled
		// and only then opens the window.
		yield return StartCoroutine(DepositInit(true));
		CommonUtilBase.DeleteConnectDialog();
		SyvoDexDepositWindow.Create(res => 
			{
				CreateSelectWindow();
			});
	}
	public IEnumerator CreateRetrieveWindow()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return StartCoroutine(RetrieveInit());
		CommonUtilBase.DeleteConnectDialog();
		SyvoDexRetrieveWindow.Create(res => 
			{
				CreateSelectWindow();
			});
	}

	public IEnumerator DepositInit(bool isBag = true)
	{
		AllListClear();

		InventoryListResponsePacket.Bag[] bags = null;

		// isBag picks the source: the inventory's inBag array, or the garage listing's dataS.
		if(isBag)
		{
			yield return CommonApi.GetInventoryItemListStart(res =>
				{
					bags = res.inBag;
				});
		}
		else
		{
			yield return CommonApi.ListupSyvoDexItemGarageStart(res =>
				{
					bags = res.dataS;
				});
		}

		for(var i = 0; i < bags.Length; i++)
		{
			var item = bags[i];
			if(item.enable_syvodex == false)
			{
				continue;
			}
			// index is the position in the source array, so skipped entries leave gaps. If entry 1
			// is not enabled, the kept items get 0 and 2.
			item.index = i;
			ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
			if(element == null)
			{
				continue;
			}
			item.itemElement = element;

			AddItemDic(new SyvoDexData(item));
		}

		this.isInventoryIsBag = isBag;
	}

	public IEnumerator RetrieveInit()
	{
		// Only itemNo and serialCode are filled. If the result is not OK, the list stays empty,
		// and every kind list ends up empty after the clear below.
		List<SyvoDexData> bags = new List<SyvoDexData>();
		yield return NetManager.inst.ExchangePacket<SyvodexItemListResponsePacket>(res =>
				{
					if(res.result == ServerApiResult.GAMEAPIRESULT_OK)
					{
						foreach(var retrieveItem in res.retrieveItems)
						{
							var item = new SyvoDexData();
							item.bag.itemNo = retrieveItem.itemNo;
							item.serialCode = retrieveItem.serialCode;

							bags.Add(item);
						}
					}
				}
				, new SyvodexItemListRequestPacket ());

		// The clear comes after the exchange, so the old lists stay readable while the request is
		// pending.
		AllListClear();

		for(var i = 0; i < bags.Count; i++)
		{
			var item = bags[i];
			item.bag.index = i;
			ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.bag.itemNo);
			if(element == null)
			{
				continue;
			}
			item.bag.itemElement = element;

			AddItemDic(item);
		}
	}

	public IEnumerator ItemDepositTask(InventoryListResponsePacket.Bag item, System.Action okResult)
	{
		// Reloads before confirming. If the item has no element, okResult runs at once, with no
		// dialog and no request.
		yield return StartCoroutine(DepositInit(isInventoryIsBag));

		ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
		if(element == null)
		{
			okResult();
			yield break;
		}

		bool isDeposit = false;
        YesNoExec ynw = YesNoExec.Create(res =>
			{
				isDeposit = res;
			}, StringTable.GetStringTable(StringTable.TableData.ITEM_SYVODEX_DEPOSIT_TITLE), 
			StringTable.GetStringTable(StringTable.TableData.ITEM_SYVODEX_DEPOSIT_TEXT));
		
		// A Unity object tests false once destroyed, so this waits until the yes/no dialog has
		// closed.
		yield return new WaitWhile(() =>
			{
				return ynw;
			});



		// A declined dialog ends the task without calling okResult.
		if(isDeposit == false)
		{
			yield break;
		}

		ServerApiResult serverApiResult = ServerApiResult.GAMEAPIRESULT_OK;

		string caption = string.Empty;
		// T_6 with an empty caption is the fallback for any result the switch does not list.
		string text = StringTable.GetStringTable(StringTable.TableData.ITEM_SYVODEX_DEPOSIT_T_6);


		CommonUtilBase.CreateConnectDialog();
		yield return NetManager.inst.ExchangePacket<SyvodexDepositResponsePacket>(res =>
			{
				serverApiResult = res.result;
			}, new SyvodexDepositRequestPacket(item.itemUniqueNo) );

		CommonUtilBase.DeleteConnectDialog();

		switch(serverApiResult)
		{
			// Only success sets a caption; the error cases change just the text.
			case ServerApiResult.GAMEAPIRESULT_OK:
				caption = StringTable.GetStringTable(StringTable.TableData.ITEM_SYVODEX_TRADE_RESULT_CAPTION);
				text = StringTable.GetStringTable(StringTable.TableData.ITEM_SYVODEX_DEPOSIT_T_2); 
				break;

			case ServerApiResult.GAMEAPIRESULT_BAD_TIMING:
				text = StringTable.GetStringTable(StringTable.TableData.ITEM_SYVODEX_DEPOSIT_T_4); 
				break;

			case ServerApiResult.GAMEAPIRESULT_SYVODEX_DEPOSIT_NG_ITEM: 
				text = StringTable.GetStringTable(StringTable.TableData.ITEM_SYVODEX_DEPOSIT_T_5); 
				break;

			case ServerApiResult.GAMEAPIRESULT_NO_SUCH_ITEMSTACK: 
				text = StringTable.GetStringTable(StringTable.TableData.ITEM_SYVODEX_DEPOSIT_T_7); 
				break;

			case ServerApiResult.GAMEAPIRESULT_INVALID_TYPE:
				text = StringTable.GetStringTable(StringTable.TableData.ITEM_SYVODEX_DEPOSIT_T_8); 
				break;

			case ServerApiResult.GAMEAPIRESULT_TIMEOUT:
				text = StringTable.GetStringTable(StringTable.TableData.ITEM_SYVODEX_DEPOSIT_T_9); 
				break;

			default:
				break;
		}


		OkWindowExec okw = OkWindowExec.Create(res =>
			{
			}, caption, text);

		yield return new WaitWhile(() =>
			{
				return okw;
			});

		// okResult runs only on success, and only after the user has dismissed the result window.
		if(serverApiResult == ServerApiResult.GAMEAPIRESULT_OK)
		{
			okResult();
		}
	}

	public IEnumerator ItemRetrieveTask(string serialCode, System.Action okResult)
	{
		// The retrieve request sends serialCode as given, after the lists are refreshed.
		yield return StartCoroutine(RetrieveInit());

		string caption = string.Empty;
		string text = 
			StringTable.GetStringTable(StringTable.TableData.ITEM_SYVODEX_RETRIEVE_6);

		ServerApiResult serverApiResult = ServerApiResult.GAMEAPIRESULT_OK;
		CommonUtilBase.CreateConnectDialog();
		yield return NetManager.inst.ExchangePacket<SyvodexRetrieveResponsePacket>(res =>
			{
				serverApiResult = res.result;
			}, new SyvodexRetrieveRequestPacket(serialCode) );

		CommonUtilBase.DeleteConnectDialog();

		// There is no default branch, so unlisted results keep the RETRIEVE_6 text and an empty
		// caption.
		switch (serverApiResult) {
			case ServerApiResult.GAMEAPIRESULT_OK:
				caption = StringTable.GetStringTable(StringTable.TableData.ITEM_SYVODEX_TRADE_RESULT_CAPTION_2);
				text = StringTable.GetStringTable(StringTable.TableData.ITEM_SYVODEX_RETRIEVE_2);
				break;

			case ServerApiResult.GAMEAPIRESULT_BAD_TIMING:
				text = StringTable.GetStringTable(StringTable.TableData.ITEM_SYVODEX_RETRIEVE_4);
				break;

			case ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW:
				text = StringTable.GetStringTable(StringTable.TableData.ITEM_SYVODEX_RETRIEVE_5);
				break;

			case ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER:
				text = StringTable.GetStringTable(StringTable.TableData.ITEM_SYVODEX_RETRIEVE_7);
				break;

			case ServerApiResult.GAMEAPIRESULT_TIMEOUT:
				text = StringTable.GetStringTable(StringTable.TableData.ITEM_SYVODEX_RETRIEVE_8);
				break;

		}


		OkWindowExec okw = OkWindowExec.Create(res =>
			{
			}, caption, text);

		yield return new WaitWhile(() =>
			{
				return okw;
			});

		if(serverApiResult == ServerApiResult.GAMEAPIRESULT_OK)
		{
			okResult();
		}
	}

	public void AllDelete()
	{
		this.allDelete();
	}

	private void allDelete()
	{
		// Shows the main UI again before the immediate destroy, which triggers OnDestroy and sets
		// isFinish.
		UIManager.MainUIVisible = true;
		DestroyImmediate(this.gameObject);
	}

	private bool isFinish = false;

	/// <summary>
	/// The SyvoDex has been closed (its object destroyed).
	/// </summary>
	public bool IsFinish()
	{
		// Lets callers poll for the end of the screen, since it turns true only in OnDestroy.
		return isFinish;
	}

	private void OnDestroy()
	{
		isFinish = true;
	}
}
