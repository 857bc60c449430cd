using UnityEngine;
using ExitGames.Client.Photon;

public partial class PlayerController : FieldPlayerController
{
    protected override void Awake()
    {
        // Base setup runs first so the fields set below are not overwritten by it.
        base.Awake();

        isCancelStart = true;

        isOwnPC = true;

        condition_manager = new PlayerConditionManager();

        autoGuideController = gameObject.AddComponent<Torrelix.AutoGuide.AutoGuidePlayerController>();

        ConstElement ce = GlobalResources.GLOBAL_RESOURCES.constData.Find("cooltimeadjust");
        if(ce != null)
        {
            // Only the first entry of the "cooltimeadjust" value is read, and float.Parse throws
            // on a non-numeric string; if the element is absent, the rate keeps its prior value.
            COOLTIME_ADJUST_RATE = float.Parse(ce.value[0]);
        }
    }

    void SequentialAwake()
    {
        inst = this;

        //玩家状态
        playerStatus = new PlayerStatus();


		// GetInt returns 0 when the key was never saved, so a first run gets the style whose value
		// is 0.
		OptionControlSettingWindow.BattleStyleNum battleStyle = (OptionControlSettingWindow.BattleStyleNum)PlayerPrefs.GetInt(GameLocalSaveData.BATTLE_STYLE);

		SetControlSetting(battleStyle == OptionControlSettingWindow.BattleStyleNum.SUPPORT);


        SceneManager.soundManager.audioListenerTransform = this.transform;

    }

    // The base Start is cancelled; setup waits until the game reports its init has finished, as
    // ShortCutManager's does, and runs once: its field player, the scene's managers, this
    // object's character controller and camera, the skill boost state, then SequentialAwake.
    // After it, each frame runs the boarded weapon, or the common work and the move, then the
    // player's input.
    protected override void Update()
    {
        if (!b_init && GameSystemBase.isInitFinished)
        {
            b_init = true;
            fieldPlayer = FieldPlayer.InitFieldPlayer(gameObject, GameConstants.PlayerType.PLAYER, GameConstants.TeamType.PLAYER);
            netManager = SceneManager.netManager;
            fldPlManager = SceneManager.fieldPlayerManager;
            effManager = SceneManager.effectManager;
            portalManager = SceneManager.portalManager;
            charCtrl = GetComponent<CharacterController>();
            playerCamera = GetComponent<PlayerCamera>();
            InitSkillBoost();
            SequentialAwake();
        }
        if (!b_init)
        {
            return;
        }
        // The session it sends through is the one that logs in (NetManager.inst): the start adds
        // its own network manager after the scene's, which the setup above took.
        netManager = NetManager.inst;

        if (IsBoarding)
        {
            BoardingUpdate();
            return;
        }

        base.Update();
        UpdateControl();
    }

    /// <summary>
    /// The input of a frame: the auto-guide's while one of its nodes moves or fights, else the
    /// touch stick and a shortcut button let go this frame (a skill, the attack, a jump, a roll,
    /// an item, the skill boost or an emotion). A skill chained while another runs starts when that one ends.
    /// A condition that forbids acting (a stun, a sleep) stops the player and takes no input.
    /// </summary>
    void UpdateControl()
    {
        if (SceneManager.invalidGamePlay || IsDead || GameSystem.inst.portraitMode)
        {
            TouchButtonManager.ButtonRefresh();
            return;
        }
        if (IsNotActionCondition())
        {
            if (moveDirection.x != 0f || moveDirection.z != 0f)
            {
                DoIdling();
            }
            TouchButtonManager.ButtonRefresh();
            return;
        }

        bool simulate = autoGuideController.IsRunning && autoGuideController.HasSimulateInput;
        Vector3 inputDirection = simulate ? autoGuideController.SimulateInputDirection : GetInputDirection();
        SkillInstance touchSkill = simulate ? autoGuideController.SimulateInputSkill : null;
        float touchTime = 0f;
        UGUI.SkillTouchButtonController touched = null;
        if (!simulate && ShortCutManager.m_inst != null)
        {
            for (int i = 0; i < shortcutButtonS.Length; i++)
            {
                var button = shortcutButtonS[i];
                if (TouchButtonManager.Off((TouchButtonManager.ButtonType)(1 + i)) && !button.pressCancel && !button.IsUnavailable && !button.notUseButton)
                {
                    touched = button;
                }
            }
        }
        TouchButtonManager.ButtonRefresh();

        if (touched != null)
        {
            switch (touched.kind)
            {
                case ShortcutKind.Skill:
                    touchSkill = touched.skillInstance;
                    touchTime = touched.TouchedTime;
                    break;
                case ShortcutKind.Attack:
                    touchSkill = defAttackSkill;
                    break;
                case ShortcutKind.Item:
                    ShortCutManager.m_inst.ItemUseArrayAdd(touched.priority);
                    break;
                case ShortcutKind.Jump:
                    if (!skillContoroler.isAttacking() && !isStepping)
                    {
                        StartJump(inputDirection);
                    }
                    break;
                case ShortcutKind.Step:
                    if (!skillContoroler.isAttacking() && !isStepping && Time.time >= StepCoolEndTime)
                    {
                        StartRolling(inputDirection);
                    }
                    break;
                case ShortcutKind.SkillBoost:
                    // The bar's boost button uses the boost of the saved setting, as the skill window's does.
                    StartCoroutine(SkillBoost.SkillBoostExec.UseSkillBoostExec(null, null, true));
                    break;
                case ShortcutKind.Emotion:
                    if (touched.emotionElement != null && !isAnyActionNotEmotion() && !isJumping)
                    {
                        if (isSheathMotion)
                        {
                            SheatheCancel();
                        }
                        SendMoveObjectPos(touched.emotionElement);
                        StartEmotion(touched.emotionElement);
                        SendStartEmotion(touched.emotionElement);
                    }
                    break;
            }
        }

        if (touchSkill != null && touchSkill.IsReadyInput)
        {
            int chargeLv = simulate ? 0 : BookingSkill(touchSkill, touchTime);
            if (!skillContoroler.isAttacking())
            {
                reservedChain = false;
                StartSkill(touchSkill, chargeLv, null);
            }
        }
        else if (reservedChain && !skillContoroler.isAttacking())
        {
            reservedChain = false;
            StartSkill(reservedChainSkill, reservedChainChargeLv, null);
        }

        if (skillContoroler.isAttacking() || isStepping || isLandingWaiting || isJumping)
        {
            return;
        }

        if (inputDirection.magnitude > 0.1f)
        {
            if (isEmotioning && emotionEle != null)
            {
                SendEndEmotion(emotionEle.loopFlag);
                EndEmotion();
            }
            DoWalking(inputDirection);
        }
        else if (moveDirection.x != 0f || moveDirection.z != 0f)
        {
            DoIdling();
        }
    }
}
