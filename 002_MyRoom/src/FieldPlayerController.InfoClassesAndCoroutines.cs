/*
 * Holds helper types nested in FieldPlayerController and a few of its coroutines and motion
 * helpers. WvWData is built only through factories that check the team kind and the rank id, and
 * fall back to a caller-supplied default. ReserveSkillInfo and AvatarInfo bundle values for one
 * skill action or avatar. LifeBarUpdateCoroutine waits for a character-profile request, copies its
 * guild data and then redraws the life bar. HitEffectAnimCoroutine fades the damage colour in,
 * holds it and fades it out, flagging IsHitEffectAnim while it runs. SetupMotionParameter starts
 * the motion voice, then loads the clip asynchronously and cross-fades to it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// 自分の操作を司るプレイヤークラスです。
/// プレイヤー操作に関連することは、基本ここにあつまります。
/// </summary>
public partial class FieldPlayerController : MonoBehaviour
{
    /**
     * =====================================
     * PlayerConstantDataクラス
     * =====================================
     * プレイヤー定数格納用クラス
     * =====================================
     */


    /**
     * =====================================
     * WvWDataクラス
     * =====================================
     * WvW情報格納用クラス
     * =====================================
     */
    public class WvWData
    {
        private int  rank_id = 0;
        private WvWPrepareWindow.eGroupKind wvwTeamType = WvWPrepareWindow.eGroupKind.None;

        /// <summary>
        /// The private constructor leaves Create as the only way to build an instance, so every
        /// WvWData has a rank id that wvwRankData reported as existing.
        /// </summary>
        private WvWData()
        {

        }

        //-----------------------------------------------------------------------------
        /*!
         * @brief	WvWData生成
         * @param	rank_id     WvWランクID
         * @param	wvwTeamType WvW陣営種別
         * @return	WvWData
         */
        public static WvWData Create( int rank_id, int wvwTeamType, WvWData defaultData = null )
        {
            // Enum.IsDefined rejects any number without a named member; such input returns
            // defaultData, or null when none is given, and the rank id is then never checked.
            if( Enum.IsDefined( typeof(WvWPrepareWindow.eGroupKind), wvwTeamType ) )
            {
                return Create( rank_id, (WvWPrepareWindow.eGroupKind)wvwTeamType, defaultData );
            }
            return defaultData;
        }
        
        public static WvWData Create( int rank_id, WvWPrepareWindow.eGroupKind wvwTeamType, WvWData defaultData = null )
        {

            // A rank id missing from wvwRankData yields defaultData, so a caller can pass its
            // current data to keep it. This overload does not check the team kind.
            if( false == GlobalResources.GLOBAL_RESOURCES.wvwRankData.IsExist( rank_id ) )
            {
                return defaultData;
            }

            WvWData data = new WvWData();
            data.rank_id = rank_id;
            data.wvwTeamType = wvwTeamType;
            return data;
        }

        public int RankId { get { return rank_id; } }
        public WvWPrepareWindow.eGroupKind WvWTeamType { get { return wvwTeamType; } }
    }

    //-----------------------------------------------------------------------------
    /*!
     * @brief	各スキルアクションの時に使う構造体
     * @detail	この構造体も使い捨て
     */
    public struct ReserveSkillInfo
    {
        public Vector3 position;										///< 座標
        public Vector3 target;											///< ターゲット
        public Vector3 CameraDirection;                                 ///< カメラ向き（指定AOEスキルコマンド時に利用）
        public int skillID;												///< スキルID
        public ActionInputType actionType;								///< アクション入力タイプ
        public SkillAdjustStatus? skill_adjust;                         ///< アジャスト
        public bool tgtPosSelected;										///< ターゲット座標を指定したか
        /// <summary>
        /// The two constructors differ only in CameraDirection. This one sets it to Vector3.zero,
        /// because a struct constructor must assign every field.
        /// </summary>
        public ReserveSkillInfo(Vector3 in_position, Vector3 in_target, int in_skillID, ActionInputType in_actionType, SkillAdjustStatus? skill_adjust, bool tgtPosSelected )
        {
            this.position = in_position;
            this.target = in_target;
            this.skillID = in_skillID;
            this.actionType = in_actionType;
            this.skill_adjust = skill_adjust;
            this.tgtPosSelected = tgtPosSelected;
            this.CameraDirection = Vector3.zero;
        }

        public ReserveSkillInfo(Vector3 in_position, Vector3 in_target, int in_skillID, ActionInputType in_actionType, SkillAdjustStatus? skill_adjust, bool tgtPosSelected, Vector3 Direction )
        {
            this.position = in_position;
            this.target = in_target;
            this.skillID = in_skillID;
            this.actionType = in_actionType;
            this.skill_adjust = skill_adjust;
            this.tgtPosSelected = tgtPosSelected;
            this.CameraDirection = Direction;
        }
    }

    /**
     * =====================================
     * アバター情報
     * =====================================
     */
    private class AvatarInfo
    {
        public AvatarDisplay avaDisp;
        public byte weaponCate;
        public AvatarUtilBase.GraphicsQualityType gQuality;

        /// <summary>
        /// Stores the avatar display, weapon category and graphics quality together as given, with
        /// no checks.
        /// </summary>
        public AvatarInfo( AvatarDisplay ava, byte wepCate, AvatarUtilBase.GraphicsQualityType gQuality )
        {
            avaDisp = ava;
            weaponCate = wepCate;
            this.gQuality = gQuality;
        }
    }


    //====================================================================
    // コルーチン
    //====================================================================
    /**
     * <summary>
     * プレイヤー情報が更新できたら、ライフバーを描画する。
     * </summary>
     * <retunrs>CoroutineMessage</retunrs>
     */
    IEnumerator LifeBarUpdateCoroutine()
    {
        // The yield waits until the profile request coroutine finishes. fieldPlayer.playerNo is
        // read when the request starts, so fieldPlayer must be non-null then, even though the
        // callback checks it again.
        yield return CommonApi.GetCharacterProfileStart(delegate(GetCharacterProfileRespons.CharacterProfileInfo prof)
        {
            if (fieldPlayer == null)
            {
                return;
            }
            guildName = prof.guild_name;
            fieldPlayer.guildNo = prof.guild_no;
            fieldPlayer.alliNo = prof.alli_no;

        }, fieldPlayer.playerNo);

        // Runs after the request finishes, whether or not the callback stored guild data.
        LifeBarUpdate(true, true);
    }


    //--------------------------------------------------------
    /*!
     * @brief ヒットエフェクトアニメーションコルーチン
     * @return	終了待ち情報
     */
    private IEnumerator HitEffectAnimCoroutine()
    {
        // Without a renderer the coroutine ends before IsHitEffectAnim is set.
        if (viewModelRenderer == null)
        {
            yield break;
        }

        // The flag is cleared only at the end. A coroutine stopped partway leaves it true.
        IsHitEffectAnim = true;

        float startToTargetTime = 0.15f;
        float targetKeepTime = HitEffectDispTime;
        float targetToStartTime = 0.15f;

        Color color;

        //! エフェクトを始めのカラーから指定色のRGBに向けて線形補間する時間。
        HitEffectCurrentTime = startToTargetTime;
        // The ratio HitEffectCurrentTime/0.15 falls from 1 to 0, so Lerp moves from the default
        // colour to HitEffectColor. Example: 0.05 s after start the ratio is 0.10/0.15 ≈ 0.67,
        // giving two thirds default colour. The yield comes first, so the first colour is applied
        // one frame later.
        while (HitEffectCurrentTime > 0.0f)
        {
            yield return null;

            HitEffectCurrentTime -= Time.deltaTime;
            if (HitEffectCurrentTime < 0.0f)
            {
                HitEffectCurrentTime = 0.0f;
            }

            // 指定色のRGBに向けて線形補間
            color = Color.Lerp(HitEffectColor, TorrelixShaders.defaultDamageEffectColor, HitEffectCurrentTime / startToTargetTime);
            SetDamageEffectColor(ref color);
        }

        //! 指定色の保持時間。
        yield return new WaitForSeconds(targetKeepTime);

        //! エフェクトを指定色カラーのRGBから始めのカラーに向けて線形補間する時間。
        HitEffectCurrentTime = targetToStartTime;
        // Lerp runs from the default colour to HitEffectColor, with t falling from 1 to 0, so the
        // colour returns from HitEffectColor to the default. The first step runs in the same frame
        // the hold ends. The colour is set before the exit check, so the last frame applies
        // exactly the default colour.
        while (true)
        {
            HitEffectCurrentTime -= Time.deltaTime;
            if (HitEffectCurrentTime < 0.0f)
            {
                HitEffectCurrentTime = 0.0f;
            }

            // 始めのカラーに向けて線形補間
            color = Color.Lerp(TorrelixShaders.defaultDamageEffectColor, HitEffectColor, HitEffectCurrentTime / targetToStartTime);
            SetDamageEffectColor(ref color);

            if (HitEffectCurrentTime <= 0.0f)
            {
                break;
            }

            yield return null;
        }

        IsHitEffectAnim = false;
    }



    //====================================================================
    // メソッド
    //====================================================================


    //--------------------------------------------------------
    /*!
     * @brief Fieldモーションセットアップ
     * @param[in] ele   モーションパラメータ
     * @param[in] fadeTime  フェード時間（設定しない場合は、CrossFade時のデフォルト時間）
     */
    private void SetupMotionParameter( SysmotionElement ele, float? fadeTime )
    {
        // フィールドモーションにモーション
        SetupFieldMotion( ele );

        // SetupFieldMotion has already run, so an element with a voice but no motion name still
        // plays its voice.
        if (String.IsNullOrEmpty(ele.motion_name))
        {
            // フィールドモーションのモーション名が未設定なら処理を終える
            return;
        }

        string motionName = ele.motion_name;
        // The clip arrives through a callback, possibly after this controller or its Animation was
        // destroyed. Unity's overloaded bool test on this and charAnim covers that case. The
        // callback uses the local motionName rather than reading ele again.
        ele.GetAnimationClip(delegate (AnimationClip animation_clip)
        {
            // キャラクターにモーションが張り付いているかチェック
            if (!this || !charAnim)
            {
                return;
            }

            if (!animation_clip)
            {
                return;
            }

            // The clip is registered under motionName, the name CrossFade plays it by.
            charAnim.AddClip( animation_clip, motionName );

            // With no fadeTime, CrossFade uses its own default fade length.
            if (fadeTime.HasValue)
            {
                // 歩きは、フェード時間遅めで
                charAnim.CrossFade( motionName, fadeTime.Value );
            }
            else
            {
                charAnim.CrossFade( motionName );
            }
        });
    }
    /// <summary>
    /// A field motion about to play: the own player voices it, as AnimPlayWrapper does for a
    /// motion it plays.
    /// </summary>
    private void SetupFieldMotion( SysmotionElement ele )
    {
        // Voice plays only for the own player, only when the element names a voice type and only
        // when no fixed avatar type is set. PlayMotionVoice runs as a separate coroutine and does
        // not delay the motion.
        if (isOwnPC && !String.IsNullOrEmpty(ele.voiceType) && this.fixedAvatarType == FixedAvatarType.None)
        {
            StartCoroutine(this.PlayMotionVoice(ele));
        }
    }
}
