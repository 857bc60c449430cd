/*
 * Runs the startup logo scene. Awake builds the logo panel and loading window and starts
 * game-system initialization. Start fades in from black, then runs two coroutines side by side:
 * DeleteLogo waits for initialization, fades out and loads either the character-making or the
 * title scene, while PlayBGM waits for the asset and sound managers, plays the title BGM and drops
 * the scene's audio listener. LoadingImageLoadTask downloads a random background image from
 * platform settings and hands it to the panel, and OnDestroy frees that texture and the loading
 * window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UGUI;

public class GameLogoScene : MonoBehaviour
{
    private static readonly string TITLE_BGM_ASSET_PATH = Module._SoundResources_TITLE_;

    private static readonly string SCENE_TITLE = Module._titleScene_PATH;
    private static readonly string SCENE_CHARA_MAKING = Module._charaMakingScene_PATH;

    private static readonly string TITLE_LOGO_SPRITE_NAME = Module._title_Logo_02_a_png;
    private static readonly Vector3 TITLE_LOGO_SCALE = new Vector3(674, 176, 1);

    [SerializeField]
    private AudioListener audioListener;

    // フェード時間
    [SerializeField]
    private float fadeTime = 1.5f;

    /// <summary>
    /// Set in Awake so other code can reach the scene's live component through Instance.
    /// </summary>
    private static GameLogoScene instance;
    public static GameLogoScene Instance => instance;

    // 背景画像
    private Texture2D imageTex;

    // LoadingWindow
    public LoadingWindow LoadingWindow { get; private set; }

    // GameLogoPanel
    public GameLogoPanel gameLogoPanel { get; private set; }

    // 初期化
	private void Awake()
    {
        instance = this;

        // プログラムで生成するパネルUI生成
        gameLogoPanel = GameLogoPanel.Create();

        // ローディング画面生成
        LoadingWindow = LoadingWindow.Create();
        LoadingWindow.LogoNoDisplay();

        // Started here so that Start and DeleteLogo can later fetch the same task through
        // GetInitGameSystemTask.
        CommonApi.InitGameSystemTask();
    }

    // 開始
	private IEnumerator Start()
    {
        // フェードを見えないようにしておく
        FadeView.instance.SetColor(Color.black, false);

        InitGameSystem init = CommonApi.GetInitGameSystemTask();

        // サーバアクセス開始許可
        init.AllowShowDialog = true;

        // The fade-in runs half a second longer than the fade-out; with the default 1.5 it takes 2
        // seconds.
        FadeView.instance.FadeIn(fadeTime + 0.5f);

        // フェードイン待機
        yield return new WaitUntil(() => FadeView.instance.isIdle);

		// The two coroutines run independently, so the scene change does not wait for the BGM to
		// load.
		StartCoroutine(DeleteLogo());

        StartCoroutine(PlayBGM());
    }

    // BGM再生
    private IEnumerator PlayBGM()
    {
        yield return new WaitUntil(() => AssetBundleManager.inst);

		yield return new WaitUntil(() => SoundManager.inst);

		// BGM事前読み込み
		AssetBundleManager.LoadResourceStart((name, obj) =>
        {
            // Only a non-null loaded object is played, and it is expected to be a GameObject
            // carrying an AudioSource.
            if (obj) {
                AudioSource audioSource = ((GameObject)obj).GetComponent<AudioSource>();
                SoundManager.inst.PlayBgm(audioSource.clip, false);
            }
        }, TITLE_BGM_ASSET_PATH);

        // The scene's own listener is kept until GameSystem.inst exists.
        yield return new WaitUntil(() => GameSystem.inst);

		// オーディオリスナーを破棄
		Destroy(audioListener);
    }
    
    // 初期化完了後に次のシーンへ遷移する
    public IEnumerator DeleteLogo()
    {
        InitGameSystem initGameSystem = CommonApi.GetInitGameSystemTask();

        // 初期化待ち
        yield return new WaitWhile(() => !initGameSystem.IsDoneInit);

        if (LoadingWindow) {
            // Moving the loading window to the first sibling puts it behind its siblings in draw
            // order before the fade-out.
            LoadingWindow.transform.SetAsFirstSibling();
        }

        // フェードアウト待機
        yield return FadeView.instance.FadeOutTask(fadeTime);

        int? charaCount = initGameSystem.charaCount;
        // Character making is chosen only when the count is known, is zero or less, and banLv is
        // below 2; a null count always goes to the title. Example: count 0, banLv 1 loads
        // character making; count 0, banLv 2 loads the title.
        if (charaCount.HasValue && charaCount.Value <= 0 && NetManager.inst.banLv < 2) {
            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SCENE_CHARA_MAKING);
        }
        else {
            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SCENE_TITLE);
        }
    }

    // ローディング画像を読み込み
    public IEnumerator LoadingImageLoadTask()
    {
        ImageUrlData[] imageUrlData = TorrelixSetting.Instance.GetDataOnPlatform().GameLogoSceneBackImageList;
        if (imageUrlData != null && imageUrlData.Length != 0) {

            // ランダムに一つ取得
            int imageNo = Random.Range(0, imageUrlData.Length);
            string url = imageUrlData[imageNo].ImgUrl;

            if (string.IsNullOrEmpty(url) == false) {
                float progressY1 = imageUrlData[imageNo].mainProgressY;
                float progressY2 = imageUrlData[imageNo].subProgressY;

                Texture2D img = null;
                string wwwError = null;

                // 画像読み込み
                yield return WWWUtil.LoadWWW((error, texture) => {
                    img = texture;
                    wwwError = error;
                }, url, new byte[1], new Dictionary<string, string> {
                    { "Cache-Control", "no-cache" }
                }, 30f, 6);

                // The component may have been destroyed during the download; Unity's overloaded
                // bool check stops before its fields are touched.
                if (!this) {
                    yield break;
                }

                if (string.IsNullOrEmpty(wwwError) && img) {

                    // Kept so OnDestroy can destroy it; on a failed download it stays unset and
                    // the panel keeps showing the logo.
                    imageTex = img;

                    LoadingWindow.SetProgressBarPos_GameLogoSceneLoadingBgDisp( progressY1, progressY2 );

                    // バナー画像読込が終了したため・・・
                    // ロゴ消しとバナー表示（背景色も含む）を連続で実施する
                    gameLogoPanel.DeleteLogo();
                    gameLogoPanel.SetBackground(img);
                }
            }
        }
    }

    // 読み込んだ画像を破棄する
    private void DestroyLoadingImageAtlas()
    {
        if (imageTex) {
            Destroy(imageTex);
        }
    }

    // 破棄
	private void OnDestroy()
    {
        // バナー画像を破棄
        DestroyLoadingImageAtlas();

        // ローディング画面破棄
        if (LoadingWindow) {
            Destroy(LoadingWindow.gameObject);
        }
    }
}
