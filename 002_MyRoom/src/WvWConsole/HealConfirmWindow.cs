/*
 * Confirmation dialog for healing a territory object. Create loads the prefab, hands the element
 * and crystal cost to the base window, shows the heal amount for the given rank and cost, and
 * stores the callback that receives the bool answer.
 */
using System;
using UnityEngine;

namespace WvWConsole
{
    /// 領地回復の確認画面
    public class HealConfirmWindow : WvWObjectConsoleConfirmWindow
    {
        // 変数
        [SerializeField]
        private UILabel m_heal_point_name_label;
        [SerializeField]
        private UILabel m_heal_point_value_label;
        
        /// 生成
        public static HealConfirmWindow Create(Action<bool> result, WvWControlObjectMenuElement element, int cost_crystal, int  wvw_rank)
        {
            HealConfirmWindow script = CommonApiBase.CreateUi(
                    GameConstants.UI_ROOT_PATH,
                    "ui/WvW/HealConfirmWindow").GetComponent<HealConfirmWindow>();

            script.SetData(element, cost_crystal);
            // The heal amount comes from element.HealInfo and depends on both the WvW rank and the
            // crystal cost.
            script.SetHealPoint(element.HealInfo.GetHealPoint(wvw_rank, cost_crystal));
            script.Result = result;

            return script;
        }

        protected override void Awake()
        {
            base.Awake();
            // The name label is set in Awake, which runs when the prefab is instantiated, so it is
            // in place before Create fills the value label.
            m_heal_point_name_label.text = StringTable.GetStringTable(StringTable.TableData.p_00160);
        }

        // 設定
        public void SetHealPoint(int value)
        {
            m_heal_point_value_label.text = value.ToString();
        }
    }
}
