/*
 * Fills the text labels of a hair salon price bar from the game's string table. Each public
 * property wraps one serialized label, so callers never touch the labels directly, and a missing
 * label is ignored rather than throwing. Start fixes the price caption once; after that,
 * SetSalonCategory rewrites the header and SetPrice rewrites the price text. RESOURCE_PATH holds a
 * slash-separated path string for this bar.
 */
using UnityEngine;

public class HairSalonPriceBar : MonoBehaviour
{
    [SerializeField] private UILabel m_HeaderLabel;
    [SerializeField] private UILabel m_TypeNameLabel;
    [SerializeField] private UILabel m_PriceNameLabel;
    [SerializeField] private UILabel m_PriceLabel;
    [SerializeField] private UILabel m_ItemNoticeLabel;

    /// <summary>
    /// When the label is not assigned in the inspector, the getter returns an empty string and the
    /// setter discards the value. The other text properties below follow the same pattern for their
    /// own labels.
    /// </summary>
    public string HeaderText
    {
        get
        {
            if (m_HeaderLabel != null)
            {
                return m_HeaderLabel.text;
            }
            return string.Empty;
        }
        set
        {
            if (m_HeaderLabel != null)
            {
                m_HeaderLabel.text = value;
            }
        }
    }

    public string TypeNameText
    {
        get
        {
            if (m_TypeNameLabel != null)
            {
                return m_TypeNameLabel.text;
            }
            return string.Empty;
        }
        set
        {
            if (m_TypeNameLabel != null)
            {
                m_TypeNameLabel.text = value;
            }
        }
    }

    public string PriceNameText
    {
        get
        {
            if (m_PriceNameLabel != null)
            {
                return m_PriceNameLabel.text;
            }
            return string.Empty;
        }
        set
        {
            if (m_PriceNameLabel != null)
            {
                m_PriceNameLabel.text = value;
            }
        }
    }

    public string PriceText
    {
        get
        {
            if (m_PriceLabel != null)
            {
                return m_PriceLabel.text;
            }
            return string.Empty;
        }
        set
        {
            if (m_PriceLabel != null)
            {
                m_PriceLabel.text = value;
            }
        }
    }

    public string ItemNoticeText
    {
        get
        {
            if (m_ItemNoticeLabel != null)
            {
                return m_ItemNoticeLabel.text;
            }
            return string.Empty;
        }
        set
        {
            if (m_ItemNoticeLabel != null)
            {
                m_ItemNoticeLabel.text = value;
            }
        }
    }

    /// <summary>
    /// Reports false when the label is missing. Toggling it switches the label component on or off
    /// and leaves its text unchanged, so a notice set earlier reappears when the label is enabled
    /// again.
    /// </summary>
    public bool ItemNoticeLabelEnable
    {
        get
        {
            return m_ItemNoticeLabel != null && m_ItemNoticeLabel.enabled;
        }
        set
        {
            if (m_ItemNoticeLabel != null)
            {
                m_ItemNoticeLabel.enabled = value;
            }
        }
    }

    public static readonly string RESOURCE_PATH = "RingMenu/RingMenuSalon/HairSalonInventory/InfoPanel/PriceBar";

    /// <summary>
    /// Unity calls Start once, before the object's first frame update. The price caption is set
    /// only here; header and price change later through the methods below.
    /// </summary>
    public void Start()
    {
        PriceNameText = StringTable.GetStringTable(StringTable.TableData.HAIRSALON_MENU_PRICE);
    }

    /// <summary>
    /// The header is two table strings joined with no separator in between. A category not listed
    /// in the switch leaves the previous header in place.
    /// </summary>
    public void SetSalonCategory(HairSalonMenu.SalonCategory salonCategory)
    {
        switch (salonCategory)
        {
            case HairSalonMenu.SalonCategory.HairType:
            {
                HeaderText = StringTable.GetStringTable(StringTable.TableData.HAIRSALON_MENU_HAIR) + StringTable.GetStringTable(StringTable.TableData.HAIRSALON_MENU_TYPE3);
                break;
            }
            case HairSalonMenu.SalonCategory.HairColor:
            {
                HeaderText = StringTable.GetStringTable(StringTable.TableData.HAIRSALON_MENU_HAIR) + StringTable.GetStringTable(StringTable.TableData.HAIRSALON_MENU_COLOR);
                break;
            }
            case HairSalonMenu.SalonCategory.SkinColor:
            {
                HeaderText = StringTable.GetStringTable(StringTable.TableData.HAIRSALON_MENU_NEWSKINCOLOR1) + StringTable.GetStringTable(StringTable.TableData.HAIRSALON_MENU_NEWSKINCOLOR2);
                break;
            }
            case HairSalonMenu.SalonCategory.FaceType:
            {
                HeaderText = StringTable.GetStringTable(StringTable.TableData.HAIRSALON_MENU_FACETYPE) + StringTable.GetStringTable(StringTable.TableData.HAIRSALON_MENU_TYPE);
                break;
            }
        }
    }

    /// <summary>
    /// A price of -1 means the price is unavailable and shows the N/A table string instead. For
    /// example, 500 becomes "500" followed by the unit string. Any other negative value is still
    /// printed as a number.
    /// </summary>
    public void SetPrice(int price)
    {
        string value;

        if (price != -1)
        {
            value = price.ToString() + StringTable.GetStringTable(StringTable.TableData.HAIRSALON_MENU_PRICEUNIT);
        }
        else
        {
            value = StringTable.GetStringTable(StringTable.TableData.HAIRSALON_MENU_PRICE_NA);
        }

        PriceText = value;
    }
}
