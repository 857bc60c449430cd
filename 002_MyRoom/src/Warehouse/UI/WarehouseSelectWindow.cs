/*
 * A warehouse dialog offering two choices. Create loads the prefab under the UI root and returns
 * its component, and callers then set label text through write-only properties and subscribe to
 * the four events. Clicks on child objects are routed by the clicked object's name to the matching
 * event, and the back key raises the close event. Start sets up horizontal focus navigation over
 * the assigned focus objects.
 */
using UnityEngine;

namespace Warehouse.UI
{
    public class WarehouseSelectWindow : UiPanelControl
    {
        [SerializeField]
        UILabel m_titleLabel = null;
        [SerializeField]
        UILabel m_closeButtonLabel = null;
        [SerializeField]
        UILabel m_oneButtonLabel = null;
        [SerializeField]
        UILabel m_twoButtonLabel = null;
        [SerializeField]
        GameObject m_helpBookButton = null;
        [SerializeField]
        GameObject[] focusObjects = null;

        private UIFocusableComponent focusComponent;

        /// <summary>
        /// Each event starts with an empty handler, so raising it with no subscribers does not
        /// throw.
        /// </summary>
        public event System.Action OnOneButtonClick = () => { };
        public event System.Action OnTwoButtonClick = () => { };
        public event System.Action OnCloseButtonClick = () => { };
        public event System.Action OnHelpBookButtonClick = () => { };

        public string TitleLabel { set { m_titleLabel.text = value; } }
        public string CloseButtonLabel { set { m_closeButtonLabel.text = value; } }
        public string OneButtonLabel { set { m_oneButtonLabel.text = value; } }
        public string TwoButtonLabel { set { m_twoButtonLabel.text = value; } }
        public bool HelpBookButton_Active { set { m_helpBookButton.SetActive(value); } }

        public static WarehouseSelectWindow Create()
        {
            var gameObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "WarehouseSelectWindow/WarehouseSelectWindow", true);
            var result = gameObject.GetComponent<WarehouseSelectWindow>();
            return result;
        }

        protected override void Awake()
        {
            base.Awake();
            // The help button starts hidden and is shown only when a caller sets
            // HelpBookButton_Active to true.
            HelpBookButton_Active = false;
        }

        void Start()
        {
            focusComponent = UIFocusableComponent.CreateAndSetFocus(focusObjects, UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
        }

        /// <summary>
        /// Names are compared exactly, so a child with any other name raises no event.
        /// </summary>
        public override void OnChildClick(GameObject component)
        {
            var componentName = component.name;
            if (componentName == "OneButton") OnOneButtonClick();
            if (componentName == "TwoButton") OnTwoButtonClick();
            if (componentName == "CloseButton") OnCloseButtonClick();
            if (componentName == "Help ")OnHelpBookButtonClick();
        }

        /// <summary>
        /// The back key does the same as the close button, so close subscribers handle both.
        /// </summary>
        public override void OnBackKey()
        {
            OnCloseButtonClick();
        }
    }
}
