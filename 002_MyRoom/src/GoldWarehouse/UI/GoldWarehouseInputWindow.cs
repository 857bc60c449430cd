/*
 * A modal panel where the player enters a money amount, with labels for title, message, deposit
 * balance and cash on hand, plus enter and cancel buttons. A caller gets an instance from Create,
 * fills each label through the write-only string properties, toggles the enter button with
 * EnterButtonEnabled and subscribes to the three events. The panel holds no amount logic itself:
 * clicks, the back key and submitted text are only relayed to those events. Keyboard or pad focus
 * is set up in Start, after the serialized references are in place.
 */
using System;
using UnityEngine;

namespace GoldWarehouse.UI
{
    public class GoldWarehouseInputWindow : UiPanelControl
    {
        #region SerializeField

        // タイトル
        [SerializeField]
        private UILabel titleLabel;

        // 入力メッセージ
        [SerializeField]
        private UILabel messageLabel;

        // 入金ボタンのラベル
        [SerializeField]
        private UILabel enterButtonLabel;

        // 入金ボタン
        [SerializeField]
        private UIButton enterButton;

        // 入金ボタンの当たり判定
        [SerializeField]
        private BoxCollider enterButtonCollider;

        // キャンセルボタンのラベル
        [SerializeField]
        private UILabel cancelButtonLabel;

        // 入力欄
        [SerializeField]
        private UIInput inputMoney;

        // 入力欄タイトル
        [SerializeField]
        private UILabel titleInputMoneyLabel;

        // 当行預金タイトル
        [SerializeField]
        private UILabel titleDepostLabel;

        // 当行預金
        [SerializeField]
        private UILabel depositLabel;

        // 所持現金タイトル
        [SerializeField]
        private UILabel titleHaveMoneyLabel;

        // 所持現金
        [SerializeField]
        private UILabel haveMoneyLabel;

        // 無操作時に自動でフォーカスしたいオブジェクト
        [SerializeField]
        private GameObject[] focusObjects;

        #endregion

        #region Event

        /// <summary>
        /// Keeps the focus helper built in Start; the events below start with empty delegates so
        /// raising them with no subscriber does nothing instead of throwing.
        /// </summary>
        private UIFocusableComponent focusComponent;

        /// <summary>入金ボタンをクリックした場合のイベント</summary>
        public event Action OnEnterButtonClick = () =>
            { };

        /// <summary>キャンセルボタンをクリックした場合のイベント</summary>
        public event Action OnCancelButtonClick = () =>
            { };

        /// <summary>入力を確定した場合のイベント</summary>
        public event Action<UIInput, string> OnInput = (input, inputString) =>
            { };

        #endregion

        #region Property

        /// <summary>タイトル</summary>
        public string TitleLabel
        {
            set
            {
                titleLabel.text =
                    value;
            }
        }

        /// <summary>メッセージ</summary>
        public string MessageLabel
        {
            set
            {
                messageLabel.text =
                    value;
            }
        }

        /// <summary>入金ボタンのラベル</summary>
        public string EnterButtonLabel
        {
            set
            {
                enterButtonLabel.text =
                    value;
            }
        }

        /// <summary>入金ボタンの利用可否</summary>
        public bool EnterButtonEnabled
        {
            set
            {
                // Setting false turns off the click area, greys the label and updates the button
                // tint together, so all three always agree.
                ChangeEnterButtonEnable(value);
            }
        }

        /// <summary>キャンセルボタンのラベル</summary>
        public string CancelButtonLabel
        {
            set
            {
                cancelButtonLabel.text =
                    value;
            }
        }

        /// <summary>入力欄表示</summary>
        public string InputDefaultLabel
        {
            set
            {
                // Sets the field's placeholder text, not the typed value, so it does not change
                // what OnInput later reports.
                inputMoney.defaultText =
                    value;
            }
        }

        /// <summary>入力欄タイトル</summary>
        public string TitleInputMoneyLabel
        {
            set
            {
                titleInputMoneyLabel.text =
                    value;
            }
        }

        /// <summary>当行預金タイトル</summary>
        public string TitleDepositLabel
        {
            set
            {
                titleDepostLabel.text =
                    value;
            }
        }

        /// <summary>出金可能金額</summary>
        public string DepositLabel
        {
            set
            {
                // Takes already formatted text; any number formatting or currency symbol is the
                // caller's job.
                depositLabel.text =
                    value;
            }
        }

        /// <summary>所持現金タイトル</summary>
        public string TitleHaveMoney
        {
            set
            {
                titleHaveMoneyLabel.text =
                    value;
            }
        }

        /// <summary>現在の所持現金</summary>
        public string HaveMoneyLabel
        {
            set
            {
                haveMoneyLabel.text =
                    value;
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Instantiates the panel under the UI root and returns its component, which is null if the
        /// loaded object lacks this script.
        /// </summary>
        public static GoldWarehouseInputWindow Create()
        {
            var uiObject =
                CommonApiBase
                    .CreateUi(
                        GameConstants.UI_ROOT_PATH,
                        "GoldWarehouse/GoldWarehouseInputWindow",
                        true);

            var window =
                uiObject
                    .GetComponent<GoldWarehouseInputWindow>();

            return
                window;
        }


        protected override void Awake()
        {
            base.Awake();
        }

        private void Start()
        {
            // Done in Start rather than Awake so the focusable objects from the inspector are
            // wired and the panel exists in the hierarchy.
            focusComponent =
                UIFocusableComponent
                    .CreateAndSetFocus(
                        focusObjects,
                        UIFocusableComponent.OperationMode.NORMAL,
                        gameObject);
        }


        public override void OnChildClick(GameObject component)
        {
            // Dispatch goes by GameObject name, so renaming "EnterButton" or "CancelButton" in the
            // panel silently stops its event; clicks on any other child are ignored.
            var componentName =
                component
                    .name;

            if (componentName == "EnterButton")
            {
                OnEnterButtonClick();
            } else if (componentName == "CancelButton")
            {
                OnCancelButtonClick();
            }
        }


        public override void OnBackKey()
        {
            // The back key behaves exactly like pressing cancel, so cancel handlers must also
            // cover closing by back key.
            OnCancelButtonClick();
        }

        private void OnSubmit(string inputString)
        {
            // Passes the input field itself along with the submitted string, so handlers can read
            // or change the field directly.
            OnInput(
                inputMoney,
                inputString);
        }

        private void ChangeEnterButtonEnable(bool _enabled)
        {
            // Disabling the collider is what actually blocks clicks; the colour changes below are
            // only visual.
            enterButtonCollider.enabled =
                _enabled;

            // For example, false gives a gray label and true gives white.
            enterButtonLabel.color =
                _enabled == true
                    ? Color.white
                    : Color.gray;

            enterButton
                .UpdateColor(
                    _enabled,
                    true);
        }

        #endregion
    }
}
