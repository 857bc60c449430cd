/*
 * Shows a paged list of tutorial movies and plays the one the user taps. Awake hides the main UI
 * and fills m_DataList with movie ids. Start builds a fixed pool of bars, and UpdateBar refills
 * those same bars whenever the page changes. A tap hides the menu and sends the chosen element to
 * PlayMovie, which picks a web, outside-app or local playback coroutine from its PlayStyle. Each
 * path asks Yes/No first and extends the server session timeout to the movie's PlayTime while it
 * plays, then sets it back to 0. The outside-app path defers that reset until the game resumes or
 * the menu is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialMovieMenu : UiPanelControl
{
    [SerializeField] private UILabel m_TitleLabel = null;
    [SerializeField] private UILabel m_CloseButtonLabel = null;
    [SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel = null;
    [SerializeField] private BarPageControl m_BarPageCtrl = null;

    // 構造体
    private struct MovieBar
    {
        /// <summary>
        /// Holds the bar component; TutorialMovieBar is a component reference, so a MovieBar copied
        /// out of the list still reaches the same bar object.
        /// </summary>
        public TutorialMovieBar bar;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MovieBar(TutorialMovieBar _bar)
        {
            this.bar = _bar;
        }
    }

    /// <summary>
    /// Translucent green (alpha 80 of 255) drawn behind the selected bar; NONE_COLOR is the opaque
    /// black used for every other bar.
    /// </summary>
    private readonly Color32 SELECT_COLOR   = new Color32(84,  255, 0,   80);
    private readonly Color32 NONE_COLOR     = new Color32(0,   0,   0,   255);

    /// <summary>
    /// Bar currently highlighted, null until the first tap; ClickBar resets its background before
    /// highlighting the next one.
    /// </summary>
    private TutorialMovieBar m_selectBar = null;

    /// <summary>
    /// Bars per page; these MAX_BAR_COUNT bars are created once and reused for every page.
    /// </summary>
    private int MAX_BAR_COUNT = 20;

    /// <summary>
    /// Total number of movies, read in Start; it bounds both the visible slots and the page count.
    /// </summary>
    private int m_MaxElement = 0;

    private List<TutorialMovieBar> m_BarList = new List<TutorialMovieBar>();

    /// <summary>
    /// Bar pool in slot order; slot i on page index p shows m_DataList[p * MAX_BAR_COUNT + i].
    /// </summary>
    private List<MovieBar> m_barList = new List<MovieBar>();

    /// <summary>
    /// Movie ids in display order, filled in Awake; UpdateBar indexes it up to m_MaxElement - 1, so
    /// it must hold at least that many entries.
    /// </summary>
    private List<int> m_DataList = new List<int>();

    /// <summary>
    /// Set while a child click is being handled, so OnChildClick ignores further clicks until
    /// OnChildTask clears it.
    /// </summary>
    private bool m_isClick = false;

    /// <summary>
    /// Set while an outside app plays a movie with the session timeout extended.
    /// </summary>
    private bool m_isAppPlaying = false;

    /// <summary>
    /// Values match the data's PlayStyle: 0 opens a web view, 1 hands the movie off and waits for
    /// the game to resume, 2 plays a cached file; PlayMovie treats any other value as Local.
    /// </summary>
    public enum MovieStyle
    {
        WebViep = 0,
        Application,
        Local,
    }

    /// <summary>
    /// 生成
    /// </summary>
    public static TutorialMovieMenu Create()
    {
        // Instantiates the menu prefab and returns its TutorialMovieMenu component; Awake and
        // Start then set it up.
        TutorialMovieMenu menu = CommonApiBase.CreateUi("Prefabs(UI)/Common/TutorialMovieMenu", "TutorialMovieMenu").GetComponent<TutorialMovieMenu>();

        return menu;
    }

    protected override void Awake()
    {
        base.Awake();

        // The main UI stays hidden for the menu's whole life; OnBackKey turns it back on.
        UIManager.MainUIVisible = false;

        // ページコントロールを初期化
        m_BarPageCtrl.NowPage = 1;

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TUTORIAL_MOVIE);
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CMN_CLOSE_BUTTON);

        // リストにチュートリアルデータを保存
        GlobalResources.GLOBAL_RESOURCES.tutorialMovieData.addIdList(ref m_DataList);
    }

    private void Start()
    {
        // 最大要素数を設定
        m_MaxElement = GlobalResources.GLOBAL_RESOURCES.tutorialMovieData.element_count;

        // 指定数分バーを生成
        CreateBar();

        // バークリック時の処理を設定
        m_ScrollBarPanel.BarClickFunc = (GameObject bar) => { ClickBar(bar); };

        // ページの切り替え処理を呼ぶ
        m_BarPageCtrl.UpdateFunc = (int page) => { UpdateBar(); };

        // First fill, for page 1 as set in Awake.
        UpdateBar();
    }

    /// <summary>
    /// バーの生成
    /// </summary>
    private void CreateBar()
    {
        // The bar prefab is loaded once and instantiated MAX_BAR_COUNT times under the scroll
        // panel's grid root.
        GameObject obj = Resources.Load("Prefabs(UI)/Common/TutorialMovieBar") as GameObject;
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            var bar = CommonApiBase.CreatePreUI(obj, m_ScrollBarPanel.BarRoot.transform).GetComponent<TutorialMovieBar>();

            InitBar(bar);

            MovieBar movieBar = new MovieBar(bar);
            m_barList.Add(movieBar);

            m_ScrollBarPanel.AddBar(bar.gameObject);
        }

        m_ScrollBarPanel.ScrollReset();
    }

    /// <summary>
    /// バーの初期化
    /// </summary>
    private void InitBar(TutorialMovieBar bar)
    {
        // Sprite and collider are sized to the grid cell, so each bar fills its cell and the whole
        // cell takes taps.
        float x = m_ScrollBarPanel.BarRoot.cellWidth;
        float y = m_ScrollBarPanel.BarRoot.cellHeight;

        // バーのスプライトサイズ変更
        bar.GetComponentInChildren<UISlicedSprite>().transform.localScale = new Vector3(x, y, 1.0f);

        // バーのコライダーサイズ変更
        bar.GetComponent<BoxCollider>().size = new Vector3(x, y, 1.0f);

        bar.BackGround.color = NONE_COLOR;

        // Lets a drag that starts on a bar scroll the list.
        var dragContents = bar.gameObject.AddComponent<UIDragPanelContents>();
        dragContents.draggablePanel = m_ScrollBarPanel.GetComponent<UIDraggablePanel>();
    }

    /// <summary>
    /// バーの更新
    /// </summary>
    private void UpdateBar()
    {
        TutorialMovieData data = GlobalResources.GLOBAL_RESOURCES.tutorialMovieData;

        // First data index for this page; for example, page index 1 with 20 bars makes slot 0 show
        // entry 20.
        int barNo = m_BarPageCtrl.NowPageAsIdx * MAX_BAR_COUNT;

        m_BarPageCtrl.CalcMaxPage(m_MaxElement, MAX_BAR_COUNT);

        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            // Slots past the last movie are hidden; with 27 movies on page index 1, slots 0-6 show
            // entries 20-26 and slots 7-19 are deactivated.
            if ((i + barNo) >= m_MaxElement)
            {
                m_barList[i].bar.gameObject.SetActive(false);
                continue;
            }

            // Looks the element up by id rather than by position, so the order of m_DataList sets
            // the display order.
            TutorialMovieElement element = data.find(m_DataList[i + barNo]);
            if (element == null)
            {
                break;
            }

            // MovieBar is a struct, so this is a copy, but its bar field refers to the pooled
            // component, so the assignments below change the real bar.
            MovieBar bar = m_barList[i];
            bar.bar.CategoryNo = element.Id;
            bar.bar.CategoryName = element.Name;
            bar.bar.UILableColor = Color.white;

            m_barList[i].bar.gameObject.SetActive(true);
        }

        m_ScrollBarPanel.ScrollReset();
    }

    /// <summary>
    /// バークリック時の処理
    /// </summary>
    private void ClickBar(GameObject obj)
    {
        // チュートリアルメニューを非表示
        gameObject.SetActive(false);

        TutorialMovieBar bar = obj.GetComponent<TutorialMovieBar>();

        if (m_selectBar != null)
        {
            m_selectBar.BackGround.color = NONE_COLOR;
        }
        m_selectBar = bar;

        bar.BackGround.color = SELECT_COLOR;

        // 選択したバーのデータ要素を取得する
        var element = GlobalResources.GLOBAL_RESOURCES.tutorialMovieData.find(bar.CategoryNo);

        // Runs through CommonUtilBase rather than this component, because the menu's GameObject
        // was just deactivated and Unity does not run coroutines on an inactive object.
        CommonUtilBase.StartCoroutine(PlayMovie(element));
    }

    /// <summary>
    /// 動画再生
    /// </summary>
    private IEnumerator PlayMovie(TutorialMovieElement data)
    {
        // A lookup that found nothing just brings the menu back, since ClickBar already hid it.
        if (data == null)
        {
            // チュートリアルメニューを表示
            gameObject.SetActive(true);
            yield break;
        }

        MovieStyle style = (MovieStyle)data.PlayStyle;
        switch (style)
        {
            case MovieStyle.WebViep:
                {
                    CommonUtilBase.StartCoroutine(PlayWeb(data));
                }
                break;

            case MovieStyle.Application:
                {
                    CommonUtilBase.StartCoroutine(PlayApp(data));
                }
                break;

            case MovieStyle.Local:
            default:
                {
                    CommonUtilBase.StartCoroutine(PlayLocal(data));
                }
                break;
        }

        yield break;
    }

    /// <summary>
    /// WEBで動画を再生
    /// </summary>
    private IEnumerator PlayWeb(TutorialMovieElement data)
    {
        // ロード中のフラグを立てる
        bool loadFlag = true;
        // 動画を再生したかどうか
        bool playMovie = false;

        // The callback writes both captured locals; loadFlag stays true until the user answers,
        // and the loop below waits on it.
        YesNoExec yesNoExec = YesNoExec.Create((bool result) =>
        {
            playMovie = result;
            loadFlag = false;
        },
        data.Name,
        StringTable.GetStringTable(StringTable.TableData.POPUP_MOVIE_WATCH));
        yield return yesNoExec;

        // Yes Noが帰ってくるまで待つ
        while (loadFlag) yield return null;

        // Declining returns to the menu without touching the session timeout.
        if (playMovie == false)
        {
            // チュートリアルメニューを表示
            gameObject.SetActive(true);
            yield break;
        }

        // タイムアウト時間を書き換える
        CommonApi.SetServerSessionTimeOut(data.PlayTime);

        // WEB開始
        WebViewShopWindow webWindow = WebViewShopWindow.MovieWeb(data.Path, -500f);

        // WEBが閉じられるまで待つ
        while (webWindow != null)
        {
            // 死亡中は閉じる
            if (NetManager.inst.mainPlayer.FieldPlayerCtrl.IsDead)
            {
                // If the player dies while watching, the web view is closed here and the loop is
                // left, so the menu and timeout are restored below.
                webWindow.CloseWebView();
                webWindow = null;
                break;
            }
            yield return null;
        }

        // チュートリアルメニューを表示
        gameObject.SetActive(true);

        // タイムアウト時間を戻す
        CommonApi.SetServerSessionTimeOut(0);
    }

    /// <summary>
    /// アプリで動画を再生
    /// </summary>
    private IEnumerator PlayApp(TutorialMovieElement data)
    {
        // ロード中のフラグを立てる
        bool loadFlag = true;
        // 動画を再生したかどうか
        bool playMovie = false;

        YesNoExec yesNoExec = YesNoExec.Create((bool result) =>
        {
            playMovie = result;
            loadFlag = false;
        },
        data.Name,
        StringTable.GetStringTable(StringTable.TableData.POPUP_MOVIE_WATCH));
        yield return yesNoExec;

        // Yes Noが帰ってくるまで待つ
        while (loadFlag) yield return null;

        // チュートリアルメニューを表示
        gameObject.SetActive(true);

        // Unlike PlayWeb, the menu is shown again before the answer is checked, because the movie
        // plays outside the game and nothing here waits for it to end.
        if (playMovie == false)
        {
            yield break;
        }

        // タイムアウト時間を書き換える
        CommonApi.SetServerSessionTimeOut(data.PlayTime);

        // Webで再生
        WebViewShopWindow.MovieWeb(data.Path);

        // The outside app plays while the game is in the background, so the timeout goes back
        // when the game resumes, or else when the menu closes.
        m_isAppPlaying = true;
    }

    private void OnApplicationPause(bool pause)
    {
        // pause == false means the game has come back to the foreground, so the timeout extended
        // by PlayApp is given back then.
        if (pause == false)
        {
            RestoreAppTimeOut();
        }
    }

    private void OnDestroy()
    {
        // Covers the menu being closed while m_isAppPlaying is still set, for example through
        // OnBackKey's DestroyImmediate.
        RestoreAppTimeOut();
    }

    /// <summary>
    /// Gives back, once, the timeout that PlayApp extended.
    /// </summary>
    private void RestoreAppTimeOut()
    {
        // The flag makes the reset happen once, even if both resume and destroy occur.
        if (m_isAppPlaying)
        {
            m_isAppPlaying = false;

            // タイムアウト時間を戻す
            CommonApi.SetServerSessionTimeOut(0);
        }
    }

    /// <summary>
    /// 動画再生
    /// </summary>
    private IEnumerator PlayLocal(TutorialMovieElement data)
    {
        // ロード中のフラグを立てる
        bool loadFlag = true;
        // 動画を再生したかどうか
        bool playMovie = false;

        YesNoExec yesNoExec = YesNoExec.Create((bool result) =>
        {
            playMovie = result;
            loadFlag = false;
        },
        data.Name,
        StringTable.GetStringTable(StringTable.TableData.POPUP_MOVIE_WATCH));
        yield return yesNoExec;

        // Yes Noが帰ってくるまで待つ
        while (loadFlag) yield return null;

        if (playMovie == false)
        {
            // チュートリアルメニューを表示
            gameObject.SetActive(true);
            yield break;
        }

        // 動画取得
        string url = ServerInfo.currentServerInfo.ResourceServerDataUrl + data.Path;

        // The cache file uses the same relative Path, so a movie downloaded once is found by
        // File.Exists on later plays.
        string fileName = Application.temporaryCachePath + "/" + data.Path;

        // タイムアウト時間を書き換える
        CommonApi.SetServerSessionTimeOut(data.PlayTime);

        // The data's ControlMode is cast straight to Unity's FullScreenMovieControlMode, which
        // decides what playback controls the user gets.
        FullScreenMovieControlMode controlMode = (FullScreenMovieControlMode)data.ControlMode;

        // キャッシュにファイルがあるかチェック
        if (System.IO.File.Exists(fileName) == false)
        {
            // The timeout is already extended at this point, so every exit after this sets it back
            // to 0.
            loadFlag = true;

            // ダウンロードするかどうか
            yesNoExec = YesNoExec.Create((bool result) =>
            {
                if (result)
                {
                    // The completion callback clears loadFlag whether or not the download
                    // succeeded; the File.Exists check below decides what happens next.
                    CommonUtilBase.StartCoroutine(WWWUtil.LoadWWWInterruption((bool complete) =>
                    {
                        loadFlag = false;
                    }, url, fileName, true, 0));
                }
                else
                {
                    // Declining the download also ends the wait, and the missing file then leads
                    // to the early return below.
                    loadFlag = false;
                }
            },
            StringTable.GetStringTable(StringTable.TableData.POPUP_MOVIE_DOWNLOAD),
            "");
            yield return yesNoExec;

            while (loadFlag) yield return null;

            if (System.IO.File.Exists(fileName) == false)
            {
                // タイムアウト時間を戻す
                CommonApi.SetServerSessionTimeOut(0);

                gameObject.SetActive(true);
                yield break;
            }
        }

        // The coroutine resumes after the full-screen movie call, then resets the timeout and
        // shows the menu.
        yield return Handheld.PlayFullScreenMovie("file://" + fileName, Color.black, controlMode);

        // タイムアウト時間を戻す
        CommonApi.SetServerSessionTimeOut(0);

        gameObject.SetActive(true);
    }

    // バックキー
    public override void OnBackKey()
    {
        // Restores the main UI that Awake hid; DestroyImmediate then runs OnDestroy, which gives
        // back any timeout PlayApp left extended.
        UIManager.MainUIVisible = true;

        DestroyImmediate(gameObject);
    }

    public override void OnChildClick(GameObject component)
    {
        // Drops clicks while one is still being handled.
        if (m_isClick == true)
        {
            return;
        }

        m_isClick = true;

        StartCoroutine(OnChildTask(component));
    }

    private IEnumerator OnChildTask(GameObject component)
    {
        string name = component.name;

        // Only the close button is acted on; any other child click just clears m_isClick.
        if (name == "Prefab_Close")
        {
            // バックキー
            OnBackKey();
        }

        m_isClick = false;

        yield return null;
    }
}
