/*
 * Runs a preview avatar that plays one skill at a time. Awake adds a character controller, an NPC
 * field player that copies the local player's name, guild and alliance numbers, and an audio
 * listener the sound manager follows. StartSkill and DisplayStart both stop any running skill,
 * attack collisions and pending sheathe coroutine first. Update ticks the skill controller and
 * collisions; when attacking turns from true to false it returns to standby and starts
 * SheatheTask, which plays the sheathe motion three seconds later.
 */
using System.Collections;
using UnityEngine;

public class SkillAvatarPreviewPlayer : AvatarPreviewPlayer
{
    /// <summary>
    /// Seconds isAttacking stays true after a skill ends, counted from sheatheCountStartTime: a
    /// skill ending at t=10 still reports attacking until t=11.
    /// </summary>
    private const float PreviewDelayAfterCast = 1.0f;

    //================================================================================
    // プロパティ
    //================================================================================

    public bool isAttacking
    {
        get
        {
            return skillContoroler.isAttacking() || sheatheCountStartTime + PreviewDelayAfterCast > Time.time;
        }
    }

    private AudioListener audioListener { get; set; }

    private Coroutine sheatheTask { get; set; }

    protected override void Awake()
    {
        base.Awake();
        effManager = SceneManager.effectManager;

        charCtrl = gameObject.AddComponent<CharacterController>();
        charCtrl.height = 1.8f;
        charCtrl.radius = 0.5f;
        charCtrl.slopeLimit = 90f;
        charCtrl.stepOffset = 0.3f;
        charCtrl.center = new Vector3(0, 0.9f, 0);

        fieldPlayer = gameObject.AddComponent<FieldPlayer>();
        fieldPlayer.Init(GameConstants.PlayerType.NPC, GameConstants.TeamType.ENEMY);
        fieldPlayer.playerNo = 0;
        fieldPlayer.playerName = PlayerController.inst.fieldPlayer.playerName;
        fieldPlayer.guildNo = PlayerController.inst.fieldPlayer.guildNo;
        fieldPlayer.alliNo = PlayerController.inst.fieldPlayer.alliNo;

        audioListener = gameObject.AddComponent<AudioListener>();
        SceneManager.soundManager.audioListenerTransform = transform;

        Init();
    }

    protected override void Update()
    {
        if (avatar)
        {
            // Sampled before the tick so the true-to-false change is caught only on the frame the
            // skill ends.
            bool preAttack = skillContoroler.isAttacking();
            skillContoroler.Update();
            attackCollisionManager.Update();
            if (preAttack && !skillContoroler.isAttacking())
            {
                //スキル終了なら納刀状態に。
                AnimCrossFadeWrapper(GetSysMotion(FieldPlayerController.ActionAnimationType.Standby));
                sheatheCountStartTime = Time.time;

                //武器を再表示
                sheatheTask = StartCoroutine(SheatheTask());
            }
        }
        base.Update();
    }

    public override void DisplayStart(AvatarDisplay _avatar, Camera previewCamera)
    {
        skillContoroler.StopSkill();
        attackCollisionManager.Dispose();
        if (sheatheTask != null)
        {
            StopCoroutine(sheatheTask);
        }

        base.DisplayStart(_avatar, previewCamera);
    }

    public override void DestroyRequest()
    {
        audioListener.enabled = false;
        base.DestroyRequest();
    }

    public void StartSkill(SkillItemElement tSkill, byte chainType)
    {
        skillContoroler.StopSkill();
        attackCollisionManager.Dispose();
        if (sheatheTask != null)
        {
            StopCoroutine(sheatheTask);
        }

        //スキルを使う時は手持ちVerに戻す
        SheatheCancel();

        //スキル開始
        SkillElement skillelement = GlobalResources.GLOBAL_RESOURCES.skillData.find(tSkill.charge0_normal_skill_id,
            equip_weapon_category, left_weapon_type);

        // If no skill matches this id, weapon category and left weapon type, the avatar stays
        // stopped with weapons drawn and nothing starts.
        if (skillelement == null)
            return;

        skillContoroler.StartSkill(skillelement, chainType, null, transform.forward);
    }

    //================================================================================
    // コルーチン
    //================================================================================
    private IEnumerator SheatheTask()
    {
        // StartSkill and DisplayStart stop this coroutine, so a new skill within these three
        // seconds cancels the sheathe.
        yield return new WaitForSeconds(3f);

        //武器を出す
        if (isRightWeaponsheathe)
            SheatheWeapon(true);
        if (isLeftWeaponsheathe)
            SheatheWeapon(true);

        isSheathe = true;
        SheatheMotionPlay();

        while (isSheathe)
        {
            // Each hand's weapon is hidden once its own hide time after sheatheStartTime passes;
            // the loop ends after sheatheMotionLength or when isSheathe is cleared.
            if (isRightWeaponsheathe && Time.time > sheatheStartTime + sheatheRightWeaponHideTime)
            {
                SheatheWeapon(false);
            }
            if (isLeftWeaponsheathe && Time.time > sheatheStartTime + sheatheLeftWeaponHideTime)
            {
                SheatheWeapon(false);
            }

            if (Time.time > sheatheStartTime + sheatheMotionLength)
                break;

            yield return null;
        }
        // Reached on either loop exit, so the avatar always ends in standby once the sheathe
        // finishes.
        AnimCrossFadeWrapper(GetSysMotion(FieldPlayerController.ActionAnimationType.Standby));
        isSheathMotion = false;
    }
}
