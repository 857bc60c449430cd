/*
 * Shows one inventory item row with name, icon and count, greyed out when there is no bag entry
 * and with a highlighted background when selected. Awake builds the icon and saves the labels'
 * starting colours so SetInfo can restore them after greying, so SetInfo must run after Awake.
 * ChangeColor changes only the background.
 */
using UnityEngine;

public class ElementGranrUseItemBar : MonoBehaviour {

  [SerializeField] private UILabel m_ItemNameLabel;
  [SerializeField] private UILabel m_ItemNumLabel;
  [SerializeField] private UISprite m_ItemTexture;
  [SerializeField] private UISprite m_FrameTexture;
  [SerializeField] private UISlicedSprite m_Background;
  [SerializeField] private UILabel m_ItemNumTextLabel;
  /// <summary>
  /// One grey is applied to the name, the count, the count text and the icon when the item is
  /// absent.
  /// </summary>
  private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

  /// <summary>
  /// Null marks an item with no bag entry.
  /// </summary>
  private InventoryListResponsePacket.Bag? m_Bag;
  private ItemElement m_Element;

  private ItemIcon itemIcon;
  [SerializeField] private Transform itemIconRoot;
  private Color m_NameColor;
  private Color m_NumColor;
  private Color m_NumTextColor;

  private void Awake() {
    itemIcon = ItemIcon.Create(itemIconRoot);
    m_NameColor = m_ItemNameLabel.color;
    m_NumColor = m_ItemNumLabel.color;
    m_NumTextColor = m_ItemNumTextLabel.color;
  }

  public InventoryListResponsePacket.Bag? Bag {
    get { return m_Bag; }
  }

  public ItemElement Element {
    get { return m_Element; }
  }

  public void SetInfo(InventoryListResponsePacket.Bag? in_Bag, ItemElement in_Ele) {
    m_Bag = in_Bag;
    m_Element = in_Ele;
    m_ItemNameLabel.text = in_Ele.jpName;
    itemIcon.SetItemInfo(in_Ele);

    // The null path greys the row; a real bag restores the colours captured in Awake.
    if (in_Bag == null) {
      m_ItemNameLabel.color = OFF_BUTTON_COLOR;
      m_ItemNumLabel.color = OFF_BUTTON_COLOR;
      itemIcon.SetColor(OFF_BUTTON_COLOR);
      m_ItemNumTextLabel.color = OFF_BUTTON_COLOR;
      // With no bag to read itemCount from, the count comes from the first entry of
      // Constant.Numeric.
      m_ItemNumLabel.text = Constant.Numeric[0];
    } else {
      m_ItemNameLabel.color = m_NameColor;
      m_ItemNumLabel.color = m_NumColor;
      itemIcon.SetColor(Color.white);
      m_ItemNumTextLabel.color = m_NumTextColor;
      m_ItemNumLabel.text = m_Bag.Value.itemCount.ToString();
    }
  }

  public void ChangeColor(bool isSelect) {
    if (!isSelect) {
      m_Background.spriteName = "positionlist_panel";
      m_Background.color = new Color32(255, 255, 255, 255);
    } else {
      m_Background.spriteName = "positionlist_panel_select";
      // The selected tint has alpha 80 of 255, so the panel stays partly transparent.
      m_Background.color = new Color32(84, 255, 0, 80);
    }
  }
}
