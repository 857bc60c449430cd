/*
 * Drives a full-screen Image that fades to opaque with FadeOut and back to clear with FadeIn,
 * using alpha tweens and a four-value state. One instance is created lazily under the canvas's
 * UNDER_SCREEN_OVERLAY layer. FadeOut ends in WAIT with the screen covered, and FadeIn ends in
 * IDLE with the image disabled. Show and Hide jump straight to those end states and disable any
 * running tween. The Task coroutines wait for a running fade to end before starting theirs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    using uTools;
    public class FadeView : MonoBehaviour
    {
        private enum STATE
        {
            IDLE,
            OUT,
            WAIT,
            IN,
        }

        private static FadeView _instance;
        public const float StandardFadeTime = 0.4f;
        
        private STATE state;
        private Image fadeImage { get; set; }
        private Tweener tween { get; set; }

        public static FadeView instance
        {
            get
            {
                // Unity's bool test on objects is also false for a destroyed instance, so a
                // replacement is built in that case too.
                if (!_instance)
                {
                    _instance = new GameObject("[FadeView]").AddComponent<FadeView>();
                    
                    _instance.transform.SetParent(CanvasManager.instance.GetLayer(CanvasManager.Layer.UNDER_SCREEN_OVERLAY), false);
                }

                return _instance;
            }
        }

        private void Awake()
        {
            fadeImage = gameObject.AddComponent<Image>();

            // Anchors spanning 0 to 1 with a zero sizeDelta stretch the image over the whole
            // parent layer.
            var rt = fadeImage.rectTransform;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.sizeDelta = Vector2.zero;

            transform.localPosition = Vector3.zero;

            // The overlay starts invisible, with alpha 0 and state IDLE.
            Hide();
        }

        public void SetColor(Color color, bool withSetAlpha = false)
        {
            // By default the current alpha is kept, so a colour change during a fade does not jump
            // the opacity.
            if (!withSetAlpha)
                color.a = fadeImage.color.a;
            
            fadeImage.color = color;
        }

        public bool isFading
        {
            // Show and Hide disable the tween, so this reads false after they are called.
            get { return tween && tween.enabled; }
        }

        public bool isFadeIn
        {
            get { return state == STATE.IN; }
        }

        public bool isFadeOut
        {
            get { return state == STATE.OUT; }
        }

        public bool isFadeWait
        {
            get { return state == STATE.WAIT; }
        }

        public bool isIdle
        {
            get { return state == STATE.IDLE; }
        }
        public void Show()
        {
            if (tween)
            {
                tween.enabled = false;
            }

            fadeImage.enabled = true;
            fadeImage.SetAlpha(1f);

            state = STATE.WAIT;
        }

        public void Hide()
        {
            if (tween)
            {
                tween.enabled = false;
            }

            fadeImage.enabled = false;
            fadeImage.SetAlpha(0f);
            state = STATE.IDLE;
        }

        public void FadeIn(float time = StandardFadeTime)
        {
            state = STATE.IN;
            fadeImage.enabled = true;
            
            // The alpha is tweened from 1 to 0, taking the screen from covered to clear.
            tween = TweenAlpha.Begin(fadeImage.gameObject, 1f, 0f, time);

            // Clearing the listeners first leaves only this finish handler attached, even if the
            // returned tween already carries the other one.
            tween.onFinished.RemoveAllListeners();
            tween.onFinished.AddListener(OnFadeInFinished);
        }

        public void FadeOut(float time = StandardFadeTime)
        {
            state = STATE.OUT;
            fadeImage.enabled = true;

            tween = TweenAlpha.Begin(fadeImage.gameObject, 0f, 1f, time);
            
            tween.onFinished.RemoveAllListeners();
            tween.onFinished.AddListener(OnFadeOutFinished);
        }

        public IEnumerator FadeInTask(float time = StandardFadeTime)
        {
            // A new fade starts only after the running one has finished, so chained fades do not
            // cut each other off.
            while (isFading)
            {
                yield return new WaitWhile(() => isFading);
            }
            
            FadeIn(time);
        }

        public IEnumerator FadeOutTask(float time = StandardFadeTime)
        {
            while (isFading)
            {
                yield return new WaitWhile(() => isFading);
            }

            FadeOut(time);
        }

        private void OnFadeInFinished()
        {
            state = STATE.IDLE;
            fadeImage.enabled = false;
        }

        private void OnFadeOutFinished()
        {
            // WAIT leaves the image enabled and opaque, keeping the screen covered until FadeIn or
            // Hide is called.
            state = STATE.WAIT;
        }
    }
}
