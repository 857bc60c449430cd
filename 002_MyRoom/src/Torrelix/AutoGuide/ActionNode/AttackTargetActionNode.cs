using UnityEngine;
using UnityEngine.AI;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Torrelix.AutoGuide.ActionNode
{
    public class AttackTargetActionNode : IDeliverablesAction<FieldPlayerController>, IActionNode, IMoveableAction, ISkillUsableAction
    {
        private static bool IsLoadedConst = false;
        private static float CONST_MELEE_TYPE_MAX_DISTANCE = 1f; //근접 캐릭터
        private static float CONST_MELEE_TYPE_MIN_DISTANCE = 0f; //근접 캐릭터
        private static float CONST_RANGED_TYPE_MIN_DISTANCE = 2f; //원거리 캐릭터
        private static float CONST_RANGED_TYPE_MAX_DISTANCE = 6f; //원거리 캐릭터
        private static float CONST_CONSUME_SKILL_INTERVAL = 5f;
    
        public AttackTargetActionNode()
        {
            if (IsLoadedConst == false)
            {
                LoadConsts();
            }
        }

        public AttackTargetActionNode(FieldPlayerController target)
        {
            SetTarget(target);
        }

        static void LoadConsts()
        {
            if (GlobalResources.GLOBAL_RESOURCES.constData.elements == null)
            {
                return;
            }

            ConstElement melee_min  = GlobalResources.GLOBAL_RESOURCES.constData.Find("Min_Melee_Attack_Range");
            ConstElement melee_max  = GlobalResources.GLOBAL_RESOURCES.constData.Find("Max_Melee_Attack_Range");
            ConstElement ranged_min = GlobalResources.GLOBAL_RESOURCES.constData.Find("Min_Ranged_Attack_Range");
            ConstElement ranged_max = GlobalResources.GLOBAL_RESOURCES.constData.Find("Max_Ranged_Attack_Range");
            ConstElement consume_interval = GlobalResources.GLOBAL_RESOURCES.constData.Find("Consume_Skill_Interval");

            if (melee_min  != null) CONST_MELEE_TYPE_MIN_DISTANCE  = float.Parse(melee_min.value[0]);
            if (melee_max  != null) CONST_MELEE_TYPE_MAX_DISTANCE  = float.Parse(melee_max.value[0]);
            if (ranged_min != null) CONST_RANGED_TYPE_MIN_DISTANCE = float.Parse(ranged_min.value[0]);
            if (ranged_max != null) CONST_RANGED_TYPE_MAX_DISTANCE = float.Parse(ranged_max.value[0]);
            if (consume_interval != null) CONST_CONSUME_SKILL_INTERVAL = float.Parse(consume_interval.value[0]);

            IsLoadedConst = true;
        }

        //본 Node의 완료 여부, true면 OnFinish(반환값에 의한 결과값 처리까지 완료됨) 메소드를 호출한다(완료된 이후에는 종료전 최종갱신(해제 등)시에만 호출된다).
        public bool IsFinish { get; protected set; }
        //후속 Node(결과값에 의해 실행될 다음 Node)
        [SerializeField] public IActionNode NextNode { get; set; }

        public Vector3 SimulateInputDirection
        {
            get
            {
                if (moveActionNode != null)
                {
                    return moveActionNode.SimulateInputDirection;
                }

                return savedSimulateInputDirection;
            }
            set
            {
                savedSimulateInputDirection = value;
            }
        }
        public SkillInstance SimulateInputSkill
        {
            get
            {
                if (moveActionNode == null)
                {
                    return savedSimulateInputSkill;
                }

                return moveActionNode.SimulateInputSkill;
            }
            private set
            {
                savedSimulateInputSkill = value;
            }
        }

        public FieldPlayerController SimulateInputSkillTarget
        {
            get
            {
                return targetEnemyController;
            }
        }

        public void SendParameter(FieldPlayerController parameter)
        {
            if(parameter == null)
            {
                return;
            }

            SetTarget(parameter);
        }

        public FieldPlayerController GetParameter()
        {
            return targetEnemyController;
        }

        private bool isAttacking = false;
        private FieldPlayerController targetEnemyController;
        private NavMeshObstacle targetEnemyObstacle;
        private float keyInputDelay;
        private MoveBaseActionNode moveActionNode;
        private float lastConsumeSkillTime;
        private SkillInstance savedConsumeSkillInstance;
        private float savedDirection = -1f;
        private SkillInstance savedSimulateInputSkill;
        private Vector3 savedSimulateInputDirection = Vector3.zero;

        //타겟(공격 대상)을 설정한다.
        public void SetTarget(FieldPlayerController target)
        {
            targetEnemyController = target;
            isAttacking = false;
        }

        //함수시작시 1회 호출
        public virtual void OnStart()
        {
            savedConsumeSkillInstance = null;
            SimulateInputDirection = Vector3.zero;
            IsFinish = false;
        }

        private void updateActionNode(IActionNode actionNode)
        {
            if (actionNode.IsFinish)
            {
                actionNode.OnFinish();
                AutoGuideUtils.DestroyNode(actionNode, true);
            }
            else
            {
                actionNode.OnUpdate();
            }
        }

        //사용 가능한 스킬이 있는지 여부
        bool IsUsableSkill(FieldPlayerController target)
        {
            SkillInstance usableSkill;
            Vector3 direction;
            return getUsableSkill(target, out usableSkill, out direction);
        }
 
        //사용 가능한 스킬이 있는지 검사
        //사용 가능한 스킬이 있는 경우 사용할 스킬을 참조하고 있는 스킬로 반환한다.
        bool getUsableSkill(FieldPlayerController target, out SkillInstance targetSkill, out Vector3 targetDirection)
        {
            PlayerController owner = AutoGuideStatus.Current.Owner;
            Cylinder[] damageAreaList = target.damage_areaS;

            if (owner.isJumping == true)
            {
                targetSkill = null;
                targetDirection = Vector3.zero;
                return false;
            }

            SkillInstance skillInstance = getCandidateSkill();
            SkillInstance closestSkillInstance = null;
            float closestDistance = float.MaxValue;
            Vector3 closestPosition = owner.transform.position;

            if (skillInstance != null && skillInstance.IsReadyInput == true)
            {
                int autoSkillRange = skillInstance.normalSkill.auto_skill_range;
                float minSkillRange = skillInstance.normalSkill.min_range;
                float maxSkillRange = skillInstance.normalSkill.max_range;

                //사거리가 지정되지 않은 스킬은 기본 사거리를 사용한다.
                if (minSkillRange == 0f && maxSkillRange == 0f)
                {
                    if (autoSkillRange == 2)
                    {
                        minSkillRange = CONST_RANGED_TYPE_MIN_DISTANCE;
                        maxSkillRange = CONST_RANGED_TYPE_MAX_DISTANCE;
                    }
                    else
                    {
                        minSkillRange = CONST_MELEE_TYPE_MIN_DISTANCE;
                        maxSkillRange = CONST_MELEE_TYPE_MAX_DISTANCE;
                    }
                }

                if (minSkillRange <= 0f)
                {
                    minSkillRange = float.MinValue;
                }

                //몬스터가 범위에 들었는지 확인
                for (int i = 0; i < damageAreaList.Length; i++)
                {
                    Cylinder damageArea = damageAreaList[i];

                    Vector3 direction = damageArea.Center - owner.transform.position;
                    direction.y = 0;

                    float distance = direction.magnitude - damageArea.Radius;

                    if (distance >= closestDistance)
                    {
                        continue;
                    }

                    if (owner.isAnyAction() == false && moveActionNode != null && moveActionNode.IsFinish == false)
                    {
                        //이동 중에는 사거리 중간 지점보다 멀리 있는 대상만 선택한다.
                        if ((minSkillRange + maxSkillRange) * 0.5f >= distance)
                        {
                            continue;
                        }

                        if (distance >= maxSkillRange)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (distance <= minSkillRange || distance >= maxSkillRange)
                        {
                            continue;
                        }

                        //목표 지점으로의 회전을 체크한다.
                        if (owner.isAnyAction() == true)
                        {
                            float angle = Quaternion.Angle(owner.transform.rotation, Quaternion.LookRotation(direction));

                            if (angle >= (autoSkillRange == 2 ? 5.0f : 30.0f))
                            {
                                continue;
                            }
                        }
                    }

                    closestDistance = distance;
                    closestSkillInstance = skillInstance;
                    closestPosition = damageArea.Center;
                }
            }

            targetSkill = closestSkillInstance;
            targetDirection = closestPosition - owner.transform.position;
            targetDirection.y = 0;

            return closestSkillInstance != null;
        }

        private void createShuffleIndex(int count, out int[] indexList)
        {
            indexList = new int[count];

            for(int i = 0; i < count; i++)
            {
                indexList[i] = i;
            }

            for(int i = 0; i < count; i++)
            {
                int randomIndex = Random.Range(0, count);
                int current = indexList[i];

                indexList[i] = indexList[randomIndex];
                indexList[randomIndex] = current;
            }
        }

        //현재 사용할 스킬을 체크한다.
        private SkillInstance getCandidateSkill()
        {
            PlayerController owner = AutoGuideStatus.Current.Owner;
            SkillElement usingSkillElement = owner.UsingSkillElement();
            int[] shuffleIndexList;

            #region 스킬 캔슬 시스템
            //사용한 스킬에 의한 연계 마스터리가 존재할 경우, 마지막으로 사용한 스킬을 우선 사용(이단 찌르기)
            if (usingSkillElement != null)
            {
                if (usingSkillElement.derivation_type == 1)
                {
                    return owner.LastSkillInstance;
                }
            }
            #endregion

            if (owner.isAnyAction() == true)
            {
                return null;
            }

            if(Time.time - lastConsumeSkillTime <= CONST_CONSUME_SKILL_INTERVAL)
            {
                return owner.DefaultAttackSkill;
            }

            if (savedConsumeSkillInstance != null)
            {
                if (savedConsumeSkillInstance.IsReadyInput)
                {
                    return savedConsumeSkillInstance;
                }
            }

            createShuffleIndex(owner.ShortcutButtonCount, out shuffleIndexList);

            savedConsumeSkillInstance = null;

            for (int i = 0; i < shuffleIndexList.Length; i++)
            {
                UGUI.SkillTouchButtonController shortcutButton = owner.GetShortcutButton(shuffleIndexList[i]);

                if(shortcutButton == null)
                {
                    continue;
                }

                if(shortcutButton.skillInstance == null)
                {
                    continue;
                }

                if (shortcutButton.IsUnavailable)
                {
                    continue;
                }

                if (shortcutButton.notUseButton == true)
                {
                    continue;
                }

                if (shortcutButton.kind != ShortcutKind.Skill && shortcutButton.kind != ShortcutKind.SkillBoost)
                {
                    continue;
                }

                if (shortcutButton.skillInstance.IsReadyInput == false)
                {
                    continue;
                }

                if(shortcutButton.skillInstance.normalSkill.auto_skill_target != 2)
                {
                    continue;
                }

                savedConsumeSkillInstance = shortcutButton.skillInstance;

                return savedConsumeSkillInstance;
            }

            return owner.DefaultAttackSkill;
        }

        //타겟 몬스터의 장애물 설정을 비활성화 상태로 전환
        private void setCurrentTargetObstacle()
        {
            removeCurrentTargetObstacle();

            targetEnemyObstacle = targetEnemyController.navMeshObstacle;

            if (targetEnemyObstacle != null)
            {
                targetEnemyObstacle.enabled = false;
            }
        }

        //타겟 몬스터의 장애물 설정을 활성화 상태로 복구
        private void removeCurrentTargetObstacle()
        {
            if (targetEnemyObstacle != null)
            {
                targetEnemyObstacle.enabled = true;
                targetEnemyObstacle = null;
            }
        }

        //세부 로직 구현
        public virtual void OnUpdate()
        {
            PlayerController owner = AutoGuideStatus.Current.Owner;
            float halfHeight, radius, range;
            Vector3 d;
            SkillInstance currentSkillInstance;
            Vector3 targetDirection;
            Vector3 pos;

            if (owner == null)
            {
                return;
            }

            SimulateInputSkill = null;

            if (0 < keyInputDelay)
            {
                SimulateInputDirection = Vector3.zero;
                keyInputDelay -= Time.deltaTime * owner.attackSpeed;
                return;
            }

            if (targetEnemyController == null)
            {
                IsFinish = true;
                return;
            }

            if(targetEnemyController.IsDead)
            {
                IsFinish = true;
                return;
            }

            if (isAttacking)
            {
                if (getUsableSkill(targetEnemyController, out currentSkillInstance, out targetDirection) == false)
                {
                    isAttacking = false;
                    SimulateInputDirection = Vector3.zero;
                    return;
                }

                keyInputDelay = 0.5f;
                SimulateInputSkill = currentSkillInstance;
                SimulateInputDirection = targetDirection;

                //기본 공격이 아닌 스킬을 사용한 경우 사용 시간을 기록한다.
                if (ReferenceEquals(currentSkillInstance, owner.GetShortcutButton(3).skillInstance) == false
                    && ReferenceEquals(currentSkillInstance, owner.DefaultAttackSkill) == false)
                {
                    savedConsumeSkillInstance = null;
                    lastConsumeSkillTime = Time.time;
                }

                return;
            }

            pos = targetEnemyController.transform.position;

            //높이 구하기
            halfHeight = targetEnemyController.damage_areaS[0].HalfHeight;
            radius     = targetEnemyController.damage_areaS[0].Radius;

            SkillInstance skillInstance = getCandidateSkill();

            if (skillInstance != null)
            {
                if (skillInstance.normalSkill.auto_skill_range == 2)
                {
                    d = owner.transform.position - pos;

                    if (Mathf.Abs(d.y) <= owner.hitHeight + halfHeight)
                    {
                        d.y = 0;
                        range = (CONST_RANGED_TYPE_MIN_DISTANCE + CONST_RANGED_TYPE_MAX_DISTANCE) * 0.5f + radius;

                        if (d.magnitude < range)
                        {
                            pos += Quaternion.AngleAxis(-10f, Vector3.up) * (d.normalized * range);
                        }
                    }
                }
            }
            else
            {
                d = owner.transform.position - pos;
                d.y = 0;

                range = CONST_RANGED_TYPE_MAX_DISTANCE + radius;
                pos += Quaternion.AngleAxis(savedDirection * 30f, Vector3.up) * (d.normalized * range);

                NavMeshHit hit;
                if (NavMesh.SamplePosition(pos, out hit, 3f, NavMesh.AllAreas) == false)
                {
                    savedDirection *= -1f;
                }
            }

            if (moveActionNode == null || moveActionNode.IsFinish == true)
            {
                removeCurrentTargetObstacle();
                setCurrentTargetObstacle();

                if (moveActionNode == null)
                {
                    moveActionNode = new MoveBaseActionNode();
                    moveActionNode.SetTargetPosition(pos);
                }

                moveActionNode.OnStart();
            }

            moveActionNode.SetTargetPosition(pos);
            updateActionNode(moveActionNode);

            if (IsUsableSkill(targetEnemyController) == true)
            {
                if (moveActionNode != null)
                {
                    AutoGuideUtils.DestroyNode(moveActionNode, true);
                    moveActionNode = null;
                }

                isAttacking = true;
            }
        }

        public virtual void OnFinish()
        {

        }
        public virtual void OnFinally()
        {
            removeCurrentTargetObstacle();

            if (moveActionNode != null)
            {
                AutoGuideUtils.DestroyNode(moveActionNode, true);
                moveActionNode = null;
            }
        }
    }
}
