/*
 * A Unity row widget that shows one pet's icon, name, level, lock key, rank stars and taking
 * status. Assigning PetData looks up the pet's PetsElement by pet_no and passes it to Element,
 * which draws the icon, name and star row. Awake must run before either setter, because it builds
 * the star list that Element iterates. ChangeNoneBar turns the row into a non-clickable message
 * placeholder, ChangeNormal re-enables it, and ChangeColor toggles the selected background.
 */
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

public class PetBar : MonoBehaviour
{
    [SerializeField] private UILabel		m_NameLabel;
    [SerializeField] private UILabel		m_LvLabel;
	[SerializeField] private UILabel		m_TakingLabel;	//	ç³ã£åãæå ±
	[SerializeField] private UISprite		m_IconSprite;
    [SerializeField] private UISprite		m_IconWaku;
    [SerializeField] private UISprite		m_KeySprite;
    [SerializeField] private UISprite		m_BackSprite;
    [SerializeField] private UIGrid		m_RankRoot;
    /// <summary>
    /// Filled in Awake from the children of m_RankRoot, in child order; index i is the i-th star
    /// shown.
    /// </summary>
    private List<UISprite>     m_StarIconList;
    public static readonly string BAR_RES_PATH = "Prefabs/Pets/PetBar";

	private PetsElement m_Element;
	private PetData		m_PetData;
    #region accessor

    public UILabel LvLabel
    {
        get { return m_LvLabel; }
        set { m_LvLabel = value; }
    }
	public UILabel TakingLabel
	{
		get { return m_TakingLabel; }
		set { m_TakingLabel = value; }
	}
	public UISprite IconSprite
    {
        get { return m_IconSprite; }
        set { m_IconSprite = value; }
    }

    public UISprite KeySprite
    {
        get { return m_KeySprite; }
        set { m_KeySprite = value; }
    }

    public PetsElement Element
    {
        get { return m_Element; }
        set
        {
            m_Element = value;

            // A null element is stored, but the icon, name and stars keep whatever they showed
            // before.
            if (m_Element != null)
            {
                // ã¢ã¤ã³ã³æ´æ°ã
                m_IconSprite.spriteName = m_Element.icon_path;
                // ååæ´æ°ã
                m_NameLabel.text        = m_Element.pet_name;

                // ã©ã³ã¯ãå¯è¦åã
                int showMaxPointNum = ItemData.CalcRankIconIndex(m_Element.rank);

                // The stars left over after removing showMaxPointNum full groups; for example,
                // with LankDispMax 5, an index of 1 and rank 7, this gives 2, so two stars show,
                // each drawn with LankIconName[1].
                int showPointNum = (m_Element.rank - ItemData.LankDispMax * showMaxPointNum);

                for (int i = 0; i < m_StarIconList.Count; i++)
                {
                    if (i < showPointNum)
                    {
                        // Both the GameObject and the sprite are toggled, so a star hidden by
                        // Awake or ChangeNoneBar comes back here.
                        m_StarIconList[i].gameObject.SetActive(true);
                        m_StarIconList[i].enabled = true;
                        m_StarIconList[i].spriteName = ItemData.LankIconName[showMaxPointNum];
                    }
                    else
                    {
                        m_StarIconList[i].gameObject.SetActive(false);
                        m_StarIconList[i].enabled = false;
                    }
                }
            }
        }
    }

    public PetData PetData
    {
        get { return m_PetData; }
        set
        {
            m_PetData = value;

            // If pet_no is zero or negative, the value is stored but nothing on screen changes.
            if (m_PetData.pet_no > 0)
            {
                // ãã¼ã¿æ´æ°ã
                PetsElement element = GlobalResources.GLOBAL_RESOURCES.petsData.find(m_PetData.pet_no);

                this.Element = element;

                // ãã¿æ´æ°ã
                KeySprite.enabled = m_PetData.lock_flg;

                m_LvLabel.text = string.Format(Module.gxl<string>(1751191588u), m_PetData.st_lv);

                // A taking_mode of 0 hides the label; any other value shows it.
                if (m_PetData.taking_mode == 0)
                {
                    //  åå¨ä¸­
                    if (m_TakingLabel != null)
                    {
                        m_TakingLabel.enabled = false;
                    }
                }
                else
                {
                    //  ç³ã£ã¦ãã
                    if (m_TakingLabel != null)
                    {
                        m_TakingLabel.enabled = true;
                        // The text is set only when a character number is positive and the
                        // character list packet exists; otherwise the label keeps its previous
                        // text.
                        if (0 < m_PetData.taking_character_no)
                        {
                            if (CharacterSelectWindow.m_ChrListResPacket != null)
                            {
						        m_TakingLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)3915), CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(m_PetData.taking_character_no));
					        }
                        }
                    }
				}
            }
        }
    }

    #endregion

    #region UnityMethod

    void Awake()
    {
        m_StarIconList = new List<UISprite>();
        for (int i = 0; i < m_RankRoot.transform.childCount; i++)
        {
            // Every star starts hidden until an Element is assigned.
            GameObject star = m_RankRoot.transform.GetChild(i).gameObject;
            UISprite icon = star.GetComponent<UISprite>();
            m_StarIconList.Add(icon);
            star.SetActive(false);
        }
    }

    #endregion

    public void ChangeColor(bool isSelect)
    {
        if(isSelect)
        {
            m_BackSprite.spriteName = Module.gxo<string>(3267796634u);
            // Selection gives a translucent green tint; the else branch returns to opaque white.
            m_BackSprite.color = new Color32( 84 , 255 , 0 , 80); 
        }
        else
        {
            m_BackSprite.spriteName = Module.gxm<string>(1897810331u);
            m_BackSprite.color = new Color32( 255 , 255 , 255 , 255 );
        }
    }

    public void ChangeNoneBar(string msg)
    {
        m_IconSprite.spriteName = Module.gxp<string>(1357424841u);
        m_NameLabel.text        = msg;
        // The Collider is turned off below, so the placeholder row cannot be clicked.
        m_LvLabel.enabled       = false;
        m_IconWaku.enabled      = false;
        m_KeySprite.enabled     = false;
        IconSprite.enabled      = false;
        foreach (var star in m_StarIconList)
        {
            star.gameObject.SetActive(false);
        }

        GetComponent<Collider>().enabled = false;
    }

    public void ChangeNormal()
    {
        m_IconSprite.spriteName = Module.gxm<string>(2222614722u);
        m_NameLabel.text        = string.Empty;
        m_LvLabel.enabled       = true;
        m_IconWaku.enabled      = true;
        m_KeySprite.enabled     = true;
        IconSprite.enabled      = true;
        GetComponent<Collider>().enabled = true;
    }
}
