/*
 * A modal panel collects four yes/no options for getting guild points, then confirms them either
 * singly or in bulk. Create loads the prefab and stores two callbacks. Awake builds focus
 * navigation, and Start fills the localized labels and restores the saved checkbox states. OK or
 * the back key passes the four states to result, while the bulk button passes them to multiSale;
 * both then destroy the panel. OnDestroy saves the states to PlayerPrefs for the next time the
 * panel opens.
 */
using System; using System.Collections.Generic; using UnityEngine;
public class GuildPointGetSelect : UiPanelControl
{
[SerializeField]
private UILabel m_TitleLabel;

[SerializeField]
private UILabel m_OKLabel;

[SerializeField]
private UILabel m_BulkOKLabel;

[SerializeField]
private UILabel m_GPDescLabel;

[SerializeField]
private UICheckbox m_DetCheck;

[SerializeField]
private UICheckbox m_CntCheck;

[SerializeField]
private UILabel m_CntLabel;

[SerializeField]
private UICheckbox m_EQItemCheck;

[SerializeField]
private UICheckbox m_RareItemCheck;

[SerializeField]
private UILabel m_DetCheckMsgLabel;

[SerializeField]
private UILabel m_CntCheckMsgLabel;

[SerializeField]
private UILabel m_AlreadyEQItemMsgLabel;

[SerializeField]
private UILabel m_RareItemMsgLabel;

[SerializeField]
private UILabel m_RareItemDescMsgLabel;

[SerializeField]
private UILabel m_SellOptionTitleLabel;

/// <summary>
/// Receives (detail, count, equip, rare) in that order; it is set only by Create and must be
/// non-null before OK or back is pressed.
/// </summary>
protected Action<bool, bool, bool, bool> result;

protected Action<bool, bool, bool, bool> multiSale;

private const string GP_OP_ITEM_DETAIL = "GP_OP_ITEM_DETAIL";

private const string GP_OP_EACH_SELECT = "GP_OP_EACH_SELECT";

private const string GP_OP_NO_UPGRADE = "GP_OP_NO_UPGRADE";

private const string GP_OP_NO_RARE = "GP_OP_NO_RARE";

public static GuildPointGetSelect Create(Action<bool, bool, bool, bool> res, Action<bool, bool, bool, bool> mul)
{
// The callbacks are assigned right after instantiation, before Start runs, so they are in place
// before any click can arrive.
GuildPointGetSelect component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "/GuildPoint/GuildPointGetSelect.prefab").GetComponent<GuildPointGetSelect>();
component.result = res;
component.multiSale = mul;
return component;
}

protected override void Awake()
{
base.Awake();
SetFocus();
}

private void Start()
{
m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)743);
m_GPDescLabel.text = StringTable.GetStringTable((StringTable.TableData)748) + StringTable.StringTableGetValue("GP_OP_EACH_SELECT") + StringTable.GetStringTable((StringTable.TableData)749);
// The count checkbox starts grey with its collider off, so it cannot be clicked until
// OnDetActivate enables it.
m_CntCheck.checkSprite.color = Color.gray;
m_CntCheck.GetComponent<Collider>().enabled = false;
m_CntLabel.color = Color.gray;
m_OKLabel.text = StringTable.GetStringTable((StringTable.TableData)10);
m_BulkOKLabel.text = StringTable.GetStringTable((StringTable.TableData)752);
m_SellOptionTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)824);
m_DetCheckMsgLabel.text = StringTable.GetStringTable((StringTable.TableData)1732);
m_CntCheckMsgLabel.text = StringTable.GetStringTable((StringTable.TableData)1733);
m_AlreadyEQItemMsgLabel.text = StringTable.GetStringTable((StringTable.TableData)1734);
m_RareItemMsgLabel.text = StringTable.GetStringTable((StringTable.TableData)1739);
m_RareItemDescMsgLabel.text = StringTable.GetStringTable((StringTable.TableData)1735);
// This runs after the greying above, so restoring a checked count state does not re-enable its
// collider.
LoadCheckBoxOption();
}

public override void OnChildClick(GameObject _component)
{
string name = _component.name;
// Buttons are matched by GameObject name, so the prefab's button names must stay "OKBtn" and
// "BulkOKBtn".
if (name == "OKBtn")
{
Close();
}
else if (name == "BulkOKBtn")
{
BulkGet();
}
}

private void Close()
{
result(m_DetCheck.isChecked, m_CntCheck.isChecked, m_EQItemCheck.isChecked, m_RareItemCheck.isChecked);
// Destroying the panel triggers OnDestroy, which saves the current checkbox states.
UnityEngine.Object.Destroy(base.gameObject);
}

private void BulkGet()
{
multiSale(m_DetCheck.isChecked, m_CntCheck.isChecked, m_EQItemCheck.isChecked, m_RareItemCheck.isChecked);
UnityEngine.Object.Destroy(base.gameObject);
}

public override void OnBackKey()
{
// The back key confirms through result with the current states rather than cancelling.
Close();
}

private void SetFocus()
{
UIFocusableComponent uIFocusableComponent = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, base.gameObject);
// These explicit links among the OK button, the bulk button and the checkboxes are added on top of
// the horizontal focus mode; the count checkbox gets no link of its own.
uIFocusableComponent.AddItemLinkElem(new UIFocusableItemLinkElem(m_OKLabel.transform.parent.gameObject, null, null, m_BulkOKLabel.transform.parent.gameObject, null));
uIFocusableComponent.AddItemLinkElem(new UIFocusableItemLinkElem(m_BulkOKLabel.transform.parent.gameObject, null, null, m_DetCheck.gameObject, null));
uIFocusableComponent.AddItemLinkElem(new UIFocusableItemLinkElem(m_DetCheck.gameObject, null, null, null, m_OKLabel.transform.parent.gameObject));
uIFocusableComponent.AddItemLinkElem(new UIFocusableItemLinkElem(m_EQItemCheck.gameObject, null, null, null, m_OKLabel.transform.parent.gameObject));
uIFocusableComponent.AddItemLinkElem(new UIFocusableItemLinkElem(m_RareItemCheck.gameObject, null, null, null, m_OKLabel.transform.parent.gameObject));
}

private List<GameObject> GetFocusObjList()
{
List<GameObject> list = new List<GameObject>();
list.Add(m_OKLabel.transform.parent.gameObject);
list.Add(m_BulkOKLabel.transform.parent.gameObject);
list.Add(m_DetCheck.gameObject);
list.Add(m_CntCheck.gameObject);
list.Add(m_EQItemCheck.gameObject);
list.Add(m_RareItemCheck.gameObject);
return list;
}

private void LoadCheckBoxOption()
{
// Never-saved keys default to checked for detail, equip and rare. The each-select key uses
// GetInt's default of 0, so it starts unchecked.
m_DetCheck.isChecked = PlayerPrefs.GetInt("GP_OP_ITEM_DETAIL", 1) == 1;
if (PlayerPrefs.GetInt("GP_OP_EACH_SELECT") == 1)
{
m_CntCheck.isChecked = true;
}
else
{
m_CntCheck.isChecked = false;
}
m_EQItemCheck.isChecked = PlayerPrefs.GetInt("GP_OP_NO_UPGRADE", 1) == 1;
m_RareItemCheck.isChecked = PlayerPrefs.GetInt("GP_OP_NO_RARE", 1) == 1;
}

private void OnDetActivate()
{
// The count checkbox turns red and clickable only while the detail checkbox is ticked; otherwise
// it turns grey again and its collider is switched off.
if (m_DetCheck.isChecked)
{
m_CntCheck.checkSprite.color = Color.red;
m_CntCheck.GetComponent<Collider>().enabled = true;
m_CntLabel.color = Color.white;
}
else
{
m_CntCheck.checkSprite.color = Color.gray;
m_CntCheck.GetComponent<Collider>().enabled = false;
m_CntLabel.color = Color.gray;
}
// The alpha is recomputed from isChecked, so after the colour change an unchecked box still shows
// no tick.
m_CntCheck.checkSprite.alpha = (float)(m_CntCheck.isChecked ? 1 : 0);
}

private void OnDestroy()
{
// The keys and the 1/0 encoding must match the == 1 reads in LoadCheckBoxOption; otherwise the
// saved states would not come back.
PlayerPrefs.SetInt("GP_OP_ITEM_DETAIL", m_DetCheck.isChecked ? 1 : 0);
PlayerPrefs.SetInt("GP_OP_EACH_SELECT", m_CntCheck.isChecked ? 1 : 0);
PlayerPrefs.SetInt("GP_OP_NO_UPGRADE", m_EQItemCheck.isChecked ? 1 : 0);
PlayerPrefs.SetInt("GP_OP_NO_RARE", m_RareItemCheck.isChecked ? 1 : 0);
}
}
