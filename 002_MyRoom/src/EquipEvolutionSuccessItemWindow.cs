/*
 * Offers the item named by the EQUIP_EVO_SUCESS_ITEM constant during an evolution. Start shows
 * that item's icon and name in the display bar and sets the label texts. Init must be called
 * before any click: it stores the recipe info and shows the item count from the manager. Both
 * buttons branch on whether the recipe's material is among the equipped items. OK opens
 * ChangeConfirmMenu or ChangeMatEquipItemConfirmMenu with true, and Cancel returns to the main
 * menu or the material equipment selection.
 */
using UnityEngine;

public class EquipEvolutionSuccessItemWindow : UiPanelControl
{
	[SerializeField]
	private DispItemBarBase m_DispBar;

	[SerializeField]
	private UILabel m_MsgLabel;

	[SerializeField]
	private UILabel m_OKButtonLabel;

	[SerializeField]
	private UILabel m_CancelButtonLabel;

	[SerializeField]
	private UILabel m_TitleLabel;

	private EquipEvolutionMenu.EvolutionRecipeInfo m_EvoInfo;

	public EquipEvolutionSuccessItemWindow()
	{
	}

	private void Start()
	{
		// The bar's element icon is hidden and its common parts reset, so only icon, name and
		// count show.
		this.m_DispBar.ElementIcon.enabled = false;
		this.m_DispBar.CommonParts.Reset();
		// The item id is the first value of the constant entry, parsed with int.Parse, which
		// throws if that value is not an integer.
		int id = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.EQUIP_EVO_SUCESS_ITEM).value[0]);
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(id);
		AtlasResources.inst.SetItemSpriteAtlas(this.m_DispBar.IconSprite, itemElement.iconPath);
		this.m_DispBar.NameLabel.text = itemElement.jpName;
		this.m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.ET_CommonMat);
		this.m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ET_CommonTex);
		this.m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_ID_SYSTEM_OK);
		this.m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_ID_SYSTEM);
	}

	public void Init(EquipEvolutionMenu.EvolutionRecipeInfo evoInfo)
	{
		this.m_EvoInfo = evoInfo;
		int successItemCnt = EquipEvolutionMenuManager.Inst.GetSuccessItemCnt();
		this.m_DispBar.ItemCountLabel.text = successItemCnt.ToString();
	}

	public override void OnChildClick(GameObject component)
	{
		string name = component.name;
		if (name != null)
		{
			// Every name other than "OkButton" falls into this branch, where only "CancelButton"
			// acts. The else branch below handles OK.
			if (!(name == "OkButton"))
			{
				if (name == "CancelButton")
				{
					// m_EvoInfo comes from Init, so a click before Init would read an unset value.
					if (EquipEvolutionMenuManager.Inst.IsMaterialInEquipItem(this.m_EvoInfo.ele))
					{
						EquipEvolutionMenuManager.Inst.ChangeMainMenu();
					}
					else
					{
						EquipEvolutionMenuManager.Inst.ChangeMatEquipItemSelect();
					}
				}
			}
			else if (EquipEvolutionMenuManager.Inst.IsMaterialInEquipItem(this.m_EvoInfo.ele))
			{
				EquipEvolutionMenuManager.Inst.ChangeConfirmMenu(this.m_EvoInfo, true);
			}
			else
			{
				EquipEvolutionMenuManager.Inst.ChangeMatEquipItemConfirmMenu(this.m_EvoInfo, true, null);
			}
		}
	}
}
