using UnityEngine;
using System;
using UGUI;

namespace Torrelix.AutoGuide.ActionNode
{
    /// <summary>
    /// アイテム使用
    /// </summary>
    public class ConsumeItemActionNode : IActionNode
    {
        /// <summary>
        /// 使用するアイテムIDリスト
        /// </summary>
        public int[] TargetItemIdList;

        /// <summary>
        /// キャラが死んだ場合、対象のアイテムを持っていなかった場合は処理スキップする
        /// </summary>
        public bool skipWhenNoItems = true;

        public ConsumeItemActionNode() { }

        /// <summary>
        /// 実行終了判定
        /// </summary>
        public bool IsFinish { get; private set; } = false;

        /// <summary>
        /// 遷移先のアクションノード
        /// </summary>
        [SerializeField]
        public IActionNode NextNode { get; set; } = null;

        /// <summary>
        /// ショートカットに登録された対象の回復アイテムを使用
        /// </summary>
        private bool consumeItem()
        {
            // Walks the shortcut buttons in index order and acts on at most one item button per
            // call.
            int shortcutCount = AutoGuideStatus.Current.Owner.ShortcutButtonCount;
            bool matchedUnusable = false;
            for (int shortcutIndex = 0; shortcutIndex < shortcutCount; ++shortcutIndex)
            {
                SkillTouchButtonController button = AutoGuideStatus.Current.Owner.GetShortcutButton(shortcutIndex);
                if (button.kind != ShortcutKind.Item)
                {
                    continue;
                }

                // A dead player, a button on cooldown or an item already in use skips this button,
                // but later buttons are still checked.
                if (PlayerController.inst.IsDead || button.CooltimeRemain > 0.0f || button.isItemUsing)
                {
                    continue;
                }

                if (button.notUseButton)
                {
                    continue;
                }

                if (button.itemInfo == null)
                {
                    continue;
                }

                // TargetItemIdList must be non-null; Array.IndexOf throws on a null array.
                if (Array.IndexOf(this.TargetItemIdList, button.itemInfo.m_itemNo) < 0)
                {
                    continue;
                }

                // When the recovery item is not usable at the current HP and SP state, later buttons
                // are still checked; if none is usable, the work is counted as done without queueing any use.
                if (!ItemUtil.UseCheckRecoveryItem(button.itemElement, PlayerController.inst.isHPMax, PlayerController.inst.isSPMax))
                {
                    matchedUnusable = true;
                    continue;
                }

                // ボタンを押下
                ShortCutManager.m_inst.AllItemUseFlag(true);
                // Queues the button's priority for the shortcut manager rather than using the item
                // here.
                ShortCutManager.m_inst.ItemUseArrayAdd(button.priority);

                return true;
            }
            return matchedUnusable;
        }

        /// <summary>
        /// 開始
        /// </summary>
        public void OnStart()
        {
            this.IsFinish = false;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public void OnUpdate()
        {
            // The non-short-circuit | always calls consumeItem, so with skipWhenNoItems true an
            // item use is still tried once and the node finishes even when nothing matched. With
            // it false, the node repeats every update until a matching button is found.
            this.IsFinish = this.skipWhenNoItems | this.consumeItem();
        }

        /// <summary>
        /// 終了
        /// </summary>
        public void OnFinish()
        {
        }

        /// <summary>
        /// 処理完了後
        /// </summary>
        public void OnFinally()
        {
        }
    }
}
