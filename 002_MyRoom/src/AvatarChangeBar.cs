using UnityEngine;

public class AvatarChangeBar : MonoBehaviour
{
	/// <summary>
	/// アイコン画像
	/// </summary>	
	[SerializeField]
	private UISlicedSprite m_Icon;

	/// <summary>
	/// アイテム　名前表示テキスト
	/// </summary>
	[SerializeField]
	private UILabel m_Label;

	/// <summary>
	/// ミッション　e　表示用
	/// </summary>
	[SerializeField]
	private UILabel m_EMark;

	/// <summary>
	/// 選択状態判別用
	/// </summary>
	private bool m_IsEquip;

	/// <summary>
	/// 持っているアイテムではない場合の処理 UI操作遅延用
	/// </summary>
	private ItemElement m_Item;

	private long m_UID;

	[SerializeField]
	private BoxCollider m_Col;

	/// <summary>
	/// チェック用に背景画像を取得
	/// </summary>
	[SerializeField]
	private UISprite m_BackSprite;

	/// <summary>
	/// 枠切り替え用
	/// </summary>
	[SerializeField]
	private UISprite m_Waku;

	/// <summary>
	/// 新規 ゲット系
	/// </summary>
	[SerializeField]
	private UILabel m_RegisterMark;

	[SerializeField]
	private UILabel centerLabel;

	void Awake()
	{
		// These defaults show until a caller fills the bar with real data.
		m_Icon.spriteName = "icon_item_avatar_dummy";
		m_Label.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_EQUIP);
		m_EMark.enabled = false;
		// The register mark is optional here, in SetRegisterMark and in NotExist.
		if (m_RegisterMark != null)
		{
			m_RegisterMark.enabled = false;
		}
		centerLabel.enabled = false;
	}

	/// <summary>
	/// ラベル取得用プロパティ
	/// </summary>
	public UILabel Label
	{
		get { return m_Label; }
		set { m_Label = value; }
	}

	/// <summary>
	/// アイコン取得用プロパティ
	/// </summary>
	public UISlicedSprite Icon
	{
		get { return m_Icon; }
		set { m_Icon = value; }
	}

	/// <summary>
	/// イー　ベール　マーク
	/// </summary>
	public UILabel EMark
	{
		get { return m_EMark; }
	}

	/// <summary>
	/// 装着判定用プロパティ
	/// </summary>
	public ItemElement Item
	{
		get { return m_Item; }
		set { m_Item = value; }
	}

	public long UID
	{
		get { return m_UID; }
		set { m_UID = value; }
	}

	/// <summary>
	/// 装備中であるかどうか
	/// </summary>
	public bool IsEquip
	{
		get { return m_IsEquip; }
	}

	/// <summary>
	/// 新規マーク
	/// </summary>
    public UILabel Rmark
    {
        get { return m_RegisterMark; }
    }

	/// <summary>
	/// チェンジ　EquipMode
	/// この　アバター　着てますよーってやつ
	/// </summary>
	public void ChnageEquipMode(bool isEquip)
	{
		// Equipped uses full white and anything else is tinted gray, applied to background, label,
		// icon and frame together.
		m_IsEquip = isEquip;
		if (isEquip)
		{
			m_BackSprite.color = Color.white;
			m_Label.color = Color.white;
			m_Icon.color = Color.white;
			m_Waku.color = Color.white;
		}
		else
		{
			m_BackSprite.color = Color.gray;
			m_Label.color = Color.gray;
			m_Icon.color = Color.gray;
            m_Waku.color = Color.gray;
		}
	}

	/// <summary>
	/// 新規取得のマーク用
	/// </summary>
	public void SetRegisterMark(bool in_enable, bool in_right, Color in_color,Color in_effectColor)
	{
		// When disabled, the text and colors are left unchanged from the previous call.
		if (m_RegisterMark != null)
		{
			m_RegisterMark.enabled = in_enable;
			if (in_enable)
			{
				//右の場合
				if (in_right)
				{
					// in_right chooses which table string is shown as the mark.
					m_RegisterMark.text = StringTable.GetStringTable(StringTable.TableData.CHECK_MARK_NEW);
				}
				else
				{
					m_RegisterMark.text = StringTable.GetStringTable(StringTable.TableData.I_K_MARK_NEW);
				}
				m_RegisterMark.color = in_color;
				m_RegisterMark.effectColor = in_effectColor;
			}
		}
	}

    /// <summary>
    /// 持っていない場合の処理
    /// </summary>
    public void NotExist(string str)
    {
        // Replaces the name with the centered text and hides the icon and frame. It also turns off
        // the collider so the bar stops receiving touches. Nothing in this class switches these
        // back on.
        centerLabel.enabled = true ;
		//名前表記空白
		m_Label.enabled = false;
		//中央Label
		centerLabel.text = str;
		//EmarkEnable Off
		m_EMark.enabled = false;
        //アイコン非表示
        m_Icon.enabled = false;
        //BoxCollider off
        m_Col.enabled = false ;
        //枠非表示
        m_Waku.enabled = false;
		if (m_RegisterMark != null)
		{
			m_RegisterMark.enabled = false;
		}
    }
}
