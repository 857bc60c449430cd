/*
 * For an uncleared defeat quest, collects the ids from targetMob1..3 whose required count still
 * exceeds the matching mobDefeatCounts entry, and hands that set to every node in
 * DeliverTargetNodes. OnUpdate runs refreshTargets and marks the node finished in the same call.
 * AppendMonsterList picks whether each target node's existing set is merged into or replaced.
 * DeliverTargetNodes must be assigned before OnUpdate, since it is iterated directly.
 */
namespace Torrelix.AutoGuide.ActionNode
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// <para>選択状態アクションノード</para>
    /// </summary>
    /// <remarks>納品ノードを作成してから使うこと</remarks>
    public class CheckDefeatQuestActionNode : IActionNode
    {
        /// <summary>既存のデータにモンスターリストを追加するか(PreCheckモード用)</summary>
        public bool AppendMonsterList;
        /// <summary>納品課題ノードリスト</summary>
        public IDeliverablesAction<HashSet<int>>[] DeliverTargetNodes;

        /// <summary>
        /// <para>完了しているかどうかを取得、継承先で設定可能</para>
        /// </summary>
        public bool IsFinish { get; protected set; }

        /// <summary>
        /// <para>次に実行するアクションノード設定</para>
        /// </summary>
        [SerializeField]
        public IActionNode NextNode { get; set; }

        /// <summary>
        /// ターゲット情報をリフレッシュ
        /// </summary>
        void refreshTargets()
        {
            // 納品モードでなければ、何もしない
            var info = SceneManager.questProgressManager.currentQuestProgressInfo;
            // The targetMob1..3 fields pair with mobDefeatCounts[0..2] in the same order.
            var ele = info.element;
            // Each early return skips the DeliverTargetNodes loop, so the target nodes keep their
            // previous sets rather than being emptied.
            if ((QuestElement.QUEST_KIND)ele.quest_kind != QuestElement.QUEST_KIND.DEFEAT)
                return;

            // 未完了の課題が無ければ、何もしない
            if (info.mobDefeatCounts == null) return;
            if (info.isCleared)
                return; // クリア済み

            // 対象のモンスターを取得
            HashSet<int> monsters = null;

            // 対象のモンスター取得
            if (info.mobDefeatCounts.Length > 0)
            {
                // ターゲット[0]がのこってたら、討伐対象に追加
                if (ele.targetMob1.num > 0)
                {
                    // For example, num 10 with 7 defeated leaves 3, so the id is added; at 10 or
                    // more defeated the slot is skipped.
                    if (ele.targetMob1.num - info.mobDefeatCounts[0].Value > 0)
                    {
                        if (monsters == null)
                            monsters = new HashSet<int>();
                        // The target id itself is the monster number, with no lookup in drop or
                        // field data.
                        monsters.Add(ele.targetMob1.id);
                    }
                }
                // ターゲット[1]がのこってたら、討伐対象に追加
                if (ele.targetMob2.num > 0)
                {
                    // Slots 2 and 3 check the array length as well, since the counts may cover
                    // fewer slots than the quest defines.
                    if (info.mobDefeatCounts.Length > 1)
                    {
                        if (ele.targetMob2.num - info.mobDefeatCounts[1].Value > 0)
                        {
                            if (monsters == null)
                                monsters = new HashSet<int>();
                            monsters.Add(ele.targetMob2.id);
                        }
                    }
                }
                // ターゲット[2]がのこってたら、討伐対象に追加
                if (ele.targetMob3.num > 0)
                {
                    if (info.mobDefeatCounts.Length > 2)
                    {
                        if (ele.targetMob3.num - info.mobDefeatCounts[2].Value > 0)
                        {
                            if (monsters == null)
                                monsters = new HashSet<int>();
                            monsters.Add(ele.targetMob3.id);
                        }
                    }
                }
            }
            // DeliVerableMonsterデータ囲む
            foreach (var node in DeliverTargetNodes)
            {
                // 引数取得
                var set = node.GetParameter();
                // A null parameter is replaced by a new set, which is sent back so the node ends
                // up with a non-null set.
                if (set == null)
                    set = new HashSet<int>();
                // Append mode adds to the node's existing monsters; otherwise the set is cleared
                // first, so a quest with nothing outstanding leaves the node with an empty set.
                if (AppendMonsterList)
                {
                    if (monsters != null)
                    {
                        foreach (var mob in monsters)
                        {
                            set.Add(mob);
                        }
                    }
                }
                else
                {
                    set.Clear();
                    if (monsters != null)
                    {
                        foreach (var mob in monsters)
                        {
                            set.Add(mob);
                        }
                    }
                }
                // The set is sent back to every node, changed or not.
                node.SendParameter(set);
            }
        }

        /// <summary>
        /// OnUpdate開始直前で一回呼ばれます
        /// </summary>
        public virtual void OnStart()
        {
            // Resetting here allows the node to run again.
            IsFinish = false;
        }

        /// <summary>
        /// <para>毎フレーム呼ばれます</para>
        /// </summary>
        public virtual void OnUpdate()
        {
            // The refresh runs once and IsFinish is set at once, so the node completes in a single
            // update.
            refreshTargets();
            IsFinish = true;
        }

        /// <summary>
        /// OnUpdateの最終フレームに一回呼ばれます
        /// </summary>
        public virtual void OnFinish()
        {

        }

        /// <summary>
        /// OnFinish and OnFinally have empty bodies; they are virtual so subclasses can add
        /// behaviour.
        /// </summary>
        public virtual void OnFinally()
        {

        }
    }
}
