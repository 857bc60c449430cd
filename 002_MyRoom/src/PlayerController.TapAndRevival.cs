/*
 * Runs the player's per-frame upkeep, screen-tap selection, death and revival, and motion clip
 * registration. updateCommonTask clears the skill chain log when no attack is running and drops
 * the selected target when it is invalid. It also ends the death-logout wait and the revival
 * window. Both windows share deadRemTime: Kill sets it to the end of the death animation and
 * Revival sets it to the end of the revival clip. TapPanel picks a field player under a screen
 * point and dispatches NPC or event-staff actions. AddAnimationClip serves clips from a global
 * cache keyed by mot_anim_name, or loads them from an asset bundle.
 */
using UnityEngine;


//----------------------------------------------------------------
// プレイヤー制御クラス
//----------------------------------------------------------------
public partial class PlayerController : FieldPlayerController
{
    //----------------------------------------------------------------
    // アップデート
    //----------------------------------------------------------------
    protected override void updateCommonTask()
	{
		base.updateCommonTask();

		// 攻撃中でなければスキルチェーンの記録を破棄する
		if (!skillContoroler.isAttacking())
		{
			// The log and its counter are reset together so the count always matches the cleared
			// log.
			skillChainLog.Clear();
			skillChainLogCnt = 0;
		}

        //----------------------------------------
        // ターゲット処理
        //----------------------------------------
        if (SceneManager.invalidGamePlay || GameSystem.inst.portraitMode || IsDead)
        {
            // While gameplay is invalid, in portrait mode or while dead, the target is cleared
            // again every frame.
            selTgtPlayer = null;
        }
        else if (selTgtPlayer != null)
        {
            // Only the squared length of this offset is compared, so no square root is needed:
            // with targetingMaxDist 10 the limit is 100, and a target 11 units away gives 121 and
            // is released.
            Vector3 posForTargeting = transform.position - selTgtPlayer.transform.position;

            // 範囲外のターゲットは解除
            if (posForTargeting.sqrMagnitude > targetingMaxDist * targetingMaxDist)
            {
                selTgtPlayer = null;
            }
            // 死亡したターゲットは解除
            else if ((selTgtPlayer.playerType == GameConstants.PlayerType.PLAYER
                || selTgtPlayer.playerType == GameConstants.PlayerType.MOB)
                && selTgtPlayer.FieldPlayerCtrl.IsDead)
            {
                // Only PLAYER and MOB types are checked for death; other types such as NPCs stay
                // selected while in range.
                selTgtPlayer = null;
            }
        }

        //----------------------------------------
        // 死亡・蘇生の待ち時間処理
        //----------------------------------------
        if (isDead && deadLogoutWaiting && deadRemTime <= Time.time)
        {
            // Kill sets deadRemTime to Time.time plus deadAnimTime, so the logout wait ends once
            // the death animation time has passed.
            deadLogoutWaiting = false;
        }
        else if (isRreviving && deadRemTime <= Time.time)
        {
            // Revival clears isDead and sets deadRemTime to the end of the revival clip, so this
            // branch ends the revival window.
            isRreviving = false;
        }

        //----------------------------------------
        // 呼出処理
        //----------------------------------------
        if (reservedTargeting)
        {
            // DoIdling is called on every frame for as long as reservedTargeting stays set.
            DoIdling();
        }

        moveFloor.LateUpdate();
    }


    //----------------------------------------------------------------
    // タップ処理の通知
    //----------------------------------------------------------------
    public void TapPanel(Vector2 screenPos)
    {
        // Each guard returns before any lookup, so a rejected tap never reaches TapManager.Reset.
        if (SceneManager.invalidGamePlay == true) return;

        if (IsDead) return;

        if (IsAttacking() == true) return;

        if (GameSystem.inst.portraitMode) return;

        if (isTapLocked) return;

        FieldPlayer selectedPlayer = null;
        float pixcel = 0.3f;

        // The distance limit and the 0.3 value go to the lookup with both predicates, and the
        // lookup decides which candidates each predicate filters.
        selectedPlayer = fldPlManager.GetFieldPlayerByScreenPosition(screenPos, targetingMaxDist, pixcel, EnableTouchNPCPredicate, EnableTouchOPCPredicate);

        // TapManager.Reset is also skipped when nothing is hit, because this returns first.
        if (selectedPlayer == null) return;

        if (autoGuideController.IsRunning == true)
        {
            // Tapping a selectable player while the auto guide runs stops it with an error
            // message.
            inst.autoGuideController.StopNodeOnError(StringTable.GetStringTable(StringTable.TableData.AutoGuideNpcTapError));
        }

        if (isEmotioning == false && isSheathMotion == false)
        {
            // DoIdling is only called when neither an emote nor a sheathe motion is in progress.
            DoIdling();
        }

        // NPC
        if (selectedPlayer.playerType == GameConstants.PlayerType.NPC)
        {
            //----------------------------------------
            // NPCのタップを登録
            //----------------------------------------
            selectedPlayer.gameObject.GetComponent<NPCController>().ExecNPCTap();
        }
        // 店員NPC
        else if (selectedPlayer.playerType == GameConstants.PlayerType.EventStaffNPC)
        {
            // These are the same three checks as EnableTouchOPCPredicate, made again before acting
            // on the staff NPC.
            NPCElement na = SceneManager.fieldPlayerManager.GetEventStaffNPC(selectedPlayer.playerNo);

            if (na != null
            && na.IsDispTime(SceneManager.serverTimeManager.SeverTime)
            && na.IsForceDisp)
            {
                // The flag is assigned, not only set: a receive_damage of 0 makes gameplay
                // invalid, and any other value makes it valid again.
                SceneManager.invalidGamePlay = na.receive_damage == 0;

                UIManager.MainUIVisible = false;

                // The main UI is hidden before the NPC function coroutine starts, with 0 as its
                // second argument.
                StartCoroutine(NPCController.ExecNPCFunctionTask(na, 0, this));
            }
        }

        TapManager.Reset();
    }


    private bool EnableTouchNPCPredicate(FieldPlayerController gObj)
    {
        // The cast expects an NPCController and throws for any other FieldPlayerController.
        NPCController selectedNPCCtrl = (NPCController)gObj;
        return selectedNPCCtrl.IsForceDisp;
    }


    private bool EnableTouchOPCPredicate(FieldPlayerController gObj)
    {
        if (gObj.EventstaffType == 0)
        {
            // An EventstaffType of 0 is rejected before any event-staff lookup.
            return false;
        }

        NPCElement selectedNPC = SceneManager.fieldPlayerManager.GetEventStaffNPC(gObj.fieldPlayer.playerNo);

        return selectedNPC != null
            && selectedNPC.IsDispTime(SceneManager.serverTimeManager.SeverTime)
            && selectedNPC.IsForceDisp;
    }


    //----------------------------------------------------------------
    // TargetingLandByTouch：ソフトウェアコントローラーによるAoEの対象着弾地点選択処理（ターゲットのいないaoe技）。
    //----------------------------------------------------------------
    void TargetingLandByTouch(ref bool tgtPosSelected, ref Vector3 selectedPosition)
    {
        // The range passed in is the adjustment_length of the reserved chain skill at the reserved
        // charge level and current action state, and the ref outputs are written by CommonUtil.
        CommonUtil.TargetingLandByTouch(
            ref tgtPosSelected,
            ref selectedPosition,
            transform.position,
            reservedChainSkill.GetSkill(reservedChainChargeLv, actionState).adjustment_length);
    }


    //----------------------------------------------------------------
    // 死亡時状態遷移
    //----------------------------------------------------------------
    public override void Kill()
    {
        // The parameterless form is a normal, non-downed death.
        Kill(false);
    }

    public void Kill(bool isDowned)
    {
        isDead = true;

        deadLogoutWaiting = true;
        // updateCommonTask clears deadLogoutWaiting once Time.time reaches this value.
        deadRemTime = Time.time + deadAnimTime;

        SysmotionElement selectedMotionElement = gr.sysMotionData.findElem((byte)ava.sex_no, equip_weapon_category, dual_weapon_type, "DEAD_START");
        // If no element matches, the ?. operator yields a null motion name, and the charAnim
        // checks below then decide whether each clip is played.
        string deadMotName = selectedMotionElement?.motion_name;

        SysmotionElement endSelectedMotionElement = gr.sysMotionData.findElem((byte)ava.sex_no, equip_weapon_category, dual_weapon_type, "DEAD_END");
        string endDeadMotName = endSelectedMotionElement?.motion_name;

        if (!isDowned)
        {
            // 通常の死亡モーション
            // 開始モーションの後にLoopをかける
            if (charAnim[deadMotName] != null)
            {
                AnimCrossFadeWrapper(selectedMotionElement, 0.3f);
            }

            if (charAnim[endDeadMotName] != null)
            {
                // With CompleteOthers the DEAD_END loop starts only after the crossfaded
                // DEAD_START motion finishes.
                charAnim.CrossFadeQueued(endDeadMotName, 0.3f, QueueMode.CompleteOthers);
            }
        }
        else
        {
            // ダウン状態からはLoopモーションのみ
            if (charAnim[endDeadMotName] != null)
            {
                // A downed player plays the end loop directly, with no start motion.
                AnimPlayWrapper(endSelectedMotionElement);
            }
        }

        moveDirection = Vector3.zero;

        // Movement and jump count are reset so no motion carries over into the dead state.
        jumpCount = 0;

        SheatheCountCancel();

        condition_manager.StartNormal(overheadPanel);

        if (autoGuideController.IsRunning == true)
        {
            autoGuideController.StopNode();
        }
    }

    //----------------------------------------------------------------
    // 移動停止 (ワールド移動の前)
    //----------------------------------------------------------------
    public void StopMoving()
    {
        moveDirection = Vector3.zero;
    }

    //----------------------------------------------------------------
    // HP設定
    //----------------------------------------------------------------
    public void SetHpRate(int nowHP, int maxHP)
    {
        nowHP = Mathf.Max(nowHP,0);
        maxHP = Mathf.Max(maxHP,0);

        // The rate is a truncated integer percent: 37 of 120 gives 30.83, stored as 30.
        stHpRate = (int)( ((float)nowHP / (float)maxHP) * 100.0f);

        // The lifebar is refreshed after stHpRate is stored.
        overheadPanel.lifebar.UpdateHpRate();
    }

    //----------------------------------------------------------------
    // ここからreviveの実装
    //----------------------------------------------------------------
    public void Revival(bool isEffectOn)
    {
        isRreviving = true;
        // isRreviving goes up as isDead goes down, so in updateCommonTask only the revival branch
        // can fire from now on.
        isDead = false;

        deadLogoutWaiting = false;

        skillContoroler.StopSkill();

        // This lookup uses the avatar weapon types, while Kill uses equip_weapon_category.
        SysmotionElement selectedMotionElement = gr.sysMotionData.findElem((byte)ava.sex_no, rightAvatarWeaponType, dualAvatarWeaponType, "REVIVAL");
        string motName = selectedMotionElement?.motion_name;

        // A default of one second is used when the revival clip is not loaded, so the damage annul
        // and revive timer still run.
        float motTime = 1f;

        AnimationClip motAnimationClip = charAnim.GetClip(motName);
        if (motAnimationClip != null)
        {
            // The clip length replaces the one-second default; REVIVAL is crossfaded and IDLING is
            // queued to follow it.
            motTime = motAnimationClip.length;

            AnimCrossFadeWrapper(selectedMotionElement, 0.3f);
            charAnim.CrossFadeQueued(gr.sysMotionData.findMotionID((byte)ava.sex_no, rightAvatarWeaponType, dualAvatarWeaponType, "IDLING"), 0.3f, QueueMode.CompleteOthers);
        }

        // The damage annul outlasts the clip by 5 s when a DefenseController instance exists,
        // otherwise by 1.5 s: a 2 s clip gives 7 s or 3.5 s.
        if (DefenseController.instance)
        {
            NetManager.inst.SpecifiedSecondDamageAnnul(motTime + 5.0f);
        }
        else
        {
            NetManager.inst.SpecifiedSecondDamageAnnul(motTime + 1.5f);
        }

        if (isEffectOn)
        {
            GameObject revivalEffectObject = EffectManager.GetRevivalEffectObject();
            if (revivalEffectObject != null)
            {
                revivalEffectObject.transform.position = transform.position;
                // The effect is placed at the player and destroyed after 3 seconds, and the sound
                // plays at the same position.
                Destroy(revivalEffectObject, 3.0f);
            }

            SceneManager.soundManager.AddSound("SE_REVIVAL", transform.position, 0.0f, false);
        }

        // The revival window lasts exactly motTime, which matches the clip length or the
        // one-second default.
        deadRemTime = Time.time + motTime;

        // The HP bar is refreshed from playerStatus as the revival completes.
        SetHpRate(playerStatus.hp, playerStatus.maxHp);
    }


    //----------------------------------------------------------------
    // 蘇生処理
    //----------------------------------------------------------------
    public void Revival()
    {
        FieldElement fieldData = GlobalResources.GLOBAL_RESOURCES.fieldData.find(NetManager.inst.channelFieldNo);

        // Only GameArena fields, or fields not found in fieldData, revive here; elsewhere only the
        // running skill is stopped.
        if (fieldData != null && fieldData.field_type != FieldType.GameArena)
        {
            skillContoroler.StopSkill();
            return;
        }

        Revival(false);
    }
    
    
    //----------------------------------------------------------------
    // get d_Vector from Axis of touch-button
    //----------------------------------------------------------------
    private static Vector3 GetInputDirection(float inputH, float inputV)
    {
        return CommonUtilBase.GetInputDirection(inputH, inputV);
    }

    private Vector3 GetInputDirection()
    {
        // タッチボタンの入力を利用
        var analogData = TouchButtonManager.GetAnalogData(0);
        // Analog channel 0 supplies both axes.
        return CommonUtilBase.GetInputDirection(analogData.x, analogData.y);
    }

    //----------------------------------------------------------------
    // AddAnimationClip
    //----------------------------------------------------------------
    public static void AddAnimationClip(SkillMotionElement skillMotionElement, Animation charAnim, bool _b_is_pc)
    {
        if (skillMotionElement == null) return;

        // The three motions are added in this order, and the overload skips any null element.
        AddAnimationClip(skillMotionElement.adjustment_motion, charAnim, _b_is_pc);
        AddAnimationClip(skillMotionElement.spellcasting_motion, charAnim, _b_is_pc);
        AddAnimationClip(skillMotionElement.invoke_motion, charAnim, _b_is_pc);
    }

    //----------------------------------------------------------------
    // AddAnimationClip
    //----------------------------------------------------------------
    public static void AddAnimationClip(MotionElement element, Animation charAnim, bool _b_is_resource_sync)
    {
        if (charAnim == null || element == null) return;

        var gr = GlobalResources.GLOBAL_RESOURCES;

        // アニメーターにセットする
        if (!gr.motionAnimClip.ContainsKey(element.mot_anim_name))
        {
            // bundleからリソース取得
            GameObject go = null;

            // On a cache miss the clip comes from the asset bundle, and CompletedLoadCR receives
            // the loaded resource through the callback.
            go = AssetBundleManager.LoadResourceCR(
                    CommonUtilBase.GetMotionAssetBundlePath(element.prefab_path_anim_name),
                    AssetBundleManager.UnloadTiming.FewSecondsLater,
                    (res) => { CompletedLoadCR(res, charAnim, element); }) as GameObject;

            if (go != null)
            {
                // Only in the synchronous case is the clip pulled at once, by the file name of its
                // prefab path.
                if (_b_is_resource_sync == true)
                {
                    // AnimationClipを抽出
                    AnimationClip animationClip = go.GetComponent<Animation>().GetClip(System.IO.Path.GetFileName(element.prefab_path_anim_name));

                    // 参照名を調整しキャッシュに登録
                    gr.motionAnimClip.Add(element.mot_anim_name, animationClip);

                    // The clip is registered under mot_anim_name, the same key as the cache, not
                    // under its own name.
                    charAnim.AddClip(animationClip, element.mot_anim_name);
                }
            }
        }
        else
        {
            // キャッシュ済みのクリップを登録
            charAnim.AddClip(gr.motionAnimClip[element.mot_anim_name], element.mot_anim_name);
        }
    }

    /// <summary>Registers the clip of a motion prefab loaded asynchronously and adds it to the animation (MotionClipLoader).</summary>
    private static void CompletedLoadCR(UnityEngine.Object res, Animation charAnim, MotionElement element)
    {
        // Cache registration and the clip add are handed to a MotionClipLoader scoped to this
        // element and animation.
        new MotionClipLoader { gr = GlobalResources.GLOBAL_RESOURCES, scope = new MotionClipScope { element = element, charAnim = charAnim } }.OnLoaded(res);
    }


    public FieldPlayerController GetLastDamagedTarget()
    {
        FieldPlayerController nowTarget = null;
        float lastTime = 0f;
        // All hit histories of all attack groups are scanned. The latest hitLastTime wins, and
        // because of >= a tie goes to the entry seen later: times 2.0, 5.0, 5.0 pick the second
        // 5.0. The first available entry is always accepted, since nowTarget starts as null.
        foreach (AttackCollisionGroupInstance atkCol in attackCollisionManager.atkColGroupList)
        {
            foreach (AttackCollisionGroupInstance.HitInfo hitTarget in atkCol.hitHistry)
            {
                if (nowTarget == null || hitTarget.hitLastTime >= lastTime)
                {
                    // Entries whose player fails IsInstanceAvailable are skipped, so the result is
                    // null if none qualify.
                    if (CommonUtilBase.IsInstanceAvailable(hitTarget.player))
                    {
                        nowTarget = hitTarget.player;
                        lastTime = hitTarget.hitLastTime;
                    }
                }
            }
        }

        return nowTarget;
    }

    //----------------------------------------------------------------
}
