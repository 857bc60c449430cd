/*
 * Sets up a FieldPlayerController either as a monster built from server and table data, or back to
 * default player-character state. InitMob stores the monster, instantiates its model under this
 * transform, swaps its shader, finds bones and animation clips, sizes the damage-area array and
 * may add an obstacle and a collision cube. It returns false when the monster is null, the model
 * fails to load or the view-model bone has no Animation; the last two happen after earlier setup
 * has already been applied. ShowDebugHitSphere relies on the monster and bones set by InitMob, and
 * InitPC clears per-life state.
 */
using Torrelix;
using Torrelix.AutoGuide;
using UnityEngine;

public partial class FieldPlayerController : MonoBehaviour
{
    public virtual bool InitMob(MobInfoResponsePacket response, Monster inMonster, MobManager mobMane)
    {
        if (inMonster == null)
            return false;

        // Set first, since ShowDebugHitSphere refuses to build spheres unless this is true.
        isMob = true;

        gameObject.layer = TorrelixLayerMask.inst.ENEMY;

        monster = inMonster;
        SetRunSpeed(monster.status_mspd);

        walkSpeed = monster.status_mspd;
        // Writes this controller's own ConstantData speeds (each controller holds its own
        // PlayerConstantData), so only this monster takes its move speed.
        ConstantData.walkSpeed = ConstantData.runSpeed = monster.status_mspd;

        // A missing resource ends here with false, after the layer, monster and speeds above are
        // already set.
        UnityEngine.Object o = mobMane.loadResouce(monster.msh_name);

        if (!o)
            return false;

        // The model is parented with zero local offset and rotation so it follows this controller
        // exactly.
        mobObject=(GameObject)Instantiate(o);
        mobObject.transform.parent=transform;
        mobObject.transform.localPosition=Vector3.zero;
        mobObject.transform.localRotation=Quaternion.identity;

        avatar = mobObject;
        SkinnedMeshRenderer r = mobObject.GetComponentInChildren<SkinnedMeshRenderer>();

        Material materialTmp = null;

        if (r)
        {
            if (r.materials != null && r.materials.Length > 0)
            {
                // Renderer.materials gives this renderer its own material instances, so the swap
                // below touches only this mob.
                materialTmp = r.materials[0];
            }
        }

        if (materialTmp != null)
        {
            // The shader is looked up by the same name in avatargen's set and replaced only when
            // one is found.
            Shader nowShader = avatargen.shaders.GetShader(materialTmp.shader.name);

            if (nowShader)
                materialTmp.shader = nowShader;
        }

        charAnim = mobObject.GetComponentInChildren<Animation>();

        allTransforms = mobObject.GetComponentsInChildren<Transform>();

        viewModelTrans = getBone("VIEW_MODEL_BONE");

        viewModelRenderer=r;

        Animation animt = viewModelTrans.gameObject.GetComponent<Animation>();

        if (animt != null)
        {
            // Keeps animating off-screen, but stays disabled until fieldPlayer.Init has run; it is
            // re-enabled further down.
            animt.cullingType = AnimationCullingType.AlwaysAnimate;
            animt.enabled = false;
        }

        // Without a master bone, an empty Master_Ul holder with an Animation and a MASTER_BONE
        // child is built so masterBone and masterAnim are non-null.
        masterBone = findMasterBone();

        if (masterBone == null)
        {
            GameObject ul = new GameObject("Master_Ul");
            ul.transform.parent = transform;
            masterAnim = ul.AddComponent<Animation>();

            GameObject boneObj = new GameObject("MASTER_BONE");
            boneObj.transform.parent = ul.transform;
            masterBone = boneObj.transform;
        }

        if (fieldPlayer == null)
            fieldPlayer = GetComponent<FieldPlayer>();

        fieldPlayer.playerName = inMonster.monster_jname;
        fieldPlayer.Init(GameConstants.PlayerType.MOB, GameConstants.TeamType.MONSTER);

        // Returns false after fieldPlayer is already initialised as a monster.
        if (animt == null)
            return false;

        animt.enabled = true;

        fieldPlayer.tall = monster.tall;

        if (charAnim!=null)
        {
            // 무브 애니메이션 체크
            foreach (AnimationState a in charAnim)
            {
                // The first clip whose name contains "turn" marks the mob as having turn
                // animations.
                if(a.clip.name.Contains("turn"))
                {
                    hasTurnAnim=true;
                    break;
                }
            }
            foreach (AnimationState a in charAnim)
            {
                // deadAnimTime keeps its prior value when no clip name contains the dead animation
                // name.
                if (a.clip.name.Contains(GetAnimationName(ActionAnimationType.Dead)))
                {
                    deadAnimTime=a.length;
                    break;
                }
            }
        }

        // Counts only the leading usable damage areas: radii 1.5, 2, 0, 3 give i = 2, and the 3
        // after the zero is never counted.
        int i = 0;

        for (int cnt = 0; cnt < monster.damage_area.Length; cnt++)
        {
            DamageArea hitTargetArea = monster.damage_area[cnt];

            if (hitTargetArea == null || hitTargetArea.damage_radius == 0)
                break;

            i++;
        }

        // Allocated at that count and flagged so it is refilled later.
        damage_area_dataS = new Cylinder[i];
        damage_area_updated = true;

        if (viewModelRenderer)
        {
            // Only non-summoned mobs stop their animation and become navmesh obstacles.
            if (!IsPlayerSummon)
            {
                if (charAnim)
                    charAnim.Stop();

                // navmeshがPlayerオブジェクトにAddComponentで追加されている可能性があるので侵入不可に設定
                navMeshObstacle = AutoGuideUtils.SetPlayerObstacle(this);
            }
        }

        // A scale of 0 leaves the current scale; any other value is applied uniformly on all axes.
        if (inMonster.model_scale != 0)
        {
            transform.localScale = new Vector3(inMonster.model_scale, inMonster.model_scale, inMonster.model_scale);
        }

        if (inMonster.collision_id > 0)
        {
            // A summon is hidden when both blacklist display settings are on and its summoner,
            // found by seat, is blacklisted; hidden summons get no collision cube.
            bool isHidden = false;

            // IsBlackListUnDisp: 블랙리스트 비표시 설정 변수
            // isBlackListRegistDispSetting: 닷큐브상에서의 블랙리스트 설정 변수
            if (BlackListManager.isBlackListRegistDispSettingField && OPCManager.inst.IsBlackListUnDisp && fieldPlayer.FieldPlayerCtrl.IsPlayerSummon)
            {
                FieldPlayerController targetPlayer = FieldPlayerManager.inst.GetFieldPlayerBySeatId(fieldPlayer.FieldPlayerCtrl.playerSummonerSeatNo);

                if (targetPlayer != null && BlackListManager.Contains(targetPlayer.fieldPlayer.playerNo))
                {
                    isHidden = true;
                }
            }

            if (!isHidden)
            {
                ObjectCollisionElement collisionData = GlobalResources.GLOBAL_RESOURCES.objectCollisionData.Find(inMonster.collision_id);

                // A cube is added only when the table allows friendly collision or the mob's team
                // differs from the local player's.
                if (collisionData != null && (collisionData.friend_collision || response.teamType != PlayerController.inst.fieldPlayer.teamType))
                {
                    GameObject colliderPref = Instantiate(Resources.Load<GameObject>(GameConstants.RESOURCE_PATH_MARKER + "CollisionHitCube"));
                    // shape.x sets both X and Z, so a shape of (2, 3) gives a 2 x 3 x 2 box.
                    colliderPref.transform.localScale = new Vector3(collisionData.shape.x, collisionData.shape.y, collisionData.shape.x);

                    // Passing false keeps the cube's local scale, so its size is relative to the
                    // view-model bone.
                    colliderPref.transform.SetParent(viewModelTrans, false);
                }
            }
        }

        SetLightDirection();

        return true;
    }

    public void ShowDebugHitSphere(bool visible)
    {
        // Spheres are built only once, on the first request to show them for a mob; later calls
        // just toggle renderers.
        if (debugWorkHitTgtObj == null)
        {
            if (!visible)
                return;

            if (!isMob)
                return;

            AttackTest attackTest = GameObject.Find("TestScript").GetComponent<AttackTest>();

            GameObject prefObj = attackTest.prefabBlueSphere;

            if (prefObj == null)
                return;

            debugWorkHitTgtObj = new GameObject[monster.damage_area.Length];

            for (int idx = 0; idx < monster.damage_area.Length; idx++)
            {
                DamageArea area = monster.damage_area[idx];

                // Unlike InitMob's count, zero-radius slots are skipped rather than ending the
                // loop; their null entries are skipped by the toggle loop.
                if (area.damage_radius == 0)
                {
                    debugWorkHitTgtObj[idx] = null;
                    continue;
                }

                Transform workParentTrans = getBone(area.bone_name);

                debugWorkHitTgtObj[idx] = GameObject.Instantiate(prefObj);

                debugWorkHitTgtObj[idx].transform.SetParent(workParentTrans);
                debugWorkHitTgtObj[idx].transform.localPosition = new Vector3(area.position_x, area.position_y, area.position_z);
                // The prefab is scaled by the diameter, so a radius of 0.5 multiplies its scale by
                // 1.
                debugWorkHitTgtObj[idx].transform.localScale *= area.damage_radius * 2f;
            }
        }

        for (int idx = 0; idx < debugWorkHitTgtObj.Length; idx++)
        {
            if (debugWorkHitTgtObj[idx] != null)
                (debugWorkHitTgtObj[idx].GetComponent<MeshRenderer>()).enabled = visible;
        }
    }

    public void InitPC()
    {
        seatId = SeatNo.None;

        m_condition_manager.StartNormal(overheadPanel);

        buf = new IncompleteBufInfo();
        passib = new IncompletePassibInfo();
        serverStatus = new IncompleteStatusInfo();
        finalStatus = new StatusInfo();

        isMob = false;
        isDead = false;

        isHitStoping = false;
        // Setting the end time to now leaves no hit stop pending.
        hitStopEndTime = Time.time;

        aliveTime = 30;

        inputTypeQueueCnt = 0;

        moveDirection = Vector3.zero;
        forceVelocity = Vector3.zero;

        moveCancelTime = 0;

        jumpCount = 0;
        moveToPosFinished = true;

        isInitializedPos = false;
        isLandingWaiting = false;

        // The controller's remaining time starts at 30 seconds from now.
        remTime = Time.time + aliveTime;
        isOPC = false;

        // Restores normal playback speed on every clip after any change made while alive.
        foreach (AnimationState state in charAnim)
        {
            state.speed = 1;
        }

        SheatheCancel();
        
        // Weapon renderers are re-enabled before their references are dropped, so a hidden weapon
        // is not left invisible.
        if (weaponObjRenderer != null)
            weaponObjRenderer.enabled = true;
        
        if (leftWeaponObjRenderer != null)
            leftWeaponObjRenderer.enabled = true;

        weaponObj = null;
        weaponObjRenderer = null;
        leftWeaponObj = null;
        leftWeaponObjRenderer = null;
        if (attackCollisionManager != null)
        {
            attackCollisionManager.Dispose();
        }
        
        emotionEle = null;
        isEmotioning = false;
        isEmotionEnding = false;
    }
}
