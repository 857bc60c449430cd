/*
 * Shows one inventory bag entry as a UI row: name and effect text, count, lock and equip marks,
 * element icon, rank icons through the shared parts, and a selectable background. SetBag stores
 * the entry and looks up its item data by item number, switching to off mode if none is found. The
 * SetWeaponInfo and SetArmorInfo overloads then fill the labels, and they can ask for an element
 * upgrade whose callback spawns a timed burst-light effect. Update counts that timer down and
 * destroys the effect when it runs out. Clicks pass the bag to the receiver registered with
 * SetEventReceiver unless the row is in off mode.
 */
using UnityEngine;

// 変更登録を行うコンポーネント１つ分を記述するクラス
public class ItemInfoBar : MonoBehaviour
{
	#region entry
	[SerializeField]
	UILabel				m_ItemNameLabel;
	[SerializeField]
	UILabel				m_ItemNumLabel;
	[SerializeField]
	UILabel				m_ItemEffectLabel;
	[SerializeField]
	UILabel				m_EquipMark;
	[SerializeField]
	UISprite			m_KeyIcon;
	[SerializeField]
	UISprite			m_ElementIcon;
	[SerializeField]
	UISlicedSprite		m_Background;
	[SerializeField]
	UIGrid				m_RankRoot;
	[SerializeField]
	UILabel				m_SlashLabel;
	[SerializeField]
	UILabel				m_labelForwardCenter;
	[SerializeField]
	GameObject			m_ItemIconRoot;
	
	/// <summary>
	/// Created in Awake under m_ItemIconRoot, so methods that use it depend on Awake having run.
	/// </summary>
	ItemIcon			m_ItemIcon;
	GameObject			m_EventReceiver;
	string				m_CallMethodName;
	InventoryListResponsePacket.Bag	m_Bag;	// このクラスが管理しているデータ
	UIPanel				m_ParentPanel;
	Transform			m_ParentTr;
	float				m_WindowHalfSize;
	GameObject			m_BuffEffectObj;
	int					m_BuffEffectLayer;
	/// <summary>
	/// Seconds left on the burst effect; Update lowers it each frame and destroys the effect once
	/// it is no longer positive.
	/// </summary>
	float				m_BuffRemainingTime;
	ItemElement			m_Element;
	bool				m_IsEquip;
	/// <summary>
	/// Set by SetOffMode and cleared by SetBag; while true, Update skips the effect timer and
	/// OnClick sends nothing.
	/// </summary>
	bool				m_IsOffMode;
	/// <summary>
	/// Captured in Awake before any NameLabelSetting call, so DefNameLabelSetting can restore the
	/// position set in the editor.
	/// </summary>
	Vector3				m_DefNameLabelPos;
	protected ItemBarCommonParts	CommonParts;
	
	readonly string NON_SELECT_SPRITE = SpriteName.COMMON_ITEM_FRAME;
	readonly string SELECT_SPRITE = SpriteName.COMMON_ITEM_FRAME_U_COM;
	readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	/// <summary>
	/// Green at alpha 80 for the selected frame; ChangeColor uses the same values written as
	/// literals.
	/// </summary>
	readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);
	#endregion

	public float WindowHalfSize
	{
		set { m_WindowHalfSize = value; }
	}
	public InventoryListResponsePacket.Bag Bag
	{
		get { return m_Bag; }
	}
	public bool IsEquip
	{
		set { m_IsEquip = value; }
	}
	public ItemElement Element
	{
		get { return m_Element; }
		set { m_Element = value; }
	}
	public bool IsOffMode
	{
		get { return m_IsOffMode; }
	}
	public int BuffEffectLayer
	{
		set { m_BuffEffectLayer = value; }
	}

	public void NameLabelSetting( Vector3 pos, UIWidget.Pivot piv )
	{
		m_ItemNameLabel.pivot			= piv;
		m_ItemNameLabel.transform.localPosition	= pos;
	}
	public void DefNameLabelSetting()
	{
		m_ItemNameLabel.pivot = UIWidget.Pivot.TopLeft;
		m_ItemNameLabel.transform.localPosition	= m_DefNameLabelPos;
	}
	public void ItemIconOnOff( bool enable )
	{
		m_ItemIcon.SetIconEnable( enable );
	}
		
	// Use this for initialization
	void Awake()
	{
		CommonParts.GetRankIcon( m_RankRoot, m_SlashLabel );
		m_IsEquip = false;
		m_ElementIcon.enabled = false;
		m_DefNameLabelPos = m_ItemNameLabel.transform.localPosition;
		if( m_labelForwardCenter != null )
		{
			m_labelForwardCenter.enabled = false;
		}
		// Default layer for the burst effect; the BuffEffectLayer setter can change it after
		// Awake.
		m_BuffEffectLayer		= TorrelixLayerMask.inst.UI;
		m_ItemIcon				= ItemIcon.Create( m_ItemIconRoot.transform );
	}
	void Start()
	{
		m_ParentTr	= transform.parent;
		// Expects the grandparent object to carry the UIPanel.
		m_ParentPanel = m_ParentTr.parent.GetComponent<UIPanel>();
	}
	// Update is called once per frame
	void Update()
	{
		// A unique number of zero or less means the row holds no item, so the effect is not timed.
		if( m_Bag.itemUniqueNo <= 0 ) { return; }
		if( m_IsOffMode ) { return; }
		
		// エフェクトの終了を監視する
		if( m_BuffRemainingTime > 0f ) 
		{
			// For example, a 2-second buff at 60 frames per second lasts about 120 frames before
			// the else branch destroys the effect.
			m_BuffRemainingTime -= Time.deltaTime;
		}
		else
		{
			if( m_BuffEffectObj != null )
			{
				DestroyImmediate( m_BuffEffectObj );
			}
		}
	}
	// エフェクト以外で呼び出してほしいイベント処理がある場合はここで登録
	public void SetEventReceiver( GameObject in_receiver, string in_methodName )
	{
		m_EventReceiver = in_receiver;
		m_CallMethodName = in_methodName;
	}
	// 表示する文章を登録
	public void SetLabel( string in_name, string in_effect )
	{
		m_ItemNameLabel.text = in_name;
		m_ItemEffectLabel.text = in_effect;
	}
	public void SetOffMode()
	{
		m_IsOffMode = true;
		// Off mode shows the "no data" string table text with an empty effect line.
		SetLabel( StringTable.GetStringTable( StringTable.TableData.ItemInfoParts_NoData ), string.Empty );

		// 無効にする
		if( m_ItemNumLabel != null )
		{
			m_ItemNumLabel.enabled = false;
		}
		if( m_EquipMark != null )
		{
			m_EquipMark.enabled = false;
		}
		if( m_KeyIcon != null )
		{
			m_KeyIcon.enabled = false;
		}
		if( m_ElementIcon != null )
		{
			m_ElementIcon.enabled = false;
		}
		if( m_labelForwardCenter != null )
		{
			m_labelForwardCenter.enabled = false;
		}
		// Turning the collider off also stops OnClick from firing for this row.
		GetComponent<Collider>().enabled = false;
		m_ItemIcon.NonItemState();
		CommonParts.Reset();
	}
	public void DisableSelect( string reason )
	{
		m_labelForwardCenter.enabled = true;
		m_labelForwardCenter.text = reason;

		// Everything except the reason text is greyed; the reason itself is shown in cyan on top.
		Color col = Color.gray;
		m_labelForwardCenter.color = Color.cyan;

		m_ItemNameLabel.color = col;
		m_SlashLabel.color = col;
		m_ItemEffectLabel.color = col;
		if( m_ItemNumLabel != null )
		{
			m_ItemNumLabel.color = col;
		}
		if( m_EquipMark != null )
		{
			m_EquipMark.color = col;
		}
		if( m_KeyIcon != null )
		{
			m_KeyIcon.color = col;
		}
		if( m_ElementIcon != null )
		{
			m_ElementIcon.color = col;
		}
		CommonParts.ChangeColor( col );
	}
	public void EnableSelect()
	{
		m_labelForwardCenter.enabled = false;
		Color col = Color.white;

		m_ItemNameLabel.color = col;
		m_SlashLabel.color = col;
		m_ItemEffectLabel.color = col;
		m_ItemNumLabel.color = col;
		if( m_EquipMark != null )
		{
			m_EquipMark.color = col;
		}
		if( m_KeyIcon != null )
		{
			m_KeyIcon.color = col;
		}
		if( m_ElementIcon != null )
		{
			m_ElementIcon.color = col;
		}
		CommonParts.ChangeColor( col );
	}
	public void SetBag( InventoryListResponsePacket.Bag in_Bag )
	{
		// Cleared first so a successful load leaves the row active; SetOffMode sets it again if
		// the lookup below fails.
		m_IsOffMode = false;

		//******* ここから下、破壊的処理 *******
		m_Bag = in_Bag;

		// 無効にする
		GetComponent<Collider>().enabled = true;
		m_IsEquip = false;
		// Resets the timer and removes the previous entry's effect so it does not carry over to
		// the new bag.
		m_BuffRemainingTime = 0f;
		if( m_BuffEffectObj != null )
		{
			DestroyImmediate( m_BuffEffectObj );
		}
		if( m_labelForwardCenter != null )
		{
			m_labelForwardCenter.enabled = false;
		}

		// A null result means the item number has no data, and the row falls back to off mode.
		m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find( in_Bag.itemNo );
		if( m_Element == null )
		{
			SetOffMode();
			return;
		}

		// 各項目をセットする
		if( m_ItemNumLabel != null )
		{
			m_ItemNumLabel.enabled = true;
			m_ItemNumLabel.text = m_Bag.itemCount.ToString();
		}
		if( m_KeyIcon != null )
		{
			m_KeyIcon.enabled = m_Bag.locked;
		}
		// Stays hidden until SetWeaponInfo or SetArmorInfo finds an element icon path.
		m_ElementIcon.enabled = false;
		m_ItemIcon.SetItemInfo( m_Element );

		// アイコンをセット
		CommonParts.SetInfoEx( in_Bag );
	}
	public void SetWeaponInfo( CommonUtilBase.WeaponUniqueInfos weapon )
	{
		SetLabel( weapon.name, weapon.param );

		// An empty path means the weapon has no element, and the icon is hidden.
		if( weapon.ElementIconPath != string.Empty )
		{
			m_ElementIcon.enabled = true;
			m_ElementIcon.spriteName = weapon.ElementIconPath;
		}
		else
		{
			m_ElementIcon.enabled = false;
		}
		CommonParts.SetInfoEx( weapon );
	}
	public void SetWeaponInfo( CommonUtilBase.WeaponUniqueInfos weapon, bool isEffCreate )
	{
		SetLabel( weapon.name, weapon.param );
		if( weapon.ElementIconPath != string.Empty )
		{
			m_ElementIcon.enabled = true;
			m_ElementIcon.spriteName = weapon.ElementIconPath;
			if( isEffCreate )
			{
				if( ItemBagUIManager.m_inst != null )
				{
					// The callback can fire later, and it overwrites the timer and replaces any
					// effect already present.
					ItemBagUIManager.m_inst.GetElementUpgradeType( weapon.uid, ( bool res, ElementType type, float time ) =>
					{
						if( res )
						{
							this.m_BuffRemainingTime = time;
							this.EffectCreate( type );
						}
					} );
				}
			}
		}
		else
		{
			m_ElementIcon.enabled = false;
		}
		CommonParts.SetInfoEx( weapon );
	}
	public void SetArmorInfo( CommonUtilBase.ClothUniqueInfos cloth )
	{
		// Parameter text is shown only when the item data is known and is not an accessory;
		// otherwise the effect label is blank.
		bool isParam = Element != null ? !Element.isAccessory : false;
		SetLabel( cloth.name, isParam ? cloth.param : string.Empty );

		if( cloth.ElementIconPath != string.Empty )
		{
			m_ElementIcon.enabled = true;
			m_ElementIcon.spriteName = cloth.ElementIconPath;
		}
		else
		{
			m_ElementIcon.enabled = false;
		}
		CommonParts.SetInfoEx( cloth );
	}
	public void SetArmorInfo( CommonUtilBase.ClothUniqueInfos cloth, bool isEffCreate )
	{
		bool isParam = Element != null ? !Element.isAccessory : false;
		SetLabel( cloth.name, isParam ? cloth.param : string.Empty );

		if( cloth.ElementIconPath != string.Empty )
		{
			m_ElementIcon.enabled = true;
			m_ElementIcon.spriteName = cloth.ElementIconPath;
			if( isEffCreate )
			{
				if( ItemBagUIManager.m_inst != null )
				{
					// Same deferred upgrade lookup as the weapon overload; the result resets the
					// timer and replaces any current effect.
					ItemBagUIManager.m_inst.GetElementUpgradeType( cloth.uid, ( bool res, ElementType type, float time ) =>
					{
						if( res )
						{
							this.m_BuffRemainingTime = time;
							this.EffectCreate( type );
						}
					} );
				}
			}
		}
		else
		{
			m_ElementIcon.enabled = false;
		}

		CommonParts.SetInfoEx( cloth );
	}
	// バッグのコンポーネントが押下された時に処理される処理
	void OnClick()
	{
		if( m_EventReceiver == null ) { return; }
		
		// An empty method name or off mode suppresses the message; DontRequireReceiver keeps a
		// receiver without that method from raising an error.
		if( m_CallMethodName != string.Empty && !m_IsOffMode )
		{
			m_EventReceiver.SendMessage( m_CallMethodName, m_Bag, SendMessageOptions.DontRequireReceiver );
		}
	}
	// 呼び出した側のUniqueIDとこちらのUniqueIDが一致したら
	public void BackColorCheck( long in_uniqueID )
	{
		// アイテムデータがないなら、色をなしに戻して、処理を終了する
		if( m_Bag.itemUniqueNo <= 0 )
		{
			// Comparing the sprite name first skips reassigning a frame that is already in place.
			if( m_Background.spriteName != NON_SELECT_SPRITE )
			{
				m_Background.spriteName = NON_SELECT_SPRITE;
				m_Background.color = NON_SELECT_COLOR;
			}
			return;
		}
		// ※ここからは無効データでない
		
		if( m_Bag.itemUniqueNo == in_uniqueID )
		{
			if( m_Background.spriteName != SELECT_SPRITE )
			{
				m_Background.spriteName = SELECT_SPRITE;
				m_Background.color = SELECT_COLOR;
			}
		}
		else
		{
			if( m_Background.spriteName != NON_SELECT_SPRITE )
			{
				m_Background.spriteName = NON_SELECT_SPRITE;
				m_Background.color = NON_SELECT_COLOR;
			}
		}
	}
	/// <summary>
	/// Sets the frame without checking the stored bag, unlike BackColorCheck.
	/// </summary>
	public void ChangeColor( bool isSelect )
	{
		if( isSelect ) 
		{
			m_Background.spriteName = SpriteName.COMMON_ITEM_FRAME_U_COM;
			m_Background.color = new Color32( 84, 255, 0, 80 );
		}
		else
		{
			m_Background.spriteName = SpriteName.COMMON_ITEM_FRAME;
			m_Background.color = new Color32( 255, 255, 255, 255 );
		}
	}
	public void SetEquipMark( bool in_enable, string in_mark, Color in_color, Color in_effectColor )
	{
		if( m_EquipMark == null )
		{
			return;
		}
		// Disabling only hides the mark and leaves its old text and colours in place.
		m_EquipMark.enabled = in_enable;
		if( !in_enable )
		{
			return;
		}
		m_EquipMark.text = in_mark;
		m_EquipMark.color = in_color;
		m_EquipMark.effectColor = in_effectColor;
	}
	void EffectCreate( ElementType type )
	{
		// Type values below 10 create no effect; otherwise the last digit selects the burst light,
		// so 13 gives 3.
		byte toByte = ( byte )type;
		if( toByte < 10 ) { return; }
		// SetBag resets m_IsEquip to false, so IsEquip must be set again before the upgrade
		// callback arrives or no effect appears.
		if( m_IsEquip == false ) { return; }
		toByte %= 10;

		GameObject maskObj = m_ItemIcon.itemSpriteObj;
		Vector3 spriteSize = maskObj.transform.localScale;
		if( m_BuffEffectObj != null )
		{
			DestroyImmediate( m_BuffEffectObj );
		}
		// Size is the icon sprite's x scale times the icon root's x scale; for example, 0.5 × 2
		// gives 1.
		m_BuffEffectObj = EffectManager.GetBurstLightObject( toByte, spriteSize.x * m_ItemIconRoot.transform.localScale.x );

		// 表示しないなら処理を飛ばす
		if( m_BuffEffectObj == null ) { return; }
		
		// Parented to this row and placed at the icon root so the effect sits over the item icon.
		m_BuffEffectObj.transform.parent
			= transform;
		
		m_BuffEffectObj.transform.localPosition
			= m_ItemIconRoot.transform.localPosition;

		m_BuffEffectObj.layer = m_BuffEffectLayer;

		// 子供にもレイヤーをセット
		int childCount = m_BuffEffectObj.transform.childCount;
		for( int ii = 0; ii < childCount; ++ii )
		{
			m_BuffEffectObj.transform.GetChild( ii ).gameObject.layer = m_BuffEffectLayer;
		}
	}
}
