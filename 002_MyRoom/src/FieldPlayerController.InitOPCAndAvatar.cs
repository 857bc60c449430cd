/*
 * Sets up another player's character on the field and manages the rebuilding of its avatar model
 * when its appearance or graphics quality changes. InitOPC marks the controller as another
 * player's, fills in the FieldPlayer data, shows a placeholder model and reserves the real avatar
 * build. Avatar requests pass through three slots: reserveAvatarInfo holds the newest request,
 * generatingAvatarInfo blocks a new start while it is set, and ava with currentGraphicQuality
 * describe the model on screen. UpdateSetAvatarTask starts a coroutine for the reservation when
 * nothing is generating. A newer reservation replaces an older one, so only the latest request is
 * built. SetAvatar swaps in the GameObject and refreshes the cached animation, bones and renderer.
 */
using UnityEngine;
using static GameConstants;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public partial class FieldPlayerController : MonoBehaviour
{
    public bool InitOPC(AvatarDisplay inAva, GameConstants.PlayerType plType, int plNo, string plName, int guildNo, int alliNo)
    {
        // The layer is looked up only on the first call; later calls reuse the stored value.
        if (playerLayer == null)
        {
            playerLayer = TorrelixLayerMask.inst.PLAYER;
        }

        CommonApiBase.SetLayer(transform, playerLayer.Value);
        isOPC = true;

        // Run speed depends on the field number of the current channel.
        SetRunBaseSpeed(GlobalResources.GLOBAL_RESOURCES.fixedCameraSettingsData.GetRunBaseSpeed(NetManager.inst.channelFieldNo));
        fieldPlayer = gameObject.GetComponent<FieldPlayer>();

        //共通データ部分 C
        fieldPlayer.Init(plType, GameConstants.TeamType.RED);
        // Other players are always given the RED team here.
        fieldPlayer.playerNo = plNo;
        fieldPlayer.playerName = plName;
        fieldPlayer.guildNo = guildNo;
        fieldPlayer.alliNo = alliNo;

        // The quality may be INVALID when the option element is zero, and INVALID is not low, so
        // that case takes a temporary model branch below.
        AvatarUtilBase.GraphicsQualityType gQuality = fieldPlayer.FieldPlayerCtrl.GetGraphicsQualityByOptionSetting(SceneManager.inst.GQAccess_Current);
        if (PvController.m_inst && PvController.m_inst.isMonsterAvatarRules)
        {
            // -1 marks the generic temporary model. Under monster rules it stays generic, because
            // ReserveSetAvatarTask skips the sex-specific swap while those rules are on.
            this.tempAvatarSexNo = -1;
            SetAvatar(avatargen.GetTempAvatarModel(this.tempAvatarSexNo.Value), ava);
        }
        else if (gQuality != AvatarUtilBase.GraphicsQualityType.low)
        {
            this.tempAvatarSexNo = inAva != null ? inAva.sex_no : -1;
            SetAvatar(avatargen.GetTempAvatarModel(this.tempAvatarSexNo.Value), ava);
        }
        else
        {
            // Null marks the LOD placeholder. ReserveSetAvatarTask only swaps when the value is
            // -1, so this model stays until the real build replaces it.
            tempAvatarSexNo = null;
            // The current ava is kept as the display info. inAva reaches the model only through
            // the reserved build.
            SetAvatar(avatargen.InstantiateLOD(), ava, AvatarUtilBase.GraphicsQualityType.low);
        }

        if (inAva != null)
        {
            // Only reserved here; UpdateSetAvatarTask starts the build once its conditions hold.
            ReserveSetAvatarTask(inAva, ItemUtil.GetWeaponCategory(inAva.rightweapon_id_org), gQuality);
        }

        damage_area_dataS = new Cylinder[1];

        // Resumes a looping emote. An emote with its own weapon category looks up the motion with
        // right type byte.MaxValue and dual type 0, so the avatar's weapons do not select it.
        if (!isEmotioning && emotionEle != null && emotionEle.loopFlag)
        {
            byte rightWeaponType = emotionEle.weapon_category != 0 ? byte.MaxValue : rightAvatarWeaponType;
            byte dualWeaponType = emotionEle.weapon_category != 0 ? (byte)0 : dualAvatarWeaponType;
            SysmotionElement motion = gr.sysMotionData.findElem((byte)ava.sex_no, rightWeaponType, dualWeaponType, emotionEle.motion_type2);
            AnimPlayWrapper(motion);
            isEmotioning = true;
            // The weapon stays hidden while the emote plays.
            WeaponDispChange(false);
        }

        m_isBlackList = false;
        if (!isObjNPC)
        {
            shadowObj = EffectManager.SetShadowObject(gameObject);
        }
        // Even counter values turn ground calculation on. With the counter at 0 this gives true
        // and the counter becomes 1, so an init that then reads 1 gets false.
        isCalcGround = (st_calc_ground & 1) == 0;
        st_calc_ground++;

        // A hiding flag sent by the server wins; without one, any remaining hide time counts as
        // hidden.
        set_finalStatus_hidding(serverStatus.hidding != null ?
                             (bool)serverStatus.hidding :
                             (buf.hide_restTime > 0));
        if (isHiding)
        {
            ChangeModelRendererForHide(true);
        }

        return true;
    }

    //アバター関連の変数
    private AvatarInfo reserveAvatarInfo { get; set; } = null;//次の品質変更待ちアバター値
    private AvatarInfo generatingAvatarInfo { get; set; } = null;//現在生成中のアバター値
    /// <summary>
    /// Set only in SetAvatar, so it matches the quality of the model in m_avatar.
    /// </summary>
    private AvatarUtilBase.GraphicsQualityType currentGraphicQuality { get; set; }

    //使用中のアバター品質を返す
    public AvatarUtilBase.GraphicsQualityType UsingGraphicsQuality
    {
        get
        {
            // Priority is reserved, then generating, then current, so callers see the quality the
            // model will end up with.
            if (reserveAvatarInfo != null)
            {
                return reserveAvatarInfo.gQuality;
            }
            return generatingAvatarInfo != null ? generatingAvatarInfo.gQuality : currentGraphicQuality;
        }
    }

    //使用中のアバターを返す
    private AvatarDisplay UsingAvatarDisplay
    {
        get
        {
            // Reserved first, as for the quality: a rebuild keeps the newest reserved avatar.
            if (reserveAvatarInfo != null)
            {
                return reserveAvatarInfo.avaDisp;
            }
            return generatingAvatarInfo != null ? generatingAvatarInfo.avaDisp : ava;
        }
    }


    protected void UpdateSetAvatarTask()
    {
        if (reserveAvatarInfo != null)
        {
            // A build starts only when nothing is generating, the character renders, no hair salon
            // instance exists and the count is under its maximum. Clearing the reservation
            // afterwards makes each request start once.
            if (generatingAvatarInfo == null && isRendering && !HairSalonManager.Instance && updateSetAvatarCount < updateSetAvatarMax)
            {
                this.StartCoroutine(SetAvatarTask(reserveAvatarInfo));
                reserveAvatarInfo = null;
            }
        }
    }

    private IEnumerator SetAvatarTask(AvatarInfo avatarInfo)
    {

        // Rendering can stop after the start test, so the build waits until rendering resumes.
        while (!isRendering)
        {
            yield return null;
        }
        yield return this.StartCoroutine(SetAvatarCoroutine(avatarInfo));

    }

    /// <summary>Waits for a build in progress, then builds the reserved avatar, or the current one again when none is reserved.</summary>
    public IEnumerator WaitAndAvatarUpdate()
    {
        while (generatingAvatarInfo != null)
        {
            yield return null;
        }
        // With no reservation, the on-screen avatar is rebuilt with the equipped weapon category
        // and the current quality.
        AvatarInfo avatarInfo = reserveAvatarInfo ?? new AvatarInfo(ava, equip_weapon_category, currentGraphicQuality);
        reserveAvatarInfo = null;
        yield return this.StartCoroutine(SetAvatarCoroutine(avatarInfo));
    }

    //アバター生成予約関数
    public void ReserveSetAvatarTask(AvatarDisplay inAva,
                                     byte inWepCate, AvatarUtilBase.GraphicsQualityType gQuality)
    {
        if (m_avatar)
        {
            // Only the generic -1 placeholder is swapped for the incoming sex's temporary model. A
            // null value (the LOD placeholder) is left alone.
            if (this.tempAvatarSexNo == -1)
            {
                if (!PvController.m_inst || !PvController.m_inst.isMonsterAvatarRules)
                {
                    SetAvatar(avatargen.GetTempAvatarModel(inAva.sex_no), ava);
                    tempAvatarSexNo = inAva.sex_no;
                }
            }
        }

        // Replaces any earlier reservation, which is then never built.
        reserveAvatarInfo = new AvatarInfo(inAva, inWepCate, gQuality);
    }

    //アバター生成予約関数
    public void OverWriteReserveAvatarTask(AvatarDisplay inAva,
                                    byte inWepCate, AvatarUtilBase.GraphicsQualityType gQuality)
    {
        // The appearance (sex, face, hair and colours) is copied from the avatar being built, or
        // else the reserved one, into inAva in place, so only the new equipment and quality take
        // effect. Here the generating avatar is checked first, the reverse of UsingAvatarDisplay.
        AvatarDisplay used = null;


        if (generatingAvatarInfo != null)
        {
            used = generatingAvatarInfo.avaDisp;
        }
        else if (reserveAvatarInfo != null)
        {
            used = reserveAvatarInfo.avaDisp;
        }

        if (used != null)
        {
            inAva.sex_no = used.sex_no;
            inAva.face_id_org = used.face_id_org;
            inAva.hair_id_org = used.hair_id_org;
            inAva.body_color_id_org = used.body_color_id_org;
            inAva.hair_color_id_org = used.hair_color_id_org;
            inAva.SetupBody();
        }
        reserveAvatarInfo = new AvatarInfo(inAva, inWepCate, gQuality);
        
    }

    //アバター品質取得
    public AvatarUtilBase.GraphicsQualityType GetGraphicsQualityByOptionSetting(GraphicsQualityDetailAccess.DetailElements currentElements)
    {
        // Stays INVALID when the matching option element is zero or the player type is neither
        // PLAYER nor OtherPlayer.
        AvatarUtilBase.GraphicsQualityType result_quality = AvatarUtilBase.GraphicsQualityType.INVALID;

        if (this.fieldPlayer.playerType == GameConstants.PlayerType.PLAYER)
        {
            if (currentElements.player != 0)
            {
                result_quality = AvatarUtilBase.GraphicsQualityType.high;
            }
        }
        else if (this.fieldPlayer.playerType == GameConstants.PlayerType.OtherPlayer)
        {
            // Party members skip the LOW and MIDDLE tests. A party member with MIDDLE therefore
            // reaches the last test and gets high whenever the setting is nonzero, while a
            // non-member with MIDDLE gets middle.
            bool isPartyMember = PartyManager.inst.IsPartyMember(this.fieldPlayer.playerNo);
            if (!isPartyMember && currentElements.opc == GraphicsQualityDetailAccess.DETAIL_CATEGORY.LOW)
            {
                result_quality = AvatarUtilBase.GraphicsQualityType.low;
            }
            else if (!isPartyMember && currentElements.opc == GraphicsQualityDetailAccess.DETAIL_CATEGORY.MIDDLE)
            {
                result_quality = AvatarUtilBase.GraphicsQualityType.middle;
            }
            else if (currentElements.opc != 0)
            {
                result_quality = AvatarUtilBase.GraphicsQualityType.high;
            }
        }

        return result_quality;
    }

    public void UpdateGraphicsQualityByOptionSetting(GraphicsQualityDetailAccess.DetailElements currentElements)
    {
        AvatarUtilBase.GraphicsQualityType gQuality = this.GetGraphicsQualityByOptionSetting(currentElements);
        this.UpdateGraphicsQuality(gQuality);
    }
    //アバター品質更新関数の実体
    //現在のアバター品質から変更があれば、予約する
    private void UpdateGraphicsQuality(AvatarUtilBase.GraphicsQualityType gQuality)
    {
        // Compares against the same priority as UsingGraphicsQuality, so asking for the quality
        // already pending reserves nothing.
        bool isChanged = false;
        if (reserveAvatarInfo != null)
        {
            if (gQuality != reserveAvatarInfo.gQuality)
            {
                isChanged = true;
            }
        }
        else if (generatingAvatarInfo != null)
        {
            if (generatingAvatarInfo.gQuality != gQuality)
            {
                isChanged = true;
            }
        }
        else if (currentGraphicQuality != gQuality)
        {
            isChanged = true;
        }

        // A player with no avatar display yet (the login's first model still being built at this
        // quality) has no model to build again.
        if (isChanged && UsingAvatarDisplay != null)
        {
            ReserveSetAvatarTask(UsingAvatarDisplay, equip_weapon_category, gQuality);
        }
    }


    public void SetAvatar(UnityEngine.GameObject new_avatar, AvatarDisplay new_avatar_info)
    {
        SetAvatar(new_avatar, new_avatar_info, currentGraphicQuality);
    }

    /// <summary>Replaces the body with new_avatar (built at gQuality) and takes its bones, animation and renderer.</summary>
    public void SetAvatar(UnityEngine.GameObject new_avatar, AvatarDisplay new_avatar_info, AvatarUtilBase.GraphicsQualityType gQuality)
    {
        // Passing the model already in use skips the destroy and only refreshes the caches.
        if (m_avatar != null && m_avatar != new_avatar)
        {
            UnloadAvatarAsset();
            Destroy(m_avatar);
        }

        // The model sits at the controller's origin with no local rotation.
        new_avatar.transform.parent = transform;
        new_avatar.transform.localPosition = Vector3.zero;
        new_avatar.transform.localRotation = Quaternion.identity;

        m_avatar = new_avatar;
        ava = new_avatar_info;
        // The two-argument overload passes this value back in, so it keeps the quality unchanged.
        currentGraphicQuality = gQuality;

        // All of these caches are rebuilt from the new model because those of the old one are gone
        // after the Destroy above.
        charAnim = new_avatar.GetComponentInChildren<Animation>();
        allTransforms = new_avatar.GetComponentsInChildren<Transform>();
        viewModelTrans = getBone("VIEW_MODEL_BONE");
        viewModelRenderer = new_avatar.GetComponentInChildren<SkinnedMeshRenderer>();
        masterBone = findMasterBone();
    }
}
