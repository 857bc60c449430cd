/*
 * A confirmation panel that shows the outcome of a money operation: a title, message, deposit
 * balance, cash on hand and one OK button. A caller gets it from Create, fills the labels through
 * write-only string properties and subscribes to OnOkButtonClick. Both the OK button and the back
 * key raise that single event, so dismissing is handled in one place. Focus for keyboard or pad is
 * set up in Start.
 */
using System;
using UnityEngine;

namespace GoldWarehouse.UI
{
    public class GoldWarehouseResultWindow : UiPanelControl
    {
        #region SerializeField

        // タイトル
        [SerializeField]
        private UILabel titleLabel;

        // OKボタン
        [SerializeField]
        private UILabel okButtonLabel;

        // メッセージ
        [SerializeField]
        private UILabel messageLabel;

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
        /// Holds the focus helper from Start; OnOkButtonClick starts as an empty delegate so
        /// raising it with no subscriber is harmless.
        /// </summary>
        private UIFocusableComponent focusComponent;

        /// <summary>OKボタンをクリックした場合のイベント</summary>
        public event Action OnOkButtonClick = () =>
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

        /// <summary>OKボタンのラベル</summary>
        public string OkButtonLabel
        {
            set
            {
                okButtonLabel.text =
                    value;
            }
        }

        /// <summary>メッセージ</summary>
        public string MessageLabel
        {
            set
            {
                // Labels take preformatted strings; this panel does no number formatting.
                messageLabel.text =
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

        public static GoldWarehouseResultWindow Create()
        {
            // Unlike the input window, this parents the new object under the UIRoot's own
            // GameObject. GetComponent returns null if the loaded object has no
            // GoldWarehouseResultWindow script.
            var uiRoot = GameSystemBase.UIRoot;
            var uiObject =
                CommonApiBase
                    .CreateUi(
                        uiRoot.gameObject,
                        string.Empty,
                        "GoldWarehouse/GoldWarehouseResultWindow",
                        true);
            var window =
                uiObject
                    .GetComponent<GoldWarehouseResultWindow>();

            return
                window;
        }


        protected override void Awake()
        {
            base.Awake();
        }

        private void Start()
        {
            // Built in Start so the inspector-assigned focusObjects are ready and the panel is
            // already placed in the hierarchy.
            focusComponent =
                UIFocusableComponent
                    .CreateAndSetFocus(
                        focusObjects,
                        UIFocusableComponent.OperationMode.NORMAL,
                        gameObject);
        }


        public override void OnChildClick(GameObject component)
        {
            // Only a child named exactly "OkButton" raises the event; renaming it in the panel
            // breaks dismissal by click.
            var componentName =
                component
                    .name;

            if (componentName == null)
            {
                return;
            }

            if (componentName == "OkButton")
            {
                OnOkButtonClick();
            }
        }

        public override void OnBackKey()
        {
            // The back key counts as OK, so there is no separate cancel path from this panel.
            OnOkButtonClick();
        }

        #endregion
    }
}
