/*
 * Wraps a FieldPlayerController as a field character, forwards skill, shake and hit-stop calls to
 * it, and fades the object as the main camera gets near it on the ground plane. Each LateUpdate
 * multiplies the alpha set through SetAlpha by a distance ratio and passes it to LateUpdateAlpha.
 * For mob objects, when the global setting is on, LateUpdateAlpha swaps renderer shaders for
 * transparent ones and writes the alpha into their colors, then restores the shaders once alpha is
 * back at 1. Renderer controllers are built lazily and kept until TerminateMaterialController
 * drops them, while shader lookups are cached statically across instances. Init or InitFieldPlayer
 * must run first, since most paths dereference the controller.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FieldPlayer : MonoBehaviour {
	public GameConstants.PlayerType playerType;
	public GameConstants.TeamType teamType;
	public int playerNo;

	public string playerName = string.Empty;

	/// <summary>
	/// Reads through the controller, so it fails before Init has run.
	/// </summary>
	public SeatNo SeatId { get { return fldPlCtrl.seatId; } }
	public SeatNo ownerSeatId;

	public int guildNo { get; set; }
	public int alliNo { get; set; }

	private FieldPlayerController fldPlCtrl;
	public FieldPlayerController FieldPlayerCtrl { get { return fldPlCtrl; } }

	#region Transparent

	static readonly string transparentShaderPath = "DralatecShader/TorrelixFieldPlayer/MesObjTransparent";
	static private Shader transparentShaderCache = null;
	static private Shader TransparentShader {
		get {
			// If Shader.Find returns null, the cache stays null and the lookup repeats on every
			// access.
			if(transparentShaderCache == null) {
				transparentShaderCache = Shader.Find( transparentShaderPath );
			}
			return transparentShaderCache;
		}
	}

	/// <summary>
	/// Set after a frame that applied transparency, so the restore branch in LateUpdateAlpha runs
	/// only once when alpha returns to 1.
	/// </summary>
	bool isTransparent;

	RendererMaterialController[] MeshMaterialControllersCache;
	RendererMaterialController[] MeshMaterialControllers { get {
		if( MeshMaterialControllersCache == null ) {
			// Skinned mesh renderers come first, then mesh renderers, each from active children
			// only. The list is captured once, so renderers added later are missed until
			// TerminateMaterialController clears the cache.
			List<Renderer> RendererList = new List<Renderer>( GetComponentsInChildren<SkinnedMeshRenderer>() );
			RendererList.AddRange( GetComponentsInChildren<MeshRenderer>() );
			MeshMaterialControllersCache = new RendererMaterialController[RendererList.Count];
			for( int i = 0; i < MeshMaterialControllersCache.Length; i++) {
				MeshMaterialControllersCache[i] = new RendererMaterialController( RendererList[i] );
			}
		}
		return MeshMaterialControllersCache;
	} }
	RendererMaterialController[] ParticleMaterialControllersCache;
	RendererMaterialController[] ParticleMaterialControllers { get {
		if( ParticleMaterialControllersCache == null ) {
			// Passing true also picks up inactive particle systems, unlike the mesh lookup above.
			ParticleSystem[] psList = GetComponentsInChildren<ParticleSystem>(true);
			ParticleMaterialControllersCache = new RendererMaterialController[psList.Length];
			for( int i = 0; i < ParticleMaterialControllersCache.Length; i++ ) {
				ParticleMaterialControllersCache[i] = new RendererMaterialController( psList[i].GetComponent<Renderer>() );
			}
		}
		return ParticleMaterialControllersCache;
	} }

	/// <summary>
	/// Each cached controller restores its shader through TerminateShader, and the cleared caches
	/// make the next access rebuild from the current hierarchy.
	/// </summary>
	public void TerminateMaterialController() {
		if(MeshMaterialControllersCache != null) {
			InternalTerminateMaterialController( ref MeshMaterialControllersCache );
		}
		if(ParticleMaterialControllersCache != null) {
			InternalTerminateMaterialController( ref ParticleMaterialControllersCache );
		}
	}

	private void InternalTerminateMaterialController( ref RendererMaterialController[] controllers ) {
		for( int i = 0; i < controllers.Length; i++ ) {
			if( controllers[i] != null ) {
				controllers[i].TerminateShader();
				controllers[i] = null;
			}
		}
		// The ref parameter lets this null out the caller's cache field itself.
		controllers = null;
	}

	static readonly string transparentParticleShaderPath1 = "ParticleShader/Dralatec/Distortion_UV/1_Glow_Multi_Add_High_Gamma";
	static readonly string transparentParticleShaderPath2 = "ParticleShader/Dralatec/Distortion_UV/1_Mask_Multi_Alpha_High_Gamma";
	static readonly string transparentParticleShaderPath3 = "ParticleShader/Dralatec/Distortion_UV/1_Mask_Multi_Add_High_Gamma";
	static private Shader[] transparentParticleShaderCache = null;
	static private Shader[] TransparentParticleShader {
		get {
			if( transparentParticleShaderCache == null ) {
				// The array is cached even if some entries are null, so a missing shader is not
				// looked up again. The indices 0 to 2 match GetMobEffectTransParentShader.
				transparentParticleShaderCache = new Shader[ 3 ];
				transparentParticleShaderCache[0] = Shader.Find( transparentParticleShaderPath1 );
				transparentParticleShaderCache[1] = Shader.Find( transparentParticleShaderPath2 );
				transparentParticleShaderCache[2] = Shader.Find( transparentParticleShaderPath3 );
			}
			return transparentParticleShaderCache;
		}
	}
	#endregion

	#region MobDeadEffect
	/// <summary>
	/// モブ死亡時に分解エフェクトを使用するか
	/// </summary>
	static bool? UseMobDeadTransparentEffectCache = null;
	static bool UseMobDeadTransparentEffect {
		get {
			if ( UseMobDeadTransparentEffectCache == null ) {
				// Read once per process: a missing element means off, otherwise the first value is
				// parsed as an int and anything above 0 means on. A non-numeric value makes
				// int.Parse throw.
				ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.USE_MOB_DEAD_TRANSPARENT_EFFECT );
				if ( element == null ) {
					UseMobDeadTransparentEffectCache = false;
				}
				else {
					UseMobDeadTransparentEffectCache = int.Parse( element.value[ 0 ] ) > 0;
				}
			}

			return UseMobDeadTransparentEffectCache.Value;
		}
	}

	bool isUseMobDeadTransparentEffect {
		get {
			return UseMobDeadTransparentEffect &&
				this.playerType == GameConstants.PlayerType.MOB;
		}
	}
	#endregion

	//プレイヤーのアルファ値を変更するタスク
	public Action<float, Shader> UpdateAlphaTask = (float alpha, Shader shader) => {
		// The default body does nothing, so LateUpdateAlpha can invoke the delegate without a null
		// check.
		return;
	};

	/// <summary>
	/// Base alpha from SetAlpha, scaled by the camera-distance ratio each frame.
	/// </summary>
	float m_alpha = 1f;

	public float tall = 1.9f;

	public bool force_send_collision;
	
	public bool IsAppersSkill()
	{
		return fldPlCtrl.IsAppersSkill();
	}

	public SkillElement UsingSkillElement()
	{
		return fldPlCtrl.UsingSkillElement();
	}

	public Vector3 GetCenter () {
		Vector3 center = Vector3.zero;
		// Non-mob objects use a point 0.8 above their position.
		if ( playerType != GameConstants.PlayerType.MOB ) {
			center = transform.position;
			center.y += 0.8f;
		}
		else {
			// The first damage area must exist, and its offset is rotated by the bone's rotation.
			// For example, a bone at 90 degrees about Y turns the offset (1,0,0) into (0,0,-1),
			// which is then added to the bone position.
			DamageArea area = fldPlCtrl.GetMonster ().damage_area[0];
			Transform tran = fldPlCtrl.getBone (area.bone_name);
			Matrix4x4 localMatrix = new Matrix4x4();
			localMatrix.SetTRS (Vector3.zero, tran.rotation, new Vector3 (1, 1, 1));
			Vector3 localPosition = new Vector3( area.position_x, area.position_y, area.position_z );
			Vector3 worldOffset = localMatrix.MultiplyVector( localPosition );
			center = tran.position + worldOffset;
		}
		return center;
	}

	void LateUpdate() {
		if(playerType == GameConstants.PlayerType.AVATAR) {
			return;
		}
		if(Camera.main == null) {
			return;
		}
		if( fldPlCtrl.IsObjNpc ) {
			return;
		}

		Vector3 vCamera = Camera.main.transform.position;
		// Heights are zeroed so that only horizontal distance counts.
		vCamera.y = 0f;

		Vector3 vParent = transform.position;
		vParent.y = 0f;
		Vector3 pos = vCamera - vParent;
		float dist = pos.magnitude;
		// Fade radius: 0.5 by default, 4 for mobs whose scale is exactly 1. For example, a
		// distance of 2 within a radius of 4 gives a rate of 0.5, so an m_alpha of 1 becomes 0.5.
		float wRange = 0.5f;
		if(playerType == GameConstants.PlayerType.MOB) {
			if( fldPlCtrl.monster.scale == 1 ) {
				wRange = 4f;
			}
		}
		float wRate = 1.0f;
		if (dist < wRange) wRate = dist / wRange;

		LateUpdateAlpha( m_alpha * wRate );
	}

	void LateUpdateAlpha(float alpha) {
		// Only negatives are clamped; values of 1 or more fall to the restore branch.
		if( alpha < 0f ) alpha = 0f;

		// While alpha stays below 1, this branch repeats every frame, converting shaders and
		// writing alpha each time. For non-mob objects, or with the setting off, neither branch
		// runs.
		if(alpha < 1.0f && isUseMobDeadTransparentEffect) {
			if(MeshMaterialControllers != null) {
				for(int i = 0; i < MeshMaterialControllers.Length; i++) {
					MeshMaterialControllers[i].ConvertAndSetAlpha( (Shader shader) => {
						// Every mesh renderer gets the single transparent shader when it was
						// found, otherwise it keeps its current one.
						return TransparentShader ? TransparentShader : shader;
					}, alpha, TorrelixShaders.mainColorId);
				}
			}
			if(ParticleMaterialControllers != null) {
				for(int j = 0; j < ParticleMaterialControllers.Length; j++) {
					ParticleMaterialControllers[j].ConvertAndSetAlpha( (Shader shader) => { 
						// Particle renderers change shader only when the name matches one of the
						// three patterns.
						Shader convertShader = GetMobEffectTransParentShader( shader.name );
						return convertShader != null ? convertShader : shader;

					}, alpha, TorrelixShaders.tintColorId);
				}
			}
			// The delegate gets the unscaled m_alpha and the raw static cache field, not the
			// distance-scaled value.
			UpdateAlphaTask( m_alpha, transparentShaderCache );
			isTransparent = true;
		}
		else if(isTransparent && isUseMobDeadTransparentEffect) {
			if(MeshMaterialControllers != null) {
				for(int i = 0; i < MeshMaterialControllers.Length; i++) {
					MeshMaterialControllers[i].Reset();
				}
			}
			if(ParticleMaterialControllers != null) {
				for(int j = 0; j < ParticleMaterialControllers.Length; j++) {
					ParticleMaterialControllers[j].Reset();
				}
			}
			UpdateAlphaTask( m_alpha, transparentShaderCache );
			isTransparent = false;
		}
	}

	private static Shader GetMobEffectTransParentShader( string shaderName ) {
		// These literal patterns act as substring checks, and the first match in this order wins.
		if( System.Text.RegularExpressions.Regex.IsMatch( shaderName, "GUI_AuraBase" ) ) {
			return TransparentParticleShader[0];
		}
		if( System.Text.RegularExpressions.Regex.IsMatch( shaderName, "Distortion_UV_High" ) ) {
			return TransparentParticleShader[1];
		}
		if( System.Text.RegularExpressions.Regex.IsMatch( shaderName, "1_Mask_Multi_Alpha_05" ) ) {
			return TransparentParticleShader[2];
		}
		return null;
	}

	public void SetAlpha(float alpha){ 
		m_alpha = alpha;
	}

	public void SetShake(float time,float vamp,float vinterval,float hamp,float hinterval){
		// Shake is skipped without a controller, but OccurHitStop below has no such guard.
		if(fldPlCtrl != null) {
			fldPlCtrl.SetShake(time, vamp, vinterval, hamp, hinterval);
		}
	}
	
	public void OccurHitStop(float time) { 
		fldPlCtrl.OccurHitStop(time);
	}

	static FieldPlayer()
	{
	}

	public static FieldPlayer InitFieldPlayer(GameObject obj, GameConstants.PlayerType plType, GameConstants.TeamType teamType)
	{
		// Reuses an existing component or adds one, then initializes it.
		FieldPlayer field_player = obj.GetComponent<FieldPlayer>();
		if (field_player == null) {
			field_player = obj.AddComponent<FieldPlayer>();
		}

		field_player.Init(plType, teamType);
		return field_player;
	}
	
	public void Init(GameConstants.PlayerType plType, GameConstants.TeamType teamType)
	{
		playerType = plType;
		this.teamType = teamType;
		fldPlCtrl = GetComponent<FieldPlayerController>();
	}

	/// <summary>
	/// Avatar overload: LateUpdate returns early for avatars, so they never fade.
	/// </summary>
	public void Init(PlayerController plCtrl)
	{
		playerType = GameConstants.PlayerType.AVATAR;
		teamType = GameConstants.TeamType.PLAYER;
		fldPlCtrl = plCtrl;
	}

	/// <summary>
	/// Adds color-alpha writing on top of the base shader conversion and reset.
	/// </summary>
	private class RendererMaterialController : RendererShaderConverter {
		public RendererMaterialController(Renderer renderer) : base( renderer ) {
			}
		/// <summary>
		/// シェーダーを置換し、アルファを適用させる
		/// </summary>
		public void ConvertAndSetAlpha(Func<Shader, Shader> converter, float alpha, int colorPropertyId) {
			ConvertShader( converter );
			SetAlpha( alpha, colorPropertyId );
		}
		/// <summary>
		/// アルファ値を変更する
		/// </summary>
		/// <param name="alpha">Alpha.</param>
		public void SetAlpha(float alpha, int colorPropertyId) {
			if(renderer) {
				// Renderer.materials returns per-renderer material instances, so these edits do
				// not touch shared materials.
				Material[] materials = renderer.materials;
				for(int i = 0; i < materials.Length; i++) {
					// Materials without the color property are skipped, and only alpha is replaced
					// while RGB is kept.
					if(materials[i].HasProperty( colorPropertyId )) {
						Color srcColor = materials[i].GetColor(colorPropertyId);
						materials[i].SetColor(colorPropertyId, new Color(srcColor.r, srcColor.g, srcColor.b, alpha) );
					}
				}
			}
		}
		public void Reset() {
			ResetShader();
		}
	}
}
