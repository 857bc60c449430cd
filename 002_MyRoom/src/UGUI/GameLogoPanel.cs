/*
 * Manages a logo panel with a background color image, a logo image and a banner RawImage. Awake
 * shows only the logo, DeleteLogo tweens the logo away, and SetBackground shows a texture with a
 * fade while the color backing tweens from white to black.
 */
namespace UGUI {
    using UnityEngine;
    using UnityEngine.UI;
    using uTools;

    // ゲームロゴパネル
    public class GameLogoPanel : UIPanel {
        // 背景色画像
        [SerializeField]
        private Image _backgroundColorImage;
        private Image backgroundColorImage {
            get {
                return _backgroundColorImage;
            }
        }

        // ゲームロゴ画像
        [SerializeField]
        private Image _gameLogoImage;
        private Image gameLogoImage {
            get {
                return _gameLogoImage;
            }
        }

        // バナー画像
        [SerializeField]
        private RawImage _backgroundImage;
        private RawImage backgroundImage {
            get {
                return _backgroundImage;
            }
        }

        // 生成
        public static GameLogoPanel Create() {
            // Builds the panel from its prefab path on the System canvas layer.
            return UIUtil.CreatePanelUI<GameLogoPanel>(Module._gameLogoScene_PATH, CanvasManager.Layer.System);
        }

        // 初期化
	    void Awake() {
            // 上段背景
            backgroundImage.gameObject.SetActive(false);

            // ア○ベル
            gameLogoImage.gameObject.SetActive(true);
        }
        
        // ロゴのフェードアウト
	    public void DeleteLogo()
	    {
            // Only starts a tween; the logo GameObject itself stays active.
            TweenAlpha.Begin(gameLogoImage.gameObject, 1f, 0f, 0.5f, 0f);
        }
        
        // バナー画像設定
        public void SetBackground(Texture2D img)
        {
            if (img) {
                backgroundImage.texture = img;
                // The float cast avoids integer division: a 1920×1080 texture gives about 1.78,
                // where int division would give 1.
                backgroundImage.GetComponent<AspectRatioFitter>().aspectRatio = (float)img.width / img.height;
                TweenColor.Begin(backgroundColorImage.gameObject, Color.white, Color.black, 0.5f, 0f);
                TweenAlpha.Begin(backgroundImage.gameObject, 0f, 1f, 0.5f, 0f);
                // Activated only after the texture and aspect ratio are set, so it first appears
                // with the new image.
                backgroundImage.gameObject.SetActive(true);
            }
        }
    }
}
