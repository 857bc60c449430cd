/*
 * Runs the player character's emotion actions and controls whether its held weapons are shown.
 * StartEmotion may hide the weapons, then plays the first emotion motion and records
 * emotionEndTime and emotionEle. It may also place the character on a nearby chair and start a
 * random effect. EndEmotion either returns a one-shot emotion to standby through EmotionInit, or
 * plays the closing motion of a looping one. EmotionInit shows the weapons again and clears the
 * shared flags. FindWeaponObject finds the weapon objects when first needed and keeps them in
 * weaponObj and leftWeaponObj.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class FieldPlayerController : MonoBehaviour
{
    public void StartEmotion(EmotionElement in_emotionEle)
    {
        // A call made while an emotion is running is ignored, because only EmotionInit clears
        // isEmotioning.
        if (isEmotioning)
            return;

        // 不正な引数であれば何もしない
        if (in_emotionEle == null)
            return;

        moveDirection = Vector3.zero;

        // Weapons are hidden unless the emotion shows weapons and the character is sheathed. If no
        // right-hand weapon object is found, the emotion does not start, but moveDirection has
        // already been zeroed.
        if (!in_emotionEle.weapon_Disp || !isSheathe)
        {
            if (!WeaponDispChange(false))
                return;
        }

        charAnim.Stop();
        InitWeaponTrans();

        // A weapon_category of 0 looks up motions that match the equipped weapon types. Any other
        // category passes the fixed values 0xFF and 0 for the right and left hands instead.
        byte right_weapon_type = in_emotionEle.weapon_category == 0 ? rightAvatarWeaponType : (byte)0xFF;
        byte left_weapon_type = in_emotionEle.weapon_category == 0 ? dualAvatarWeaponType : (byte)0;

        SysmotionElement emotionMotion1SysEle = gr.sysMotionData.findElem((byte)(ava.sex_no), right_weapon_type, left_weapon_type, in_emotionEle.motion_type1);
        string sMotion1Name = emotionMotion1SysEle != null ? emotionMotion1SysEle.motion_name : null;
        // motion1_playTime is only a fallback. If the Animation holds a state with the same name
        // as the found motion, that state's length replaces it.
        float motion_1_fale_wait_time = in_emotionEle.motion1_playTime;
        AnimPlayWrapper(emotionMotion1SysEle);

        foreach (UnityEngine.AnimationState anim_state in charAnim)
        {
            if (anim_state.name == sMotion1Name)
                motion_1_fale_wait_time = anim_state.length;
        }
        this.emotionEndTime = Time.time + motion_1_fale_wait_time;

        // No closing motion follows a one-shot emotion, so isEmotionEnding is set at once and
        // standby is queued to play after the first motion.
        if (!in_emotionEle.loopFlag)
        {
            // 感情表現終了
            this.isEmotionEnding = true;
            this.AnimCrossFadeQueuedWrapper(this.GetSysMotion(ActionAnimationType.Standby));
        }

        // 感情表現終了判定用
        this.emotionEle = in_emotionEle;

        // The nearest object with the action tag is searched for around the character, with 2f
        // passed as the range. If that object is a chair, the character is snapped to its seat
        // position and takes the chair's local rotation.
        if (emotionEle.action_tag_name != string.Empty)
        {
            GameObject end_pos_obj = SceneManager.objectManager.GetNearPosObject(this.transform.position, 2f, emotionEle.action_tag_name);
            if (end_pos_obj != null)
            {
                ObjectManager.ObjType pos_type = ObjectManager.GetObjType(emotionEle.action_tag_name);
                if (pos_type == ObjectManager.ObjType.Chair)
                {
                    Vector3 sit_pos = ObjectManager.GetSitInChairPos(end_pos_obj.transform);
                    Quaternion end_rot = end_pos_obj.transform.localRotation;
                    SetMoveImmediate(sit_pos, end_rot.eulerAngles);
                }
            }
        }

        // エフェクト処理
        EmotionEffectElement start_effect = emotionEle.GetRandomStartEffect(m_emotion_effect_random_value);
        // The callback keeps the created effect in m_emotion_effect, so that EmotionEffectInit can
        // remove it later.
        if (start_effect != null)
            EffectManager.StartEffect(effect => m_emotion_effect = effect, start_effect.effect_id, start_effect.play_time, 0f);

        // 感情表現開始
        isEmotioning = true;
    }
    public void EmotionInit()
    {
        if (emotionEle != null)
        {
            // This is the same condition under which StartEmotion hid the weapons. They are shown
            // again only while the model is rendering.
            if (!emotionEle.weapon_Disp || !this.isSheathe)
            {
                if (IsModelRender)
                    WeaponDispChange(true);
            }
        }
        emotionEle = null;
        isEmotioning = false;
        isEmotionEnding = false;
        this.isEmotionBreakUsable = false;
        EmotionEffectInit();
    }
    public void EmotionEffectInit()
    {
        if (this.m_emotion_effect != null)
        {
            EffectManager.inst.RemoveEffect(this.m_emotion_effect);
        }
    }
    public void EndEmotion()
    {
        // 感情表現開始時のEmotionEffectInitは行わない
        // 感情表現終了時にここで初期化する
        EmotionEffectInit();

        // The effect is cleared first, even when no emotion is running.
        if (!isEmotioning)
            return;
        if (emotionEle == null)
            return;

        // A one-shot emotion cross-fades straight to standby and resets all emotion state.
        if (!emotionEle.loopFlag)
        {
            this.AnimCrossFadeWrapper(this.GetSysMotion(ActionAnimationType.Standby));
            this.EmotionInit();
            return;
        }
        // For a looping emotion, a repeat call after the closing motion has begun does nothing.
        if (isEmotionEnding)
            return;

        // Mob characters finish through OnEndMimesisEmotion and play no closing motion.
        if (isMob)
        {
            OnEndMimesisEmotion();
            return;
        }

        byte right_weapon_type = emotionEle.weapon_category == 0 ? this.rightAvatarWeaponType : (byte)0xFF;
        byte left_weapon_type = emotionEle.weapon_category == 0 ? dualAvatarWeaponType : (byte)0;
        // motion3_playTime is used when there is no closing motion, or when no state name matches
        // the closing motion.
        float motion_3_fale_wait_time = emotionEle.motion3_playTime;

        // 停止後モーション取得
        SysmotionElement emotionMotion3SysEle = gr.sysMotionData.findElem((byte)(ava.sex_no), right_weapon_type, left_weapon_type, emotionEle.motion_type3);

        // 停止後モーションが登録されている場合
        if (emotionMotion3SysEle != null)
        {
            string sMotion3Name = emotionMotion3SysEle.motion_name;
            foreach (UnityEngine.AnimationState anim_state in charAnim)
            {
                if (anim_state.name == sMotion3Name)
                    motion_3_fale_wait_time = anim_state.length;
            }
            AnimPlayWrapper(emotionMotion3SysEle);
        }

        this.isEmotionEnding = true;
        this.emotionEndTime = Time.time + motion_3_fale_wait_time;
        this.AnimCrossFadeQueuedWrapper(this.GetSysMotion(ActionAnimationType.Standby));
    }
    public void EmotionIdling()
    {
        // Idling during an emotion only refreshes the alive timer.
        ResetAliveTime();
        return;
    }
    private Transform findMasterBone()
    {
        // Returns the first transform in this object's hierarchy, itself included, whose name
        // equals the looked-up string. Returns null if none matches.
        Transform[] childTrans = GetComponentsInChildren<Transform>();
        Transform mergeBone = null;
        for (int n = 0; n < childTrans.Length; n++)
        {
            Transform child = childTrans[n];
            if (child.name == Module.gxo<string>(1975229339u))
            {
                mergeBone = child;
                break;
            }
        }

        return mergeBone;
    }
    public void RemoveAllMasterAnimClip()
    {
        if (masterAnim == null) return;
        var animList = new List<string>();
        // Clip names are collected first and removed in a second pass, so the Animation is not
        // changed while it is being enumerated.
        IEnumerator emAnimState = masterAnim.GetEnumerator();
        try
        {
            while (emAnimState.MoveNext())
            {
                UnityEngine.AnimationState m = (UnityEngine.AnimationState)emAnimState.Current;
                animList.Add(m.clip.name);
            }
        }
        finally
        {
            // The enumerator is disposed when it supports IDisposable, as a foreach loop would do.
            IDisposable disposable = emAnimState as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }
        foreach (var animName in animList)
        {
            masterAnim.RemoveClip(animName);
        }
        return;
    }
    public void SetStandbyAnimation()
    {
        InitWeaponTrans();
        AnimPlayWrapper(GetSysMotion(ActionAnimationType.Standby));
    }
    private void TransformWarp(Vector3 in_pos)
    {
        // The character only jumps when the target is more than 8 units away. For example, a
        // target 5 units away leaves the position unchanged.
        if ((in_pos - transform.position).magnitude > 8f)
            base.transform.position = in_pos;
    }
    public bool WeaponDispChange(bool enable)
    {
        // The lookup runs again if the right weapon is missing, or if a dual weapon type is set
        // and the left weapon is missing.
        if (weaponObj == null || (dual_weapon_type != 0 && leftWeaponObj == null)) FindWeaponObject();
        if (weaponObj != null)
        {
            SetObjDisp(weaponObj, enable);
            if (leftWeaponObj != null)
            {
                SetObjDisp(leftWeaponObj, enable);
            }
            // Success depends only on the right weapon; a missing left weapon is skipped.
            return true;
        }
        return false;
    }
    private void WeaponTrailDispChange(bool enable)
    {
        if (weaponObj == null || (dual_weapon_type != 0 && leftWeaponObj == null)) FindWeaponObject();
        if (weaponObj == null)
            return;

        // The trail is switched on the right weapon, and on the left weapon when one exists.
        // Weapons without a MeleeWeaponTrail are skipped.
        MeleeWeaponTrail weaponTrail = weaponObj.GetComponentInChildren<MeleeWeaponTrail>();
        if (weaponTrail != null)
            weaponTrail.Use = enable;

        if (leftWeaponObj == null)
            return;

        MeleeWeaponTrail leftWeaponTrail = leftWeaponObj.GetComponentInChildren<MeleeWeaponTrail>();
        if (leftWeaponTrail != null)
            leftWeaponTrail.Use = enable;
    }
    private void SetObjDisp(GameObject obj, bool enable)
    {
        if (obj != null)
        {
            // The object's own Renderer is toggled, and each direct child is activated or
            // deactivated. The active flags of deeper children are left unchanged.
            obj.GetComponent<UnityEngine.Renderer>().enabled = enable;
            foreach (Transform child in obj.transform)
            {
                child.gameObject.SetActive(enable);
            }
        }
    }
    protected void FindWeaponObject()
    {
        if (rightWeaponTrans == null)
            rightWeaponTrans = getBone(Module.gxn<string>(861182275u));

        if (weaponObj == null)
        {
            // The first child of the hand bone is taken as the weapon. A bone with no children
            // leaves weaponObj null, so the search is repeated on the next call.
            if (rightWeaponTrans != null && rightWeaponTrans.childCount >= 1)
            {
                weaponObj = rightWeaponTrans.GetChild(0).gameObject;
                weaponObjRenderer = weaponObj.GetComponent<UnityEngine.Renderer>();
            }
        }

        if (leftWeaponTrans == null)
            leftWeaponTrans = getBone(Module.gxm<string>(3953347351u));

        if (leftWeaponObj == null)
        {
            if (leftWeaponTrans != null && leftWeaponTrans.childCount >= 1)
            {
                leftWeaponObj = leftWeaponTrans.GetChild(0).gameObject;
                leftWeaponObjRenderer = leftWeaponObj.GetComponent<UnityEngine.Renderer>();
            }
        }
    }
    private void ChangeModelRendererForHide(bool isHiding)
    {
        // The body renderers, the weapon trails and the pet are hidden or shown together, and the
        // state is recorded in isChangedModelDisplayForHide.
        gameObject.SetRendererEnabled(!isHiding);

        WeaponTrailDispChange(!isHiding);

        if (m_PetCtrl != null)
            m_PetCtrl.IsVisible = !isHiding;

        isChangedModelDisplayForHide = isHiding;
        return;
    }
}
