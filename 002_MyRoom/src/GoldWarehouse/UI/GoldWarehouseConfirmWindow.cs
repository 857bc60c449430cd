/*
 * A yes/no confirmation dialog. Callers get it from Create, set its texts through write-only label
 * properties, and subscribe to OnYesOrNoButtonClick. Clicks on child objects whose names equal the
 * YES or NO constants raise the event with true or false, and the back key raises false. Focus
 * over the serialized focus objects is set up in Start.
 */
using System;
using UnityEngine;

namespace GoldWarehouse.UI
{
    public class GoldWarehouseConfirmWindow : UiPanelControl
    {
        [SerializeField]
        UILabel titleLabel;

        [SerializeField]
        UILabel messageLabel;

        [SerializeField]
        UILabel yesButtonLabel;

        [SerializeField]
        UILabel noButtonLabel;

        [SerializeField]
        UILabel titleMoneyNotationLabel;

        [SerializeField]
        UILabel moneyNotationLabel;

        [SerializeField]
        GameObject[] focusObjects;

        UIFocusableComponent focusComponent;

        /// <summary>
        /// Starts as an empty lambda so it can be invoked without a null check even when nothing
        /// has subscribed.
        /// </summary>
        Action<bool> onYesOrNoButtonClick = (result) => { };
        public event Action<bool> OnYesOrNoButtonClick
        {
            add { onYesOrNoButtonClick += value; }
            remove { onYesOrNoButtonClick -= value; }
        }

        public string TitleLabel { set { titleLabel.text = value; } }
        public string MessageLabel { set { messageLabel.text = value; } }
        public string YesButtonLabel { set { yesButtonLabel.text = value; } }
        public string NoButtonLabel { set { noButtonLabel.text = value; } }
        public string TitleMoneyNotationLabel { set { titleMoneyNotationLabel.text = value; } }
        public string MoneyNotationLabel { set { moneyNotationLabel.text = value; } }

        public static GoldWarehouseConfirmWindow Create()
        {
            // GetComponent returns null if the created UI object has no GoldWarehouseConfirmWindow
            // on it.
            var confirmWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.GoldWarehouse.UI_CONFIRM, true);
            return confirmWindow.GetComponent<GoldWarehouseConfirmWindow>();
        }

        protected override void Awake()
        {
            base.Awake();
        }

        void Start()
        {
            focusComponent = UIFocusableComponent.CreateAndSetFocus(focusObjects, UIFocusableComponent.OperationMode.NORMAL, gameObject);
        }

        public override void OnChildClick(GameObject component)
        {
            string objectName = component.name;

            // Buttons are matched by object name, so a renamed button no longer raises the event,
            // and clicks on other children are ignored.
            if (objectName == GameConstants.YES)
            {
                onYesOrNoButtonClick(true);
            }
            else if (objectName == GameConstants.NO)
            {
                onYesOrNoButtonClick(false);
            }
        }

        public override void OnBackKey()
        {
            // The back key gives the same false result as the NO button.
            onYesOrNoButtonClick(false);
        }
    }
}
