/*
 * Works out, for an uncleared collect quest, which monsters in the current field drop an item
 * still needed, and hands that set of monster numbers to every node in DeliverTargetNodes.
 * OnUpdate runs refreshTargets and marks the node finished in the same call, so the node does its
 * work in one frame. refreshTargets reads live progress from SceneManager.questProgressManager and
 * uses getMonstersFromItem to match drop data to field mobs. It then merges into, or replaces,
 * each target node's set depending on AppendMonsterList. DeliverTargetNodes must be assigned
 * before OnUpdate, since it is iterated directly.
 */
namespace Torrelix.AutoGuide.ActionNode
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// <para>選択状態アクションノード</para>
    /// </summary>
    /// <remarks>納品ノードを作成してから使うこと</remarks>
    public class CheckCollectQuestActionNode : IActionNode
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
        /// アイテムを入手できるモンスターのリストを返す
        /// </summary>
        /// <param name="itemNo">取得したいアイテム</param>
        /// <returns></returns>
        IEnumerable<FieldMonster> getMonstersFromItem(int itemNo)
        {
            // フィールドにいるモンスターを取得
            var mobs = GlobalResources.GLOBAL_RESOURCES.fieldMonsterData.GetMobsInField(SceneManager.currentField.field_no);

            // アイテムドロップ可能なモンスターの情報を取得
            var drops = GlobalResources.GLOBAL_RESOURCES.monsterDropData.elements ?? new MonsterDropElement[0];
            // The outer loop runs over drop entries and the inner one over field mobs, so a mob
            // under several matching drop entries is yielded once per entry; the caller adds into
            // a HashSet, which drops the repeats. The scan is lazy and runs only when enumerated.
            foreach(var drop in System.Array.FindAll(drops, d => d.itemList.Contains(itemNo)))
            {
                foreach( var mob in mobs)
                {
                    if( mob.monster_no == drop.monster_id)
                        yield return mob;
                }
            }
        }

        /// <summary>
        /// ターゲット情報をリフレッシュ
        /// </summary>
        void refreshTargets()
        {
            // 納品モードでなければ、何もしない
            var info = SceneManager.questProgressManager.currentQuestProgressInfo;
            // The targetItem1..3 fields pair with itemCollectCounts[0..2] in the same order.
            var ele = info.element;
            // Each early return here skips the DeliverTargetNodes loop, so in a non-collect,
            // uncounted or cleared quest the target nodes keep their previous sets instead of
            // being cleared.
            if ((QuestElement.QUEST_KIND)ele.quest_kind != QuestElement.QUEST_KIND.COLLECT)
                return;

            // 未完了の課題が無ければ、何もしない
            if (info.itemCollectCounts == null) return;
            if( info.isCleared)
                return; // クリア済み

            // 対象のモンスターを取得
            HashSet<int> monsters = null;

            // 対象のモンスター取得
            if (info.itemCollectCounts.Length > 0)
            {
                // ターゲット[0]がのこってたら、討伐対象に追加
                if (ele.targetItem1.num > 0)
                {
                    // Remaining equals required minus collected. For example, num 5 with 3
                    // collected leaves 2, so monsters dropping the item are added; with 5
                    // collected it is 0 and the item is skipped.
                    if (ele.targetItem1.num - info.itemCollectCounts[0].Value > 0)
                    {
                        // The set is created only when an item is outstanding, so monsters stays
                        // null otherwise; the loop below treats null as empty.
                        if (monsters == null)
                            monsters = new HashSet<int>();
                        foreach( var mob in getMonstersFromItem(ele.targetItem1.id))
                            monsters.Add(mob.monster_no);
                    }
                }
                // ターゲット[1]がのこってたら、討伐対象に追加
                if (ele.targetItem2.num > 0)
                {
                    // Slots 2 and 3 also check the counts array length because it may hold fewer
                    // entries than there are targets; slot 1 is covered by the Length > 0 check.
                    if (info.itemCollectCounts.Length > 1)
                    {
                        if (ele.targetItem2.num - info.itemCollectCounts[1].Value > 0)
                        {
                            if (monsters == null)
                                monsters = new HashSet<int>();
                            foreach (var mob in getMonstersFromItem(ele.targetItem2.id))
                                monsters.Add(mob.monster_no);
                        }
                    }
                }
                // ターゲット[2]がのこってたら、討伐対象に追加
                if (ele.targetItem3.num > 0)
                {
                    if (info.itemCollectCounts.Length > 2)
                    {
                        if (ele.targetItem3.num - info.itemCollectCounts[2].Value > 0)
                        {
                            if (monsters == null)
                                monsters = new HashSet<int>();
                            foreach (var mob in getMonstersFromItem(ele.targetItem3.id))
                                monsters.Add(mob.monster_no);
                        }
                    }
                }
            }
            // DeliVerableMonsterデータ囲む
            foreach( var node in DeliverTargetNodes)
            {
                // 引数取得
                var set = node.GetParameter();
                // A null parameter is replaced by a new set, which is sent back below, so the node
                // holds a non-null set afterward.
                if (set == null)
                    set = new HashSet<int>();
                // Append (PreCheck) mode unions with what the node already held; otherwise the set
                // is cleared first so it holds exactly the current outstanding monsters, possibly
                // none.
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
                // SendParameter is called for every node, even when the set did not change.
                node.SendParameter(set);
            }
        }

        /// <summary>
        /// OnUpdate開始直前で一回呼ばれます
        /// </summary>
        public virtual void OnStart()
        {
            // Resetting here lets the node be run again; OnUpdate sets it back to true.
            IsFinish = false;
        }

        /// <summary>
        /// <para>毎フレーム呼ばれます</para>
        /// </summary>
        public virtual void OnUpdate()
        {
            // IsFinish becomes true right after the single refresh, so the node does not wait
            // across frames.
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
        /// OnFinish and OnFinally do nothing here; they are virtual so subclasses can override
        /// them.
        /// </summary>
        public virtual void OnFinally()
        {

        }

    }
}
