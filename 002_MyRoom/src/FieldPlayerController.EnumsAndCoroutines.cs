/*
 * Declares the controller's nested enums and status structs, plus three coroutines that share its
 * fields. One plays a motion's voice, downloading it first if needed. One builds the avatar while
 * tracking that a build is in progress. One switches model renderers when the player hides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class FieldPlayerController : MonoBehaviour
{
    public enum FixedAvatarType
    {
        None    = 0,
        Player  = 1,
        Monster = 2,
    };

    public enum ActionInputType
    {
        NoInput = 0,
        JumpFrom,
        Rolling,
        CastSpell,
        AdjustMove,
        InvokeSkill,
        EmotionStart,
        EmotionEnd,
        WeaponChange,
        Menu,
        /// <summary>種類の数. 入力ではない.</summary>
        End,
    }

    public enum ActionAnimationType
    {
        None = 0,
        Standby,
        Walk,
        Run,
        JumpBegin,
        Jumping,
        JumpEnd,
        Step, //踏ん張る。
        Dead,
        DeadDown,
        Damage,
        Blowed,
    }

    public struct StatusInfo
    {
        public bool hidding;
        public float attackSpeed;
        public float coolReductionRate;
        public float castSpeed;
        public float chargeSpeed;
        public float rangeRate;
        public float collisionRate;
        public float moveSpeed;
        public float rolling_coolTimeAdd;
        public float rolling_invincibleTimeAdd;
        public bool superarmor_enable;
        public int sp_costAdd;
        public float sp_costAdd_rate;
        public float avatar_scaleAdd;
        public float vip_chara_scale_add;
    }
    public struct IncompletePassibInfo
    {
        public float chargeSpeed;
        public float moveSpeed;
    }

    /// <summary>
    /// Unlike StatusInfo, every field is nullable, so each value can be left unset.
    /// </summary>
    public struct IncompleteStatusInfo
    {
        public Nullable<bool> hidding;
        public Nullable<float> attackSpeed;
        public Nullable<float> coolSpeed;
        public Nullable<float> castSpeed;
        public Nullable<float> chargeSpeed;
        public Nullable<float> rangeRate;
        public Nullable<float> collisionRate;
        public Nullable<float> moveSpeed;
        public Nullable<float> avatarScale;
    }

    IEnumerator PlayMotionVoice(SysmotionElement ele)
    {
        var clip = charAnim.GetClip(ele.motion_name);
        // Voice plays only for a clip that exists and does not loop.
        if (clip == null || clip.wrapMode == WrapMode.Loop)
        {
            yield break;
        }

        var voiceResourceName = VoiceSoundManager.PlayVoiceName(VoiceID, ele.voiceType);
        bool isDownloaded = VoiceSoundManager.IsResourceCheck(voiceResourceName);
        if (!isDownloaded)
        {
            var download = VoiceSoundManager.DownloadResourceCoroutine(voiceResourceName, VoiceID);
            // Yielding the download coroutine waits for it to finish, so Play runs after the
            // resource is fetched.
            yield return download;
        }

        var ret = VoiceSoundManager.Play(voiceResourceName, fieldPlayer.playerNo, transform.position, ele.voiceStartTime, true);
        if (ret)
        {
            // Voice info is sent only when Play reports success.
            VoiceSoundManager.SendVoiceInfo(VoiceID, voiceResourceName, ele.voiceStartTime);
        }
    }

    IEnumerator SetAvatarCoroutine(AvatarInfo avatarInfo)
    {
        // The in-progress avatar info and the counter are set before the first yield and undone
        // after the load, so they hold while the build runs.
        generatingAvatarInfo = avatarInfo;
        updateSetAvatarCount++;

        // A fixed avatar is loaded only if PvController exists and uses fixed avatars for this
        // team; otherwise the avatar is built from avatarInfo's display, weapon category and
        // graphics quality.
        if (PvController.m_inst && PvController.m_inst.IsUseFixedAvatar(fieldPlayer.teamType))
        {
            yield return PvController.m_inst.LoadFixedAvatar(this);
        }
        else
        {
            yield return AvatarUtil.SetAvatarTask(this, avatarInfo.avaDisp, avatarInfo.weaponCate, 255, avatarInfo.gQuality);
        }

        updateSetAvatarCount--;
        generatingAvatarInfo = null;

        // tempAvatarSexNo is kept only after a high or ULTRA quality build and cleared for every
        // other quality.
        if (avatarInfo.gQuality != AvatarUtilBase.GraphicsQualityType.high
            && avatarInfo.gQuality != AvatarUtilBase.GraphicsQualityType.ULTRA)
        {
            tempAvatarSexNo = null;
        }
    }

    IEnumerator UpdateModelDisplayForHide()
    {
        // Gimmick players skip hide handling unless a mob manager exists and its IsMobHideOnOff is
        // on.
        if (fieldPlayer.playerType == GameConstants.PlayerType.Gimmick
            && (SceneManager.mobManager == null || !SceneManager.mobManager.IsMobHideOnOff))
        {
            yield break;
        }

        if (isRendering)
        {
            if (isHiding)
            {
                // The hide change is applied once, and only while the view model renderer exists
                // and is enabled; the flag blocks repeats.
                if (!isChangedModelDisplayForHide && viewModelRenderer != null && viewModelRenderer.enabled)
                {
                    isChangedModelDisplayForHide = true;
                    ChangeModelRendererForHide(true);
                }
            }
            else if (isChangedModelDisplayForHide)
            {
                ChangeModelRendererForHide(false);
            }
        }
        else if (!isHiding && isChangedModelDisplayForHide)
        {
            // When not rendering, leaving hiding clears the flag and shows the weapon trail again.
            isChangedModelDisplayForHide = false;
            WeaponTrailDispChange(true);
        }
    }
}
