/*
 * Branching action node. OnStart calls the delegate given to the constructor, passing the node
 * itself, and stores the boolean result. NextNode then returns TrueNode or FalseNode based on that
 * result. IsFinish is always true, so the node finishes in the same frame it starts. Before
 * OnStart runs, the stored result is false, so NextNode yields FalseNode.
 */
using UnityEngine;

namespace Torrelix.AutoGuide.ActionNode
{
    public class ConditionBaseActionNode : IActionNode
    {
        /// <summary>
        /// 分岐条件の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        public delegate bool ConditionDelegate(IActionNode sender);

        /// <summary>
        /// 分岐条件
        /// </summary>
        protected ConditionDelegate currentCondition;

        /// <summary>
        /// 条件実行結果
        /// </summary>
        bool conditionResult = false;

        /// <summary>
        /// 条件がtrueの時に遷移するアクション
        /// </summary>
        [SerializeField]
        public IActionNode TrueNode { get; set; }

        /// <summary>
        /// 条件がfalseの時に遷移するアクション
        /// </summary>
        [SerializeField]
        public IActionNode FalseNode { get; set; }

        /// <summary>
        /// 条件判定アクションノードは、毎フレームの判定実行で必ず終了する扱い
        /// </summary>
        public bool IsFinish { get => true; }

        /// <summary>
        /// 遷移先のアクションノード
        /// 条件判定結果により、遷移先ノードを変更する
        /// </summary>
        public IActionNode NextNode
        {
            get
            {
                if (conditionResult)
                {
                    return TrueNode;
                }
                else
                {
                    return FalseNode;
                }
            }
            // The setter writes only TrueNode. FalseNode has to be set through its own property.
            set
            {
                TrueNode = value;
            }
        }

        /// <summary>
        /// The delegate is stored without a check. If it is null, OnStart throws when it invokes
        /// it.
        /// </summary>
        public ConditionBaseActionNode(ConditionDelegate condition)
        {
            this.currentCondition = condition;
        }

        /// <summary>
        /// 開始
        /// </summary>
        public virtual void OnStart()
        {
            // The condition is evaluated once per start. Later changes in state do not affect
            // NextNode until OnStart runs again.
            this.conditionResult = this.currentCondition(this);
        }

        /// <summary>
        /// 更新
        /// </summary>
        public virtual void OnUpdate()
        {
        }

        /// <summary>
        /// 終了
        /// </summary>
        public virtual void OnFinish()
        {
        }

        /// <summary>
        /// 処理完了後
        /// </summary>
        public virtual void OnFinally()
        {
        }
    }
}
