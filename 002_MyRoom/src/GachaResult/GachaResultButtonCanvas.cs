/*
 * Holds the gacha result screen's close and reset buttons and forwards their clicks to delegates
 * that other code assigns. Awake wires each button to a private handler once. Each handler calls
 * its delegate only when one is set, so a click before assignment does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

using UGUI;

namespace GachaResult {
    /* --------------------------------------------
     * 
     * @        GachaResultButtonCanvas
     * 
     * -------------------------------------------- */
    /// description : ガチャ結果ボタン
    public class GachaResultButtonCanvas : MonoBehaviour {

        /* ----------------------
         * @       Field
         * ---------------------- */
        [SerializeField]
        private GameObject uiBaseObj;

        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private Button resetButton;

        /* ----------------------
         * @        Property
         * ---------------------- */
        public GameObject UIBaseObj {
            get { return (this.uiBaseObj); }
        }

        public RectTransform UIBaseObjTrans {
            get {
                // The RectTransform is looked up through the RectTransform() extension on every
                // read rather than cached.
                return (this.uiBaseObj.RectTransform());
            }
        }

        public bool resetButtonActive {
            set {
                // Shows or hides the reset button's whole GameObject. The property is write-only,
                // so callers cannot read the current state back.
                this.resetButton.gameObject.SetActive(value);
            }
        }

        /* ----------------------
         * @      Unity Method
         * ---------------------- */
        private void Awake() {
            // The listeners are registered once, but the handlers read the delegate properties at
            // click time, so delegates assigned or replaced after Awake take effect without
            // re-registering.
            this.closeButton.onClick.AddListener(this.OnCloseButton);
            this.resetButton.onClick.AddListener(this.OnResetButton);
        }

        /* ----------------------
         * @       Delegate
         * ---------------------- */
        /// description : 閉じるボタンデリゲート
        public System.Action CloseButtonFunc {
            get; set;
        }

        /// description : リセットボタンデリゲート
        public System.Action ResetButtonFunc {
            get; set;
        }

        // 閉じるボタン
        private void OnCloseButton() {
            if (this.CloseButtonFunc != null)
                this.CloseButtonFunc();
        }

        // リセットボタン
        private void OnResetButton() {
            if (this.ResetButtonFunc != null)
                this.ResetButtonFunc();
        }

    }
    /* End Class ---------------------------------- GachaResultButtonCanvas */

}
