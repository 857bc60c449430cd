/*
 * Turns clicks on the shop lineup's close, reset and icon buttons into replaceable actions, and
 * switches which of three mode icons is visible. Awake wires each Button to an On...Button
 * wrapper. Each wrapper looks up its matching ...Func property at click time, so callers can
 * assign or swap those actions whenever they like. ChangeIconLook takes a
 * ShopLineupWindow.DISP_MODE and shows at most one of the detail, preview and sound icon objects.
 * The canvas also exposes its root object and ResizingBar so other code can move or resize it.
 */
using UnityEngine;
using UnityEngine.UI;
using UGUI;
using System;

namespace ShopLineup {
    //=================================================== 
    /// <summary>
    /// <para>ショップラインナップのUIクラス</para>
    /// </summary>
    //===================================================
    public class ShopLineupCanvas : MonoBehaviour
	{
        /// <summary>
        /// All of these are Inspector references; Awake, the ...Obj getters and ChangeIconLook use
        /// them without null checks, so each one must be assigned.
        /// </summary>
        [SerializeField] private GameObject  uiBaseObj        = null;
        [SerializeField] private Button      closeButton      = null;
        [SerializeField] private Button      resetButton      = null;
        [SerializeField] private Button      iconButton       = null;
        [SerializeField] private GameObject  detailIconObj    = null;
        [SerializeField] private GameObject  previewIconObj   = null;
        [SerializeField] private GameObject  soundIconObj     = null;
        [SerializeField] private ResizingBar resizingBar      = null;

		//===================================================
		// プロパティ
		//===================================================
		/// <summary>
		/// UI全体のゲームオブジェクト
		/// </summary>
		public GameObject UIBaseObj { get { return uiBaseObj; } }

		/// <summary>
		/// UI全体のレクトトランスフォーム
		/// </summary>
		public RectTransform UIBaseObjTrans { get { return UIExtension.RectTransform(uiBaseObj); } }

        /// <summary>
        /// 小さいバー中央の「閉じる」ボタン
        /// </summary>
        public Button CloseButton {
            get { return closeButton; }
            set { this.closeButton = value; }
        }

        /// <summary>
        /// 「リセット」ボタン
        /// </summary>
        public GameObject ResetButtonObj {
            // Only the GameObject is exposed here, so callers can show or hide the button through
            // this property but cannot reach its onClick listeners.
            get { return resetButton.gameObject; }
        }

        /// <summary>
        /// アイコンボタン
        /// </summary>
        public GameObject IconButtonObj {
            get { return iconButton.gameObject; }
        }

        /// <summary>
        /// リサイズ用バー
        /// </summary>
        public ResizingBar ResizingBar
        {
            get { return resizingBar; }
            set { this.resizingBar = value; }
        }

        //===================================================
        // プロパティ
        //===================================================
        /// <summary>
        /// 「閉じる」ボタンが押された時
        /// </summary>
        public Action CloseButtonFunc {
            // Read only when a click arrives, so it may be set or replaced at any time after
            // Awake; while it is null a close click does nothing.
            get;set;
        }

        /// <summary>
        /// 「リセット」ボタンが押された時
        /// </summary>
        public Action ResetButtonFunc {
            get;set;
        }

        /// <summary>
        /// アイコンボタンが押された時
        /// </summary>
        public Action IconButtonFunc {
            get;set;
        }

        //======================================== 
        // <summary>
        // 初期化処理
        // </summary>
        //======================================== 
        private void Awake() {
            // コールバックを格納
            closeButton.onClick.AddListener(OnCloseButton);
            // Registering the wrappers rather than the actions themselves is what lets
            // CloseButtonFunc, ResetButtonFunc and IconButtonFunc change later without touching
            // onClick again.
            resetButton.onClick.AddListener(OnResetButton);
            iconButton.onClick.AddListener(OnIconButton);
        }

		//======================================== 
		/// <summary>
		/// 「閉じる」ボタンが押された時
		/// </summary>
		//======================================== 
		public void OnCloseButton()
		{
            // The null check makes an unassigned action a silent no-op rather than an exception.
            if (CloseButtonFunc != null) {
                CloseButtonFunc.Invoke();
            }
		}

        //======================================== 
        /// <summary>
        /// 「リセット」ボタンが押された時
        /// </summary>
        //======================================== 
        public void OnResetButton()
        {
            if (ResetButtonFunc != null) {
                ResetButtonFunc.Invoke();
            }
        }

        //======================================== 
        /// <summary>
        /// アイコンボタンが押された時
        /// </summary>
        //======================================== 
        public void OnIconButton()
        {
            if (IconButtonFunc != null) {
                IconButtonFunc.Invoke();
            }
        }

        //======================================== 
        /// <summary>
        /// 閉じた時にアイコン画像の指定を変える
        /// </summary>
        //======================================== 
        public void ChangeIconLook(ShopLineupWindow.DISP_MODE changeMode)
        {
            // Every icon is switched off first, so afterwards at most one is visible no matter
            // what was shown before.
            detailIconObj.SetActive(false);
            previewIconObj.SetActive(false);
            soundIconObj.SetActive(false);

            // Any mode without a case below leaves all three icons hidden.
            switch (changeMode) {
                case ShopLineupWindow.DISP_MODE.DETAIL:
                    detailIconObj.SetActive(true);

                    break;

                case ShopLineupWindow.DISP_MODE.PREVIEW:
                    previewIconObj.SetActive(true);

                    break;

                case ShopLineupWindow.DISP_MODE.SOUND:
                    soundIconObj.SetActive(true);
                    break;
            }
        }
	}
}
