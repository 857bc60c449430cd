/*
 * Builds a preview avatar from an AvatarDisplay and removes it on request. DisplayStart copies the
 * display into ava, validates the weapon pair, then starts the Display coroutine, which builds the
 * model, keeps its skinned mesh updating off screen and points its billboards at the preview
 * camera. isLoading is true from DisplayStart until that coroutine ends. A DestroyRequest made in
 * that time is held back, because Update checks the load flag before the destroy flag.
 */
using UnityEngine;
using System.Collections;

public class AvatarPreviewPlayer : FieldPlayerController
{
	/// <summary>
	/// Set by DestroyRequest; Update destroys the object on the first frame in which loading is not
	/// in progress.
	/// </summary>
	bool m_destroyReq = false;

	Camera previewCamera;

	private bool m_loadEnd=true;
	public bool isLoading { get{ return !m_loadEnd; } }

	/// <summary>
	/// Overridden with an empty body, so the base Start logic does not run for a preview object.
	/// </summary>
	protected override void Start()
	{
	}

	protected virtual void Update()
	{
		if (!m_loadEnd) {
			return;
		}

		if (m_destroyReq) {
			GameObject.Destroy(this.gameObject);
		}


	}

	void FixedUpdate(){}

	public virtual void DestroyRequest()
	{
		this.transform.parent = null;
		// Detaching and moving far off hides the avatar at once, since the real destroy may wait
		// for a load in progress.
		this.transform.localPosition = new Vector3(10000f, -10000f, -10000f);

		m_destroyReq = true;
	}

	#region avatar display

	public virtual void DisplayStart( AvatarDisplay _avatar, Camera previewCamera)
	{
		m_loadEnd = false;

		SetupAvatarParam( _avatar );

		CommonUtilBase.StartCoroutine( Display(_avatar) );

		this.previewCamera = previewCamera;
	}

	IEnumerator Display(AvatarDisplay _avatar)
	{
		AvatarUtilBase.GraphicsQualityType graphicsType = AvatarUtilBase.GraphicsQualityType.middle;
		// The middle default is overwritten here by the global player's setting; under DevelopFlag
		// this object's own UsingGraphicsQuality wins.
		graphicsType = PlayerController.inst.UsingGraphicsQuality;

		if (GameSystemBase.DevelopFlag)
		{
			graphicsType = UsingGraphicsQuality;
		}

		// Avatarの生成//
		yield return CommonUtilBase.StartCoroutine( AvatarUtil.SetAvatarTask( this,
			                                                   ava.head_id_org,
			                                                   ava.tops_id_org,
			                                                   ava.bottoms_id_org,
			                                                   ava.rightweapon_id_org,
			                                                   ava.leftweapon_id_org,
			                                                   ava.acce1_id_org,
			                                                   ava.acce2_id_org,
			                                                   ava.acce3_id_org,
			                                                   ava.acce4_id_org,
			                                                   0, 0,
			                                                   graphicsType,
			                                                   true ) );

		SkinnedMeshRenderer skinned = gameObject.GetComponentInChildren< SkinnedMeshRenderer >();
		if( skinned != null )
		{
			skinned.updateWhenOffscreen = true;
		}

		// Reads the previewCamera field, which DisplayStart assigns only after starting this
		// coroutine; the field is read here after the yield above.
		SetBillBoardCamera( previewCamera );
		m_loadEnd = true;
	}

	void SetupAvatarParam( AvatarDisplay _avatar )
	{
		// Weapon validation runs on each setup, on the requested avatar once ava.set has copied it
		// in.
		if( ava == null )
		{
			// Gives set a target to copy into on the first setup.
			ava = AvatarDisplay.CreateNull();
		}

		ava.set( _avatar );
		CheckAvatarParam();
	}

	public void SetupEmotionEffectRandomValue()
	{
		// The int overload of Random.Range excludes the upper bound, so the value lies in 0 to
		// int.MaxValue - 1.
		emotion_effect_random_value = Random.Range( 0, int.MaxValue );
	}

	void CheckAvatarParam()
	{
		ItemElement weapon_item = null;
		ItemElement weapon_item_l = null;

		// Only the right weapon is ever reset, and only when a left weapon is set. For example, a
		// two-handed right weapon with left id 5 becomes DEFAULT_RIGHT_WEAPON_NO, and so does a
		// pair whose sub kinds differ.
		if( ava.leftweapon_id_org > 0 )
		{
			weapon_item = GlobalResources.GLOBAL_RESOURCES.itemData.find( ava.rightweapon_id_org );
			weapon_item_l = GlobalResources.GLOBAL_RESOURCES.itemData.find( ava.leftweapon_id_org );

			if( weapon_item == null || weapon_item.isTwoHandWeapon == true )
			{
				ava.rightweapon_id_org = GameConstants.DEFAULT_RIGHT_WEAPON_NO;
			}

			if( weapon_item != null && weapon_item_l != null )
			{
				if( weapon_item.dualEquip == false )
				{
					ava.rightweapon_id_org = GameConstants.DEFAULT_RIGHT_WEAPON_NO;
				}

				if( weapon_item.ItemSubKindId != weapon_item_l.ItemSubKindId )
				{
					ava.rightweapon_id_org = GameConstants.DEFAULT_RIGHT_WEAPON_NO;
				}
			}
		}
	}

	#endregion

	#region Camera

	public void SetBillBoardCamera( Camera previewCamera )
	{
		BillBoardObject[] bill_obj = this.gameObject.GetComponentsInChildren< BillBoardObject >();
		
		for( int i = 0; i < bill_obj.Length; i++ )
		{
			bill_obj[ i ].TargetCamera = previewCamera; //Set the camera for billboard
		}
	}

	#endregion
}
