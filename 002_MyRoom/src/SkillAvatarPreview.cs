/*
 * Shows a skill-demo avatar in a preview camera, with zoom buttons and a limited touch area. Awake
 * disables the global player's AudioListener, and OnDestroy turns it back on and hands its
 * transform back to the sound manager. CheckPreviewObj builds a SkillAvatarPreviewPlayer child at
 * the model pose, and StartSkill forwards to it. Zoom works as a small state machine: a button
 * click moves Idle to In or Out and plays the tweens. After that, every LateUpdate dollies the
 * camera until Dolly returns true, which sets the state back to Idle.
 */
using UnityEngine;

/// <summary>
/// getting something from parent field. please be carefull
/// touch enable rect
/// </summary>
public class SkillAvatarPreview : AvatarPreview
{
	//===============================//
	#region inspector

	[SerializeField] private Rect _touchEnableRect;
	[SerializeField] GameObject _zoomInButton;
	[SerializeField] GameObject _zoomOutButton;
	[SerializeField] UITweener _zoomInTween;
	[SerializeField] UITweener _zoomOutTween;
	/// <summary>
	/// Scaled by 0.025 per LateUpdate, so the default 10 dollies 0.25 per frame.
	/// </summary>
	[SerializeField] float _buttonZoomSpeed = 10f;

	#endregion // inspector

	//===============================//
	#region properties

	Rect touchEnableRect{ get{ return _touchEnableRect; } }

	/// <summary>
	/// When false, isPreviewCameraTouch rejects every touch.
	/// </summary>
	public bool isTouchEnabled { get; set; }

	protected override Vector3 DefaultModelPos{ get{ return new Vector3( 0f, -0.4f, 0.5f ); } }
	protected override Vector3 DefaultModelRot{ get{ return new Vector3( 0f, 155f, 0f ); } }
	protected override Vector3 DefaultModelScale{ get{ return new Vector3( 1f, 1f, 1f ); } }

	SkillAvatarPreviewPlayer skillPreviewObj{ get; set; }
	protected override AvatarPreviewPlayer m_previewObj
	{ 
		get{ return skillPreviewObj; }
		// The as cast stores null for any player that is not a SkillAvatarPreviewPlayer, so the
		// getter then returns null too.
		set{ skillPreviewObj = value as SkillAvatarPreviewPlayer; }
	}

	/// <summary>
	/// False while no preview player exists.
	/// </summary>
	public bool isAttacking{ get{ return skillPreviewObj && skillPreviewObj.isAttacking; } }

	AudioListener defaultAudioListener{ get; set; }

	#endregion //properties

	//===============================//
	#region lifecicle

	protected override void Awake()
	{
		base.Awake();

		// recover when scene destroyed. SOUND コンポーネントがなくてもエラーを吐かないように対応
		defaultAudioListener = PlayerController.inst.GetComponent< AudioListener >();
		// Unity's overloaded bool check also treats a destroyed component as absent.
		if( defaultAudioListener )
		{
			defaultAudioListener.enabled = false;
		}

		// button zoom
		buttonZoomState = ZoomState.Idle;

		// Each button gets a new UiDelegateComponent on every Awake. The zoom-in call below runs
		// while the state is still Idle, so the preview starts zooming in.
		zoomOutButton.AddComponent< UiDelegateComponent >().OnClickEvent += OnClickZoomOutButton;
		zoomInButton.AddComponent< UiDelegateComponent >().OnClickEvent += OnClickZoomInButton;

		// default
		OnClickZoomInButton();
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();

		// button zoom
		ButtonZoomUpdate();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();

		// recover when scene destroyed.
		if( defaultAudioListener )
		{
			// Re-enabled only if Awake found a listener to disable.
			defaultAudioListener.enabled = true;

			// restore audio listener
			SceneManager.soundManager.audioListenerTransform = defaultAudioListener.transform;
		}
	}

	#endregion // lifecicle

	//===============================//
	#region preview player

	protected override void CheckPreviewObj()
	{
		GameObject obj = null;
		
		obj = new GameObject( "SkillAvatarPreviewPlayer" );
		// m_previewObj goes through the cast setter, so it is null only if the added component is
		// not a SkillAvatarPreviewPlayer.
		m_previewObj = obj.AddComponent< SkillAvatarPreviewPlayer >();
		if( m_previewObj == null )
		{
			return;
		}
		obj.transform.parent = this.transform;

		// 向きによるキャラのズレ直し
		m_previewObj.transform.localRotation = Quaternion.identity;

		// 位置.角度.スケールの適応
		obj.transform.localPosition = m_ModelPos;
		obj.transform.localScale = m_ModelScale;
		m_previewObj.transform.localEulerAngles = m_ModelRot;
	}

	// battle scene
	public void StartSkill( SkillItemElement tSkill, byte chainType )
	{
		if( !skillPreviewObj )
		{
			return;
		}

		skillPreviewObj.StartSkill( tSkill, chainType );
	}

	#endregion //preview player

	//===============================//
	#region camera action

	// 判定範囲外/内からの始点
	Vector3 firstTouchCameraRayPoint{ get; set; }

	protected override bool isPreviewCameraTouch( Vector2 _touchPos )
	{
		if( previewCamera == null ) 
		{
			return false;
		}

		// カメラのタッチ判定開始
		if( isTouchEnabled )
		{
			// Viewport coordinates run from 0 to 1 across the camera, so the rect is in those
			// units. With x 0.2 and width 0.6, a touch at viewport x 0.1 is rejected and one at
			// 0.5 passes; points on the edges pass.
			firstTouchCameraRayPoint = previewCamera.ScreenToViewportPoint( _touchPos );

			if( firstTouchCameraRayPoint.x < touchEnableRect.x ) return false;
			if( firstTouchCameraRayPoint.x > touchEnableRect.x + touchEnableRect.width ) return false;
			if( firstTouchCameraRayPoint.y < touchEnableRect.y ) return false;
			if( firstTouchCameraRayPoint.y > touchEnableRect.y + touchEnableRect.height ) return false;

			return true;
		}

		return false;
	}

	#endregion //camera action

	#region	button zoom

	enum ZoomState
	{
		Idle,
		In,
		Out,
	}

	GameObject zoomInButton{ get{ return _zoomInButton; } }
	GameObject zoomOutButton{ get{ return _zoomOutButton; } }
	UITweener zoomInTween{ get{ return _zoomInTween; } }
	UITweener zoomOutTween{ get{ return _zoomOutTween; } }
	float buttonZoomSpeed{ get{ return _buttonZoomSpeed; } }

	ZoomState buttonZoomState{ get; set; }

	void OnClickZoomInButton()
	{
		// Clicks during an ongoing zoom are ignored until Dolly finishes it.
		if( buttonZoomState == ZoomState.Idle )
		{
			buttonZoomState = ZoomState.In;

			if( zoomOutTween ) zoomOutTween.Play( false );
			if( zoomInTween ) zoomInTween.Play( true );
		}
	}

	void OnClickZoomOutButton()
	{
		if( buttonZoomState == ZoomState.Idle )
		{
			buttonZoomState = ZoomState.Out;

			if( zoomOutTween ) zoomOutTween.Play( true );
			if( zoomInTween ) zoomInTween.Play( false );
		}
	}

	void ButtonZoomUpdate()
	{
		float moveDelta = default( float );

		if( m_previewObj )
		{
			if( previewCamera )
			{
				if( buttonZoomState == ZoomState.In )
				{
					moveDelta = buttonZoomSpeed * 0.025f;
				}
				else if( buttonZoomState == ZoomState.Out )
				{
					moveDelta = -buttonZoomSpeed * 0.025f;
				}
				else
				{
					moveDelta = 0f;
				}
				
				// In the Idle state Dolly still runs each frame, with a delta of 0.
				if( Dolly( moveDelta ) )
				{
					buttonZoomState = ZoomState.Idle;
				}
			}
		}
	}

	#endregion //button zoom
}
