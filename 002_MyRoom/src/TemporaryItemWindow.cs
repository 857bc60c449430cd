/*
 * Shows the items held in the temporary inventory and waits for the player to close the panel.
 * Create instantiates the prefab and stores the callback. Awake hides the main UI, fills the fixed
 * labels and sets button focus. Start shows a connecting dialog while Init fetches the temporary
 * bags and builds the item text. Closing by button or back key restores the main UI, calls the
 * callback with true and destroys the panel. OnDestroy then re-shows the return-home dialog if one
 * exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TemporaryItemWindow : UiPanelControl
{

    [SerializeField] UILabel TitleLabel;
    [SerializeField] UILabel CloseButtonLabel;
    [SerializeField] UILabel ObtainItemLabel;
    [SerializeField] UISlicedSprite DispWindowSprite;
    [SerializeField] UILabel TextLabel;
    System.Action<bool> result;

    public static TemporaryItemWindow Create(System.Action<bool> res)
    {
        var obj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "Reprot/TemporaryItemWindow");
        var script = obj.GetComponent<TemporaryItemWindow>();
        script.result = res;
        return script;
    }
    protected override void Awake()
    {
        base.Awake();
        // This is turned back on by both close paths before the callback runs.
        UIManager.MainUIVisible = false;
        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.dp_temporaly_item_item_get_title);
        CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Window_Button_Close);
        TextLabel.text = StringTable.GetStringTable(StringTable.TableData.dp_temporaly_item_item_get_text);
        this.SetFocus();
    }
    IEnumerator Start()
    {
        CommonUtil.CreateConnectDialog();
        yield return Init();
        CommonUtil.DeleteConnectDialog();
    }

    public IEnumerator Init()
    {
        // Starting with an empty array means the loop below does nothing if the fetch callback
        // never assigns bags.
        InventoryListResponsePacket.Bag[] Bags = new InventoryListResponsePacket.Bag[0];
        yield return CommonApi.ListupSubBagStart((InventoryListResponsePacket.Bag[] in_bags, int cap) =>
        {
            Bags = in_bags;
        }, InventoryType.TEMPORARY);

        ObtainItemLabel.text = string.Empty;
        foreach (var bag in Bags)
        {
            // Slots whose item number is zero or negative, and numbers with no item data entry,
            // add nothing to the text.
            if (bag.itemNo <= 0)
            {
                continue;
            }
            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
            if (item == null)
            {
                continue;
            }
            ObtainItemLabel.text = ObtainItemLabel.text + "" + item.jpName + "" + bag.itemCount + "";
        }

        Vector2 size = ObtainItemLabel.relativeSize;
        // This compares the label's scaled height with the window height minus a 10-unit margin.
        // For example, if relativeSize.y is 5 and the label scale is 30, the label is 150 tall.
        // Against a window scale of 140, the limit is 130, so the collider is enabled.
        if (size.y * ObtainItemLabel.transform.localScale.y > DispWindowSprite.transform.localScale.y - 10f)
        {
            DispWindowSprite.GetComponent<Collider>().enabled = true;
        }
        else
        {
            DispWindowSprite.GetComponent<Collider>().enabled = false;
        }
    }
    public override void OnChildClick(GameObject component)
    {
        if (component.name == "CloseButton")
        {
            UIManager.MainUIVisible = true;
            // Both close paths report true, so the caller cannot tell which one was used.
            result(true);
            Destroy(gameObject);
        }
    }
    public override void OnBackKey()
    {
        UIManager.MainUIVisible = true;
        result(true);
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        // This runs on every destruction of the panel, including after the close paths above.
        var dialog = NetManager.inst.returnHomeDialog;
        if (dialog != null)
        {
            dialog.SetDialogVisible(true);
        }
    }

    private void SetFocus()
    {
        List<GameObject> tab = new List<GameObject>();
        // The focus list holds the child named CloseButton and the close label's parent object, in
        // that order.
        tab.Add(this.transform.Find("CloseButton").gameObject);

        tab.Add(CloseButtonLabel.transform.parent.gameObject);
        UIFocusableComponent.CreateAndSetFocus(tab.ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }
}
