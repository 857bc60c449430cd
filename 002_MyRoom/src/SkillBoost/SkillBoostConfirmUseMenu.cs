/*
 * Instantiates a confirmation dialog from a prefab, shows the cost against the amount held and the
 * boost's effect and cool times, then reports the player's choice through a bool callback and
 * destroys itself. Awake installs a do-nothing callback and fills the fixed labels. The caller
 * then assigns dstResult and calls SetJexp and SetSkillBoostEffectTime. A click or the back key
 * invokes the callback with true (use) or false (cancel) before destroying the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SkillBoost
{
    /// <summary>
    /// スキルブーストの使用確認メニュー
    /// </summary>
    public class SkillBoostConfirmUseMenu : UiPanelControl
    {
        [SerializeField] private UILabel titleLabel;
        [SerializeField] private UILabel messageLabel;
        [SerializeField] private UILabel possessionJexpTextLabel;
        [SerializeField] private UILabel possessionJexpLabel;
        [SerializeField] private UILabel comfirmMassageLabel;
        [SerializeField] private UILabel useButtonLabel;
        [SerializeField] private GameObject useButton;
        [SerializeField] private UISprite useButtonSprite;
        [SerializeField] private Collider useButtonCollider;
        [SerializeField] private GameObject cancelButton;
        [SerializeField] private UILabel cancelButtonLabel;

        UIFocusableComponent focusCom;
        /// <summary>
        /// Awake replaces this with a no-op, so the callback can be invoked even if the caller
        /// never assigns one, as long as nothing assigns null later.
        /// </summary>
        private Action<bool> _dstResult;
        public Action<bool> dstResult
        {
            // Only the setter is public, so outside code can supply the handler but cannot read or
            // invoke it.
            protected get
            {
                return _dstResult;
            }
            set
            {
                _dstResult = value;
            }
        }

        public static SkillBoostConfirmUseMenu Create()
        {
            var addObjects = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Prefabs/Gacha/SkillBoostConfirmUseMenu");
            var confirmUseMenu = addObjects.GetComponent<SkillBoostConfirmUseMenu>();
            return confirmUseMenu;
        }

        protected override void Awake()
        {
            base.Awake();
            // A caller that assigns dstResult after Awake has run replaces this placeholder.
            dstResult = delegate(bool res) {};
            SetText();
        }

        /// <summary>
        /// 各ラベルのテキストを表示させる
        /// </summary>
        private void SetText()
        {
            titleLabel.text = StringTable.GetStringTable(StringTable.TableData.ET_STAMINA_CURE_SINGLE);
            useButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ET_STAMINA_CURE_USE);
            cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);
            possessionJexpTextLabel.text = StringTable.GetStringTable(StringTable.TableData.JEWEL_SKILL_STOCK);
        }

        /// <summary>
        /// 必要数と所持数を表示する
        /// </summary>
        public void SetJexp(int needJexp, int possessionJexp)
        {
            possessionJexpLabel.text = possessionJexp.ToString();
            // Equal amounts pass. For example, need 5 and hold 3 gives false, so the held count
            // turns red, the use button's collider is disabled so it cannot be clicked, and its
            // sprite and label turn grey.
            bool   canComfirm = needJexp <= possessionJexp;
            possessionJexpLabel.color = canComfirm? Color.white : Color.red;
            // The confirm message is formatted with the required amount only; the held amount is
            // shown separately above.
            comfirmMassageLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.JEWEL_SKILL_CONFIRM_MSG), needJexp);
            useButtonCollider.enabled = canComfirm;
            useButtonSprite.color = canComfirm? Color.white : Color.grey;
            useButtonLabel.color = canComfirm? Color.white : Color.grey;

            // Focus navigation is built only here, so SetJexp must be called for the buttons to be
            // focusable. Each call creates a new focus component.
            SetFocus();
        }

        /// <summary>
        /// 効果時間とクールタイムを表示する
        /// </summary>
        public void SetSkillBoostEffectTime(int effectTime, int coolTime)
        {
            messageLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.JEWEL_SKILL_CONFIRM_INFO), effectTime, coolTime);
        }

        /// <summary>
        /// 子が押された時の挙動
        /// </summary>
        /// <param name="component">Component.</param>
        public override void OnChildClick(GameObject component)
        {
            ClickTask(component);
        }

        /// <summary>
        /// クリック
        /// </summary>
        private void ClickTask(GameObject button)
        {
            string buttonName = button.name;
            // Buttons are told apart by GameObject name. Clicks on children with any other name
            // are ignored.
            if (buttonName == "BackCmdBtn")
            {
                ClickCancel();
                return;
            }

            if (buttonName == "CommandBtn")
            {
                ClickUse();
                return;
            }
        }

        /// <summary>
        /// バックキー
        /// </summary>
        public override void OnBackKey()
        {
            ClickCancel();
        }

        /// <summary>
        /// キャンセル
        /// </summary>
        private void ClickCancel()
        {
            // The result is delivered before destruction, so the handler runs while the menu still
            // exists.
            dstResult(false);

            // Unity's overloaded bool check skips Destroy if the object is already destroyed.
            if (gameObject) 
            {
                UnityEngine.Object.Destroy(gameObject);
            }
        }

        /// <summary>
        /// 使う
        /// </summary>
        private void ClickUse()
        {
            dstResult(true);

            if (gameObject)
            {
                UnityEngine.Object.Destroy(gameObject);
            }
        }

        /// <summary>
        /// フォーカスを当てる
        /// </summary>
        private void SetFocus()
        {
            List<GameObject> focusObj = GetFocusObjList();

            focusCom = UIFocusableComponent.CreateAndSetFocus(
                focusObj.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
            // Registers the cancel button as the target for the focus component's cancel action.
            focusCom.SetCancelButtonChange(cancelButton);
        }

        // フォーカスをあてるオブジェクトのリストを取得する
        private List<GameObject> GetFocusObjList()
        {
            List<GameObject> focusObj = new List<GameObject>();
            // The use button is added first and cancel second, which sets their order in the focus
            // list.
            focusObj.Add(useButton);
            focusObj.Add(cancelButton);

            return focusObj;
        }
    }
}
