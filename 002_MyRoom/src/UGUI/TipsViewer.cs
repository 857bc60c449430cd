/*
 * Shows tips as a three-page horizontal carousel: the center RawImage holds the current tip, and
 * the left and right images hold its neighbours. InitSetting picks tips for the player's level and
 * loads the center and side textures through TipsImageManager coroutines. A button press or swipe
 * scrolls SnapScrollRect to a side page. OnPageChanged then waits for the animation to end and
 * rotates the textures so the arrived page becomes the center. It snaps back to the center page,
 * advances TipsSelecter and refills only the emptied side. The viewer owns every texture it holds
 * and destroys each one when it is replaced or dropped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UGUI
{
    public class TipsViewer : MonoBehaviour
    {
        [SerializeField]
        private Graphic touchGraphic;
        [SerializeField]
        private SnapScrollRect snapScrollRect;
        [SerializeField]
        private RawImage leftImage;
        [SerializeField]
        private RawImage centerImage;
        [SerializeField]
        private RawImage rightImage;
        [SerializeField]
        private Button prevButton;
        [SerializeField]
        private Button nextButton;
        [SerializeField]
        private GameObject messageBoxObj;
        [SerializeField]
        private Text messageText;

        private TipsSelecter tipsSelecter;
        private TipsImageManager tipsImageManager;

        /// <summary>
        /// Handle of the running OnPageChangedTask; OnPageChanged stops it before starting another,
        /// so one pass at most is pending.
        /// </summary>
        private Coroutine pageChangedCoroutine;
        /// <summary>
        /// Set by ReplaceCenterPage so the next page-change pass only re-enables changes instead of
        /// rotating textures; that pass clears it.
        /// </summary>
        private bool isReplace; // 中心に持ってくるとき
        private bool isChangeable; // 遷移可能か
        /// <summary>
        /// Also switches touchGraphic, so touch input is off while a page change is being
        /// processed.
        /// </summary>
        private bool IsChangeable
        {
            get => isChangeable;
            set
            {
                isChangeable = value;
                touchGraphic.enabled = value;
            }
        }
        /// <summary>
        /// Left-page permission is stored inverted in the scroll rect's isBlockSnapRight flag, and
        /// right-page permission in isBlockSnapLeft.
        /// </summary>
        private bool IsPermitLeft
        {
            get => !snapScrollRect.isBlockSnapRight;
            set => snapScrollRect.isBlockSnapRight = !value;
        }
        private bool IsPermitRight
        {
            get => !snapScrollRect.isBlockSnapLeft;
            set => snapScrollRect.isBlockSnapLeft = !value;
        }
        /// <summary>
        /// A side counts as empty when its RawImage has no texture, which OnFinishedTask produces
        /// by nulling the vacated slot.
        /// </summary>
        public bool IsEmptyLeft => !leftImage.texture;
        public bool IsEmptyRight => !rightImage.texture;
        private bool IsAnimationing => snapScrollRect.animationing;
        private bool IsDragging => snapScrollRect.dragging;

        private static readonly string TIPS_MINIMUM_DISPLAY_TIME_KEY = Module.gxl<string>(627769130);

        /// <summary>
        /// Starts with all images hidden, both sides blocked and changes disabled; the final
        /// ReplaceCenterPage lets a page-change pass set IsChangeable true.
        /// </summary>
        private void Awake()
        {
            tipsSelecter = new TipsSelecter();

            HideImage(leftImage);
            HideImage(centerImage);
            HideImage(rightImage);

            IsChangeable = false;
            IsPermitLeft = false;
            IsPermitRight = false;

            tipsImageManager = new TipsImageManager();
            // Only the new page index is used; the previous one is ignored.
            snapScrollRect.onPageChangedH.AddListener((pre, now) =>
            {
                OnPageChanged(now);
            });

            prevButton.onClick.AddListener(OnPrevButton);
            nextButton.onClick.AddListener(OnNextButton);

            ReplaceCenterPage();
        }

        private void ReplaceCenterPage()
        {
            isReplace = true;

            // When the scroll rect already sits on the center page, OnPageChanged is called
            // directly, so the replace pass still runs and changes are re-enabled.
            if (snapScrollRect.hIndex == (int)PAGE.CENTER)
            {
                OnPageChanged((int)PAGE.CENTER);
            }

            snapScrollRect.ScrollToImmediate((int)PAGE.CENTER, 0);
        }

        /// <summary>
        /// 初回表示画像のセッティング
        /// </summary>
        public bool InitSetting()
        {
            var player = PlayerController.inst;
            // Tips are filtered by player level, using 0 when there is no PlayerController
            // instance.
            tipsSelecter.SetElements(player ? player.playerStatus.level : 0);

            TipsElement element;
            // Next gives the tip for the center; if it yields nothing the method returns false and
            // loads no image.
            element = tipsSelecter.Next();
            if (element == null)
            {
                return false;
            }
            SetMessageText(element);

            // 画像と表示位置のチェック
            StartCoroutine(tipsImageManager.LoadImage(SetMainSprite, element.image_resource_path));

            // Neighbours load asynchronously; a missing one leaves that side as it was.
            element = tipsSelecter.GetPrev();
            if (element != null)
            {
                StartCoroutine(tipsImageManager.LoadImage(SetSubSpriteLeft, element.image_resource_path));
            }

            element = tipsSelecter.GetNext();
            if (element != null)
            {
                StartCoroutine(tipsImageManager.LoadImage(SetSubSpriteRight, element.image_resource_path));
            }

            return true;
        }

        /// <summary>
        /// 非アクティブにする
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// アクティブにする
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);
        }

        private void ShowImage(RawImage image)
        {
            image.enabled = true;
        }

        private void HideImage(RawImage image)
        {
            image.enabled = false;
        }

        /// <summary>
        /// メイン画像の表示
        /// </summary>
        public void SetMainSprite(Texture2D texture)
        {
            // A null texture only hides the center image, and its previous texture is kept.
            if (texture)
            {
                SetSprite(texture, centerImage);
                ShowImage(centerImage);
            }
            else
            {
                HideImage(centerImage);
            }
        }

        /// <summary>
        /// 左側の表示
        /// </summary>
        public void SetSubSpriteLeft(Texture2D texture)
        {
            // Besides showing the image, a loaded texture unlocks snapping to this side, while a
            // null one hides and locks it.
            if (texture)
            {
                ShowImage(leftImage);
                SetSprite(texture, leftImage);
                IsPermitLeft = true;
            }
            else
            {
                HideImage(leftImage);
                IsPermitLeft = false;
            }
        }

        /// <summary>
        /// 右側の表示
        /// </summary>
        public void SetSubSpriteRight(Texture2D texture)
        {
            if (texture)
            {
                SetSprite(texture, rightImage);
                ShowImage(rightImage);
                IsPermitRight = true;
            }
            else
            {
                HideImage(rightImage);
                IsPermitRight = false;
            }
        }

        /// <summary>
        /// 画像処理
        /// </summary>
        private void SetSprite(Texture texture, RawImage image)
        {
            // The previous texture is destroyed before replacement, so a texture must never sit in
            // two slots at once or it would be destroyed while still shown.
            if (image.texture)
            {
                Destroy(image.texture);
            }

            image.texture = texture;
        }

        /// <summary>
        /// Message文の設定
        /// </summary>
        private void SetMessageText(TipsElement element)
        {
            var message = element.text;
            if (string.IsNullOrEmpty(message))
            {
                // Empty tip text falls back to a fixed string-table message.
                message = StringTable.SystemUI43;
            }

            messageText.text = UIUtil.GetModifiedMessage(message);
        }

        /// <summary>
        /// Prevボタンの処理
        /// </summary>
        private void OnPrevButton()
        {
            // Ignored when that side is locked or while the user is dragging.
            if (!IsPermitLeft)
            {
                return;
            }

            if (IsDragging)
            {
                return;
            }

            ChangeImageTask(PAGE.LEFT);
        }

        /// <summary>
        /// Nextボタンの処理
        /// </summary>
        private void OnNextButton()
        {
            if (!IsPermitRight)
            {
                return;
            }

            if (IsDragging)
            {
                return;
            }

            ChangeImageTask(PAGE.RIGHT);
        }

        /// <summary>
        /// 画像を遷移する処理(ボタン用)
        /// </summary>
        private void ChangeImageTask(PAGE page)
        {
            // IsChangeable stays false until OnPageChangedTask finishes, so repeated presses
            // during the scroll animation are ignored.
            if (!IsChangeable)
            {
                return;
            }

            IsChangeable = false;
            snapScrollRect.ScrollTo((int)page, 0, false);
        }

        /// <summary>
        /// 遷移先のEvent
        /// </summary>
        /// <param name="nowIndex">遷移後のページ</param>
        private void OnPageChanged(int nowIndex)
        {
            if (pageChangedCoroutine != null)
            {
                StopCoroutine(pageChangedCoroutine);
                pageChangedCoroutine = null;
            }

            pageChangedCoroutine = StartCoroutine(OnPageChangedTask((PAGE)nowIndex));
        }

        private IEnumerator OnPageChangedTask(PAGE nowPage)
        {
            // Textures are swapped only after the snap animation ends, so the swap happens while
            // the scroll rect is at rest.
            while (IsAnimationing)
            {
                yield return new WaitWhile(() => IsAnimationing);
            }

            IsChangeable = false;

            // A replace pass comes from a programmatic snap back to center, so no rotation is done
            // for it.
            if (!isReplace)
            {
                OnFinishedTask(nowPage);
            }

            isReplace = false;

            IsChangeable = true;
        }

        private void OnFinishedTask(PAGE nowPage)
        {
            RawImage right = null;
            RawImage left = null;

            // Example: arriving on RIGHT destroys the left texture, moves center to left, moves
            // right to center and empties right; LEFT mirrors this with the slots swapped.
            if (nowPage == PAGE.RIGHT)
            {
                right = rightImage;
                left = leftImage;

                // The emptied side stays locked until EitherSideImageSetting loads a texture into
                // it.
                IsPermitRight = false;
            }
            else if (nowPage == PAGE.LEFT)
            {
                right = leftImage;
                left = rightImage;

                IsPermitLeft = false;
            }

            // A center index leaves both slots null, so nothing rotates.
            if (!right || !left)
            {
                return;
            }

            Destroy(left.texture);
            left.texture = centerImage.texture;

            centerImage.texture = right.texture;

            ShowImage(centerImage);

            // Clearing the vacated slot keeps the new center texture from being held twice, and it
            // makes IsEmpty true for the refill.
            right.texture = null;

            HideImage(right);

            // 中心に来た画像を取る
            ReplaceCenterPage();

            // 遷移後：遷移するとき
            EitherSideImageSetting(nowPage);
        }

        /// <summary>
        /// 中心以外の画像差し替え
        /// </summary>
        private void EitherSideImageSetting(PAGE movePage)
        {
            TipsElement element;

            // The selection moves in the direction of travel, and the new current tip supplies the
            // message.
            if (movePage == PAGE.LEFT)
            {
                element = tipsSelecter.Prev();
            }
            else
            {
                element = tipsSelecter.Next();
            }

            // With no element, the message and both sides stay as they are.
            if (element == null)
            {
                return;
            }

            TipsElement element2;

            SetMessageText(element);

            // Only the slot emptied by the rotation is refilled, because the opposite side already
            // holds the former center texture.
            if (IsEmptyLeft)
            {
                element2 = tipsSelecter.GetPrev();
                if (element2 != null)
                {
                    StartCoroutine(tipsImageManager.LoadImage((texture) =>
                    {
                        SetSubSpriteLeft(texture);
                    }, element2.image_resource_path));
                }
            }

            if (IsEmptyRight)
            {
                element2 = tipsSelecter.GetNext();
                if (element2 != null)
                {
                    StartCoroutine(tipsImageManager.LoadImage((texture) =>
                    {
                        SetSubSpriteRight(texture);
                    }, element2.image_resource_path));
                }
            }
        }

        /// <summary>
        /// destroy時呼び出し
        /// </summary>
        private void OnDestroy()
        {
            // All three slot textures are owned here and are released with the viewer.
            if (centerImage.texture)
            {
                Destroy(centerImage.texture);
            }
            if (leftImage.texture)
            {
                Destroy(leftImage.texture);
            }
            if (rightImage.texture)
            {
                Destroy(rightImage.texture);
            }
        }

        /// <summary>
        /// The integer values are used directly as the scroll rect's horizontal page indices: 0 is
        /// left, 1 is center and 2 is right.
        /// </summary>
        private enum PAGE
        {
            LEFT,
            CENTER,
            RIGHT
        }
    }
}
