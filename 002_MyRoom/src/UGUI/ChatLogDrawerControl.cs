/*
 * A drawer around the chat log whose height the player changes by dragging the extension button.
 * Awake sets the upper height limit from the canvas height. While the drawer is open, the base
 * drawer button is hidden. It is shown and given focus once the drawer has closed, and the
 * extension button gets focus after opening.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UGUI
{
    //ログウインドウをドローワー化したもの
    public class ChatLogDrawerControl : DrawerControl
    {
        #region serialize fileld
        [SerializeField]
        private ChatLogExtensionButton _extensionButton = null;
        #endregion
        #region private fileld
        /// <summary>
        /// The drag range runs from LogWindowHeightMin to LogWindowHeightMax, which Awake replaces
        /// with the canvas height minus 540.
        /// </summary>
        private const float LogWindowHeightMin = 110f;
        private const float LogWindowHeightDefault = 277f;
        private float LogWindowHeightMax=540f;
        #endregion
        #region property
        private ChatLogExtensionButton extensionButton { get { return this._extensionButton; } }
        #endregion

        protected override void Awake()
        {
            base.Awake();

            //画面に合わせて変更最大値を設定
            this.LogWindowHeightMax = CanvasManager.instance.canvasSize.y - 540f;

            this.extensionButton.onClick.AddListener(this.OnClickButton);
            this.extensionButton.onDrag.AddListener(this.OnDrag);
        }

        protected override void OnCloseFinish()
        {
            base.OnCloseFinish();
            this.button.gameObject.SetActive(true);
            this.button.Select();
        }

        protected override void OnOpenStart()
        {
            base.OnOpenStart();
            // Hidden as soon as opening starts. OnOpenFinish hides it again before moving focus to
            // the extension button.
            this.button.gameObject.SetActive(false);
        }

        protected override void OnOpenFinish()
        {
            base.OnOpenFinish();
            this.button.gameObject.SetActive(false);
            this.extensionButton.Select();
        }


        //拡張ボタンのドラッグ対応
        private void OnDrag(PointerEventData eventData)
        {
            // The screen-space drag delta is converted to canvas units so the height follows the
            // pointer at any resolution.
            Vector2 move = eventData.delta * CanvasManager.instance.screenToCanvasScale;

            //横方向の移動は無視
            move.x = 0f;

            //判定用の値を変数にコピー
            Vector2 sizeTemp = contentRectTra.sizeDelta - move;

            //サイズの限界を加味した入力判定
            if (sizeTemp.y > LogWindowHeightMax)
                sizeTemp.y = LogWindowHeightMax;
            else if (sizeTemp.y < LogWindowHeightMin)
                sizeTemp.y = LogWindowHeightMin;

            //反映
            contentRectTra.sizeDelta = sizeTemp;
        }
    }
}
