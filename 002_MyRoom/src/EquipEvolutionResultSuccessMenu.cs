/*
 * Shows the result panel for a successful equipment evolution. Awake fills the fixed labels and
 * sets focus, because SetText ends by calling SetFocus. Init is then called with the recipe, the
 * number of save items used, the recipe info and the server's creation response. It rebuilds the
 * message and fills the display bar with the created item's name, level suffix, icon, element icon
 * and parameter text. Closing runs a coroutine. It fetches the equipment list, then the inventory,
 * applies both to the field player's avatar, and only then closes the evolution menu manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipEvolutionResultSuccessMenu : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_MsgLabel;

	[SerializeField]
	private UILabel m_OKButtonLabel;

	[SerializeField]
	private EquipEvolutionDispBar m_EquipEvolDispBar;

	public EquipEvolutionResultSuccessMenu()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		this.SetText();
	}

	private void SetText()
	{
		this.m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ET_SucessItem_TitleText);
		this.m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.ET_SucessItem_MsgText);
		this.m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_ID_SYSTEM_NO_3);
		// Focus is set here, so calling SetText also applies focus.
		this.SetFocus();
	}

	public void Init(ClientRecipesElement ele, int useSaveItemCnt, EquipEvolutionMenu.EvolutionRecipeInfo info, CreationResponsePacket response)
	{
		// The message names the first entry of createMaterialInfos, so the recipe needs at least
		// one material.
		ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(ele.createMaterialInfos[0].item_no);
		this.m_MsgLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ET_SucessItem_MsgText), element.jpName);
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(response.item_no);
		EquipEvolutionMenu.EvolutionRecipeInfo evolutionRecipeInfo = info;
		// The shown info takes the item number from the server response, so the bar describes the
		// created item.
		evolutionRecipeInfo.item.itemNo = response.item_no;
		this.m_EquipEvolDispBar.NameLabel.text = itemElement.jpName;
		WeaponTypeElement weaponTypeElement = null;
		if (itemElement.isWeapon)
		{
			weaponTypeElement = GlobalResources.GLOBAL_RESOURCES.wepTypeData.find(evolutionRecipeInfo.type);
			this.m_EquipEvolDispBar.NameLabel.text = this.m_EquipEvolDispBar.NameLabel.text + weaponTypeElement.name;
		}
		if (!itemElement.isAccessory)
		{
			// The level shown is useSaveItemCnt + 1: with 2 save items used, the name ends in
			// "+3". Accessories get no suffix.
			this.m_EquipEvolDispBar.NameLabel.text = this.m_EquipEvolDispBar.NameLabel.text + "+" + (useSaveItemCnt + 1).ToString();
		}
		this.m_EquipEvolDispBar.CommonParts.SetInfoEx(evolutionRecipeInfo);
		this.m_EquipEvolDispBar.SetItemIcon(itemElement);
		// When the manager's selectItemInCase flag is set, the icon path is switched to the
		// inventory icon path after the icon is set.
		if (EquipEvolutionMenuManager.Inst.selectItemInCase)
		{
			this.m_EquipEvolDispBar.SetItemIconPath(GameConstants.INVENTORY_ICON_PATH);
		}
		if (info.attIconName != string.Empty)
		{
			this.m_EquipEvolDispBar.ElementIcon.enabled = true;
			this.m_EquipEvolDispBar.ElementIcon.spriteName = evolutionRecipeInfo.attIconName;
		}
		else
		{
			this.m_EquipEvolDispBar.ElementIcon.enabled = false;
		}
		this.m_EquipEvolDispBar.ParamLabel.text = string.Empty;
		// weaponTypeElement stays null for non-weapons. GetAfterItemParam reads it only in its
		// weapon branch.
		this.m_EquipEvolDispBar.ParamLabel.text = this.GetAfterItemParam(itemElement, useSaveItemCnt + 1, weaponTypeElement);
	}

	public override void OnChildClick(GameObject component)
	{
		string name = component.name;
		if (name != null && name == "CloseButton")
		{
			base.StartCoroutine(this.ClickOKButton());
		}
	}

	public override void OnBackKey()
	{
		base.StartCoroutine(this.ClickOKButton());
	}

	private IEnumerator ClickOKButton()
	{
		// The connect dialog stays up through all three requests. It is removed only after the
		// avatar update.
		CommonUtilBase.CreateConnectDialog();
		EquipListResponsePacket resPacket = null;
		yield return CommonUtil.GetEquipList(delegate(EquipListResponsePacket list)
		{
			resPacket = list;
		});
		InventoryListResponsePacket bagPacket = null;
		yield return CommonApi.GetInventoryItemListStart(delegate(InventoryListResponsePacket arg1)
		{
			bagPacket = arg1;
		});
		// The avatar is updated from both fetched packets, using the inventory's inBag contents.
		yield return AvatarUtil.SetAvatarTask((FieldPlayerController)PlayerController.inst, resPacket, bagPacket.inBag);
		CommonUtilBase.DeleteConnectDialog();
		EquipEvolutionMenuManager.Inst.Close();
		yield break;
	}

	private void SetFocus()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(this.m_OKButtonLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
	}

	/// <summary>
	/// Weapons get weapon parameter text using the weapon type, and armor gets cloth parameter
	/// text. Any other item yields an empty string.
	/// </summary>
	private string GetAfterItemParam(ItemElement Item, int Level, WeaponTypeElement type)
	{
		string text = string.Empty;
		if (Item.isWeapon)
		{
			text += CommonUtil.GetWeaponParamText(Item, Level, type);
		}
		else if (Item.isArmor)
		{
			text += CommonUtil.GetClothParamText(Item, Level);
		}
		return text;
	}
}
