/*
 * A list row that shows one pet and has three looks: filled, locked and cleared. Awake collects
 * the star sprites under m_RankRoot and hides them. Setting Element fills the name, the stars, the
 * icon and the rarity label from that list, so it must not be set before Awake runs. ChangeNoneBar
 * shows the locked look and ChangeNormal clears the name and turns the frame and rarity label back
 * on.
 */
using System.Collections.Generic;
using UnityEngine;

public class PetCollectionBar : MonoBehaviour
{
    public static readonly string BAR_RES_PATH = Module.gxo<string>(26866979u);
    private readonly string NOT_OPEN_PET_NAME = Module.gxo<string>(4235849543u);

    [SerializeField]
    private UILabel m_NameLabel;
    [SerializeField]
    private UISprite m_IconSprite;
    [SerializeField]
    private UISprite m_IconWaku;
    [SerializeField]
    private UISprite m_BackSprite;
    [SerializeField]
    private UIGrid m_RankRoot;
    [SerializeField]
    private UILabel m_RarityLabel;

    private List<UISprite> m_StarIconList;

    private PetsElement m_Element;

    public UISprite IconSprite
    {
        get { return m_IconSprite; } 
        set { m_IconSprite = value; }
    }

    public PetsElement Element
    {
        get
        {
            return m_Element;
        }
        set
        {
            m_Element = value;
            // Null is stored, but the old text, stars and icon stay on screen.
            if (m_Element == null)
            {
                return;
            }
            m_NameLabel.text = m_Element.pet_name;

            for (int i = 0; i < m_StarIconList.Count; i++)
            {
                // The first rank stars are shown: with five stars and rank 3, indices 0 to 2 show
                // and 3 to 4 hide. A rank of 0 or less hides all of them.
                if (i > m_Element.rank - 1)
                {
                    m_StarIconList[i].gameObject.SetActive(false);
                }
                else
                {
                    m_StarIconList[i].gameObject.SetActive(true);
                }
            }
            m_IconSprite.spriteName = m_Element.icon_path;
            // If rare matches no named PetRarity value, ToString gives the bare number.
            m_RarityLabel.text = ((PetsElement.PetRarity)m_Element.rare).ToString();
        }
    }

    void Awake()
    {
        m_StarIconList = new List<UISprite>();
        // Stars are kept in child order, which sets which ones a rank lights up.
        for (int i = 0; i < m_RankRoot.transform.childCount; i++)
        {
            var star = m_RankRoot.transform.GetChild(i).gameObject;
            var starSprite = star.GetComponent<UISprite>();
            m_StarIconList.Add(starSprite);

            star.SetActive(false);
        }
    }

    public void ChangeColor(bool isSelect)
    {
        if (isSelect)
        {
            m_BackSprite.spriteName = Module.gxn<string>(2602893822u);
            // Selected rows are tinted green at alpha 80 of 255, while unselected rows go back to
            // opaque white.
            m_BackSprite.color = new Color32(84, 255, 0, 80);
        }
        else
        {
            m_BackSprite.spriteName = Module.gxn<string>(2576913019u);
            m_BackSprite.color = new Color32(255, 255, 255, 255);
        }
    }

    /// <summary>
    /// すっぴん(未解放)の時の表示へ
    /// </summary>
    public void ChangeNoneBar()
    {
        m_IconSprite.spriteName = Module.gxp<string>(1357424841u);
        m_NameLabel.text = NOT_OPEN_PET_NAME;
        m_IconWaku.enabled = false;
        m_RarityLabel.enabled = false;
        // The stars are hidden here, and ChangeNormal does not show them again.
        foreach (var star in m_StarIconList)
        {
            star.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// すっぴんで未選択状態に戻す
    /// </summary>
    public void ChangeNormal()
    {
        m_IconSprite.spriteName = Module.gxo<string>(3564473892u);
        m_NameLabel.text = string.Empty;
        m_IconWaku.enabled = true;
        m_RarityLabel.enabled = true;
    }
}
