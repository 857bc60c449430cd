/*
 * Runs the character's life cycle and plays its motions: emotion requests go onto the action input
 * queue, Kill, KillException and live set isDead and remTime, and IsAlive compares remTime with
 * the clock. Motion wrappers play or cross-fade a clip when it is already registered on charAnim.
 * Otherwise LoadMotionClip fetches the clip, registers it under the element's motion name and
 * plays it in a callback. When the component is destroyed, OnDestroy releases the pet, skills,
 * collisions, materials and avatar, and UnloadAvatarAsset must run before m_avatar is destroyed
 * and cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class FieldPlayerController : MonoBehaviour
{
    public virtual void SetEmotionStartFrom(int emotionNo, int emotion_effect_random_value)
    {
        // A request that arrives while any action is running is dropped, not queued for later.
        if (isAnyAction() == true)
        {
            return;
        }

        // Both values are stored before the input is enqueued, so the EmotionStart input can read
        // them when it is handled.
        this.emotionID = emotionNo;
        m_emotion_effect_random_value = emotion_effect_random_value;
        EnqueueInputType(ActionInputType.EmotionStart);
    }

    public virtual void SetEmotionEndFrom()
    {
        // Unlike the start request, ending an emotion is queued even while another action runs.
        EnqueueInputType(ActionInputType.EmotionEnd);
    }

    public void SetLogTimeSkill(LongTimeSkillInfoPacket paket)
    {
        // The incoming list replaces usingLongTimeSkillS at the end, so only skills whose
        // skillElemId was not in the previous packet spawn collisions; two entries with the same
        // new id in one packet both spawn.
        FieldPlayerControllerInfo.LongTimeSkillInfo[] targets = paket.dataS;
        for (int i = 0; i < targets.Length; ++i)
        {
            FieldPlayerControllerInfo.LongTimeSkillInfo t = targets[i];

            bool isFind = false;
            for (int v2 = 0; v2 < usingLongTimeSkillS.Length; ++v2)
            {
                if (t.skillElemId == usingLongTimeSkillS[v2].skillElemId)
                {
                    isFind = true;
                    break;
                }
            }

            if (isFind == false)
            {
                SkillElement effectSkill = gr.skillData.find(t.skillElemId);

                float skillTime = t.endTime;
                // Skills that have already ended are skipped. For example, with endTime 30,
                // cool_time 10 and Time.time 25, the call below gets 30 - 10 = 20.
                if (skillTime >= Time.time)
                {
                    CommonApi.GenerateSkillAttackCollisions(this, effectSkill, skillTime - effectSkill.cool_time, null, true, t.pos, 1.0f, null);
                }
            }
        }

        usingLongTimeSkillS = targets;
    }

    public void ResetAliveTime()
    {
        if (!isDead)
        {
            // Nothing happens once isDead is set, so a dead character keeps the remTime that Kill
            // gave it.
            remTime = Time.time + aliveTime;
        }
    }

    public bool IsAlive()
    {
        // After Kill, this stays true until the dead animation and the fade have both run out.
        // With Time.time 10, deadAnimTime 2 and fadeOutTime 1, remTime is 13.
        return remTime > Time.time;
    }

    public virtual void Kill()
    {
        isDead = true;
        // The character counts as alive until its death motion and fade have played out.
        remTime = Time.time + deadAnimTime + fadeOutTime;

        // 持っていた武器アニメ設定を解除する
        this.InitWeaponTrans();
        
        // アニメーション
        AnimCrossFadeWrapper(GetSysMotion(ActionAnimationType.Dead), 0.3f);
        // DeadDown starts only after the Dead cross-fade finishes, because it is queued behind it.
        AnimCrossFadeQueuedWrapper(GetSysMotion(ActionAnimationType.DeadDown), 0.3f);

        // if this is player, remove character controller
        if (objectCollision != null) Destroy(objectCollision);
        // Removing the collision and the obstacle lets others pass through the body during the
        // death animation.
        if (navMeshObstacle != null) Destroy(navMeshObstacle);

        // stop movement
        moveDirection = Vector3.zero;
    }

    //-- エラーによる強制的な死
    public void KillException()
    {
        isDead = true;
        // Unlike Kill, this plays no death motion, so only the fade time is waited out.
        remTime = Time.time + fadeOutTime;

        if (objectCollision != null) Destroy(objectCollision);
        if (navMeshObstacle != null) Destroy(navMeshObstacle);

        // stop movement
        moveDirection = Vector3.zero;
    }
    
    //-- 生き返る
    public void live()
    {
        // isDead is cleared first because ResetAliveTime does nothing while it is set.
        isDead = false;
        fieldPlayer.SetAlpha(1f);
        ResetAliveTime();
    }
    
    /// <summary>
    /// あるボーンのトランスフォームを取得する
    /// </summary>
    /// <param name="bone_name">ボーン名</param>
    /// <returns></returns>
    public Transform getBone(string bone_name)
    {
        // A linear search that returns the first transform with that exact name, or null when
        // nothing matches or allTransforms is null.
        Transform ret = null;
        if (allTransforms != null)
        {
            Transform trans = null;
            var trans_array = this.allTransforms;
            for (int i = 0; i < trans_array.Length; i++)
            {
                trans = trans_array[i];
                if( trans != null && trans.name == bone_name )
                {
                    ret = trans;
                    break;
                }
            }
        }

        return ret;
    }

    public void OccurEffect(EffectController effObj)
    {
        if (effObj != null)
        {
            effObj.transform.position = transform.position;

            //-- キャラの回転を加算
            Vector3 effectRotation = effObj.transform.rotation.eulerAngles;
            Vector3 subjectRotation = transform.rotation.eulerAngles;
            // The character's Euler angles are added to the effect's own, so an effect prefab
            // turned 90° in yaw on a character facing 45° ends up at 135°.
            effObj.transform.rotation = Quaternion.Euler(effectRotation + subjectRotation);  

            effManager.AddEffect(effObj);
        }
    }

    /// <summary>
    /// 全体の動きを止める
    /// </summary>
    public void OccurHitStop(float time)
    {
        isHitStoping = true;
        hitStopEndTime = Time.time + time;
        // This only freezes playback; nothing here sets the state speeds back.
        foreach (AnimationState state in this.charAnim)
        {
            state.speed = 0;
        }
    }

    //-- MOBの移動アニメーションをOn/Offする
    public void OccurMobAnimation(bool state)
    {
        if (charAnim != null)
        {
            charAnim.enabled = state;
            // Deactivating the GameObject as well as the component hides the model and stops its
            // updates.
            charAnim.gameObject.SetActive(state);
        }
        if (masterAnim != null)
        {
            masterAnim.enabled = state;
            masterAnim.gameObject.SetActive(state);
        }
    }

    //-- MOBの移動アニメーションをOn/Off( Opc用 )
    public void OccurOpcAnimation(bool state)
    {
        // The body is the same as OccurMobAnimation.
        if (charAnim != null)
        {
            charAnim.enabled = state;
            charAnim.gameObject.SetActive(state);
        }
        if (masterAnim != null)
        {
            masterAnim.enabled = state;
            masterAnim.gameObject.SetActive(state);
        }
    }

    protected virtual void OnDestroy()
    {
        if (PetCtrl != null)
            PetCtrl.Delete();

        // skillContoroler, attackCollisionManager and moveFloor are used without null checks, so
        // they are expected to exist whenever this runs.
        skillContoroler.OnDestroy();
        attackCollisionManager.Dispose();

        if (fieldPlayer != null)
            fieldPlayer.TerminateMaterialController();

        // This must run before m_avatar is destroyed and set to null, because it does nothing when
        // m_avatar is null.
        UnloadAvatarAsset();

        Destroy(this.m_avatar);
        this.m_avatar = null;
        this.moveFloor.OnDestroy();
    }

    /// <summary>
    /// アセットバンドルから読みこんだアバターをDestroyする
    /// </summary>
    private void UnloadAvatarAsset()
    {
        if (this.m_avatar != null && this.viewModelRenderer != null)
        {
            // 別の性別のアバターを読み込んでいる場合などは、
            // インスタンス化したマテリアルだけを消滅させる
            if (this.tempAvatarSexNo.HasValue
                || this.currentGraphicQuality == AvatarUtilBase.GraphicsQualityType.low
                || isMob)
            {
                // Passing true also collects renderers on inactive children, so their instanced
                // materials are released too.
                var renderers = this.m_avatar.GetComponentsInChildren<Renderer>(true);
                for (int i = 0; i < renderers.Length; ++i)
                {
                    AvatarUtil.DestroyInstancedMaterials(renderers[i]);
                }
            }
            else
            {
                // In the remaining case (no temporary sex, quality not low, not a mob) the whole
                // avatar is handed to AvatarUtil.UnloadAvatar.
                AvatarUtil.UnloadAvatar(this.m_avatar);
            }
        }
    }

    //-- MOTIONを再生する
    public void AnimPlayWrapper(string motionName)
    {
        // There is no check that the clip is registered on charAnim and no voice, unlike the
        // element overload.
        this.charAnim.Play(motionName);
    }

    //-- モーションを再生する
    public void AnimPlayWrapper(SysmotionElement ele)
    {
        if (ele != null)
        {
            if (this.charAnim[ele.motion_name] != null)
            {
                this.charAnim.Play(ele.motion_name);

                // The voice plays only for the own PC, only when voiceType is set and only with
                // FixedAvatarType.None.
                if (isOwnPC)//-- 自分だったら、ボイスを再生する
                {
                    if (!string.IsNullOrEmpty(ele.voiceType) && this.fixedAvatarType == FixedAvatarType.None)
                    {
                        StartCoroutine(this.PlayMotionVoice(ele));
                    }
                }
            }
            else
            {
                //--  このモーションにひも付けされている再生クリップを読み込んでから、それを再生する
                LoadMotionClip(ele, (clip) =>
                {
                    // After a clip has been loaded, playback is skipped for fixed avatars and no
                    // voice is started on this path.
                    if (this.fixedAvatarType == FixedAvatarType.None)
                    {
                        this.charAnim.Play(ele.motion_name);
                    }
                });
            }
        }
    }

    /// <summary>
    /// ele のクリップを読み込み、まだ無ければアニメーションに motion_name で登録してから dst を呼ぶ.
    /// </summary>
    private Coroutine LoadMotionClip(SysmotionElement ele, System.Action<AnimationClip> dst)
    {
        return ele.GetAnimationClip((clip) =>
        {
            // The clip is registered only if nothing is registered under that name yet, so a
            // repeated load does not add it twice.
            if (clip != null && charAnim != null && charAnim.GetClip(ele.motion_name) == null)
            {
                charAnim.AddClip(clip, ele.motion_name);
            }
            // dst is called even when the clip is null.
            dst(clip);
        });
    }

    //-- モーションをクロスブレンドする
    public void AnimCrossFadeWrapper(string motionName, float? fadeTime = null)
    {
        if (this.charAnim[motionName] != null)
        {
            if (!fadeTime.HasValue)
            {
                // Without a fade time, Unity's default cross-fade length is used.
                this.charAnim.CrossFade(motionName);
            }
            else
            {
                this.charAnim.CrossFade(motionName, fadeTime.Value);
            }
            return;
        }

        // Without avatar data there is no sex number to look up a motion element with, so the
        // request is dropped.
        if (this.ava == null)
            return;

        SysmotionElement ele = null;
        if (this.isSheathe)
        {
            // Sheathed motions are looked up with weapon category 255 and dual type 0, using the
            // full name.
            ele = this.gr.sysMotionData.findElem((byte)this.ava.sex_no, 255, 0, motionName);
        }
        else
        {
            // With a weapon drawn, the first three characters of the name are removed before the
            // lookup.
            ele = this.gr.sysMotionData.findElem((byte)this.ava.sex_no, this.equip_weapon_category, this.dual_weapon_type, motionName.Substring(3));
        }

        if (ele != null)
        {
            //--  このモーションにひも付けされている再生クリップを読み込んでから、それを再生する
            LoadMotionClip(ele, (clip) =>
            {
                if (!fadeTime.HasValue)
                {
                    // After loading, the fade still targets the name the caller passed.
                    this.charAnim.CrossFade(motionName);
                }
                else
                {
                    this.charAnim.CrossFade(motionName, fadeTime.Value);
                }
            });
        }
    }

    /// <summary>
    /// モーションをクロスブレンドする
    /// </summary>
    /// <param name="ele"></param>
    public void AnimCrossFadeWrapper(SysmotionElement ele, float? fadeTime = null)
    {
        // Fixed avatars ignore these motion requests entirely.
        if (this.fixedAvatarType == FixedAvatarType.None)
        {
            if (ele != null)
            {
                if (this.charAnim[ele.motion_name] != null)
                {
                    if (!fadeTime.HasValue)
                    {
                        this.charAnim.CrossFade(ele.motion_name);
                    }
                    else
                    {
                        this.charAnim.CrossFade(ele.motion_name, fadeTime.Value);
                    }

                    // Here, unlike AnimPlayWrapper, the voice does not depend on fixedAvatarType,
                    // because the outer check already requires FixedAvatarType.None.
                    if (this.isOwnPC && !string.IsNullOrEmpty(ele.voiceType))
                    {
                        StartCoroutine(this.PlayMotionVoice(ele));
                    }
                }
                else
                {
                    //--  このモーションにひも付けされている再生クリップを読み込んでから、それを再生する
                    LoadMotionClip(ele, (clip) =>
                    {
                        if (!fadeTime.HasValue)
                        {
                            this.charAnim.CrossFade(ele.motion_name);
                        }
                        else
                        {
                            this.charAnim.CrossFade(ele.motion_name, fadeTime.Value);
                        }

                        if (this.isOwnPC && !string.IsNullOrEmpty(ele.voiceType))
                        {
                            StartCoroutine(this.PlayMotionVoice(ele));
                        }
                    });
                }
            }
        }
    }

    /// <summary>
    /// モーションをクロスブレンドする( 後続のモーションとしてキューに入れる )
    /// </summary>
    protected void AnimCrossFadeQueuedWrapper(SysmotionElement ele, float? fadeTime = null)
    {
        if (this.fixedAvatarType == FixedAvatarType.None)
        {
            if (ele != null)
            {
                if (this.charAnim[ele.motion_name] != null)
                {
                    if (!fadeTime.HasValue)
                    {
                        // CrossFadeQueued starts this motion only after the current one ends,
                        // which is how Kill chains Dead and DeadDown.
                        this.charAnim.CrossFadeQueued(ele.motion_name);
                    }
                    else
                    {
                        this.charAnim.CrossFadeQueued(ele.motion_name, fadeTime.Value);
                    }

                    // Other characters get the motion but never its voice.
                    if (!isOwnPC)
                        return;

                    if (!string.IsNullOrEmpty(ele.voiceType))
                    {
                        StartCoroutine(this.PlayMotionVoice(ele));
                    }
                }
                else
                {
                    //--  このモーションにひも付けされている再生クリップを読み込んでから、それを再生する
                    LoadMotionClip(ele, (clip) =>
                    {
                        if (!fadeTime.HasValue)
                        {
                            this.charAnim.CrossFadeQueued(ele.motion_name);
                        }
                        else
                        {
                            this.charAnim.CrossFadeQueued(ele.motion_name, fadeTime.Value);
                        }

                        if (!isOwnPC)
                            return;

                        if (!string.IsNullOrEmpty(ele.voiceType))
                        {
                            StartCoroutine(this.PlayMotionVoice(ele));
                        }
                    });
                }
            }
        }
    }

    /// <summary>
    /// MOBのアニメーション用の名前に変換する
    /// </summary>
    /// <returns></returns>
    static string GetMobAnimationName(ActionAnimationType type)
    {
        // Walk and Run share one mob clip, as do Dead with DeadDown and Damage with Blowed.
        switch (type)
        {
            case ActionAnimationType.Standby:
                {
                    return "A_MOB_WAIT";
                }
            case ActionAnimationType.Step:
                {
                    return "A_MOB_STEP";
                }
            case ActionAnimationType.Walk:
            case ActionAnimationType.Run:
                {
                    return "A_MOB_RUN";
                }
            case ActionAnimationType.JumpBegin:
                {
                    return "A_MOB_STANDUP";
                }
            case ActionAnimationType.Jumping:
                {
                    return "A_MOB_AIR";
                }
            case ActionAnimationType.JumpEnd:
                {
                    return "A_MOB_LANDING";
                }
            case ActionAnimationType.Dead:
            case ActionAnimationType.DeadDown:
                {
                    return "A_MOB_DEAD";
                }
            case ActionAnimationType.Damage:
            case ActionAnimationType.Blowed:
                {
                    return "A_MOB_DAMAGE";
                }
        }

        // Any type not listed maps to an empty name.
        return string.Empty;
    }

    protected static SysmotionElement[] mobSysMotionDic
    {
        get
        {
            // The array is static, so it is built on first access and then shared by every
            // controller.
            if (_mobSysMotionDic == null)
            {
                CreateSysMotionDic();
            }

            return _mobSysMotionDic;
        }
    }
}
