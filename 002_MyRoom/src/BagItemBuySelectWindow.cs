/*
 * Shows a popup that offers two shop items (bag size and weight expansion) plus a cancel button,
 * and reports the choice through a callback. Create loads the prefab under the UI root, pushes it
 * forward on z, stores the callback and sets the title and message. Awake fills the button labels
 * from item data and registers keyboard or pad focus. Every button or back-key exit invokes the
 * callback, if set, before destroying the window immediately.
 */
using System;
using UnityEngine;

public class BagItemBuySelectWindow : UiPanelControl
{
	[SerializeField] private UILabel titleLabel;
	[SerializeField] private UILabel messageLabel;
	[SerializeField] private UILabel BagExpandItemButtonLabel;
	[SerializeField] private UILabel WeightExpandItemButtonLabel;
	[SerializeField] private UILabel CloseButtonLabel;

	[SerializeField] private UISlicedSprite background;

	/// <summary>
	/// Receives (true, shop item id) for a purchase choice or (false, 0) for cancel or back.
	/// </summary>
	public Action <bool, int> result;

	[SerializeField]
	private BoxCollider m_Collider;


    public static BagItemBuySelectWindow Create(Action <bool, int> res, string title, string message)
    {
        GameObject buyConformationWindowObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Prefab/UI/PopupWindow/BagBuyWindow");
        BagItemBuySelectWindow window = buyConformationWindowObj.GetComponent<BagItemBuySelectWindow>();
        Vector3 pos = window.transform.localPosition;
        // Keeps the prefab's x and y and replaces only z with -600.
        window.transform.localPosition = new Vector3(pos.x, pos.y, -600);
        window.result = res;
        window.SetLabel(title, message);
        return window;
    }

    protected override void Awake()
    {
        base.Awake();
	// Each label is a fixed prefix plus the Japanese name of the item whose id comes from the
	// platform-specific shop settings.
	BagExpandItemButtonLabel.text = "バッグ拡張(大) " + GlobalResources.GLOBAL_RESOURCES.itemData.find(TorrelixSetting.Instance.GetDataOnPlatform().ACShopItemIdBagFrame).jpName;
	WeightExpandItemButtonLabel.text = "重量拡張(大) " + GlobalResources.GLOBAL_RESOURCES.itemData.find(TorrelixSetting.Instance.GetDataOnPlatform().ACShopItemIdBagWeight).jpName;
	CloseButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.X03_97_Cancle_button);
	SetFocus ();
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "BuyBagButton":
                // The id passed here is the same setting used to build this button's label in
                // Awake.
                if (result != null)
                    result (true, TorrelixSetting.Instance.GetDataOnPlatform ().ACShopItemIdBagFrame);
                // Destroying inside the handler means one window delivers at most one result.
                DestroyImmediate(gameObject, true);
                break;
            case "BuyWeightButton":
                if (result != null)
                    result (true, TorrelixSetting.Instance.GetDataOnPlatform ().ACShopItemIdBagWeight);
                DestroyImmediate(gameObject, true);
                break;
            case "CloseButton":
                {
                    if (result != null)
                        result (false, 0);
                    DestroyImmediate(gameObject, true);
                }
                break;

            default:
                break;
        }
    }
    /// <summary>
    /// The back key is treated exactly like CloseButton.
    /// </summary>
    public override void OnBackKey()
    {
        if (result != null)
            result( false, 0);
      	DestroyImmediate(gameObject, true);
    }

    public void SetLabel(string title, string message)
    {
        titleLabel.text = title;
        messageLabel.text = message;
        ColliderSet();
    }

    private void ColliderSet()
    {
        // Sizes the collider to the full UI root with zero depth, recalculated on every SetLabel
        // call.
        m_Collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f);
    }

	protected void SetFocus()
	{
		// Each button is the parent of its label, registered in bag, weight, close order.
		var ary = new System.Collections.Generic.List<GameObject>();
		ary.Add(BagExpandItemButtonLabel.transform.parent.gameObject);
		ary.Add(WeightExpandItemButtonLabel.transform.parent.gameObject);
		ary.Add(CloseButtonLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(ary.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
	}
}
