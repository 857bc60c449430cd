/*
 * Shows a confirmation panel for evolving one equipment item and, once confirmed, sends the
 * evolution request and moves to a result screen. Init must run first: it takes the selected item,
 * recipe, inventory list and bonus items from the recipe info, then fills the preview bar, the
 * material bars and the auxiliary item list. The evolution button runs ClickEvolutionButton, which
 * gathers material unique numbers from the inventory and the manager's MatEquipItem array and
 * submits them with the recipe number. It then reports the server result and refreshes
 * inventory-dependent state. m_isBackKey gates the back key so it cancels only after Init and
 * outside a running request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipEvolutionConfirmMenu : UiPanelControl
{
	/// <summary>
	/// Compared against ItemElement.itemKind in SetMatBar to choose whether a material bar fetches
	/// weapon or cloth details; bars for any other kind keep only the SetItemInfo display.
	/// </summary>
	private const int ITEM_KIND_WEAPON = 2;
	private const int ITEM_KIND_CLOTH = 3;

	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_Msglabel;
	[SerializeField]
	private UILabel m_EvolutionButtonLabel;
	[SerializeField]
	private UILabel m_CancelButtonLabel;
	[SerializeField]
	private EquipEvolutionDispBar m_DispBar;
	[SerializeField]
	private UILabel m_EvoLabel;
	[SerializeField]
	private UILabel m_MatLabel;
	[SerializeField]
	private DispItemBarBase[] m_MatDispBars;
	[SerializeField]
	private UILabel m_AuxiliaryItemLabel;
	[SerializeField]
	private BarListManager m_AuxiliaryItemList;

	/// <summary>
	/// The item being evolved: it is excluded from material gathering and placed first in the
	/// request's material list.
	/// </summary>
	private InventoryListResponsePacket.Bag m_SelectItem;
	private ClientRecipesElement m_ExecRecipie;
	/// <summary>
	/// Inventory searched for stacks that satisfy recipe materials.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_ItemList;
	/// <summary>
	/// Same list instance as info.bonusItemList, so the success item added in Init also appears
	/// there; it is sent with the request only when non-empty.
	/// </summary>
	private List<MinimumItemInfo> m_UseBonusItemList;
	private EquipEvolutionMenu.EvolutionRecipeInfo m_EvoInfo;
	/// <summary>
	/// False until Init finishes and while an evolution request is in flight, so OnBackKey cannot
	/// switch menus before the panel is filled or during the server call.
	/// </summary>
	private bool m_isBackKey = false;
    public List<InventoryListResponsePacket.Bag> SelectedAdditionalWeaponItems { get; set; }

	protected override void Awake()
	{
		base.Awake();
		SetText();
		SetFocus();
	}

	private void SetText()
	{
		m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.EquipEvoMenu_Title );
		m_Msglabel.text = StringTable.GetStringTable( StringTable.TableData.EvoConfir_Msg );
		m_EvolutionButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.EquipEvoCompSkillMenu_Evolution );
		m_CancelButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.Btn_Cancel );
		// m_MatLabel and m_EvoLabel are null-checked, so a panel without these labels still works;
		// the other labels are dereferenced directly.
		if( m_MatLabel != null )
		{
			m_MatLabel.text = StringTable.GetStringTable( StringTable.TableData.EvoConfir_Panel );
		}
		if( m_EvoLabel != null )
		{
			m_EvoLabel.text = StringTable.GetStringTable( StringTable.TableData.WEvoConfirPanel_EvoTitle );
		}
		m_AuxiliaryItemLabel.text = StringTable.GetStringTable( StringTable.TableData.EvoConfir_EvoMat );
	}

	public void Init( EquipEvolutionMenu.EvolutionRecipeInfo info, bool isUseSucessItem )
	{
		m_EvoInfo = info;
		m_UseBonusItemList = info.bonusItemList;
		m_SelectItem = info.item;
		m_ExecRecipie = info.ele;
		m_ItemList = info.allItemList;
		MinimumItemInfo useSucessInfo;
		// Because m_UseBonusItemList references info.bonusItemList, this Add also raises the count
		// read below, so the success item gets its own auxiliary bar.
		if( isUseSucessItem )
		{
			useSucessInfo = EquipEvolutionMenuManager.Inst.GetUseSucesccItemInfo();
			m_UseBonusItemList.Add( useSucessInfo );
		}
		ItemElement useItemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find( m_SelectItem.itemNo );
		m_DispBar.NameLabel.text = info.nameLabel;
		m_DispBar.CommonParts.SetInfoEx( info );
		m_DispBar.ParamLabel.text = info.paramLabel;
		m_DispBar.SetItemIcon( useItemElement );
		if( info.attIconName != string.Empty )
		{
			m_DispBar.ElementIcon.enabled = true;
			m_DispBar.ElementIcon.spriteName = info.attIconName;
		}
		else
		{
			m_DispBar.ElementIcon.enabled = false;
		}
		// Material bars are filled in a coroutine because weapon and cloth details arrive through
		// yielded calls.
		if( m_MatDispBars != null )
		{
			StartCoroutine( SetMatBar() );
		}
		//進化アイテム表示
		EquipEvolutionAuxiliaryItemBar.BarMetaData[] barMetas;
		int count = info.bonusItemList.Count;
		int i;

		// With no bonus items, a single (0, 0) entry is still supplied, so the list shows one bar
		// rather than none.
		if( count == 0 )
		{
			barMetas = new EquipEvolutionAuxiliaryItemBar.BarMetaData[1];
			barMetas[0] = new EquipEvolutionAuxiliaryItemBar.BarMetaData( 0, 0 );
		}
		else
		{
			barMetas = new EquipEvolutionAuxiliaryItemBar.BarMetaData[count];

			for( i = 0 ; i < count ; ++i )
			{
				useSucessInfo = info.bonusItemList[i];
				barMetas[i] = new EquipEvolutionAuxiliaryItemBar.BarMetaData( useSucessInfo.item_no, useSucessInfo.item_amount );
			}
		}
		m_AuxiliaryItemList.meta_datas = barMetas;
		m_isBackKey = true;
	}

	private IEnumerator SetMatBar()
	{
		DispItemBarBase[] useBars = m_MatDispBars;
		InventoryListResponsePacket.Bag useItem;
		ItemElement useItemElement;
		// Every bar is hidden first and only as many as there are MatEquipItem entries are shown
		// again; entries beyond the bar count are skipped without display.
		foreach( var bar in useBars )
		{
			GameObject work = bar.gameObject;
			work.SetActive( false );
		}

		for( int i = 0 ; i < EquipEvolutionMenuManager.Inst.MatEquipItem.Length ; ++i )
		{
			if( i >= m_MatDispBars.Length )
			{
				continue;
			}
			m_MatDispBars[i].gameObject.SetActive( true );
			useItem = EquipEvolutionMenuManager.Inst.MatEquipItem[i];
			useItemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find( useItem.itemNo );
			CommonUtil.CreateConnectDialog();

			// Basic item info is set at once; weapons and cloth then overwrite name, param,
			// element icon and common parts with per-unit details from the callback.
			m_MatDispBars[i].SetItemInfo( useItemElement, null );
			if( useItemElement.itemKind == ITEM_KIND_WEAPON )
			{
				yield return CommonUtil.GetWeaponUniqueInfo( useItem, ( CommonUtilBase.WeaponUniqueInfos obj ) =>
				{
					m_MatDispBars[i].NameLabel.text = obj.name;
					m_MatDispBars[i].ParamLabel.text = obj.param;
					m_MatDispBars[i].ElementIconPath = obj.ElementIconPath;
					m_MatDispBars[i].CommonParts.SetInfoEx( obj );
				} );
			}
			else if( useItemElement.itemKind == ITEM_KIND_CLOTH )
			{
				yield return CommonUtil.GetClothUniqueInfo( useItem, ( CommonUtilBase.ClothUniqueInfos obj ) =>
				{
					m_MatDispBars[i].NameLabel.text = obj.name;
					m_MatDispBars[i].ParamLabel.text = obj.param;
					m_MatDispBars[i].ElementIconPath = obj.ElementIconPath;
					m_MatDispBars[i].CommonParts.SetInfoEx( obj );
				} );
			}
		}
		// The connect dialog is closed once, after all bars are processed.
		CommonUtil.DeleteConnectDialog();
	}

	public override void OnChildClick( GameObject component )
	{
		string compName = component.name;
		// Clicks are dispatched by GameObject name; any other name is ignored.
		switch( compName )
		{
		case "EvolutionButton":
			StartCoroutine( ClickEvolutionButton() );
			break;
		case "CancelButton":
			ClickCancelButton();
			break;
		}
	}

	public override void OnBackKey()
	{
		if( m_isBackKey == true )
		{
			ClickCancelButton();
		}
	}

	private void ClickCancelButton()
	{
		EquipEvolutionMenuManager.Inst.ChangeMainMenu();
	}

	/// <summary>
	/// Builds the material unique-number list without the armor/weapon check and without returning
	/// item numbers; unlike the coroutine overload, rewriteItems starts seeded with the first
	/// MatEquipItem's item number.
	/// </summary>
	private List<long> GetMatItemList()
	{
		List<long> retList = new List<long>();
		int num;
		List<int> rewriteItems = new List<int>();
		rewriteItems.Add( EquipEvolutionMenuManager.Inst.MatEquipItem[0].itemNo );
		ItemData itemData = GlobalResources.GLOBAL_RESOURCES.itemData;
		ItemElement useItemElement;
		// Recipe material index 0 is never collected here; each later material j is filled first
		// from unlocked inventory and then topped up from MatEquipItem.
		for( int j = 1 ; j < m_ExecRecipie.createMaterialInfos.Length ; ++j )
		{
			num = 0;
			useItemElement = itemData.find( m_ExecRecipie.createMaterialInfos[j].item_no );
			foreach( var item in m_ItemList )
			{
				if( retList.Contains( item.itemUniqueNo ) == true )
				{
					continue;
				}
				// Once an item number is taken it lands in rewriteItems, so at most one inventory
				// stack per item number is used and its whole itemCount counts. Example:
				// need_count 3 and a matching unlocked stack of 2 give num 2, and later stacks of
				// that number are skipped.
				if( rewriteItems.Contains( item.itemNo ) == true )
				{
					continue;
				}
				if( item.itemNo == EquipEvolutionMenuManager.Inst.MatEquipItem[0].itemNo )
				{
					continue;
				}
				if( m_SelectItem.itemUniqueNo == item.itemUniqueNo )
				{
					continue;
				}
				if( item.locked == true )
				{
					continue;
				}
				if( item.itemNo == m_ExecRecipie.createMaterialInfos[j].item_no )
				{
					retList.Add( item.itemUniqueNo );
					rewriteItems.Add( item.itemNo );
					num += item.itemCount;
					if( num >= m_ExecRecipie.createMaterialInfos[j].need_count )
					{
						break;
					}
				}
			}

			// Tops up from MatEquipItem, each entry counting as one unit and each item number at
			// most once; continuing the example, one eligible entry raises num from 2 to 3, and
			// the next pass breaks.
			for( int i = 0 ; i < EquipEvolutionMenuManager.Inst.MatEquipItem.Length ; ++i )
			{
				if( rewriteItems.Contains( EquipEvolutionMenuManager.Inst.MatEquipItem[i].itemNo ) == true )
				{
					continue;
				}
				if( m_ExecRecipie.createMaterialInfos[j].need_count <= num )
				{
					break;
				}
				if( retList.Contains( EquipEvolutionMenuManager.Inst.MatEquipItem[i].itemUniqueNo ) == true )
				{
					continue;
				}
				if( m_SelectItem.itemUniqueNo == EquipEvolutionMenuManager.Inst.MatEquipItem[i].itemUniqueNo )
				{
					continue;
				}

				retList.Add( EquipEvolutionMenuManager.Inst.MatEquipItem[i].itemUniqueNo );
				rewriteItems.Add( EquipEvolutionMenuManager.Inst.MatEquipItem[i].itemNo );
				++num;
			}
		}
		return retList;
	}

	/// <summary>
	/// Same gathering as the overload above, but rewriteItems starts empty and both the unique
	/// numbers and the item numbers are handed to dst. dst is called before the enumerator ends, so
	/// the caller's lists are set when its yield return resumes.
	/// </summary>
	private IEnumerator GetMatItemList( Action<List<long>, List<int>> dst )
	{
		CommonUtil.CreateConnectDialog();
		List<long> retList = new List<long>();
		int num;
		List<int> rewriteItems = new List<int>();
		ItemData itemData = GlobalResources.GLOBAL_RESOURCES.itemData;
		for( int j = 1 ; j < m_ExecRecipie.createMaterialInfos.Length ; ++j )
		{
			num = 0;
			ItemElement useItemElement = itemData.find( m_ExecRecipie.createMaterialInfos[j].item_no );
			// Materials that are neither armor nor weapon skip the inventory scan and are filled
			// only from MatEquipItem below.
			if( useItemElement.isArmor || useItemElement.isWeapon )
			{
				foreach( var item in m_ItemList )
				{
					if( retList.Contains( item.itemUniqueNo ) == true )
					{
						continue;
					}
					if( rewriteItems.Contains( item.itemNo ) == true )
					{
						continue;
					}
					if( item.itemNo == EquipEvolutionMenuManager.Inst.MatEquipItem[0].itemNo )
					{
						continue;
					}
					if( m_SelectItem.itemUniqueNo == item.itemUniqueNo )
					{
						continue;
					}
					if( item.locked == true )
					{
						continue;
					}
					if( item.itemNo == m_ExecRecipie.createMaterialInfos[j].item_no )
					{
						retList.Add( item.itemUniqueNo );
						rewriteItems.Add( item.itemNo );
						num += item.itemCount;
						if( num >= m_ExecRecipie.createMaterialInfos[j].need_count )
						{
							break;
						}
					}
				}
			}

			for( int i = 0 ; i < EquipEvolutionMenuManager.Inst.MatEquipItem.Length ; ++i )
			{
				if( rewriteItems.Contains( EquipEvolutionMenuManager.Inst.MatEquipItem[i].itemNo ) == true )
				{
					continue;
				}
				if( m_ExecRecipie.createMaterialInfos[j].need_count <= num )
				{
					break;
				}
				if( retList.Contains( EquipEvolutionMenuManager.Inst.MatEquipItem[i].itemUniqueNo ) == true )
				{
					continue;
				}
				if( m_SelectItem.itemUniqueNo == EquipEvolutionMenuManager.Inst.MatEquipItem[i].itemUniqueNo )
				{
					continue;
				}

				retList.Add( EquipEvolutionMenuManager.Inst.MatEquipItem[i].itemUniqueNo );
				rewriteItems.Add( EquipEvolutionMenuManager.Inst.MatEquipItem[i].itemNo );
				++num;
			}
		}

		dst( retList, rewriteItems );
		CommonUtil.DeleteConnectDialog();
		yield break;
	}

	private IEnumerator ClickEvolutionButton()
	{
		List<long> matList = null;
		List<int> rewriteItems = null;
		CreationResponsePacket resPacket = null;
		// The back key stays disabled for the whole request and is restored at the end, including
		// after an error dialog.
		m_isBackKey = false;
		CommonUtil.CreateConnectDialog();
		yield return GetMatItemList( ( arg1, arg2 ) =>
		{
			matList = arg1;
			rewriteItems = arg2;
		} );
		matList.Insert( 0, m_SelectItem.itemUniqueNo );//used for to fuse, so it is the first

		// The bonus-item overload of CreationStart is used only when bonus items exist; both calls
		// send the same recipe, materials and item numbers.
		if( m_UseBonusItemList.Count == 0 )
		{
			yield return CommonApi.CreationStart( ( CreationResponsePacket arg1 ) =>
			{
				resPacket = arg1;
			}, CreatinRequest.CreationMode.Evolution, m_ExecRecipie.recipe_no, matList.ToArray(), rewriteItems.ToArray() );
		}
		else
		{
			yield return CommonApi.CreationStart( ( CreationResponsePacket arg1 ) =>
			{
				resPacket = arg1;
			}, CreatinRequest.CreationMode.Evolution, m_ExecRecipie.recipe_no, matList.ToArray(), m_UseBonusItemList.ToArray(), rewriteItems.ToArray() );
		}
		CommonUtil.DeleteConnectDialog();

		if( resPacket.result == ServerApiResult.GAMEAPIRESULT_OK )
		{
			// An OK result with item_no 0 is treated as a failed evolution, not as an error.
			if( resPacket.item_no == 0 )
			{
				EquipEvolutionMenuManager.Inst.ChangeResultFailMenu();
			}
			else
			{
				// The item id is parsed from the first value of a constant entry, and bonus
				// amounts with that id are summed for the success menu. Example: two such bonus
				// entries with amounts 1 and 2 give 3.
				int useTanginItemId = int.Parse( GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.EVOLUTIONLEVEL_SAVE_ITEM ).value[0] );
				int useTanginBonusCount = 0;
				foreach( var item in m_UseBonusItemList )
				{
					if( item.item_no == useTanginItemId )
					{
						useTanginBonusCount += item.item_amount;
					}
				}
				EquipEvolutionMenuManager.Inst.ChangeResultSuccessMenu( m_ExecRecipie, useTanginBonusCount, m_EvoInfo, resPacket );
			}
		}
		else
		{
			GameObject dialogObj;
			OKWindow dialogOk;
			string dialogTitle;
			string dialogMsg;
			dialogObj = CommonApiBase.CreateUi( "OKWindow", "OKWindow" );
			dialogOk = dialogObj.AddComponent<OKWindow>();
			dialogOk.SetButtonText( StringTable.GetStringTable( StringTable.TableData.Btn_OK ) );
			dialogTitle = StringTable.GetStringTable( StringTable.TableData.CMN_ERROR_TITLE );
			dialogMsg = StringTable.GetStringTable( StringTable.TableData.CMN_ERROR_MESSAGE );
			// Three result codes swap in warning texts; any other failure keeps the generic error
			// title and message.
			switch( resPacket.result )
			{
			case ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY:
				dialogTitle = StringTable.GetStringTable( StringTable.TableData.CMN_WARN_TITLE );
				dialogMsg = StringTable.GetStringTable( StringTable.TableData.CMN_WARN_SHORT_MONEY_MESSAGE );
				break;
			case ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW:
				dialogTitle = StringTable.GetStringTable( StringTable.TableData.CMN_WARN_TITLE );
				dialogMsg = StringTable.GetStringTable( StringTable.TableData.CMN_WARN_OVERCAP_EQUIP_MESSAGE );
				break;
			case ServerApiResult.GAMEAPIRESULT_INVENTRY_WEIGHT_OVER:
				dialogTitle = StringTable.GetStringTable( StringTable.TableData.CMN_WARN_TITLE );
				dialogMsg = StringTable.GetStringTable( StringTable.TableData.CMN_WARN_OVERCAP_BAG_MESSAGE );
				break;
			}
			dialogOk.SetText( dialogTitle, dialogMsg );
			dialogOk.SetModal();
			// Waits frame by frame until the modal OK window deactivates itself, then destroys it.
			while( dialogObj.activeSelf )
			{
				yield return null;
			}
			DestroyImmediate( dialogObj );
		}

		// Runs after success, failure and error alike: inventory and equipment are fetched again
		// so shortcuts, skill-learning checks and quest targets see the state after evolution.
		InventoryListResponsePacket.Bag[] bags = null;
		yield return CommonApi.GetInventoryItemListStart( ( InventoryListResponsePacket obj ) =>
		{
			bags = obj.inBag;
		} );

		EquipListResponsePacket equip = null;
		yield return CommonUtil.GetEquipList( ( EquipListResponsePacket list ) =>
		{
			equip = list;
		}
		);

		ShortCutManager.m_inst.AllItemUpdate( bags, equip );
		// These two run as separate coroutines and are not awaited before the back key is enabled
		// again.
		CommonUtil.StartCoroutine( ShortCutManager.m_inst.ShortcutSkillLearningCheck( bags, equip, 0f, false ) );
		CommonUtil.StartCoroutine( SceneManager.questProgressManager.UpdateTargetInfo( equip, bags ) );
		m_isBackKey = true;
	}

	private void SetFocus()
	{
		// Focus targets the parent objects of the evolution and cancel button labels, in that
		// order.
		List<GameObject> focusObjs = new List<GameObject>();
		focusObjs.Add( m_EvolutionButtonLabel.transform.parent.gameObject );
		focusObjs.Add( m_CancelButtonLabel.transform.parent.gameObject );
		UIFocusableComponent.CreateAndSetFocus( focusObjs.ToArray(), UIFocusableComponent.OperationMode.NONE, gameObject );
	}
}
