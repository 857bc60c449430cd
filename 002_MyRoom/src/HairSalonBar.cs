/*
 * Shows one row of a salon list: a name label, a background sprite and a colour swatch.
 * SetSalonElement stores the row's element, looks up its info through the HairSalonMenu getter for
 * the given category, and fills the label and swatch. It also highlights the label when that
 * entry's id equals the avatar's matching _org field. ChangeColor swaps the background for the
 * row's selected state, and ResetInfo clears the stored element.
 */
using UnityEngine;

public class HairSalonBar : MonoBehaviour
{
    [SerializeField]
    private UILabel _nameLabel;

    [SerializeField]
    private UISprite _backSprite;

    [SerializeField]
    private UISprite _colorSprite;

    private UILabel nameLabel
    {
        get { return _nameLabel; }
    }

    private UISprite backSprite
    {
        get { return _backSprite; }
    }

    private UISprite colorSprite
    {
        get { return _colorSprite; }
    }

    /// <summary>
    /// Plain storage for the row's index; the code here only reads and writes it through Idx and
    /// never uses it.
    /// </summary>
    private int m_BarIdx = 0;
    /// <summary>
    /// Set by SetSalonElement and cleared to null by ResetInfo.
    /// </summary>
    private IHairSatonTypeElement m_SalonElement;
    public IHairSatonTypeElement SalonElement
    {
        get { return m_SalonElement; }
    }

    public void SetSalonElement(HairSalonMenu.SalonCategory salonCategory, IHairSatonTypeElement element)
    {
        m_SalonElement = element;

        bool isSelect = false;
        string name = string.Empty;
        // Stays clear for HairType and FaceType and for a null element, so the swatch shows
        // nothing in those cases.
        Color color = Color.clear;

        if (m_SalonElement != null)
        {
            // Only the two colour categories assign a colour; any category not listed leaves name
            // empty and isSelect false.
            switch (salonCategory)
            {
                case HairSalonMenu.SalonCategory.HairType:
                    {
                        CharactorPartsInfo hairTypeInfo = HairSalonMenu.GetHairTypeInfo(element.ID);
                        isSelect = hairTypeInfo.id == PlayerController.inst.GetAvatar.hair_id_org;
                        name = hairTypeInfo.name;
                    }
                    break;
                case HairSalonMenu.SalonCategory.HairColor:
                    {
                        CharactorColorInfo hairColorInfo = HairSalonMenu.GetHairColorInfo(element.ID);
                        isSelect = hairColorInfo.id == PlayerController.inst.GetAvatar.hair_color_id_org;
                        name = hairColorInfo.name;
                        color = hairColorInfo.color;
                    }
                    break;
                case HairSalonMenu.SalonCategory.FaceType:
                    {
                        CharactorPartsInfo faceTypeInfo = HairSalonMenu.GetFaceTypeInfo(element.ID);
                        isSelect = faceTypeInfo.id == PlayerController.inst.GetAvatar.face_id_org;
                        name = faceTypeInfo.name;
                    }
                    break;
                case HairSalonMenu.SalonCategory.SkinColor:
                    {
                        CharactorColorInfo skinColorInfo = HairSalonMenu.GetSkinColorInfo(element.ID);
                        isSelect = skinColorInfo.id == PlayerController.inst.GetAvatar.body_color_id_org;
                        name = skinColorInfo.name;
                        color = skinColorInfo.color;
                    }
                    break;
            }

            // Runs only for a non-null element, so a null element keeps the previous text while
            // the label colour and swatch are still reset below.
            nameLabel.text = name;
        }

        // Yellow marks the entry matching the avatar's current _org id; e.g. hair id 3 against
        // hair_id_org 3 gives yellow.
        nameLabel.color = isSelect ? Color.yellow : Color.white;
        colorSprite.color = color;
    }

    public int Idx
    {
        get { return m_BarIdx; }
        set { m_BarIdx = value; }
    }


    private void Awake()
    {
        ResetInfo();
    }

    /// <summary>
    /// Works independently of the stored element, so row highlighting is driven separately from the
    /// data shown.
    /// </summary>
    public void ChangeColor(bool isSelect)
    {
        if (isSelect)
        {
            backSprite.spriteName = "sal_box_d";
            backSprite.color = new Color32(84, 255, 0, 80);
        }
        else
        {
            backSprite.spriteName = "sal_box_n";
            backSprite.color = new Color32(255, 255, 255, 255);
        }
    }

    public void ResetInfo()
    {
        // Awake calls this so SalonElement reads null until SetSalonElement runs.
        m_SalonElement = null;
    }
}
