/*
 * Drives three timed effects on the main camera: a shake, a zoom and a darkening fade. Callers
 * start an effect with CallShake, CallZoom or CallFade, and OnUpdate, called from outside once per
 * frame, advances it. Each effect keeps its state in a private struct. When a shake or zoom ends,
 * it can start a follow-up effect looked up by a linked id in GlobalResources. Shake and zoom move
 * the camera forward to its pivot, rotate it there, then move it back, so the camera orbits that
 * pivot. While boarding, new effects are refused and running ones are cleared.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using uTools;

public class CameraEffectController : MonoBehaviour {

	private const float defaultFadeTime = 0.5f;
    private const float defaultZoomReturnTime = 0.2f;
	private const float defaultZoomMinDistance = 2.5f;
	private const float defaultCameraDistance = 8.5f;
	private static readonly Color fadeColor = new Color(0,0,0,0.8f);

	private float fadeTime					{ set; get; }
    private float zoomReturnTime			{ set; get; }
	private float zoomMinDistance			{ set; get; }
    private float[] shakeScaleValues 		{ set; get; }
    private Camera refCamera					{ set; get; }
	/// <summary>
	/// Multiplies Time.deltaTime for effects started with usePlaybackRate; it is set through
	/// SetPlaybackRate.
	/// </summary>
	private float playbackRate = 1;
	
	/// <summary>
	/// While true, CallShake, CallZoom and CallFade return without starting anything.
	/// </summary>
	private bool isBoarding = false;

	/// <summary>
	/// Its int value minus 1 indexes shakeScaleValues; NONE disables shaking entirely.
	/// </summary>
	public OptionControlSettingWindow.CameraShakeType ShakeScaleType;

    #region SHAKE
    /// <summary>
    /// Times are seconds of elapsedTime counted from the CallShake call; startTime is a delay
    /// before oscillation begins, and endTime is startTime plus the exist time.
    /// </summary>
    private struct ShakeParam {
        public float elapsedTime;
        public float startTime;
        public float endTime;
        public float vInterval;
        public float hInterval;
		public bool isShaking;
		/// <summary>
		/// False locks the running shake: CallShake refuses every new shake until FinalizeShake
		/// sets it back to true.
		/// </summary>
		public bool allowOverwrite;
		public bool usePlaybackRate;
		public int linkedCameraShakeID;
        public AnimationCurve vAnim;
        public AnimationCurve hAnim;
    }
    private ShakeParam shakeParam = new ShakeParam();
	private void InitShake()
	{
		// A missing config element leaves a one-entry array holding 1.0, which type value 1
		// selects; float.Parse throws on a malformed entry.
		ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find("config_option_camera_shake_scale");
		shakeScaleValues = new float[(element != null ? element.value.Length : 1)];
		
		for(int i = 0; i < shakeScaleValues.Length; i++)
			shakeScaleValues[i] = (element != null ? float.Parse(element.value[i]) : 1.0f);
		
		ShakeScaleType = (OptionControlSettingWindow.CameraShakeType)PlayerPrefs.GetInt(GameLocalSaveData.CAMERA_SHAKE_TYPE, 1);
		
		shakeParam.isShaking = false;
		shakeParam.allowOverwrite = true;
		shakeParam.linkedCameraShakeID = 0;
	}
	/// <summary>
	/// True while a locked shake or any zoom is running; overwritable shakes are refused during it.
	/// </summary>
	public bool IsPlayingSkillEffect
	{
		get
		{
			return (!shakeParam.allowOverwrite) || zoomParam.isZooming;
		}
	}
    public bool IsShaking
    {
        get
        {
            return shakeParam.isShaking;
        }
    }
    public void CallShake(CameraShakeElement element, bool allowOverwrite, bool usePlaybackRate)
    {
        if(element == null) return;

        CallShake(element.startTime, element.existTime, element.verticalAmp, element.verticalInterval, element.horizontalAmp, element.horizontalInterval, element.linkedCameraShakeID, allowOverwrite, usePlaybackRate);
    }
    public void CallShake(float startTime, float existTime, float vamp, float vinterval, float hamp, float hinterval, int linkedCameraShakeID, bool allowOverwrite, bool usePlaybackRate)
    {
        if(ShakeScaleType == OptionControlSettingWindow.CameraShakeType.NONE)
            return;

        if (isBoarding || !shakeParam.allowOverwrite)
            return;

        // Calls with allowOverwrite false skip this check, so a locking shake can start during a
        // zoom.
        if (allowOverwrite && IsPlayingSkillEffect)
            return;

		// Example: a type value of 2 reads index 1; that scale multiplies both amplitudes below.
		var scaleValue = shakeScaleValues[(int)ShakeScaleType - 1];
		shakeParam.startTime = startTime;
        shakeParam.endTime = startTime + existTime;

		vamp *= scaleValue;
		hamp *= scaleValue;

        // One period spans four intervals: 0, then +amp, 0, -amp, 0. For example, with vinterval
        // 0.05 and a scaled vamp of 1, the peaks fall at 0.05 s (+1) and 0.15 s (-1), and the
        // period is 0.2 s. OnUpdate wraps time by that period so the shake repeats.
        Keyframe[] vkeys = new Keyframe[] {
            new Keyframe(0, 0),
            new Keyframe(vinterval, vamp),
            new Keyframe(vinterval * 2, 0),
            new Keyframe(vinterval * 3, -vamp),
            new Keyframe(vinterval * 4, 0)
        };
        Keyframe[] hkeys = new Keyframe[] {
            new Keyframe(0, 0),
            new Keyframe(hinterval, hamp),
            new Keyframe(hinterval * 2, 0),
            new Keyframe(hinterval * 3, -hamp),
            new Keyframe(hinterval * 4, 0)
        };

        shakeParam.vAnim = new AnimationCurve(vkeys);
        // The floor keeps the modulo divisor in OnUpdate nonzero; a float % 0 yields NaN.
        shakeParam.vInterval = vinterval > 0 ? vinterval : 0.001f;
        shakeParam.hAnim = new AnimationCurve(hkeys);
        shakeParam.hInterval = hinterval > 0 ? hinterval : 0.001f;

		shakeParam.usePlaybackRate = usePlaybackRate;

        shakeParam.elapsedTime = 0;
        shakeParam.isShaking = true;
        shakeParam.linkedCameraShakeID = linkedCameraShakeID;
        shakeParam.allowOverwrite = allowOverwrite;
	}
    /// <summary>
    /// Resets the lock so the next CallShake is accepted.
    /// </summary>
    private void FinalizeShake()
    {
        shakeParam.startTime = 0;
        shakeParam.endTime = 0;
        shakeParam.isShaking = false;
		shakeParam.allowOverwrite = true;
		shakeParam.linkedCameraShakeID = 0;
    }
    #endregion

    #region ZOOM
    /// <summary>
    /// curve maps the zoom's elapsed time to the camera's distance from its pivot, and endTime is
    /// in the same elapsed units.
    /// </summary>
    private struct ZoomParam
    {
        public float startTime;
        public float endTime;
        public AnimationCurve curve;
        public bool isZooming;
		public int linkedCameraZoomID;
		public float elapsedTime;
		public bool usePlaybackRate;
    }
    private ZoomParam zoomParam = new ZoomParam();
    public bool IsZooming
    {
        get
        {
            return zoomParam.isZooming;
        }
    }
    private void InitZoom()
    {
        zoomParam.isZooming = false;
	}
    /// <summary>
    /// element.distance is how far closer to move. For example, a start of 8.5 and a distance of 3
    /// give an end value of 5.5.
    /// </summary>
    public void CallZoom(CameraZoomElement element, float startDistance, bool usePlaybackRate)
    {
        if(element == null)
            return;

        CallZoom(element.startTime, element.existTime, startDistance, startDistance - element.distance, element.linkedCameraZoomID, usePlaybackRate);
    }
    /// <summary>
    /// A running zoom is never replaced; the new call is dropped.
    /// </summary>
    public void CallZoom(float startTime, float existTime, float startVal, float endVal, int linkedCameraZoomID, bool usePlaybackRate)
    {
        if(isBoarding || zoomParam.isZooming)
            return;

		// Before startTime the curve holds startVal, so startTime acts as a delay. Example:
		// startTime 0.1, existTime 0.4, 8.5 to 5.5 gives 7.0 at elapsed 0.3.
		zoomParam.curve = AnimationCurve.Linear(startTime, startVal, startTime + existTime, endVal);
		zoomParam.isZooming = true;
		zoomParam.startTime = Time.time;
		zoomParam.endTime = startTime + existTime;
		zoomParam.linkedCameraZoomID = linkedCameraZoomID;
		zoomParam.elapsedTime = 0;
		zoomParam.usePlaybackRate = usePlaybackRate;
	}
	private void FinalizeZoom()
    {
        zoomParam.curve = null;
        zoomParam.isZooming = false;
        zoomParam.startTime = 0;
        zoomParam.endTime = 0;
		zoomParam.linkedCameraZoomID = 0;
    }
    #endregion

    #region Fade
    public bool IsFadeing
    {
        get
        {
            return fadeParam.isFadeing;
        }
    }

    /// <summary>
    /// A fade cycles Ready, then Out (darkening), Stay (held), In (clearing), and back to Ready.
    /// </summary>
    enum FadeState
    {
        Ready,
        In,
        Stay,
        Out,
    }
    struct FadeParam
    {
        public float elapsedTime;
        public float startTime;
        public float existTime;
        public FadeState state;
        public bool isFadeing;
        public bool usePlaybackRate;
    }
    FadeParam fadeParam = new FadeParam();

    /// <summary>
    /// Created on the first CallFade as a child of refCamera and reused after that.
    /// </summary>
    private GameObject fadeScreen = null;
    private void InitFade()
    {
        fadeParam.state = FadeState.Ready;
        fadeParam.isFadeing = false;
    }
	/// <summary>
	/// Returns false when there is no camera or the prefab fails to load. The screen sits 0.01 past
	/// the near clip plane and is scaled to the camera's pixel size, so it covers the view. Both
	/// tweens are attached to the screen and left disabled until played.
	/// </summary>
	bool CreateFadeScreen (Camera useCamera)
	{
		if (useCamera == null)
			return false;

		var prefs = Resources.Load ("Camera/Fade/_Root");
		if (!prefs)
			return false;

		fadeScreen = GameObject.Instantiate (prefs, useCamera.transform) as GameObject;

		fadeScreen.transform.localPosition = new Vector3 (0, 0, useCamera.nearClipPlane + 0.01f);
		fadeScreen.transform.localScale = new Vector3 (useCamera.scaledPixelWidth, useCamera.scaledPixelHeight, 0);
		fadeScreen.SetActive (false);

		fadeOutTween = CreateTintTween (fadeScreen, fadeTime, Color.clear, fadeColor);
		fadeInTween = CreateTintTween (fadeScreen, fadeTime, fadeColor, Color.clear);
		fadeOutTween.enabled = false;
		fadeInTween.enabled = false;

		return true;
	}
	/// <summary>
	/// Adds a new component on each call, so calling it twice on one object stacks two tweens.
	/// </summary>
	public static TweenTintColor CreateTintTween(GameObject go, float duration, Color from, Color to)
	{
		var tween = go.AddComponent<TweenTintColor> ();
		tween.ignoreTimeScale = false;
		tween.duration = duration;
		tween.from = from;
		tween.to = to;
		return tween;
	}
	TweenTintColor fadeOutTween;
	TweenTintColor fadeInTween;
	/// <summary>
	/// If the screen cannot be created, the call is dropped. FinalizeFade right after creation puts
	/// the state at Ready and resets render queues.
	/// </summary>
	public void CallFade(float existTime, bool usePlaybackRate)
    {
        if(isBoarding)
            return;

		if (fadeScreen == null)
		{
			if (CreateFadeScreen(refCamera) == false)
				return;

			FinalizeFade ();
		}

		// During a fade, the call only replaces the hold time. In Stay or In, the clocks restart.
		// In In, the fade reverses from its current tint, and the darkening takes as long as the
		// clearing had already run. Example: after 0.2 s of clearing, it darkens again over 0.2 s.
		if (fadeParam.state != FadeState.Ready)
		{
			fadeParam.existTime = existTime;
			float elapsed = Time.time - fadeParam.startTime;

			if (fadeParam.state != FadeState.Out) {
				fadeParam.startTime = Time.time;
				fadeParam.elapsedTime = Time.time;
			}

			if (fadeParam.state == FadeState.In) {
				fadeParam.state = FadeState.Out;
				fadeOutTween.duration = elapsed;
				fadeOutTween.from = fadeInTween.value;
				fadeOutTween.to = fadeColor;
				fadeInTween.enabled = false;
				fadeOutTween.ResetToBeginning ();
				fadeOutTween.Play (true);
			}
			return;
		}

		fadeOutTween.duration = fadeTime;
		fadeOutTween.from = Color.clear;
		fadeOutTween.to = fadeColor;
		fadeParam.state = FadeState.Out;

		fadeScreen.SetActive (true);

		fadeParam.existTime = existTime;
		fadeParam.startTime = Time.time;
		fadeParam.isFadeing = true;

		fadeInTween.ResetToBeginning ();
		fadeOutTween.ResetToBeginning ();
		fadeOutTween.PlayForward ();

		fadeParam.usePlaybackRate = usePlaybackRate;

		// Characters switch render queue for the duration of the fade; FinalizeFade restores them
		// through ResetRenderQueue.
		SceneManager.mobManager.SetRenderQueue (3105);
		SceneManager.opcManager.SetRenderQueue (3105);
		SceneManager.npcManager.SetRenderQueue (3105);
		if (PlayerController.inst != null)
			PlayerController.inst.SetRenderQueue (3105);
    }
    /// <summary>
    /// Safe before the screen exists: only the state is reset then.
    /// </summary>
    private void FinalizeFade()
    {
        if(fadeScreen != null)
        {
			fadeScreen.SetActive(false);
			fadeInTween.ResetToBeginning ();
			fadeOutTween.ResetToBeginning ();
        }

        fadeParam.state = FadeState.Ready;
        fadeParam.startTime = 0;
        fadeParam.existTime = 0;
        fadeParam.isFadeing = false;

		ResetRenderQueue ();
	}
	public void ResetRenderQueue()
	{
		SceneManager.mobManager.ResetRenderQueue ();
		SceneManager.opcManager.ResetRenderQueue ();
		SceneManager.npcManager.ResetRenderQueue ();
		if (PlayerController.inst != null)
			PlayerController.inst.ResetRenderQueue ();
	}
    #endregion

    /// <summary>
    /// InitShake must run here so that shakeScaleValues exists before any CallShake.
    /// </summary>
    public void Awake()
    {
        ConstElement element;

		isBoarding = false;
		InitFade();
		InitShake();

		element = GlobalResources.GLOBAL_RESOURCES.constData.Find("config_option_camera_default_distance");
		zoomMinDistance = element != null ? float.Parse(element.value[0]) : defaultZoomMinDistance;
		element = GlobalResources.GLOBAL_RESOURCES.constData.Find("config_option_camera_return_time");
		zoomReturnTime = element != null ? float.Parse(element.value[0]) : defaultZoomReturnTime;
		InitZoom();
		element = GlobalResources.GLOBAL_RESOURCES.constData.Find("config_quest_dash_camera_fade_time");
		fadeTime = element != null ? float.Parse(element.value[0]) : defaultFadeTime;
	}
	/// <summary>
	/// Must be called every frame by an owner. Changing Camera.main cancels all running effects.
	/// </summary>
	public void OnUpdate()
    {
		if (Camera.main == null)
			return;

		if (refCamera != Camera.main)
			ChangeCamera(Camera.main);

		Transform cameraTransform = refCamera.transform;

        #region CAMERA FADE
        if (IsFadeing)
        {
            switch(fadeParam.state)
            {
                case FadeState.Out:
                {
					// The Out and In phases end on unscaled Time.time after fadeTime, whatever
					// playbackRate is.
					if (Time.time >= fadeParam.startTime + fadeTime) {
						fadeParam.state = FadeState.Stay;
						fadeParam.startTime = Time.time;
						fadeParam.elapsedTime = Time.time;
					}
                } break;

                case FadeState.Stay:
                {
					// elapsedTime started at Time.time, so the hold honours playbackRate. Example:
					// existTime 1 at rate 0.5 lasts about 2 s.
					fadeParam.elapsedTime += Time.deltaTime * (fadeParam.usePlaybackRate ? playbackRate : 1);

					if (fadeParam.elapsedTime >= fadeParam.startTime + fadeParam.existTime)
                    {
						fadeParam.state = FadeState.In;
						fadeParam.startTime = Time.time;
						fadeInTween.ResetToBeginning ();
						fadeInTween.Play (true);
                    }
                } break;

                case FadeState.In:
                {
					if (Time.time >= fadeParam.startTime + fadeTime) {
						fadeParam.state = FadeState.Ready;
						FinalizeFade ();
					}
                } break;
            }
        }
        #endregion

		// With no shake or zoom running, the camera transform is left untouched.
		if (!IsShaking && !IsZooming)
			return;

        float cameraDistance = PlayerCamera.inst != null ? PlayerCamera.inst.Distance : defaultCameraDistance;
		float distance = cameraDistance;

		// Moves along the camera's own forward axis to the pivot. Rotating there and backing out
		// by the possibly zoomed distance orbits the camera around the pivot.
		cameraTransform.Translate(Vector3.forward * distance);

        #region CAMERA ZOOM
        if(IsZooming)
        {
			zoomParam.elapsedTime += Time.deltaTime * (zoomParam.usePlaybackRate ? playbackRate : 1);

            distance = zoomParam.curve.Evaluate(zoomParam.elapsedTime);

			// The distance is clamped at zoomMinDistance.
			if (distance <= zoomMinDistance)
				distance = zoomMinDistance; // no wall through

			// FinalizeZoom must run first because CallZoom refuses while a zoom is active. A
			// positive id that is found chains from the current distance. Any other id except -1
			// starts a return to cameraDistance over zoomReturnTime, tagged -1 so the return never
			// chains again.
			if (zoomParam.elapsedTime >= zoomParam.endTime)
            {
                var id = zoomParam.linkedCameraZoomID;
                var usePlaybackRate = zoomParam.usePlaybackRate;
                FinalizeZoom();
                
                CameraZoomElement next = null;
                if(id > 0)
                    next = GlobalResources.GLOBAL_RESOURCES.cameraZoomData.find(id);
                if(next != null)
					CallZoom(next, distance, usePlaybackRate);
				else if (id != -1)
                    CallZoom(0f, zoomReturnTime, distance, cameraDistance, -1, false);
            }
        }
        #endregion

        #region CAMERA SHAKE
        if(IsShaking)
        {
            float amtY = 0;
            float amtX = 0;

            shakeParam.elapsedTime += Time.deltaTime * (shakeParam.usePlaybackRate ? playbackRate : 1);

			// Before the delay ends, both amounts stay 0, so no rotation is applied.
			if (shakeParam.elapsedTime >= shakeParam.startTime)
			{
				var elapsedForAnim = shakeParam.elapsedTime - shakeParam.startTime;

				amtY = shakeParam.vAnim.Evaluate(elapsedForAnim % (shakeParam.vInterval * 4));
				amtX = shakeParam.hAnim.Evaluate(elapsedForAnim % (shakeParam.hInterval * 4));
			}

			// The chained shake starts locked (allowOverwrite false) and keeps the previous
			// playback-rate choice. Finalizing first lifts the lock that would otherwise refuse
			// it.
			if (shakeParam.elapsedTime >= shakeParam.endTime)
            {
                var id = shakeParam.linkedCameraShakeID;
                var usePlaybackRate = shakeParam.usePlaybackRate;
                FinalizeShake();

				CameraShakeElement next = null;
				if (id > 0)
					next = GlobalResources.GLOBAL_RESOURCES.cameraShakeData.find(id);
				if (next != null)
					CallShake(next, false, usePlaybackRate);
            }

			// The vertical amount pitches about the x axis and the horizontal amount yaws about
			// the y axis, in degrees.
			cameraTransform.Rotate(amtY, amtX, 0);
        }
        #endregion

		// The camera backs out along the rotated forward axis, by the zoomed distance when a zoom
		// runs.
		cameraTransform.Translate(Vector3.back * distance);
    }
    /// <summary>
    /// Clears effects, which also restores render queues, then destroys the fade screen it created.
    /// </summary>
    private void OnDestroy()
    {
        CleanEffect();

		if (fadeScreen != null) {
			GameObject.Destroy (fadeScreen);
			fadeScreen = null;
		}
    }

    void ChangeCamera(Camera useCamera)
    {
		refCamera = Camera.main;
        CleanEffect();
    }
    /// <summary>
    /// Finalizes each running effect so none carries over to a new camera or boarding state.
    /// </summary>
    void CleanEffect()
    {
        if (IsZooming)
            FinalizeZoom();
		if (IsShaking)
			FinalizeShake();
		if (IsFadeing)
			FinalizeFade();
	}

    /// <summary>
    /// Clears running effects first, then blocks new ones until Deplaning.
    /// </summary>
    public void Boarding()
    {
        CleanEffect();
		isBoarding = true;
    }
    public void Deplaning()
    {
		isBoarding = false;
    }

    /// <summary>
    /// Affects only effects started with usePlaybackRate, and for a fade only its Stay phase.
    /// </summary>
    public void SetPlaybackRate(float rate)
    {
        playbackRate = rate;
    }
}
