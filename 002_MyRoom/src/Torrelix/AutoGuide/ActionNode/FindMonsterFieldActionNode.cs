/*
 * Turns a set of registered monster numbers into the matching field monster data entries for the
 * current field, then hands one entry to downstream nodes when the node finishes. The condition
 * passes while FieldMonsterList is non-null. Reading that property builds the list lazily and
 * caches it. SetMonsterList clears the cache and the index, so the next read rebuilds the list
 * from the new set. OnFinish delivers the entry at currentIndex and can advance the index, so
 * repeated runs step through the entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Torrelix.AutoGuide.ActionNode
{
    public class FindMonsterFieldActionNode : ConditionBaseActionNode
        , IDeliverablesAction<HashSet<int>>
    {
        private HashSet<int> registeredMonsterNoList;
        private List<FieldMonster> savedFieldMonsterList;
        /// <summary>
        /// When true, each OnFinish moves to the next entry, so with 3 entries successive runs
        /// deliver indices 0, 1, 2, 0.
        /// </summary>
        public bool RotateIndex = false;
        private int currentIndex = 0;
        public IDeliverablesAction<FieldMonster>[] DeliverTargetNodes;

        public FindMonsterFieldActionNode()
            : base(findEnemyFieldCondition)
        {
        }

        static bool findEnemyFieldCondition(IActionNode sender)
        {
            FindMonsterFieldActionNode node = sender as FindMonsterFieldActionNode;

            return node.FieldMonsterList != null;
        }


        public List<FieldMonster> FieldMonsterList
        {
            get
            {
                // The cache stays null after a rebuild that found nothing, so every read retries
                // the lookup until at least one entry matches.
                if (this.savedFieldMonsterList == null)
                {
                    refreshFieldMonsterList();
                }

                return this.savedFieldMonsterList;
            }
        }

        void refreshFieldMonsterList()
        {
            // Cleared first so both early returns below leave the cache empty rather than stale.
            this.savedFieldMonsterList = null;

            if (SceneManager.currentField == null || this.registeredMonsterNoList == null)
            {
                return;
            }

            List<FieldMonster> fieldMonsterList = new List<FieldMonster>();

            foreach(var fieldMonsterNo in registeredMonsterNoList)
            {
                var fieldMonster = GlobalResources.GLOBAL_RESOURCES.fieldMonsterData.find(SceneManager.currentField.field_no, fieldMonsterNo);
                if (fieldMonster != null)
                {
                    fieldMonsterList.Add(fieldMonster);
                }
            }
            
            // An empty result stays null instead of an empty list, which makes the condition fail
            // and keeps OnFinish from indexing into an empty list.
            if (fieldMonsterList.Count > 0)
            {
                this.savedFieldMonsterList = fieldMonsterList;
            }
        }

        public void SetMonsterList(HashSet<int> list)
        {
            // Resetting the index together with the cache keeps an old position from carrying over
            // to a different monster set.
            this.currentIndex = 0;
            this.savedFieldMonsterList = null;
            this.registeredMonsterNoList = list;
        }

        public HashSet<int> GetMonsterList()
        {
            return this.registeredMonsterNoList;
        }

        public void SendParameter(HashSet<int> list)
        {
            this.SetMonsterList(list);
        }

        public HashSet<int> GetParameter()
        {
            return this.GetMonsterList();
        }

        public override void OnFinish()
        {
            if( DeliverTargetNodes != null )
            {
                List<FieldMonster> fieldMonsterList = FieldMonsterList;
                if (fieldMonsterList != null)
                {
                    // Wraps the index back to the start if the stored index is past the end of the
                    // current list.
                    if (currentIndex >= fieldMonsterList.Count)
                    {
                        currentIndex = 0;
                    }

                    FieldMonster monster = fieldMonsterList[currentIndex];
                    if (DeliverTargetNodes.Length > 0)
                    {
                        for (int i = 0; i < DeliverTargetNodes.Length; i++)
                        {
                            DeliverTargetNodes[i].SendParameter(monster);
                        }
                    }

                    if(RotateIndex)
                    {
                        // Modulo keeps the index in range, e.g. with a count of 3 an index of 2
                        // becomes (2 + 1) % 3 = 0.
                        currentIndex = ( currentIndex + 1 ) % fieldMonsterList.Count;
                    }
                }
            }
        }
    }
}
