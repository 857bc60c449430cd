/*
 * Shows one of the player's equipped items as a UI bar: name and effect labels, an element icon,
 * slot icons, rank marks and an emblem marker. Awake finds the child objects by name and hides the
 * element icon. A caller sets m_Bag, then calls SetWeaponInfo or SetArmorInfo. Each passes m_Bag
 * and the packet to a CommonUtil callback that produces the texts, the icon and the slot count,
 * then writes the labels. SetNoneBar puts the bar back to its empty look.
 */
using UnityEngine;
//プレイヤー装備用バー
public class EquipBar : MonoBehaviour
{


	//スロットのアイコン名
      const string FILL_SLOT_ICON = "Jewel_yellow";
      const string EMPTY_SLOT_ICON = "Jewel_space";

	//エンブレム装備してるか
	public bool m_isEquip = false;

	//装備品あるかどうか
	public bool m_isExist = false;

	//Bagパケット
	public InventoryListResponsePacket.Bag m_Bag;

       //装備品名ラベル
	private GameObject m_NameLabel;

	//装備効果ラベル
	private GameObject m_EffectLabel;

        //エンブレムマーク
        public GameObject m_EMark;

    //アイコン
	private GameObject m_IconImage;

	//装備してる武器データ
	public ItemInfoWeaponResponsePacket m_WeaponPacket;

	//装備してる防具データ.
	public ItemInfoClothingResponsePacket m_ClothPacket;

	[SerializeField]
	private UILabel m_SlashLabel = null;

        //ランクマークのRootオブジェクト
        [SerializeField]
        private UIGrid m_RankRoot = null;

        public UIGrid RankIconRoot { 
			get {return this.m_RankRoot;} 
			set {this.m_RankRoot = value;}
		}

        [SerializeField]
        private UISprite m_ElementIcon = null;

        protected ItemBarCommonParts CommonParts;

        //エンブレム装備するかを返したり、代入したり.
	public bool IsEmark { get {
				return this.m_isEquip; } set {
				m_isEquip = value; m_EMark.SetActive (value); }
		}

	private void Awake ()
	{
		this.m_isEquip = false;
		this.m_isExist = false;
		// Children are found by these exact names, and .gameObject throws if Find returns null for
		// a missing child.
		m_NameLabel = transform.Find ("name_label").gameObject;
		m_EffectLabel = transform.Find ("eff_label").gameObject;
		m_EMark = transform.Find ("Emblem").gameObject;
		m_IconImage = transform.Find ("Icon").gameObject;
		m_WeaponPacket = null;
		m_ClothPacket = null;
        // The element icon starts hidden; only a non-empty ElementIconPath shows it later.
        this.m_ElementIcon.enabled = false;

        CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
	}


	//位置指定
	public void SetPosY (float in_PosY)
	{
		Vector3 nowpos = transform.localPosition;
		// Keeps x, replaces y and always sets z to 0.
		transform.localPosition = new Vector3 (nowpos.x, in_PosY, 0);
	}

	//ラベル設定
	public void SetLabel (string in_Name, string in_Effect)
	{
      m_NameLabel.GetComponent<UILabel>().text = in_Name;
	  m_EffectLabel.GetComponent<UILabel>().text = in_Effect;
	}

	//何か装備しているか
	private bool GetisEquipItem ()
	{
		return this.m_isExist;
	}

	//武器データのセット.
	public void SetWeaponInfo (ItemInfoWeaponResponsePacket resPacket)
	{
		this.m_WeaponPacket = resPacket;
		string name = string.Empty;
		string effect = string.Empty;

		// name and effect are captured by the lambda, so SetLabel below writes what the callback
		// assigned before this call returned, or empty strings if it did not run.
		CommonUtil.GetWeaponUniqueInfo (m_Bag, resPacket, (arg1) => {
			name = arg1.name;

            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(arg1.BagItem.itemNo);

            effect = arg1.param;
            if(arg1.ElementIconPath != string.Empty)
            {
            this.m_ElementIcon.enabled = true;
            this.m_ElementIcon.spriteName = arg1.ElementIconPath;
            } else {
            this.m_ElementIcon.enabled = false;
            }
            // A master item with slot_cap 0 forces zero slots; otherwise the packet's count is
            // used. Master 0 and packet 3 gives 0; no master entry and packet 3 gives 3.
            this.CommonParts.SetSlotIcon(resPacket, m_Bag.monster_type, null != item && 0 == item.slot_cap ? 0 : resPacket.slot_cap);
		}, true);

		SetLabel (name, effect);

		this.m_isExist = true;
	}
	//防具データのセット
	public void  SetArmorInfo (ItemInfoClothingResponsePacket resPacket)
	{
		// Here m_isExist is set before the lookup; the weapon path sets it after the labels.
		this.m_isExist = true;
		this.m_ClothPacket = resPacket;
		string name = string.Empty;
		string effect = string.Empty;

		// Same steps as the weapon path, with the element icon set before the master item lookup.
		CommonUtil.GetClothUniqueInfo (m_Bag, resPacket, (arg1) =>{
			name = arg1.name;

            effect = arg1.param;
            if(arg1.ElementIconPath != string.Empty)
            {
            this.m_ElementIcon.enabled = true;
            this.m_ElementIcon.spriteName = arg1.ElementIconPath;
            } else {
            this.m_ElementIcon.enabled = false;
            }

            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(arg1.BagItem.itemNo);
            this.CommonParts.SetSlotIcon(resPacket, m_Bag.monster_type, null != item && 0 == item.slot_cap ? 0 : resPacket.slot_cap);
		}, true);

		SetLabel (name, effect);
	}


	//アイコンのイメージ入れ替え.
	public void ChangeIconImage (string in_spriteName)
	{
		AtlasResources.inst.SetItemSpriteAtlas (m_IconImage.GetComponent<UISprite>(), in_spriteName) ;
	}

	//なにもつけてないよ
	public void SetNoneBar ()
	{
      // The name label shows the table's "none" text and the effect label is cleared.
      m_NameLabel.GetComponent<UILabel>().text = StringTable.GetStringTable (StringTable.TableData.ITEM_NONE_WEAPON);
      m_EffectLabel.GetComponent<UILabel>().text = string.Empty;

        this.m_ElementIcon.enabled = false;
        // m_isExist and the stored packets are left unchanged here.
        this.CommonParts.Reset();

    }

}
