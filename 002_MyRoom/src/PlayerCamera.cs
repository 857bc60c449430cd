/*
 * Orbits Camera.main around a target each LateUpdate, turning touch drag into yaw and pitch and an
 * analog stick's y into follow distance, then placing the camera that far behind a smoothed
 * look-at point above the target. The target is the PlayerController's transform unless an event
 * target is set. Yaw can come from manual drag, from skill mode (turning until the camera looks
 * along a source-to-target line) or from a forward move (turning to the target's facing); manual
 * yaw cancels the other two. Fixed-camera maps swap in their own distance and pitch limits. While
 * boarding a weapon, LateUpdate only adjusts distance and weapon shake, and SetLookAtAndPos places
 * the camera. CameraEffectController effects are applied after placement and undone at the start
 * of the next frame.
 */
using UnityEngine;

/// <summary>
/// プレイヤー用カメラ.
/// </summary>
public class PlayerCamera : MonoBehaviour
{

	/// <summary>
	/// カメラインスタンス.
	/// </summary>
	public static PlayerCamera inst;

	/// <summary>
	/// Backing field for targetTransform; its getter returns eventTargetTransform instead whenever
	/// that is set.
	/// </summary>
	private Transform _targetTransform;		//ターゲット(Playerを原点にしたいので)
	private const float distanceIni = 11f;	//カメラの距離初期値
	private const float distanceMax = 13f;		//カメラの距離最大
	private const float distanceMin = 3f;		//カメラの距離最小
	private float distance;					//カメラの距離
	/// <summary>
	/// Written by SaveCurrentDistance and read back by LoadSavedDistance; starts at distanceIni.
	/// </summary>
	private float savedDistance;			// 外部から保存した距離
	/// <summary>
	/// Added to the target's y to get the look-at point.
	/// </summary>
	private const float lookAtAdjustHeight = 1.8f;			//プレイヤーのカメラ視点位置ｙ
	/// <summary>
	/// Applied along the camera's right vector, not world x.
	/// </summary>
	private const float lookAtAdjustHorizontal = 0.3f;		//プレイヤーのカメラ視点位置ｘ
	public const float rotateXIni = 23f;				//カメラ回転Xの初期値
	/// <summary>
	/// Overwritten by SetCameraType as 200 + 100 * rotateSpeedOption, so the inspector value does
	/// not survive Start.
	/// </summary>
	public float rotateSpeedH = 200.0f;				//カメラxy回転速度

	public float rotateSpeedV = 200.0f;
	/// <summary>
	/// Serves twice: subtracted from new-mode drag input, then used as the dead zone before any yaw
	/// is applied.
	/// </summary>
	public float rotateInputThresholdH = 0.01f;			//カメラxy回転しきい値

	public float rotateInputThresholdV = 0.05f;
	/// <summary>
	/// New-mode input is clamped to ±this value and then divided by it, so full input turns at the
	/// full rotate speed.
	/// </summary>
	public float rotateInputMaxDist = 0.2f;			//カメラxy回転最大値
	/// <summary>
	/// Pitch limits in degrees, compared against the local x angle folded into -180..180.
	/// </summary>
	public float rotateXMax = 45.0f;				// カメラのY軸の回転最大値
	public float rotateXMin = -10.0f;				// カメラのY軸の回転最小値
	private float rotateSpeedOption = 1f;				// 感度補正値
	private Vector3 camLookAt;

	private float fixedDistance = 0f;					// 固定カメラ時の距離
	private float fixedRotateXMax = 0f;				// 固定カメラ使用時のY軸回転最大値
	private float fixedRotateXMin = 0f;				// 固定カメラ使用時のY軸回転最小値
	/// <summary>
	/// Zoom range used only while isFixedCameraMode and isFixedCameraDistanceMove are both true.
	/// </summary>
	private float fixedDistanceMin = 0f;				// コンティニュー時の最小縮小値
	private float fixedDistanceMax = 0f;				// コンティニュー時の最大拡大値
	private bool inSkillMode = false;					//スキルモードか
	private Vector3 skillModeTargetPos = Vector3.zero;		//スキルモード時のターゲットの位置
	private Vector3 skillModeSourcePos = Vector3.zero;		//スキルモード時のカメラ位置
	private float skillModeMaxVelocity = 10f;			//スキルモード時の回転速度

	private CameraEffectController cameraEffectController = null;

	private bool cameraType	= false;					// カメラ感度切替 true=新 fale=旧
	private bool movePlayerForward = false;			// プレイヤー向いている方にカメラを動かす
	private Vector3 targetForward = Vector3.zero;		// カメラを向ける方向
	private TargetCameraWork trCameraWork;			// 再生用カメラワーク
	public bool isDebugCamMode = false;				//デバッグ用カメラ操作切替
	public bool isViewerCameraMode = false;          // 特殊カメラ用
	public bool isFixedCameraMode = false;				// MgPに設定されている固定カメラ処理中か
	public bool isFixedCameraDistanceMove = false;	// 固定カメラ中にカメラ操作で位置調整をしたか
	public bool isFixedCameraDisable = false;			// 固定カメラ中にプレイヤーの向きでカメラ位置調整をしないか
	private Vector3 savedPosition = Vector3.zero;		// エフェクト描画のためのプレイヤー位置保存用
	private Quaternion savedRotation = Quaternion.identity;		// エフェクト描画のためのプレイヤー回転保存用
	private bool isUpdatedPrevEffect = false;			// エフェクト描画用の処理を行っていたか

	/// <summary>
	/// Look-at smoothing rate per second; see the Lerp in LateUpdate.
	/// </summary>
	private float moveDelay = 10f;
	/// <summary>
	/// Previous frame's drag reading; new mode rotates by the change from it.
	/// </summary>
	private Vector2 prevDragValue = Vector2.zero;		// 前のドラッグ情報

	private bool isBoading = false;
	private WvWWeaponElement boardingWeapon = null;		// 搭乗している兵器

	/// <summary>
	/// The fields below drive a ramp-up then ramp-down offset, NowLength, that SetLookAtAndPos adds
	/// to the distance while boarding.
	/// </summary>
	private float firstMoveTime = 0f;					// 揺れ開始してから最大値に行き着くまでの時間
	private float moveLength = 0f;						// 揺れ幅
	private float NowLength = 0f;						// 現在の揺れ幅
	private float reverceTime = 0f;						// 揺れ幅が最大になってから増える時間
	private float shakeStartTime = 0f;				// 揺れ開始時間
	private bool isWeaponShaking = false;				// 兵器揺れ中か

	// プロパティ.
	private Transform eventTargetTransform { get; set; }

	private Transform targetTransform
	{
		set { _targetTransform = value; }
		get
		{
			// Unity's Transform-to-bool test also treats a destroyed event target as absent, which
			// falls back to the normal target.
			return eventTargetTransform ? eventTargetTransform : _targetTransform;
		}
	}

	//プロパティ
	public Vector3 LookAtAdjustHorizontal
	{
		// Depends on Camera.main existing when read.
		get { return (Camera.main.transform.right).normalized * lookAtAdjustHorizontal; }
	}
	public float Distance
	{
		get { return distance; }
	}

	public OptionControlSettingWindow.CameraShakeType ShakeScaleType
	{
		// Private getter so only SetWeaponShake can read it; both accessors forward to the effect
		// controller created in Awake.
		private get
		{
			return cameraEffectController.ShakeScaleType;
		}

		set
		{
			cameraEffectController.ShakeScaleType = value;
		}
	}

	public TargetCameraWork TargetCameraWork
	{
		get
		{
			return trCameraWork;
		}
	}
	/// <summary>
	/// Awake メソッド.
	/// </summary>
	private void Awake()
	{
		// The first instance keeps the static slot; later instances do not replace it.
		if (inst == null)
		{
			inst = this;
		}

		// Created in Awake so the Call* methods work even before Start.
		cameraEffectController = gameObject.AddComponent<CameraEffectController>();
	}

	/// <summary>
	/// Start メソッド.
	/// </summary>
	private void Start()
	{
		// Needs a PlayerController on this same GameObject.
		targetTransform = GetComponent<PlayerController>().gameObject.transform;

		distance = distanceIni;
		savedDistance = distanceIni;
		
		camLookAt = targetTransform.position;
		camLookAt.y += lookAtAdjustHeight;

		skillModeSourcePos = Vector3.zero;
		skillModeTargetPos = Vector3.zero;

		// Needs a scene object named "TargetCameraWork"; MoveForward calls into it.
		trCameraWork = GameObject.Find("TargetCameraWork").GetComponent<TargetCameraWork>();

		// A missing key reads as 0, the old control type. The sensitivity step below calls
		// SetCameraType again with the loaded sensitivity.
		SetCameraType(PlayerPrefs.GetInt("CameraType"));

		isUpdatedPrevEffect = false;

#region スキルモードのフラグ類
		inSkillMode = false;
#endregion

		//感度の設定
		rotateSpeedOption = PlayerPrefs.GetInt(GameLocalSaveData.CAMERA_MOVE_SPEED, 200) * 0.01f;
		// With the default 200, the option is 2.0, RotateSpeedChange maps it to 2.0 * 0.8 + 0.2 =
		// 1.8, and SetCameraType sets rotateSpeedH to 200 + 180 = 380.
		RotateSpeedChange(rotateSpeedOption);
	}

	/// <summary>
	/// LateUpdate メソッド.
	/// </summary>
	private void LateUpdate()
	{
		if (Camera.main == null)
			return;

		Transform camTrans = Camera.main.transform;

		// 前フレームでエフェクトを掛けていたら位置と回転を戻す
		if (isUpdatedPrevEffect)
		{
			// Undoing last frame's shake or zoom first keeps effect offsets out of this frame's
			// rotation and clamping.
			camTrans.position = savedPosition;
			camTrans.rotation = savedRotation;
			isUpdatedPrevEffect = false;
		}

		// 搭乗中は兵器側で制御する
		if (isBoading)
		{
			// Skips all drag rotation and camera placement.
			BoardingUpdate();
			return;
		}

		// Channel 1 is drag, channel 2 the analog stick whose y zooms.
		Vector2 dragValue = TouchButtonManager.GetAnalogData(1);
		Vector2 analogValue = TouchButtonManager.GetAnalogData(2);

//カメラ情報
		float zoomValue = analogValue.y;

		// カメラリセット
		if (TouchButtonManager.On(TouchButtonManager.ButtonType.CameraReset))
		{
			// MoveForward starts the turn toward the target's facing handled further down.
			MoveForward();
		}

		// スキル演出中は操作を受け付けない
		if (cameraEffectController.IsPlayingSkillEffect)
		{
			// Input is discarded and both channels are refreshed.
			dragValue = Vector2.zero;
			zoomValue = 0f;
			TouchButtonManager.AnalogRefresh(1);
			TouchButtonManager.AnalogRefresh(2);
		}

		float analog_h = 0f;
		float analog_v = 0f;

		if (cameraType)
		{
			// 新操作 : ドラッグ量から回転量を求める
			if (dragValue.sqrMagnitude > 0f)
			{
				// Turns the per-frame drag change into a rate: a change of 0.01 at 60 fps gives
				// 0.01 * 0.3 * 60 = 0.18, then 0.17 after the threshold, under the 0.2 clamp.
				float dragRate = lookAtAdjustHorizontal / Time.unscaledDeltaTime;
				analog_h = (dragValue.x - prevDragValue.x) * dragRate;
				analog_v = (dragValue.y - prevDragValue.y) * dragRate;

				// しきい値分を差し引く
				if (analog_h > 0f)
				{
					analog_h -= rotateInputThresholdH;
				}
				else
				{
					// A zero change also lands here and becomes +threshold, which the strict
					// dead-zone check further down still ignores.
					analog_h += rotateInputThresholdH;
				}

				if (analog_h > rotateInputMaxDist)
				{
					analog_h = rotateInputMaxDist;
				}
				else if (analog_h < -rotateInputMaxDist)
				{
					analog_h = -rotateInputMaxDist;
				}

				if (analog_v > 0f)
				{
					analog_v -= rotateInputThresholdV;
				}
				else
				{
					analog_v += rotateInputThresholdV;
				}

				if (analog_v > rotateInputMaxDist)
				{
					analog_v = rotateInputMaxDist;
				}
				else if (analog_v < -rotateInputMaxDist)
				{
					analog_v = -rotateInputMaxDist;
				}
			}
		}
		else
		{
			// 旧操作 : 大きい方の軸のみ使う
			analog_h = dragValue.x;
			analog_v = dragValue.y;
			// Old mode keeps only the larger axis; a tie goes to vertical.
			if (Mathf.Abs(analog_v) >= Mathf.Abs(analog_h))
			{
				analog_h = 0f;
			}
			else
			{
				analog_v = 0f;
			}
		}

		// Stored every frame, even when input was discarded above.
		prevDragValue = dragValue;

		//プレイヤー原点からのカメラの距離
		if (!isFixedCameraMode)
		{
			// Positive stick y moves the camera closer.
			distance -= zoomValue;

			//カメラの距離がMAXを超えない
			if (!isViewerCameraMode)
			{
				// Viewer mode skips the clamp, so distance there is unbounded.
				if (distance > distanceMax)
				{
					distance = distanceMax;
				}
				else if (distance < distanceMin)
				{
					distance = distanceMin;
				}
			}
		}
		else if (isFixedCameraDistanceMove)
		{
			// Fixed maps only zoom when SetFixedCameraData found a distance range.
			distance -= zoomValue;

			if (!isViewerCameraMode)
			{
				if (distance > fixedDistanceMax)
				{
					distance = fixedDistanceMax;
				}
				else if (distance < fixedDistanceMin)
				{
					distance = fixedDistanceMin;
				}
			}
		}

//回転の計算
		float rotateY = 0f;		// Y軸回転値
		// At full new-mode input of 0.2 with the defaults, yaw is 380 * 1.0 * 1.8 = 684 degrees
		// per second.
		if (Mathf.Abs(analog_h) > rotateInputThresholdH)
		{
			rotateY = rotateSpeedH * (analog_h / rotateInputMaxDist);
			rotateY *= rotateSpeedOption;

			// 操作したらスキルモード・前方移動を解除
			inSkillMode = false;
			movePlayerForward = false;
		}

		// スキルモード : ターゲットの方向へ回転
		if (inSkillMode)
		{
			// Both directions are flattened to XZ: source-to-target, and camera-to-player.
			Vector2 targetDir = (new Vector2(skillModeTargetPos.x, skillModeTargetPos.z) - new Vector2(skillModeSourcePos.x, skillModeSourcePos.z)).normalized;
			Vector3 playerPos = transform.position;
			Vector2 camDir = (new Vector2(playerPos.x, transform.position.z) - new Vector2(camTrans.position.x, camTrans.position.z)).normalized;
			float dot = Vector2.Dot(targetDir, camDir);

			// Dot above 0.983 means the directions are within roughly 10.6 degrees, which ends
			// skill mode.
			if (dot > 0.983)
			{
				rotateY = 0f;
				inSkillMode = false;
			}
			else
			{
				// Maps dot linearly to 0..180, not a true angle: dot 0.5 gives 45.
				float diffAngle = (1f - (dot + 1f) / 2f) * 180f;
				float skillDistance = Vector2.Distance(new Vector2(skillModeTargetPos.x, skillModeTargetPos.z), new Vector2(skillModeSourcePos.x, skillModeSourcePos.z));
				// rot = diffAngle * skillDistance / skillModeMaxVelocity; with 45, distance 5 and
				// velocity 10, that is 22.5 degrees this frame, then kept between 1 and diffAngle.
				float rot = diffAngle / (skillModeMaxVelocity / skillDistance);
				if (rot < 1f)
				{
					rot = 1f;
				}
				if (diffAngle < rot)
				{
					rot = diffAngle;
				}
				// The sign of the 2D cross product picks the turn direction.
				if (targetDir.x * camDir.y - targetDir.y * camDir.x < 0f)
				{
					rot *= -1f;
				}
				// rot is degrees per frame; dividing here cancels the multiply by deltaTime at the
				// Rotate call.
				rotateY = rot / Time.deltaTime;
			}
		}

		// 前方移動 : プレイヤーの向いている方向へ回転
		if (movePlayerForward)
		{
			Vector3 camForward = camTrans.forward;
			// Unsigned XZ angle between the camera and the facing captured by MoveForward; the
			// turn stops once it falls below 1 degree.
			float forwardAngle = Vector2.Angle(new Vector2(camForward.x, camForward.z), new Vector2(targetForward.x, targetForward.z));
			if (forwardAngle >= 1f)
			{
				float rot = forwardAngle;
				if (rot < 1f)
				{
					rot = 1f;
				}
				if (forwardAngle < rot)
				{
					rot = forwardAngle;
				}
				// AngleDir returns 2 for a negative cross product against up; the expression below
				// reduces to -forwardAngle, reversing the turn.
				if (AngleDir(camForward, targetForward, Vector3.up) == (byte)2)
				{
					forwardAngle = (360f - (360f - forwardAngle)) * (-1f);
					rot = forwardAngle;
				}
				// Proportional turn: a 90 degree gap yields 720 degrees per second and slows as
				// the gap closes.
				rotateY = rot * 8f;
			}
			else
			{
				rotateY = 0f;
				movePlayerForward = false;
			}
		}

		float rotateX = 0f;		// X軸回転値
		if (Mathf.Abs(analog_v) > rotateInputThresholdV)
		{
			// Uses the vertical speed and threshold, which SetCameraType sets differently per
			// control type.
			rotateX = rotateSpeedV * analog_v / rotateInputMaxDist;
			rotateX *= rotateSpeedOption;
		}

		// 現在のアングル
		Vector3 angle = camTrans.localEulerAngles;
		float angleX = angle.x;
		// localEulerAngles gives 0..360, so 350 becomes -10 to compare with rotateXMin.
		if (angleX > 180f)
		{
			angleX -= 360f;
		}

		// Sign is inverted: positive input lowers the x angle.
		float y = -rotateX * Time.deltaTime;

		// 角度制限
		if (isFixedCameraMode)
		{
			// Shrinks the step to land exactly on the limit: angle 40, step 10, max 45 gives a
			// step of 5. isFixedCameraDisable or viewer mode lifts the limits.
			if (!isFixedCameraDisable && !isViewerCameraMode && angleX + y > fixedRotateXMax)
			{
				y = fixedRotateXMax - angleX;
			}
			else if (!isFixedCameraDisable && !isViewerCameraMode && angleX + y < fixedRotateXMin)
			{
				y = fixedRotateXMin - angleX;
			}
		}
		else
		{
			if (!isViewerCameraMode && angleX + y > rotateXMax)
			{
				y = rotateXMax - angleX;
			}
			else if (!isViewerCameraMode && angleX + y < rotateXMin)
			{
				y = rotateXMin - angleX;
			}
		}

		// 回転
		camTrans.Rotate(0.0f, rotateY * Time.deltaTime, 0.0f, Space.Self);
		camTrans.Rotate(y, 0, 0);

		//プレイヤーの位置情報変動時にどこで見ているかの情報
		Vector3 camLook = targetTransform.position;
		camLook.y += lookAtAdjustHeight;   //対象位置を少し下げる
		// Same right-vector offset MoveImmediate uses.
		camLook += LookAtAdjustHorizontal;

		// At 60 fps t is about 0.17, closing about a sixth of the gap per frame; deltaTime is not
		// clamped.
		camLookAt = Vector3.Lerp(camLookAt, camLook, Time.deltaTime * moveDelay);

		// 座標の更新
		camTrans.position = camLookAt;
		// Position is set after rotation, so the translation backwards follows this frame's final rotation.
		camTrans.Translate(Vector3.back * distance);

		// スキルモード・前方移動中以外はエフェクトを掛ける
		if (!inSkillMode && !movePlayerForward && !isDebugCamMode)
		{
			//保存一時退避
			isUpdatedPrevEffect = cameraEffectController.IsZooming || cameraEffectController.IsShaking;
			// Pose saved before the effect; it is restored next frame only if a zoom or shake was
			// running.
			savedPosition = camTrans.position;
			savedRotation = camTrans.rotation;
			cameraEffectController.OnUpdate();
		}
	}

	/// <summary>
	/// Sets pitch to rotateXIni and roll to zero, keeping yaw.
	/// </summary>
	public void ResetRotation()
	{
		Reposition(Quaternion.Euler(rotateXIni, Camera.main.transform.localEulerAngles.y, 0.0f));
	}

	/// <summary>
	/// Rotation first, so MoveImmediate backs away along the new facing.
	/// </summary>
	public void Reposition(Quaternion rotation)
	{
		Transform camTrans = Camera.main.transform;
		
		// 回転を上書き
		camTrans.rotation = rotation;
		
		// 位置を上書き
		MoveImmediate();
	}

	/// <summary>
	/// LateUpdate's placement without smoothing; also snaps camLookAt so later smoothing starts
	/// here.
	/// </summary>
	public void MoveImmediate()
	{
		Transform camTrans = Camera.main.transform;
		Vector3 camLook = targetTransform.position;
		camLook.y += lookAtAdjustHeight;  //対象位置を少し下げる
		camLook += (camTrans.right).normalized * lookAtAdjustHorizontal;
		camLookAt = camLook;

		camTrans.position = camLookAt;
		camTrans.Translate(Vector3.back * distance);
	}

	/// <summary>
	/// The target's facing is captured once here; later turns of the target are not followed.
	/// </summary>
	public void MoveForward()
	{
		// 向いている方向にプレイヤーを移動
		movePlayerForward = true;

		// スキルモード解除
		inSkillMode = false;
		// カメラ移動タイプ初期化
		trCameraWork.TargetInit();

		// 向き初期化
		targetForward = targetTransform.forward;
	}

	/*----------------------------------------
		カメラ演出操作系
	----------------------------------------*/
	//カメラ振動(基本値入力用)
	public void CallShake(float startTime, float existTime, float vamp, float vinterval, float hamp, float hinterval, bool allowOverwrite = true, bool usePlaybackRate = false)
	{
		cameraEffectController.CallShake(startTime, existTime, vamp, vinterval, hamp, hinterval, 0, allowOverwrite, usePlaybackRate);
	}
	//カメラ振動(配列入力専用)
	public void CallShake(CameraShakeElement element, bool allowOverwrite = true, bool usePlaybackRate = false)
	{
		cameraEffectController.CallShake(element, allowOverwrite, usePlaybackRate);
	}

	//カメラズーム(基本値入力用)
	public void CallZoom(float startTime, float existTime, float moveVal, int linkedCameraID, bool usePlaybackRate = false)
	{
		// Zooms from the current distance to distance - moveVal.
		cameraEffectController.CallZoom(startTime, existTime, distance, distance - moveVal, linkedCameraID, usePlaybackRate);
	}
	//カメラズーム(配列入力専用)
	public void CallZoom(CameraZoomElement element, bool usePlaybackRate = false)
	{
		cameraEffectController.CallZoom(element, distance, usePlaybackRate);
	}

	/// <summary>
	/// フェードアウトだけ行いたい時用
	/// </summary>
	/// <param name="existTime">存在時間</param>
	/// <param name="usePlaybackRate">再生速度を使うかどうか</param>
	public void CallFade(float existTime, bool usePlaybackRate = false)
	{
		cameraEffectController.CallFade(existTime, usePlaybackRate);
	}

	/// <summary>
	/// エフェクトの再生レートを設定する処理
	/// </summary>
	/// <param name="rate">再生速度</param>
	public void SetCameraEffectPlaybackRate(float rate)
	{
		cameraEffectController.SetPlaybackRate(rate);
	}

	/// <summary>
	/// Uses the default turn velocity of 10.
	/// </summary>
	public void setSkillMode(Vector3 posTarget, Vector3 posSource)
	{
		setSkillMode(posTarget, posSource, 10f);
	}
	public void setSkillMode(Vector3 posTarget, Vector3 posSource, float vel)
	{
		Vector2 normalizedTarget = (new Vector2(posTarget.x, posTarget.z) - new Vector2(posSource.x, posSource.z)).normalized;

		// Only the XZ components of the two positions are used by LateUpdate.
		inSkillMode = true;
		skillModeTargetPos = posTarget;
		skillModeSourcePos = posSource;
		skillModeMaxVelocity = vel;
	}

	/*----------
		感度変更
	----------*/
	public void RotateSpeedChange(float in_speed)
	{
		//200(100%)指定を20(10%)指定に合わせるため微調整
		rotateSpeedOption = in_speed * 0.8f + 0.2f;

		// Reapplies the control type so rotateSpeedH picks up the new option; input 1.0 gives 1.0
		// and 0 gives 0.2. The option also multiplies yaw in LateUpdate, so it counts twice.
		SetCameraType(cameraType ? 1 : 0);
	}
	/// <summary>
	/// Nonzero selects new mode, which drops vertical speed to 100 and the vertical threshold to
	/// 0.01; old mode keeps 200 and 0.05.
	/// </summary>
	public void SetCameraType(int camType)
	{
		cameraType = (camType != 0);

		rotateSpeedH = 200f;
		rotateSpeedV = 200f;
		rotateInputThresholdH = 0.01f;
		rotateInputThresholdV =  0.05f;
		float keyRate = 100f * rotateSpeedOption;
		rotateSpeedH = 200f + (keyRate);

		if (cameraType)
		{
			rotateSpeedV = 100f;
			rotateInputThresholdH = 0.01f;
			rotateInputThresholdV = 0.01f;
		}
	}



	// 2ベクトル間の角度(180度法)　どっち周りか分かる版
	private byte AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
	{
		// Returns 1 or 2 by the sign of the cross product against up, and 0 when the vectors are
		// parallel.
		Vector3 right = Vector3.Cross(fwd, targetDir);
		float dir = Vector3.Dot(right, up);

		if (dir > 0.0) { return (byte)1; }
		else if (dir < 0.0) { return (byte)2; }
		else { return (byte)0; }
	}

#region 固定カメラ
	/// <summary>
	/// 固定カメラの適応をチェックする
	/// </summary>
	/// <param name="fieldNumber"></param>
	public void CheckFixedCameraMode(int fieldNumber)
	{

		float fixedRotX = default(float);

		FixedCameraSettingsData settingsData = GlobalResources.GLOBAL_RESOURCES.fixedCameraSettingsData;
		// The settings data fills the fixed fields and the pitch by ref.
		if (settingsData.IsFixedCameraMap(fieldNumber))
		{
			settingsData.GetFixedCameraSetting(fieldNumber
				, ref fixedDistance
				, ref fixedRotateXMin
				, ref fixedRotateXMax
				, ref fixedDistanceMin
				, ref fixedDistanceMax
				, ref fixedRotX
				);

			isFixedCameraMode = true;

			distance = fixedDistance;

			// Also enables distance changes when the loaded minimum and maximum differ.
			SetFixedCameraData(fixedDistance, fixedRotateXMin, fixedRotateXMax, fixedDistanceMin, fixedDistanceMax);
			// 指定のアングルに回転
			Camera.main.transform.localRotation = Quaternion.Euler(fixedRotX,180f,0f);
		}
		else
		{
			// fixedDistanceMin, fixedDistanceMax and isFixedCameraDistanceMove stay as they were;
			// they only take effect in fixed mode.
			isFixedCameraMode = false;
			fixedDistance = 0f;
			fixedRotateXMax = 0f;
			fixedRotateXMin = 0f;
		}
	}

	/// <summary>
	/// 固定カメラ用の数値を入力する
	/// </summary>
	/// <param name="fixedDistance"></param>
	/// <param name="fixedRotateXMin"></param>
	/// <param name="fixedRotateXMax"></param>
	/// <param name="fixedDistanceMin"></param>
	/// <param name="fixedDistanceMax"></param>
	public void SetFixedCameraData(float fixedDistance, float fixedRotateXMin, float fixedRotateXMax, float fixedDistanceMin, float fixedDistanceMax)
	{
		this.fixedDistance = fixedDistance;
		this.fixedRotateXMin = fixedRotateXMin;
		this.fixedRotateXMax = fixedRotateXMax;
		this.fixedDistanceMin = fixedDistanceMin;
		this.fixedDistanceMax = fixedDistanceMax;
		distance = fixedDistance;

		// 距離に幅があればカメラ操作で距離を変えられる
		if (fixedDistanceMin != fixedDistanceMax)
		{
			// Never cleared here.
			isFixedCameraDistanceMove = true;
		}
	}

	/// <summary>
	/// Restores the fixed distance and zeroes pitch, keeping yaw and roll.
	/// </summary>
	public void SetFixedCameraData()
	{
		distance = fixedDistance;
		Vector3 angles = Camera.main.transform.localEulerAngles;
		float x = 0f;
		float y = Camera.main.transform.localEulerAngles.y;
		float z = Camera.main.transform.localEulerAngles.z;
		angles.Set(x, y, z);
		Camera.main.transform.localEulerAngles = angles;
	}

#endregion
	/*----------
		ターゲット変更
	----------*/
	public void SetTarget(Transform t)
	{
		// An event target, if set, still takes priority.
		targetTransform = t;
	}

	public void SetEventTarget(Transform t)
	{
		// Passing null returns control to the normal target.
		eventTargetTransform = t;
	}

	/*----------
		外部から退避してる距離情報 読み込み
	----------*/
	public void LoadSavedDistance()
	{
		distance = savedDistance;
	}

	/*----------
		外部から退避するための距離情報 外部から保存関数
	----------*/
	public void SaveCurrentDistance()
	{
		savedDistance = distance;
	}

	#region 外部コントローラー用
	/// <summary>
	/// Only zooms within the weapon's range and advances the shake; placement is left to
	/// SetLookAtAndPos.
	/// </summary>
	private void BoardingUpdate()
	{
		float analog_forword = TouchButtonManager.GetAnalogData(2).y;

		distance -= analog_forword;
		if (distance < boardingWeapon.minCameraDistance)
		{
			distance = boardingWeapon.minCameraDistance;
		}
		else if (distance > boardingWeapon.maxCameraDistance)
		{
			distance = boardingWeapon.maxCameraDistance;
		}

		WeaponShakeUpdate();
	}

	/// <summary>
	/// 対空砲に搭乗
	/// </summary>
	/// <param name="ele"></param>
	public void Boarding(WvWWeaponElement ele)
	{
		// MoveForward's turn is not processed while boarding, since LateUpdate returns early; it
		// still resets the camera work and captures the facing.
		boardingWeapon = ele;

		isBoading = true;

		MoveForward();

		distance = ele.defaultCameraDistance;

		cameraEffectController.Boarding();
	}

	// 搭乗を解除
	public void Deplaning()
	{
		if (isBoading == false)
		{
			return;
		}

		// The forward turn runs on later frames once boarding is off.
		MoveForward();

		isBoading = false;
		boardingWeapon = null;

		cameraEffectController.Deplaning();
	}

	/// <summary>
	/// カメラ回転状態でのlookAtの調整を行う
	/// </summary>
	/// <param name="pivotPos">ピボット位置</param>
	/// <param name="lookAtPos">見ている位置</param>
	public void SetLookAtAndPos(Vector3 pivotPos, Vector3 lookAtPos, Transform rotTrans, float offsetY, float height)
	{
		Transform trans = Camera.main.transform;
		// Height scales with OffsetRatio; with a weapon range of 5..15 and distance 10 it is half.
		// The shake offset pushes the camera farther back.
		Vector3 localPos = new Vector3(0.0f, offsetY + (height * OffsetRatio(Distance)), -(distance + NowLength));

		// ローカルに直す
		localPos = rotTrans.TransformVector(localPos);

		// 座標セット
		trans.position = pivotPos + localPos;
		// Placed first, then aimed at lookAtPos.
		trans.LookAt(lookAtPos);
	}

	/// <summary>
	/// 割合を取得
	/// </summary>
	/// <param name="distance"></param>
	/// <returns></returns>
	private float OffsetRatio(float distance)
	{
		// Position of distance within the boarded weapon's range, 0 at the minimum and 1 at the
		// maximum; it reads boardingWeapon.
		return (distance - boardingWeapon.minCameraDistance) / (boardingWeapon.maxCameraDistance - boardingWeapon.minCameraDistance);
	}

	public void SetWeaponShake(float time, float length, float reverceTime)
	{
		// Does nothing when the shake option is NONE.
		if ((int)ShakeScaleType == (int)OptionControlSettingWindow.CameraShakeType.NONE)
			return;

		firstMoveTime = time;
		moveLength = length;
		this.reverceTime = reverceTime;

		isWeaponShaking = true;
		shakeStartTime = Time.time;
	}

	private void WeaponShakeUpdate()
	{
		if (isWeaponShaking == false)
		{
			return;
		}

		float now = Time.time - shakeStartTime;

		if (now < firstMoveTime)
		{	// 最大まで増える部分
			// Ramp-up: with time 0.2 and length 0.5, at 0.1 seconds the offset is 0.25.
			float per = now / firstMoveTime;
			NowLength = moveLength * per;
		}
		else if (now - firstMoveTime < reverceTime)
		{	// 戻る部分
			// Ramp-down to zero over reverceTime after the peak.
			float per = (now - firstMoveTime) / reverceTime;

			NowLength = moveLength * (1f - per);
		}
		else
		{	// 終了
			// NowLength is reset here so no leftover offset remains.
			NowLength = 0f;
			// All shake values are cleared so the next SetWeaponShake starts clean.
			firstMoveTime = 0f;
			moveLength = 0f;
			reverceTime = 0f;

			isWeaponShaking = false;
			shakeStartTime = 0f;
		}
	}
	#endregion
}
