/*
 * Gathers the shop preview screen's serialized UI references and exposes them through properties,
 * so other code can fill in the title, player name, item list and scroll bar. In Awake, each of
 * the four buttons is wired to a private handler that invokes a matching settable UnityAction
 * property. The handlers read the property at click time, so callers may assign or replace an
 * action whenever they like. A button whose action is null does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ShopPreview
{
    public class ShopPreviewCanvas : MonoBehaviour
    {
        // =============================================
        // 参照・定数定義
        // =============================================
        [SerializeField] private GameObject uiBaseObj;
        [SerializeField] private Text titleText;
        [SerializeField] private Text playerNameText;
        [SerializeField] private Scrollbar itemScrollBar;
        [SerializeField] private GameObject itemBarParent;
        [SerializeField] private ShopPreviewItemBar protoItemBar;
        [SerializeField] private Button closeButton;
        [SerializeField] private Button shutDownButton;
        [SerializeField] private Button resetButton;
        [SerializeField] private Button modelChangeButton;


        // =============================================
        // プロパティ
        // =============================================
        public GameObject UIBaseObj => uiBaseObj;
        public Text TitleText { get => titleText; set => titleText = value; }
        public Text PlayerNameText { get => playerNameText; set => playerNameText = value; }
        public Scrollbar ItemScrollBar { get => itemScrollBar; set => itemScrollBar = value; }
        public GameObject ItemBarParent => itemBarParent;
        public ShopPreviewItemBar ProtoItemBar => protoItemBar;
        /// <summary>
        /// Returns the model change button's GameObject rather than the Button, so callers can show
        /// or hide it while its clicks still go through ModelChangeButtonFunc.
        /// </summary>
        public GameObject CharaChangeButtonObj => modelChangeButton.gameObject;


        // =============================================
        // 初期化
        // =============================================
        private void Awake()
        {
            // All four button fields must be assigned in the inspector, because Awake dereferences
            // each one.
            closeButton.onClick.AddListener(OnCloseButton);
            shutDownButton.onClick.AddListener(OnShutDownButton);
            resetButton.onClick.AddListener(OnResetButton);
            modelChangeButton.onClick.AddListener(OnModelChangeButton);
        }

        public UnityEngine.Events.UnityAction CloseButtonFunc { get; set; }
        private void OnCloseButton()
        {
            // The null-conditional call turns a click with no action assigned into a no-op.
            CloseButtonFunc?.Invoke();
        }

        public UnityEngine.Events.UnityAction ShutDownButtonFunc { get; set; }
        private void OnShutDownButton()
        {
            ShutDownButtonFunc?.Invoke();
        }

        public UnityEngine.Events.UnityAction ResetButtonFunc { get; set; }
        private void OnResetButton()
        {
            ResetButtonFunc?.Invoke();
        }

        public UnityEngine.Events.UnityAction ModelChangeButtonFunc { get; set; }
        private void OnModelChangeButton()
        {
            ModelChangeButtonFunc?.Invoke();
        }
    }
}
