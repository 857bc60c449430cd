using UnityEngine;

/// <summary>
/// Shows an avatar on its own preview camera: the base avatar (BaseAvatar, else the player's own)
/// dressed in the items to try on. The model is an AvatarPreviewPlayer under this object; the
/// camera dollies along its forward axis between the zoom limits.
/// </summary>
public class AvatarPreview : UiPanelControl
{
	//===============================//
	#region inspector

	[SerializeField] Camera m_PreviewCamera;
	[SerializeField] GameObject m_Lights;
	[SerializeField] GameObject m_ResetButton;
	[SerializeField] Rect m_DefaultViewPort = new Rect( 0f, 0f, 1f, 1f );
	[SerializeField] Vector3 m_DefaultModelPos = Vector3.zero;
	[SerializeField] Vector3 m_DefaultModelRot = new Vector3( 0f, 180f, 0f );
	[SerializeField] Vector3 m_DefaultModelScale = Vector3.one;
	[SerializeField] float m_DollyInLimit = 1f;
	[SerializeField] float m_DollyOutLimit = 0f;
	[SerializeField] float m_PinchSpeed = 0.01f;

	#endregion // inspector

	/// <summary>
	/// Where ResetRootPos puts the preview: 2000 units along local X, away from the rest of the UI,
	/// so only the preview camera sees the model.
	/// </summary>
	static readonly Vector3 ROOT_POS = new Vector3( 2000f, 0f, 0f );

	protected Vector3 m_ModelPos;
	protected Vector3 m_ModelRot;
	protected Vector3 m_ModelScale;

	Vector3 m_DefaultCameraLocalPos;
	float m_DollyStatus;
	bool m_ModelDisp = true;
	int m_EmotionNo;
	bool m_EmotionStarted;

	//===============================//
	#region properties

	protected virtual Vector3 DefaultModelPos{ get{ return m_DefaultModelPos; } }
	protected virtual Vector3 DefaultModelRot{ get{ return m_DefaultModelRot; } }
	protected virtual Vector3 DefaultModelScale{ get{ return m_DefaultModelScale; } }

	AvatarPreviewPlayer m_PreviewPlayer;
	protected virtual AvatarPreviewPlayer m_previewObj
	{
		get{ return m_PreviewPlayer; }
		set{ m_PreviewPlayer = value; }
	}

	protected Camera previewCamera{ get{ return m_PreviewCamera; } }

	/// <summary>The avatar the items are tried on; null means the player's own avatar.</summary>
	public AvatarDisplay BaseAvatar { get; set; }

	public AvatarPreviewPlayer PreviewModel{ get{ return m_previewObj; } }

	/// <summary>True when no model is loading (also before the first PreviewStart).</summary>
	public bool ModelLoadEnd{ get{ return !m_previewObj || !m_previewObj.isLoading; } }

	public GameObject resetButton{ get{ return m_ResetButton; } }

	public bool ModelDisp
	{
		get{ return m_ModelDisp; }
		set
		{
			m_ModelDisp = value;
			if( m_previewObj )
			{
				m_previewObj.gameObject.SetActive( value );
			}
		}
	}

	public bool CameraActive
	{
		get{ return m_PreviewCamera && m_PreviewCamera.enabled; }
		set{ if( m_PreviewCamera ) m_PreviewCamera.enabled = value; }
	}

	public bool LightsActive
	{
		get{ return m_Lights && m_Lights.activeSelf; }
		set{ if( m_Lights ) m_Lights.SetActive( value ); }
	}

	public Rect PreviewViewPort
	{
		get{ return m_PreviewCamera.rect; }
		set{ m_PreviewCamera.rect = value; }
	}

	/// <summary>The model's local euler angles; dragging turns the model around y.</summary>
	public Vector3 ModelAngle
	{
		get{ return m_ModelRot; }
		set
		{
			m_ModelRot = value;
			if( m_previewObj ) m_previewObj.transform.localEulerAngles = m_ModelRot;
		}
	}

	#endregion //properties

	//===============================//
	#region lifecicle

	protected override void Awake()
	{
		base.Awake();

		m_ModelPos = DefaultModelPos;
		m_ModelRot = DefaultModelRot;
		m_ModelScale = DefaultModelScale;
		if( m_PreviewCamera )
		{
			m_DefaultCameraLocalPos = m_PreviewCamera.transform.localPosition;
		}

		if( m_ResetButton )
		{
			UiComponentControl component = m_ResetButton.GetComponent<UiComponentControl>();
			if( component == null )
			{
				component = m_ResetButton.AddComponent<UiComponentControl>();
			}
			component.panelControll = this;
		}
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();

		// Pinch zoom counts only when both touches fall on the preview camera.
		if( Input.touchCount >= 2 && m_previewObj )
		{
			Touch touch0 = Input.GetTouch( 0 );
			Touch touch1 = Input.GetTouch( 1 );
			if( isPreviewCameraTouch( touch0.position ) && isPreviewCameraTouch( touch1.position ) )
			{
				float before = ( ( touch0.position - touch0.deltaPosition ) - ( touch1.position - touch1.deltaPosition ) ).magnitude;
				float now = ( touch0.position - touch1.position ).magnitude;
				// Spreading the fingers zooms in.
				Dolly( ( now - before ) * m_PinchSpeed );
			}
		}
	}

	protected virtual void OnDestroy()
	{
		PreviewEnd();
	}

	public override void OnChildClick( GameObject component )
	{
		if( component == m_ResetButton )
		{
			ResetModelTransform();
			ResetPreviewCamera();
		}
	}

	public override void OnChildDrag( GameObject component, Vector2 delta )
	{
		// A drag to the right turns the model the negative way around y.
		Vector3 angle = ModelAngle;
		angle.y += -delta.x;
		ModelAngle = angle;
	}

	#endregion // lifecicle

	//===============================//
	#region preview player

	/// <summary>Creates the preview player once; later previews reuse it.</summary>
	protected virtual void CheckPreviewObj()
	{
		if( m_previewObj )
		{
			return;
		}

		GameObject obj = new GameObject( "AvatarPreviewPlayer" );
		m_previewObj = obj.AddComponent< AvatarPreviewPlayer >();
		obj.transform.parent = this.transform;
		obj.transform.localPosition = m_ModelPos;
		obj.transform.localEulerAngles = m_ModelRot;
		obj.transform.localScale = m_ModelScale;
	}

	/// <summary>Shows BaseAvatar (or the player's own avatar) as it is.</summary>
	public void PreviewStart()
	{
		PreviewStart( CopyBaseAvatar() );
	}

	public void PreviewStart( AvatarDisplay avatar )
	{
		m_EmotionNo = 0;
		CheckPreviewObj();
		if( !m_previewObj )
		{
			return;
		}
		m_previewObj.gameObject.SetActive( m_ModelDisp );
		m_previewObj.DisplayStart( avatar, m_PreviewCamera );
	}

	/// <summary>The base avatar wearing the item where its kind puts it.</summary>
	public void PreviewStart( ItemElement item )
	{
		AvatarDisplay avatar = CopyBaseAvatar();
		if( item != null )
		{
			DressItem( avatar, item.itemNo, ItemSite( item ) );
		}
		PreviewStart( avatar );
	}

	public void PreviewStart( ItemElement item, EquipSite site )
	{
		AvatarDisplay avatar = CopyBaseAvatar();
		if( item != null )
		{
			DressItem( avatar, item.itemNo, site );
		}
		PreviewStart( avatar );
	}

	public void PreviewStart( int itemNo, EquipSite site )
	{
		AvatarDisplay avatar = CopyBaseAvatar();
		DressItem( avatar, itemNo, site );
		PreviewStart( avatar );
	}

	/// <summary>One item per part; 0 keeps the base avatar's part.</summary>
	public void PreviewStart( int handR, int handL, int head, int tops, int bottoms, int acce1, int acce2, int acce3, int acce4 )
	{
		PreviewStart( DressParts( CopyBaseAvatar(), handR, handL, head, tops, bottoms, acce1, acce2, acce3, acce4 ) );
	}

	public void PreviewEnd()
	{
		if( m_previewObj )
		{
			m_previewObj.DestroyRequest();
		}
		m_previewObj = null;
		m_EmotionNo = 0;
	}

	/// <summary>
	/// Plays the emotion on the previewed model once it has loaded; EmotionUpdate starts it and
	/// starts it again each time it ends. The model plays it at its own speed.
	/// </summary>
	public void StartEmotion( int emotionNo, float speed )
	{
		m_EmotionNo = emotionNo;
		m_EmotionStarted = false;
	}

	public void EmotionUpdate()
	{
		if( m_EmotionNo == 0 || !m_previewObj || !ModelLoadEnd )
		{
			return;
		}
		if( m_EmotionStarted && m_previewObj.getIsEmotioning() )
		{
			return;
		}
		EmotionElement emotion = GlobalResources.GLOBAL_RESOURCES.emotionData.find( m_EmotionNo );
		if( emotion == null )
		{
			return;
		}
		m_previewObj.SetupEmotionEffectRandomValue();
		m_previewObj.StartEmotion( emotion );
		m_EmotionStarted = true;
	}

	AvatarDisplay CopyBaseAvatar()
	{
		AvatarDisplay avatar = BaseAvatar ?? PlayerController.inst.GetAvatar;
		return (AvatarDisplay)avatar.Clone();
	}

	/// <summary>
	/// Where an item goes on the avatar: weapons to the right hand, shields to the left, head,
	/// tops and bottoms by subkind, a composite armor to the tops, anything else to the first
	/// accessory.
	/// </summary>
	internal static EquipSite ItemSite( ItemElement item )
	{
		if( item.itemKind == 2 || item.itemKind == 6 ) return EquipSite.Weapon;
		if( item.itemsubKind == 1 ) return EquipSite.Head;
		if( item.itemsubKind == 2 || item.isCompositeArmor ) return EquipSite.Body;
		if( item.itemsubKind == 3 ) return EquipSite.Leg;
		if( item.itemsubKind == 52 ) return EquipSite.Shield;
		return EquipSite.Accessory;
	}

	internal static void DressItem( AvatarDisplay avatar, int itemNo, EquipSite site )
	{
		switch( site )
		{
		case EquipSite.Weapon:	DressParts( avatar, itemNo, 0, 0, 0, 0, 0, 0, 0, 0 ); break;
		case EquipSite.Shield:	DressParts( avatar, 0, itemNo, 0, 0, 0, 0, 0, 0, 0 ); break;
		case EquipSite.Head:	DressParts( avatar, 0, 0, itemNo, 0, 0, 0, 0, 0, 0 ); break;
		case EquipSite.Body:
		case EquipSite.Cloth:	DressParts( avatar, 0, 0, 0, itemNo, 0, 0, 0, 0, 0 ); break;
		case EquipSite.Leg:		DressParts( avatar, 0, 0, 0, 0, itemNo, 0, 0, 0, 0 ); break;
		default:				DressParts( avatar, 0, 0, 0, 0, 0, itemNo, 0, 0, 0 ); break;
		}
	}

	internal static AvatarDisplay DressParts( AvatarDisplay avatar, int handR, int handL, int head, int tops, int bottoms, int acce1, int acce2, int acce3, int acce4 )
	{
		if( handR != 0 ) avatar.rightweapon_id_org = handR;
		if( handL != 0 ) avatar.leftweapon_id_org = handL;
		if( head != 0 ) avatar.head_id_org = head;
		if( tops != 0 ) avatar.tops_id_org = tops;
		if( bottoms != 0 ) avatar.bottoms_id_org = bottoms;
		if( acce1 != 0 ) avatar.acce1_id_org = acce1;
		if( acce2 != 0 ) avatar.acce2_id_org = acce2;
		if( acce3 != 0 ) avatar.acce3_id_org = acce3;
		if( acce4 != 0 ) avatar.acce4_id_org = acce4;
		return avatar;
	}

	#endregion //preview player

	//===============================//
	#region camera action

	public void ResetRootPos()
	{
		this.transform.localPosition = ROOT_POS;
	}

	public void ResetModelTransform()
	{
		m_ModelPos = DefaultModelPos;
		m_ModelRot = DefaultModelRot;
		m_ModelScale = DefaultModelScale;
		if( m_previewObj )
		{
			m_previewObj.transform.localPosition = m_ModelPos;
			m_previewObj.transform.localEulerAngles = m_ModelRot;
			m_previewObj.transform.localScale = m_ModelScale;
		}
	}

	/// <summary>Back to the default viewport and camera position, zoom undone.</summary>
	public void ResetPreviewCamera()
	{
		ResetPreviewCamera( m_DefaultViewPort );
	}

	public void ResetPreviewCamera( Rect viewPort )
	{
		if( m_PreviewCamera == null )
		{
			return;
		}
		m_PreviewCamera.rect = viewPort;
		m_PreviewCamera.transform.localPosition = m_DefaultCameraLocalPos;
		m_DollyStatus = 0f;
	}

	/// <summary>The camera's present position becomes the one ResetPreviewCamera returns to.</summary>
	public void UpdateDefaultCameraLocalPos()
	{
		if( m_PreviewCamera )
		{
			m_DefaultCameraLocalPos = m_PreviewCamera.transform.localPosition;
		}
	}

	/// <summary>Fits the camera to the backdrop sprite and keeps that as the default.</summary>
	public void SetPreviewCameraSetting( Vector3 backSpritePos, Vector3 backSpriteScale )
	{
		CommonUtil.SetPreviewCameraSetting( m_PreviewCamera, backSpritePos, backSpriteScale );
		m_DefaultViewPort = m_PreviewCamera.rect;
		UpdateDefaultCameraLocalPos();
		m_DollyStatus = 0f;
	}

	/// <summary>
	/// Moves the camera along its forward axis, a positive delta toward the model, keeping the
	/// total between the out and in limits. True once nothing is left to move: a zero delta or a
	/// limit reached.
	/// </summary>
	protected bool Dolly( float delta )
	{
		if( m_PreviewCamera == null )
		{
			return true;
		}
		float next = Mathf.Clamp( m_DollyStatus + delta, m_DollyOutLimit, m_DollyInLimit );
		m_PreviewCamera.transform.localPosition += m_PreviewCamera.transform.forward * ( next - m_DollyStatus );
		m_DollyStatus = next;
		return delta == 0f || next <= m_DollyOutLimit || next >= m_DollyInLimit;
	}

	protected virtual bool isPreviewCameraTouch( Vector2 _touchPos )
	{
		if( previewCamera == null )
		{
			return false;
		}
		Vector3 point = previewCamera.ScreenToViewportPoint( _touchPos );
		return point.x >= 0f && point.x <= 1f && point.y >= 0f && point.y <= 1f;
	}

	#endregion //camera action
}
