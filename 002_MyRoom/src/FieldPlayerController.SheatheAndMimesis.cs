/*
 * Handles sheathing weapons, a looping mimesis emotion, effect visibility and render queues for
 * the field player's avatar. SheatheMotionPlay starts the sheathe motion and reads per-hand hide
 * times from the sheathe settings, with index 0 for the right hand and 1 for the left.
 * SheatheWeapon moves a hand's weapon onto its storage bone. SheatheCountCancel and SheatheCancel
 * either commit the sheathe or put the weapons back in the hands. The mimesis emotion plays
 * motion_type1 or motion_type2, loops motion_type2 when playback stops, and ends with
 * motion_type3.
 */
using UnityEngine;

/// <summary>
/// フィールドプレイヤーの操作クラス
/// </summary>
public partial class FieldPlayerController : MonoBehaviour
{
	/// <summary>
	/// ビュー用素手武器のTransform初期化
	/// </summary>
	public void InitWeaponTrans()
	{
		//Transform初期化
		if (this.rightWeaponTrans != null)
		{
			// Only rotation and scale are reset here; localPosition is left untouched.
			this.rightWeaponTrans.localRotation = Quaternion.identity;
			this.rightWeaponTrans.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
		if (this.leftWeaponTrans != null)
		{
			this.leftWeaponTrans.localRotation = Quaternion.identity;
			this.leftWeaponTrans.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
	}

	public void SetTargetNameLabelMode()
	{
	}

	public void ReleaseTargetNameLabelMode()
	{
	}

	/// <summary>
	/// カウンター入力待機開始
	/// </summary>
	protected void SheatheMotionPlay()
	{
		isSheatheCount = false;
		isSheathMotion = true;
		sheatheStartTime = Time.time;

		// The motion is looked up by avatar sex and by the right and dual weapon types.
		SysmotionElement ele = gr.sysMotionData.findElem((byte)ava.sex_no, this.rightAvatarWeaponType, this.dualAvatarWeaponType, Module.gxm<string>(3147830197u));
		AnimCrossFadeWrapper(ele);
		string motionName = (ele != null) ? ele.motion_name : null;

		// A null motion name or a missing clip ends the sheathe here before the
		// sheathe timing gets set.
		AnimationClip sheatheClip = (motionName != null) ? charAnim.GetClip(motionName) : null;
		if (sheatheClip == null)
		{
			isSheathMotion = false;
			return;
		}
		// The clip length is stored in sheatheMotionLength, and only the right and dual types feed
		// this lookup.
		sheatheMotionLength = sheatheClip.length;
		SheatheSettingsElement sheatheSettings = GlobalResources.GLOBAL_RESOURCES.sheatheSettingsData.Find(rightAvatarWeaponType, leftAvatarWeaponType, dualAvatarWeaponType);
		// Without settings for this weapon combination, two default entries stand in so that
		// indexes 0 and 1 are always valid.
		SheatheSettingsElement.SheatheData[] sheatheData = (sheatheSettings != null) ? sheatheSettings.sheath_datas
			: new SheatheSettingsElement.SheatheData[] { new SheatheSettingsElement.SheatheData(), new SheatheSettingsElement.SheatheData() };

		sheatheRightWeaponHideTime = sheatheData[0].set_start_time;
		sheatheLeftWeaponHideTime = sheatheData[1].set_start_time;
		// A left hand with no storage bone name or a hide time of zero or less counts as already
		// sheathed. For example, a set_start_time of 0 sets isLeftWeaponsheathe straight away.
		if (sheatheData[1].storage_name == string.Empty || sheatheLeftWeaponHideTime <= 0.0f)
		{
			isLeftWeaponsheathe = true;
		}
	}

	/// <summary>
	/// カウンター入力待機終了設定
	/// </summary>
	protected void SetSheatheCount(float startTime)
	{
		// The caller supplies the start time, so it can differ from sheatheStartTime.
		isSheatheCount = true;
		this.sheatheCountStartTime = startTime;
	}

	/// <summary>
	/// カウンター入力をキャンセルする
	/// </summary>
	protected void SheatheCancel()
	{
		if (!isHiding)
		{
			// Weapon references are refreshed before they are re-parented.
			FindWeaponObject();

			//右武器
			//weaponObjが設定されているか
			if (isRightWeaponsheathe && weaponObj != null && rightWeaponTrans != null)
			{
				Transform weaponObjTrans = this.weaponObj.transform;
				weaponObjTrans.SetParent(rightWeaponTrans);
				weaponObjTrans.localPosition = Vector3.zero;
				weaponObjTrans.localRotation = Quaternion.identity;
				isRightWeaponsheathe = false;
				// The right weapon's Bip01 gets scale (1,1,1), while the left weapon's gets
				// (-1,1,1), which mirrors it.
				weaponObjTrans.Find("Bip01").localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}

			//左武器
			if (isLeftWeaponsheathe && leftWeaponObj != null && leftWeaponTrans != null)
			{
				Transform leftWeaponObjTrans = leftWeaponObj.transform;
				leftWeaponObjTrans.SetParent(leftWeaponTrans);
				leftWeaponObjTrans.localPosition = Vector3.zero;
				leftWeaponObjTrans.localRotation = Quaternion.identity;
				isLeftWeaponsheathe = false;
				leftWeaponObjTrans.Find("Bip01").localScale = new Vector3(-1.0f, 1.0f, 1.0f);
			}
		}

		// These flags are cleared even while hiding, when the weapons stay where they are.
		isSheathe = false;
		isSheathMotion = false;
		isSheatheCount = false;
	}

	/// <summary>
	/// 納刀カウンターをキャンセルする
	/// </summary>
	protected void SheatheCountCancel()
	{
		isSheatheCount = false;

		// If at least one hand is already sheathed, the sheathe is committed and the avatar
		// returns to standby. If the motion is running but no hand is sheathed, everything is
		// undone through SheatheCancel. If no motion is running, only the count flag is cleared.
		if (isSheathMotion && (isRightWeaponsheathe || isLeftWeaponsheathe))
		{
			isSheathe = true;
			isSheathMotion = false;
			AnimCrossFadeWrapper(GetSysMotion(ActionAnimationType.Standby));
		}
		else if (isSheathMotion)
		{
			SheatheCancel();
		}
	}

	/// <summary>
	/// 武器を納刀位置へ移動する
	/// </summary>
	protected void SheatheWeapon(bool isRight)
	{
		// The child Transform list is collected once and then reused on later calls.
		if (allTransforms == null)
		{
			allTransforms = m_avatar.GetComponentsInChildren<Transform>();
		}
		FindWeaponObject();

		if (isRight)
		{
			//右武器
			if (weaponObj != null)
			{
				SheatheSettingsElement sheatheSettings = GlobalResources.GLOBAL_RESOURCES.sheatheSettingsData.Find(rightAvatarWeaponType, leftAvatarWeaponType, dualAvatarWeaponType);
				SheatheSettingsElement.SheatheData sheatheData = new SheatheSettingsElement.SheatheData();
				if (sheatheSettings != null)
				{
					sheatheData = sheatheSettings.sheath_datas[0];
				}

				// If the storage name is empty or no bone matches it, the weapon stays in the hand
				// and the flag stays false.
				if (sheatheData.storage_name != string.Empty)
				{
					Transform storageTrans = getBone(sheatheData.storage_name);
					if (storageTrans != null)
					{
						Transform weaponObjTrans = weaponObj.transform;
						weaponObjTrans.SetParent(storageTrans);
						weaponObjTrans.localPosition = sheatheData.set_position;
						weaponObjTrans.localRotation = Quaternion.Euler(sheatheData.set_rotation);
						isRightWeaponsheathe = true;
						weaponObjTrans.Find("Bip01").localScale = Vector3.one;
					}
				}
			}
			else
			{
				// With no right weapon object, the hand is still marked sheathed so the sheathe
				// can finish.
				isRightWeaponsheathe = true;
			}
		}
		else
		{
			//左武器
			if (leftWeaponObj != null)
			{
				SheatheSettingsElement sheatheSettings = GlobalResources.GLOBAL_RESOURCES.sheatheSettingsData.Find(rightAvatarWeaponType, leftAvatarWeaponType, dualAvatarWeaponType);
				SheatheSettingsElement.SheatheData sheatheData = new SheatheSettingsElement.SheatheData();
				if (sheatheSettings != null)
				{
					// Index 1 holds the left-hand entry, which matches the left hide time in
					// SheatheMotionPlay.
					sheatheData = sheatheSettings.sheath_datas[1];
				}

				if (sheatheData.storage_name != string.Empty)
				{
					Transform storageTrans = getBone(sheatheData.storage_name);
					if (storageTrans != null)
					{
						Transform leftWeaponObjTrans = leftWeaponObj.transform;
						leftWeaponObjTrans.SetParent(storageTrans);
						leftWeaponObjTrans.localPosition = sheatheData.set_position;
						leftWeaponObjTrans.localRotation = Quaternion.Euler(sheatheData.set_rotation);
						isLeftWeaponsheathe = true;
						// The left weapon keeps its mirrored x scale while stored.
						leftWeaponObjTrans.Find("Bip01").localScale = new Vector3(-1.0f, 1.0f, 1.0f);
					}
				}
			}
			else
			{
				// With no left weapon object, the left hand is also marked sheathed.
				isLeftWeaponsheathe = true;
			}
		}
	}

	public void CreateGeneralIcon(UIAtlas atlas , string name , Vector2 scale)
	{
		overheadPanel.iconCtrl.CreateGeneralIcon(name);
	}

	public void DeleteGeneralIcon()
	{
		overheadPanel.iconCtrl.DeleteGeneralIcon();
	}

	public void SetMobEmotion(int emotionNo)
	{
		// A positive number starts an emotion. Zero or a negative number ends one, but only if an
		// emotion is running.
		if (emotionNo > 0)
		{
			StartMimesisEmotion(emotionNo);
		}
		else if (isEmotioning)
		{
			EndMimesisEmotion();
		}
	}

	private EmotionElement GetMimesisEmotionElement(int emotionNo)
	{
		EmotionElement ele = new EmotionElement();
		// Only emotion number 1 is defined. Any other number returns null.
		if( emotionNo == 1 )
		{
			ele.motion_type1 = Module.gxn<string>(2098143984u);
			ele.motion_type2 = Module.gxn<string>(2457890971u);
			ele.motion_type3 = Module.gxl<string>(1423637021u);
			ele.loopFlag = true;
		}
		else
		{
			return null;
		}
		ele.emotion_no = emotionNo;

		return ele;
	}

	private void StartMimesisEmotion(int emotionNo)
	{
		//行動制御中か
		if (isAnyAction())
		{
			//既にエモーションを実行中なら何もしない
			if (isEmotioning)
			{
				return;
			}
		}

		emotionID = emotionNo;


		emotionEle = GetMimesisEmotionElement(emotionNo);

		isEmotionEnding = false;

		// モーション調整
		if (m_isMimesisEndCall == false)
		{
			AnimPlayWrapper(emotionEle.motion_type2);
		}
		else
		{
			AnimPlayWrapper(emotionEle.motion_type1);
		}
		isEmotioning = true;
	}

	private void EndMimesisEmotion()
	{
		EndEmotion();
	}

	private void OnEndMimesisEmotion()
	{
		if (emotionEle != null)
		{
			// The configured motion3_playTime is used unless charAnim has a state named
			// motion_type3, in which case that state's length replaces it.
			float anim3_playtime = emotionEle.motion3_playTime;

			foreach (AnimationState animStage in charAnim)
			{
				if (animStage.name == emotionEle.motion_type3)
				{
					anim3_playtime = animStage.length;
				}
			}

			isEmotionEnding = true;

			// Setting this flag makes the next StartMimesisEmotion begin with motion_type1.
			m_isMimesisEndCall = true;
			AnimPlayWrapper(emotionEle.motion_type3);

			// The end time uses real time, not Time.time. For example, at 100.0 s with a 1.5 s
			// clip, emotionEndTime is 101.5.
			emotionEndTime = Time.realtimeSinceStartup + anim3_playtime;
		}
	}

	private void OnMimesisEmotioning()
	{
		// When nothing is playing, motion_type2 starts again, which is how the emotion loops. From
		// then on, isEmotionBreakUsable is true.
		if (!charAnim.isPlaying)
		{
			AnimCrossFadeWrapper(this.emotionEle.motion_type2);
			isEmotionBreakUsable = true;
		}
	}

	protected bool isCancelStart
	{
		get
		{
			return b_is_cancel_start;
		}
		set
		{
			b_is_cancel_start = value;
		}
	}

	/// <summary>
	/// エフェクトの描画スイッチ
	/// </summary>
	/// <param name="flag"></param>
	public void SetEffectRender(bool flag)
	{
		// Either controller may be null, and each one is switched on its own.
		if (m_condition_manager != null)
		{
			m_condition_manager.SetEffectRender(flag);
		}

		if (skillContoroler != null)
		{
			skillContoroler.SetEffectRender(flag);
		}
	}

	/// <summary>
	/// レンダリングキューをバッチで変更する
	/// </summary>
	private void batchRenderQueue(Renderer renderer, int queue)
	{
		Material material;
		Material[] mat = renderer.materials;
		for (int i = 0; i < mat.Length; i++)
		{
			material = mat[i];
			// Null material slots are skipped.
			if (material != null)
			{
				material.renderQueue = queue;
			}
		}
	}

	/// <summary>
	/// レンダリングキューを変更する
	/// </summary>
	public void SetRenderQueue(int queue)
	{
		// Each renderer that is present gets the same queue. A missing renderer is skipped.
		if (this.viewModelRenderer != null)
		{
			batchRenderQueue(this.viewModelRenderer, queue);
		}
		if (this.weaponObjRenderer != null)
		{
			batchRenderQueue(this.weaponObjRenderer, queue);
		}
		if (this.leftWeaponObjRenderer != null)
		{
			batchRenderQueue(this.leftWeaponObjRenderer, queue);
		}
	}

	/// <summary>
	/// レンダリングキューを元に戻す
	/// </summary>
	public void ResetRenderQueue()
	{
		// In Unity, a renderQueue of -1 makes each material use the queue set by its shader.
		SetRenderQueue(-1);
	}

	public bool autoEnabled { get; protected set; }
	/// <summary>
	/// オート表示用
	/// </summary>
	/// <param name="enable"></param>
	public void ShowAutoIcon(bool enable)
	{
		// The value is only stored here and nothing else happens.
		this.autoEnabled = enable;
	}
}
