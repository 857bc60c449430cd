/*
 * Runs one equipment-slot row that shows an item icon, name, effect text, rank, slot jewels, an
 * element icon, an optional burst particle effect and two countdowns. Awake finds child objects,
 * builds the hidden particle effect and zeroes the held item. Init places the row and records its
 * part. SetItem stores the bag item and may start a jewel timer request. GetWeaponInfo or
 * GetArmorInfo then fill name, effect and element state from that stored item, so SetItem has to
 * run first. Update counts both timers down every frame and rewrites their labels.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Collections;

public class EquipPartsBar : MonoBehaviour
{
	[SerializeField] private UILabel m_SlashLabel;
	[SerializeField] private UIGrid m_RankRoot;
	[SerializeField] private UISprite m_ElementIcon;
    [SerializeField] private UISprite m_keyIcon;
    [SerializeField] private UILabel m_RemainingTimeLabel;

    [SerializeField] private Transform itemIconRoot;

    private string m_PartsNameText;
	public EquipListResponsePacket.EquipParts m_PartsName;
	public InventoryListResponsePacket.Bag m_Item;
	private bool m_isExist;
	private GameObject m_NameLabel;
	private UILabel m_EffectLabel;
	private GameObject m_Back;
	private UISprite m_backSprite;
	private Color m_SelectColor;

	public ItemInfoWeaponResponsePacket m_WeaponPacket = null;
	public ItemInfoClothingResponsePacket m_ClothPacket = null;
	
	/// <summary>
	/// Jewel countdown in seconds, set by the GetJewelTime callback and lowered in Update; zero or
	/// less means no countdown is running.
	/// </summary>
	private double m_TimeCnt;
	private string m_EffectParam = null;

	private const string FILL_SLOT_ICON = "Jewel_yellow";
	private const string EMPTY_SLOT_ICON = "Jewel_space";
	private GameObject m_ElementEffectObject;
	List<ParticleSystem> m_EleEffectParticleList;

    protected ItemBarCommonParts CommonParts;
	bool m_isExtension = false;

	private Vector3 m_effectDefaultLocalPos;
	/// <summary>
	/// Buff countdown in seconds, set by SetItem; zero or less leaves the remaining-time label
	/// untouched.
	/// </summary>
	private float itemBuffRemainingTime = 0f;
    private StringBuilder stringBuilderCache;
	private ItemIcon itemIcon;

	/// <summary>
	/// Builds one StringBuilder on first use and reuses it on each frame of the buff countdown, so
	/// formatting allocates no new builder.
	/// </summary>
	private StringBuilder stringBuilder {
		get {
			return this.stringBuilderCache ?? (this.stringBuilderCache = new StringBuilder() );
		}
	}

	void Awake ()
	{
		this.itemIcon = ItemIcon.Create(this.itemIconRoot);
		m_isExist = false;										// 所持していないアイテムはfalse

		// Each child is looked up by a name built from a char array, and each must exist, because
		// .gameObject is read straight off the Find result.
		m_NameLabel = transform.Find(new string(new [] { '\u004E', '\u0061', '\u006D', '\u0065' })).gameObject;		// アイテム名
		m_EffectLabel = transform.Find(new string(new [] { '\u0045', '\u0066', '\u0066', '\u0065', '\u0063', '\u0074' })).gameObject.GetComponent<UILabel>();  // 効果テキスト
		// Saved before anything moves the label, so SettingDefault can undo the shift made by
		// ChangeNotExtend.
		this.m_effectDefaultLocalPos = this.m_EffectLabel.transform.localPosition;
		SetBoostEffect();

        m_Back = transform.Find(new string(new [] { '\u0042', '\u0061', '\u0063', '\u006B' })).gameObject;
		m_backSprite = m_Back.GetComponent<UISprite>();
		m_SelectColor = new UnityEngine.Color32( 84, 255, 0, 80 );
		CommonParts.GetRankIcon( m_RankRoot, m_SlashLabel );

		//クリア（リセット）で装着してないようにする
		this.m_Item.itemNo = 0;							// アイテム番号
		this.m_Item.itemCount = 0;							// アイテム個数
		this.m_Item.itemUniqueNo = 0;						// ユニークナンバー

		m_WeaponPacket = null;							// 武器情報
		m_ClothPacket = null;							// アーマー情報
		m_ElementIcon.enabled = false;

		// 秒数初期化
		m_TimeCnt = 0;
		// Hidden until the IsExtension setter decides it.
		m_keyIcon.enabled = false;
		this.itemBuffRemainingTime = 0f;
	}

	//アイテム（パーツ）の初期化
	public void Init( string barName, EquipListResponsePacket.EquipParts parts )
	{
		// ドラッグ移動できるように 追加
		this.gameObject.AddComponent<UIDragPanelContents>();

		// スケールと座標を初期化
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;

		// アイテム情報初期化
		this.name = barName;
		m_PartsName = parts;
	}

	void SetBoostEffect()
	{
		// If no effect object comes back, the particle list stays null and CheckShowElementIcon
		// returns before it touches that list.
		this.m_ElementEffectObject = EffectManager.GetBurstLightObject( (byte)1, 100f );
		if( this.m_ElementEffectObject == null )
		{
			return;
		}
		this.m_EleEffectParticleList = new List<ParticleSystem>();
		
		// Sits at the icon's position so the burst surrounds the item icon.
		this.m_ElementEffectObject.transform.parent = this.transform;
		this.m_ElementEffectObject.transform.localPosition = this.itemIconRoot.transform.localPosition;
		this.m_ElementEffectObject.layer = TorrelixLayerMask.inst.UI_EFFECT;

		// Only the root and its direct children get the UI effect layer; deeper descendants keep
		// their own layer.
		for( int i=0; i<this.m_ElementEffectObject.transform.childCount; i++ )
			this.m_ElementEffectObject.transform.GetChild( i ).gameObject.layer = TorrelixLayerMask.inst.UI_EFFECT;


		ParticleSystem[] particleList = this.m_ElementEffectObject.GetComponentsInChildren<ParticleSystem>();
		for( int i=0; i<particleList.Length; i++ )
		{
			ParticleSystem particle = particleList[i];
			// Red is only a starting colour; CheckShowElementIcon recolours every particle before
			// it shows the effect.
			particle.startColor = Color.red;
			this.m_EleEffectParticleList.Add( particle );
		}

		// Stays hidden until an upgraded element is found for this item.
		this.m_ElementEffectObject.SetActive( false );
	}
	
	// Update is called once per frame
	void Update ()
	{
        UpdateItemSpecialBuffRemainingTime();

		// カウント処理
		if( m_TimeCnt <= 0 )
	    {
			m_TimeCnt = 0;
	    }else{
	    	m_TimeCnt -= Time.deltaTime;
			// Hours come from TotalHours, so whole days count as hours. For example, 90000 s shows
			// as 25:00:00.
			TimeSpan ts = System.TimeSpan.FromSeconds( m_TimeCnt );
			if( m_TimeCnt <= 0 )
				m_EffectLabel.text = string.Empty;
			else
 				m_EffectLabel.text = string.Format( StringTable.GetStringTable( StringTable.TableData.ST_2883 )+"{0:00}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds );
	    }
	}

	public void SetHeadLabel( string in_Head )
	{
		transform.Find(new string(new [] { '\u0048', '\u0065', '\u0061', '\u0064' })).gameObject.GetComponent<UILabel>().text = in_Head;
	}

	/// <summary>
	/// 装飾品情報の設定
	/// </summary>
	public void SetInfo( string in_Name, string in_Effect )
	{
		m_NameLabel.GetComponent<UILabel>().text = in_Name;
		m_EffectLabel.text = in_Effect;
	}

	public bool IsExtension{
		get{
			return m_isExtension;
		}
		set{
			m_isExtension = value;
			// A non-extended row shows the key icon, and an extended row hides it.
			m_keyIcon.enabled = value == false;
		}
	}
    /// <summary>
    /// ジュエル設定
    /// </summary>
    public void SetItem(InventoryListResponsePacket.Bag in_item, ItemElement itemEle, float remainingTime = 0f)
    {
		this.m_Item = in_item;
		CommonParts.SetInfoEx(in_item);

		// The default of 0 leaves the buff countdown off.
		this.itemBuffRemainingTime = remainingTime;

		itemIcon.SetItemInfo(itemEle);

		// Only item kind 3 with sub-kind 42 asks for a jewel rest time; the callback stores it in
		// m_TimeCnt, and Update counts it down from there.
		if ( itemEle.itemKind == 3 && itemEle.itemsubKind == 42 ){
			StartCoroutine( GetJewelTime() );
		}
    }

	IEnumerator GetJewelTime()
	{	
		yield return CommonApi.GetJuelRestTimeStart((int arg1) => {
			this.m_TimeCnt = arg1;
		});
	}

    /// <summary>
    /// 武器情報設定
    /// </summary>
    /// <param name="resPacket">武器情報</param>
    /// <param name="buffInfos">バフ情報</param>
    public void GetWeaponInfo(ItemInfoWeaponResponsePacket resPacket, BuffExInfo[] buffInfos)
    {
        m_WeaponPacket = resPacket;
		
		// The icon comes from the stored m_Item, not from the packet.
		ItemElement itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(this.m_Item.itemNo);
		this.itemIcon.SetItemInfo(itemEle);

		string name = string.Empty;
		string effect = null;
		
		// The name and effect are captured by the callback; SetInfo below reads them afterwards,
		// so unless the callback has already run they stay empty and null.
		CommonUtil.GetWeaponUniqueInfo( this.m_Item, resPacket, (CommonUtilBase.WeaponUniqueInfos arg1) =>
		{
			name = arg1.name;
			effect = arg1.param;
			CheckShowElementIcon( buffInfos, arg1.ElementIconPath, arg1.elementType );
			ItemElement itemEle2 = GlobalResources.GLOBAL_RESOURCES.itemData.find(arg1.BagItem.itemNo);
			// The slot count is zero when the item definition has slot_cap 0, and otherwise comes
			// from the packet. For example, a definition cap of 0 with a packet cap of 3 shows 0
			// slots, and a failed lookup uses the packet's 3.
			this.CommonParts.SetSlotIcon( resPacket, this.m_Item.monster_type, itemEle2 == null || itemEle2.slot_cap != 0 ? resPacket.slot_cap : 0 );
		}, true);

		SetInfo( name, effect );
		m_isExist = true;	// 所持判定trueへ
    }

	/// <summary>
	/// 防具情報設定
	/// </summary>
	/// <param name="resPacket">防具情報</param>
	/// <param name="buffInfos">バフ情報</param>
	public void GetArmorInfo( ItemInfoClothingResponsePacket resPacket, BuffExInfo[] buffInfos )
	{
		m_ClothPacket = resPacket;
		
		string name = string.Empty;
		string effect = null;

		ItemElement itemEle1 = GlobalResources.GLOBAL_RESOURCES.itemData.find(this.m_Item.itemNo);
		this.itemIcon.SetItemInfo(itemEle1);
		
		CommonUtil.GetClothUniqueInfo( this.m_Item, resPacket, ( CommonUtilBase.ClothUniqueInfos arg1 ) =>
			{
				name = arg1.name;
				effect = arg1.param;
				CheckShowElementIcon( buffInfos, arg1.ElementIconPath, arg1.elementType );
				ItemElement itemEle3 = GlobalResources.GLOBAL_RESOURCES.itemData.find(arg1.BagItem.itemNo);
				this.CommonParts.SetSlotIcon( resPacket, this.m_Item.monster_type, itemEle3 == null || itemEle3.slot_cap != 0 ? resPacket.slot_cap : 0 );
			}, true);

		// Sub-kind 4 armour shows no effect text, whatever the callback produced.
		if( itemEle1.itemsubKind == 4 )
			effect = string.Empty;

		SetInfo( name, effect );
		m_isExist = true;
	}

	void CheckShowElementIcon( BuffExInfo[] buffInfos, string elementIconPath, ElementType type )
	{
		// The element sprite follows the path alone, before any effect checks.
		if( string.IsNullOrEmpty( elementIconPath ) )
		{
			this.m_ElementIcon.enabled = false;
		}
		else
		{
			this.m_ElementIcon.enabled = true;
			this.m_ElementIcon.spriteName = elementIconPath;
		}

		if( this.m_ElementEffectObject == null )
			return;

		// Element type 0 means no element, so the burst effect is hidden.
		if( type == 0 )
		{
			this.m_ElementEffectObject.SetActive( false );
			return;
		}

		bool isUp = false;
		ElementType lvType = type;
		// lvType keeps the base type unless a matching buff reports an upgrade.
		GetElementUpgradeType( this.m_Item.itemUniqueNo, buffInfos, (bool arg2, ElementType arg3) => { isUp = arg2; if( isUp ) lvType = arg3; } );
		if( !isUp )
		{
			this.m_ElementEffectObject.SetActive( false );
			return;
		}

		this.m_ElementEffectObject.SetActive( true );
		// The colour is indexed by the level-lowered form of the upgraded type.
		Color color = EffectManager.ElementBurstColors[ (int)ItemDescription.AttLvDown( lvType ) ];
		foreach( ParticleSystem particle in this.m_EleEffectParticleList )
			particle.startColor = color;
	}

	void GetElementUpgradeType( long uid, BuffExInfo[] bufInfos, System.Action<bool,ElementType> dst )
	{
		bool isLvUp = false;
		ElementType resultElementType = (ElementType)0;
		BuffExInfo[] tmpAbilityList = bufInfos;

		BuffExInfo buff;
		// Scans every buff and keeps only those aimed at this item's unique number; when several
		// upgrade buffs match, the last one wins. The callback runs once, after the scan.
		for (int i = 0; i < tmpAbilityList.Length; i++)
		{
			buff = tmpAbilityList[i];
			// Buffs with a null target are skipped instead of being read.
			if ( buff.target_item_uid != null  &&  buff.target_item_uid.Value == uid )
			{
				ElementType type = CommonUtil.GetElemntTypeByBuffID( buff.id );
				
				if ( ItemDescription.CheckAttUpgrade( type ) ){
					isLvUp = true;
					resultElementType = type;
				}
			}
		}
		dst(isLvUp, resultElementType);
	}

	/// <summary>
	/// アイコン画像変更
	/// </summary>
	public void ChangeIconImage( string in_spriteName )
	{
        this.itemIcon.SetIcon(in_spriteName );
    }

	/// <summary>
	/// クリックされ中か（currentで武器か防具か分岐用）
	/// </summary>
	public void SetSelect( bool in_Select ){
		//選択しているなら選択色に／していないなら白に
		if( in_Select ){
			// Selected rows get a sprite named from a char array, tinted with the translucent
			// green set in Awake (alpha 80 of 255).
			m_backSprite.spriteName = new string(new [] { '\u004C', '\u0069', '\u0073', '\u0074', '\u005F', '\u0077', '\u0068', '\u0069', '\u0074', '\u0065', '\u0042', '\u006F', '\u0078' });
			m_backSprite.color = m_SelectColor;
		}else{
			m_backSprite.spriteName = new string(new [] { '\u004C', '\u0069', '\u0073', '\u0074', '\u005F', '\u0062', '\u006C', '\u0061', '\u0063', '\u006B', '\u0042', '\u006F', '\u0078' });
			m_backSprite.color = UnityEngine.Color.white;
		}

	}
	
	private void SettingDefault()
	{
		this.m_EffectLabel.transform.localPosition = this.m_effectDefaultLocalPos;
	}
		
	public void DefaultBar( string iconName )
	{
		// Only extended rows get their text reset and are set back to normal; other rows keep
		// their current text and colours.
		if( this.IsExtension )
	    {
			SetInfo( StringTable.GetStringTable( StringTable.TableData.ST_1353 ), string.Empty );
			ChangeNormal();
		}
		this.ChangeIconImage( iconName );
		CommonParts.Reset();
		this.m_ElementIcon.enabled = false;
	}
		
	/// <summary>
	/// 表示暗く
	/// </summary>
	public void ChangeDark()
	{
		// Turning off the collider makes the greyed row unclickable; SettingDefault also undoes
		// any label shift from ChangeNotExtend.
		transform.gameObject.GetComponent<Collider>().enabled = false;
        this.itemIcon.SetColor(Color.gray);

		m_NameLabel.GetComponent<UILabel>().color = Color.gray;
		m_EffectLabel.color = Color.gray;
		CommonParts.ChangeColor( Color.gray );
		SettingDefault();
	}

	public void ChangeNormal()
	{
		transform.gameObject.GetComponent<Collider>().enabled = true;
        this.itemIcon.SetColor(Color.white);

		m_NameLabel.GetComponent<UILabel>().color = Color.white;
		m_EffectLabel.color = Color.white;
		CommonParts.ChangeColor( Color.white );
		SettingDefault();
	}

	public void ChangeLeftWeaponBarColor( int rightWepItemNo )
	{
		ChangeNormal();
	}

	public void ChangeNotExtend( string message )
	{
		this.m_EffectLabel.text = message;
		// The label moves to a fixed x of -50 with y at half its own y scale, and keeps the saved
		// z; ChangeDark and ChangeNormal put it back.
		this.m_EffectLabel.transform.localPosition = new Vector3(
			-50, 
			m_EffectLabel.transform.localScale.y * 0.5f,
			m_effectDefaultLocalPos.z);
	}

    private void UpdateItemSpecialBuffRemainingTime()
    {
        if (this.itemBuffRemainingTime <= 0)
        {
            return;
        }

        this.itemBuffRemainingTime -= Time.deltaTime;
        if (this.itemBuffRemainingTime <= 0)
        {
            this.m_RemainingTimeLabel.text = string.Empty;
        }
        else
        {
            TimeSpan ts = System.TimeSpan.FromSeconds(this.itemBuffRemainingTime);
            // Clears the shared builder so each frame's text starts empty.
            this.stringBuilder.Remove(0, this.stringBuilder.Length);
			// Unlike the jewel countdown, these parts are not zero-padded. For example, 3725 s
			// shows as 1:2:5, not 01:02:05; hours come from TotalHours, so 90000 s shows as 25:0:0.
			this.stringBuilder.Append(StringTable.GetStringTable(StringTable.TableData.ST_2883)).Append((int)ts.TotalHours).Append(":").Append(ts.Minutes).Append(":").Append(ts.Seconds);
			this.m_RemainingTimeLabel.text = this.stringBuilder.ToString();
        }
    }
}
