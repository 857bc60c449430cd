/*
 * Decides when tutorial movies tied to game events should be shown, remembers per player which
 * have been met and played, and plays the queued ones. Awake builds a handler table and groups
 * movie ids by event type, then a coroutine loads or creates the per-player save file and requeues
 * movies that were met but not yet played. HandleRequest sends an event to its handler, which
 * either checks the movie's conditions through Conditional or, for BagFull, marks movies directly,
 * then queues them via AddMovieSetting. Update starts CompulsionMoviePlay, which shows the head of
 * the queue and records it as played.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
public class AppMovieSystem : MonoBehaviour
{
    /// <summary>
    /// Saved state of one movie: isMeet is set when its conditions pass and it is queued, and
    /// isPlay is set once it has been shown or skipped.
    /// </summary>
    [Serializable]
    public struct MovieInfo
    {
        public int id;
        public bool isMeet;
        public bool isPlay;

        public MovieInfo(int id, bool isMeet, bool isPlay)
        {
            this.id = id;
            this.isMeet = isMeet;
            this.isPlay = isPlay;
        }
    }

    /// <summary>
    /// Wrapper that is serialized to the save file; movieInfo stays null until LoadSystemData fills
    /// it, and Conditional and BagFull treat null as still loading.
    /// </summary>
    [Serializable]
    public struct AppMovieData
    {
        public List<MovieInfo> movieInfo;
    }

    /// <summary>
    /// Queue entry pairing a movie id with the path or address handed to the web view.
    /// </summary>
    public class PlayList
    {
        public int id;
        public string path;

        public PlayList(int id, string path)
        {
            this.id = id;
            this.path = path;
        }
    }

    /// <summary>
    /// Pending movies, kept in ascending id order by AddMovie, so index 0 is always the next to
    /// play.
    /// </summary>
    private List<PlayList> MovieList = new List<PlayList>();

    /// <summary>
    /// Per-player save file location, set by LoadSystemData and reused by every later save.
    /// </summary>
    private string serializeDataPath;
    private AppMovieData appMovieData;
    private const string FileName = "_MovieListData.dat";
    private delegate void Command(int number);

    /// <summary>
    /// Maps each event type to the handler that HandleRequest invokes; filled in Awake.
    /// </summary>
    private CompactDictionary<MovieSystem.Phenomenon, Command> execMovie = new CompactDictionary<MovieSystem.Phenomenon, Command>();

    private static AppMovieSystem instance = null;

    /// <summary>
    /// Movie ids grouped by the event type that can trigger them; HandleRequest ignores event types
    /// with no entry here.
    /// </summary>
    private CompactDictionary<MovieSystem.Phenomenon, List<int>> phenomenonList = new CompactDictionary<MovieSystem.Phenomenon, List<int>>();

    /// <summary>
    /// Master switch read from constant data; while false, HandleRequest and Update do nothing.
    /// </summary>
    private bool isAppSystemEnable;

    /// <summary>
    /// Set while CompulsionMoviePlay is running so the coroutine Update starts each frame exits at
    /// once instead of playing a second movie.
    /// </summary>
    private bool isMoviePlaying;

    /// <summary>
    /// Lazily creates a host GameObject and adds this component; Unity runs Awake inside
    /// AddComponent, so setup is done before the instance is returned.
    /// </summary>
    public static AppMovieSystem GetInstance()
    {
        if (instance == null)
        {
            GameObject obj = new GameObject(nameof(AppMovieSystem));
            instance = obj.AddComponent<AppMovieSystem>();
        }

        return instance;
    }

    // Use this for initialization
    public void Awake()
    {
        // Keeps the queue and loaded save data alive across scene changes.
        DontDestroyOnLoad(gameObject);
        execMovie = new CompactDictionary<MovieSystem.Phenomenon, Command>();
        execMovie[MovieSystem.Phenomenon.None] = None;
        execMovie[MovieSystem.Phenomenon.Achievement] = Achievement;
        execMovie[MovieSystem.Phenomenon.NpcTalk] = NpcTalk;
        execMovie[MovieSystem.Phenomenon.LevelUp] = LevelUp;
        execMovie[MovieSystem.Phenomenon.MapIn] = MapIn;
        execMovie[MovieSystem.Phenomenon.QuestTransfer] = QuestTransfer;
        execMovie[MovieSystem.Phenomenon.BagFull] = BagFull;

        var data = GlobalResources.GLOBAL_RESOURCES.appTutorialMovieData;

        // Unity runs the coroutine up to its first yield right away, so when the save file exists
        // the data is loaded before Awake continues; otherwise it finishes later, after the
        // network call.
        StartCoroutine(LoadSystemData(data));

        var enableElement = GlobalResources.GLOBAL_RESOURCES.constData.Find("AddMovieTutorialEnable");
        // Only a first value of exactly 1 enables the system; a missing entry leaves it disabled.
        if (enableElement != null)
            isAppSystemEnable = int.Parse(enableElement.value[0]) == 1 ? true : false;

        // For example, elements (id 10, LevelUp) and (id 11, LevelUp) produce LevelUp → [10, 11].
        for (int cnt = 0; cnt < data.element_count; cnt++)
        {
            MovieSystem.Phenomenon phenomenon = (MovieSystem.Phenomenon)data.elements[cnt].phenomenon;
            if (!phenomenonList.ContainsKey(phenomenon))
            {
                List<int> tmp = new List<int>();
                tmp.Add(data.elements[cnt].id);
                phenomenonList.Add(phenomenon, tmp);
            }
            else
            {
                phenomenonList[phenomenon].Add(data.elements[cnt].id);
            }
        }
    }

    IEnumerator LoadSystemData(AppTutorialMovieData data)
    {
        // The player number in the file name keeps each account's progress separate on a shared
        // device.
        serializeDataPath = Application.persistentDataPath + "/" + NetManager.inst.mainPlayer.playerNo + "_MovieListData.dat";
        if (File.Exists(serializeDataPath))
        {
            appMovieData = CommonUtilBase.Deserialize<AppMovieData>(serializeDataPath);
        }
        else
        {
            // First run for this player: one record per movie is created with both flags false and
            // written out, so later runs take the file branch.
            MovieInfo info = new MovieInfo();

            CommonUtilBase.CreateConnectDialog();
            int[] achieveList = null;
            // Waits on the server request while a connecting dialog is shown, and closes the
            // dialog afterwards.
            yield return CommonApi.AchieveGetClearListStart(arg1 => { achieveList = arg1; });
            CommonUtilBase.DeleteConnectDialog();
            appMovieData.movieInfo = new List<MovieInfo>();

            for (int cnt = 0; cnt < data.element_count; cnt++)
            {
                info.id = data.elements[cnt].id;
                info.isMeet = false;
                info.isPlay = false;
                appMovieData.movieInfo.Add(info);
            }
            CommonUtilBase.Seialize(serializeDataPath, appMovieData);
        }

        // Movies that were met but not played in an earlier session go back into the queue;
        // records whose id is no longer in the table are skipped.
        for (int cnt = 0; cnt < appMovieData.movieInfo.Count; cnt++)
        {
            if (appMovieData.movieInfo[cnt].isPlay)
                continue;

            if (!appMovieData.movieInfo[cnt].isMeet)
                continue;

            AppTutorialMovieElement element = data.find(appMovieData.movieInfo[cnt].id);
            if (element == null)
                continue;

            AddMovie(new PlayList(element.id, element.path));
        }
    }

    /// <summary>
    /// The key check also keeps Conditional and BagFull from indexing phenomenonList with an event
    /// type that has no movies.
    /// </summary>
    public void HandleRequest(MovieSystem.Phenomenon phenomenon, int number)
    {
        if (!isAppSystemEnable)
            return;

        if (!phenomenonList.ContainsKey(phenomenon))
        {
            return;
        }

        //登録しているイベントを全て呼び出す
        execMovie[phenomenon].Invoke(number);
    }

    /// <summary>
    /// The comparer orders by id, so adding 5 and then 3 leaves the queue as [3, 5].
    /// </summary>
    public void AddMovie(PlayList list)
    {
        MovieList.Add(list);
        if (MovieList.Count > 1)
        {
            MovieList.Sort((a, b) => a.id - b.id);
        }
    }

    /// <summary>
    /// Reports through result the first movie for this event whose conditions all pass, as (true,
    /// id), or (false, 0) when none does. It waits for the save data, stops early when every movie
    /// of the event is already played, and fetches the cleared achievement list only for
    /// Achievement and MapIn.
    /// </summary>
    public IEnumerator Conditional(System.Action<bool, int> result, MovieSystem.Phenomenon phenomenon, int value)
    {
        var data = GlobalResources.GLOBAL_RESOURCES.appTutorialMovieData;
        AppTutorialMovieElement element = null;
        bool isAllPlayed = true;
        bool isNotClear = false;
        bool isClear = false;
        bool[] checkArry = new bool[3];
        int checkLength = 0;
        string[] expressionList = null;
        int[] clearAchieve = null;

        // LoadSystemData may still be waiting on the server; polling each frame avoids reading a
        // null list.
        while (appMovieData.movieInfo == null)
            yield return null;

        // Ids with no saved record leave isAllPlayed unchanged, so only unplayed records keep the
        // search going.
        for (int cnt = 0; cnt < phenomenonList[phenomenon].Count; cnt++)
        {
            element = data.find(phenomenonList[phenomenon][cnt]);

            for (int cnt2 = 0; cnt2 < appMovieData.movieInfo.Count; cnt2++)
            {
                if (appMovieData.movieInfo[cnt2].id != element.id)
                    continue;

                if (!appMovieData.movieInfo[cnt2].isPlay)
                    isAllPlayed = false;
            }
        }

        if (isAllPlayed)
        {
            result.Invoke(false, 0);
            yield break;
        }

        if (phenomenon == MovieSystem.Phenomenon.Achievement || phenomenon == MovieSystem.Phenomenon.MapIn)
        {
            CommonUtilBase.CreateConnectDialog();
            yield return CommonApi.AchieveGetClearListStart(arg1 => { clearAchieve = arg1; });
            CommonUtilBase.DeleteConnectDialog();
        }

        for (int cnt = 0; cnt < phenomenonList[phenomenon].Count; cnt++)
        {
            element = data.find(phenomenonList[phenomenon][cnt]);

            // まだ未読なら
            if (isMeetMovie(element.id))
                continue;

            isNotClear = false;
            // A nonzero notClear names an achievement that blocks this movie once it is cleared.
            if (element.notClear != 0)
            {
                for (int idx = 0; idx < clearAchieve.Length; idx++)
                {
                    if (clearAchieve[idx] == element.notClear)
                    {
                        isNotClear = true;
                        break;
                    }
                }
            }

            // At most three expressions produce a result, because checkArry holds three slots;
            // later ones are ignored.
            checkLength = 0;
            for (int exp = 0; exp < element.expression.Length; exp++)
            {
                if (checkLength >= checkArry.Length)
                    break;

                bool isMatch = false;

                switch ((MovieSystem.Expression)element.expressionType[exp])
                {
                    // continue here skips to the next expression without filling a slot, so None
                    // counts as a match only when it would be the first slot.
                    case MovieSystem.Expression.None:
                        if (isNotClear || checkLength != 0)
                            continue;
                        isMatch = true;
                        break;

                    case MovieSystem.Expression.Number:
                        if (isNotClear || element.expression[exp] == string.Empty)
                            continue;
                        isMatch = int.Parse(element.expression[exp]) == value;
                        break;

                    case MovieSystem.Expression.Level:
                        if (isNotClear || element.expression[exp] == string.Empty)
                            continue;
                        isMatch = int.Parse(element.expression[exp]) <= PlayerController.inst.playerStatus.level;
                        break;

                    // An entry such as "2|7|" splits into "2", "7" and an empty part, which is
                    // skipped; it matches when the player's feature number is 2 or 7.
                    case MovieSystem.Expression.Feature:
                        if (isNotClear || element.expression[exp] == string.Empty)
                            continue;
                        expressionList = element.expression[exp].Split('|');
                        for (int idx = 0; idx < expressionList.Length; idx++)
                        {
                            if (expressionList[idx] == string.Empty)
                                continue;

                            if (int.Parse(expressionList[idx]) == PlayerController.inst.playerStatus.featureNo)
                            {
                                isMatch = true;
                                break;
                            }
                        }
                        break;

                    case MovieSystem.Expression.NumberList:
                    case MovieSystem.Expression.IndexList:
                        if (isNotClear || element.expression[exp] == string.Empty)
                            continue;
                        expressionList = element.expression[exp].Split('|');
                        for (int idx = 0; idx < expressionList.Length; idx++)
                        {
                            if (expressionList[idx] == string.Empty)
                                continue;

                            if (int.Parse(expressionList[idx]) == value)
                            {
                                isMatch = true;
                                break;
                            }
                        }
                        break;

                    // Matches only while no done-quest id has been stored in PlayerPrefs for this
                    // player.
                    case MovieSystem.Expression.DoneQuest:
                        isMatch = !PlayerPrefs.HasKey(NetManager.inst.mainPlayer.playerNo + "_doneClearId");
                        break;

                    case MovieSystem.Expression.AchievementClear:
                        for (int idx = 0; idx < clearAchieve.Length; idx++)
                        {
                            if (clearAchieve[idx] == int.Parse(element.expression[exp]))
                            {
                                isMatch = true;
                                break;
                            }
                        }
                        break;

                    // Unknown expression types fill no slot, so they neither pass nor fail the
                    // movie.
                    default:
                        continue;
                }

                checkArry[checkLength] = isMatch;
                checkLength++;
            }

            // A movie passes when it is not blocked and every filled slot is true; with checks
            // [true, false] it fails, and with no filled slots it passes.
            isClear = !isNotClear;
            for (int idx = 0; idx < checkLength; idx++)
            {
                if (!checkArry[idx])
                    isClear = false;
            }

            if (!isClear)
                continue;

            // Movies are tried in table order, so the earliest passing one wins and later ones
            // wait for another event.
            result.Invoke(isClear, element.id);
            yield break;
        }

        result.Invoke(false, 0);
    }

    /// <summary>
    /// Runs every frame while movies are queued; iPhone builds and times when gameplay is marked
    /// invalid never start playback from here.
    /// </summary>
    void Update()
    {
        if (!isAppSystemEnable)
            return;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
            return;

        if (SceneManager.invalidGamePlay)
            return;
           
        if (MovieList.Count == 0)
            return;

        StartCoroutine(CompulsionMoviePlay());
    }

    /// <summary>
    /// Handles only the head of the queue per run, then marks it played, saves, and removes it.
    /// </summary>
    IEnumerator CompulsionMoviePlay()
    {
        if (isMoviePlaying)
            yield break;
        isMoviePlaying = true;

        PlayList current = MovieList[0];
        AppTutorialMovieElement element = GlobalResources.GLOBAL_RESOURCES.appTutorialMovieData.find(current.id);

        // The movie is shown only while the player is below its neglect level and the language is
        // Japanese; otherwise it is marked played without being shown.
        if (element.neglectLevel > PlayerController.inst.playerStatus.level && StringTable.languageType == LanguageType.Japanese)
        {
            // Waits until the shop window is closed and no shop data is loading, so the movie
            // window does not open over it.
            while (SceneManager.inst.IsOpenACShop || NetManager.inst.isAcShopReading)
                yield return null;

            // Blocking gameplay also stops Update from starting another run and pauses the
            // player's movement and main UI for the duration.
            SceneManager.invalidGamePlay = true;
            UIManager.MainUIVisible = false;
            PlayerController.inst.moveDirection = Vector3.zero;

            WebViewShopWindow webview = null;
            // A path containing the "WebView" marker is opened, with the marker removed, as a
            // login web page; any other path opens the movie page.
            if (current.path.Contains("WebView"))
            {
                string url = current.path.Replace("WebView", string.Empty);
                webview = WebViewShopWindow.LoginWebShop(url, -500.0f);
            }
            else
            {
                webview = WebViewShopWindow.MovieWeb(current.path, -500.0f);
            }

            NetManager.inst.SendPacket(new HeadIconSetRequestPacket(1), true);
            // While the window is open, a packet with argument 1 is sent now and again every 100
            // seconds of frame time; argument 0 is sent when it closes.
            double waitTime = 100;

            while (webview != null)
            {
                waitTime -= Time.deltaTime;
                if (waitTime <= 0)
                {
                    waitTime = 100;
                    NetManager.inst.SendPacket(new HeadIconSetRequestPacket(1), true);
                }
                yield return null;
            }

            NetManager.inst.SendPacket(new HeadIconSetRequestPacket(0), true);

            for (int idx = 0; idx < appMovieData.movieInfo.Count; idx++)
            {
                // MovieInfo is a struct, so the list returns a copy; the changed copy must be
                // written back or the flag would be lost.
                MovieInfo info = appMovieData.movieInfo[idx];
                if (info.id != current.id)
                    continue;

                info.isPlay = true;
                appMovieData.movieInfo[idx] = info;
            }

            CommonUtilBase.Seialize(serializeDataPath, appMovieData);
            // Removal is by reference, because AddMovie may have re-sorted the queue during the
            // wait, so index 0 may no longer be this movie.
            MovieList.Remove(current);

            SceneManager.invalidGamePlay = false;
            UIManager.MainUIVisible = true;
        }
        else
        {
            // No yield happens in this branch, so MovieList[0] is still the entry read at the
            // start.
            for (int idx = 0; idx < appMovieData.movieInfo.Count; idx++)
            {
                MovieInfo info = appMovieData.movieInfo[idx];
                if (info.id != MovieList[0].id)
                    continue;

                info.isPlay = true;
                appMovieData.movieInfo[idx] = info;
            }

            CommonUtilBase.Seialize(serializeDataPath, appMovieData);
            MovieList.RemoveAt(0);
        }

        isMoviePlaying = false;
    }

    #region 再生設定を保存する用
    /// <summary>
    /// Queues a movie only if it is unplayed and has a saved record; SetMeet marks it met and saves
    /// before it is queued.
    /// </summary>
    void AddMovieSetting(AppTutorialMovieElement element)
    {
        if (!isPlayMovie(element.id))
        {
            if (SetMeet(element.id) != -1)
            {
                AddMovie(new PlayList(element.id, element.path));
            }
        }
    }
    #endregion

    #region 再生済みかどうかチェック

    /// <summary>
    /// True if any record with this id is flagged played; a missing id counts as unplayed.
    /// </summary>
    bool isPlayMovie(int id)
    {
        for (int idx = 0; idx < appMovieData.movieInfo.Count; idx++)
        {
            MovieInfo info = appMovieData.movieInfo[idx];
            if (info.id == id)
            {
                if (info.isPlay)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the first record with this id; a missing id counts as not met.
    /// </summary>
    bool isMeetMovie(int id)
    {
        MovieInfo info1;
        for (int idx = 0; idx < appMovieData.movieInfo.Count; idx++)
        {
            info1 = appMovieData.movieInfo[idx];

            if (info1.id != id)
                continue;

            return info1.isMeet;
        }

        return false;
    }

    #endregion

    /// <summary>
    /// Saves right away so a met movie is requeued by LoadSystemData after a restart; returns the
    /// record index, or -1 when the id has no record.
    /// </summary>
    int SetMeet(int id)
    {
        MovieInfo info;

        for (int idx = 0; idx < appMovieData.movieInfo.Count; idx++)
        {
            info = appMovieData.movieInfo[idx];

            if (info.id != id)
                continue;

            info.isMeet = true;

            appMovieData.movieInfo[idx] = info;
            CommonUtilBase.Seialize(serializeDataPath, appMovieData);

            return idx;
        }

        return -1; // 見つからなかった
    }

    /// <summary>
    /// The None event has a handler so the table lookup in HandleRequest succeeds; it does nothing.
    /// </summary>
    void None(int number) { }

    /// <summary>
    /// Only a passing result is used; the returned id is looked up again and queued unless it is
    /// already met.
    /// </summary>
    void Achievement(int number)
    {
        StartCoroutine(Conditional((result, index) =>
        {
            if (!result)
                return;

            AppTutorialMovieElement element = GlobalResources.GLOBAL_RESOURCES.appTutorialMovieData.find(index);

            if (element == null)
                return;

            if (isMeetMovie(element.id))
            {
                return;
            }

            AddMovieSetting(element);

        }, MovieSystem.Phenomenon.Achievement, number));
    }

    /// <summary>
    /// Besides queueing, tries to play right away under the same platform and gameplay checks as
    /// Update, rather than waiting for the next frame.
    /// </summary>
    void NpcTalk(int number)
    {
        StartCoroutine(Conditional((result, index) =>
        {
            AppTutorialMovieElement element = GlobalResources.GLOBAL_RESOURCES.appTutorialMovieData.find(index);

            if (element == null)
                return;

            if (isMeetMovie(element.id))
            {
                return;
            }

            AddMovieSetting(element);

            if (MovieList.Count > 0 && Application.platform != RuntimePlatform.IPhonePlayer && !SceneManager.invalidGamePlay)
                StartCoroutine(CompulsionMoviePlay());

        }, MovieSystem.Phenomenon.NpcTalk, number));
    }


    /// <summary>
    /// Queues the movie Conditional picks for a level-up value unless it is already met; MapIn and
    /// QuestTransfer below work the same way for their events.
    /// </summary>
    void LevelUp(int number)
    {
        StartCoroutine(Conditional((result, index) =>
        {
            AppTutorialMovieElement element = GlobalResources.GLOBAL_RESOURCES.appTutorialMovieData.find(index);

            if (element == null)
                return;

            if (isMeetMovie(element.id))
            {
                return;
            }

            AddMovieSetting(element);

        }, MovieSystem.Phenomenon.LevelUp, number));
    }

    void MapIn(int number)
    {
        StartCoroutine(Conditional((result, index) =>
        {
            AppTutorialMovieElement element = GlobalResources.GLOBAL_RESOURCES.appTutorialMovieData.find(index);

            if (element == null)
                return;

            if (isMeetMovie(element.id))
            {
                return;
            }

            AddMovieSetting(element);


        }, MovieSystem.Phenomenon.MapIn, number));
    }

    void QuestTransfer(int number)
    {
        StartCoroutine(Conditional((result, index) =>
        {
            AppTutorialMovieElement element = GlobalResources.GLOBAL_RESOURCES.appTutorialMovieData.find(index);

            if (element == null)
                return;

            if (isMeetMovie(element.id))
            {
                return;
            }

            AddMovieSetting(element);


        }, MovieSystem.Phenomenon.QuestTransfer, number));
    }

    /// <summary>
    /// Evaluates no conditions: every BagFull movie not yet met is marked met and queued in one
    /// call.
    /// </summary>
    void BagFull(int number)
    {
        var data = GlobalResources.GLOBAL_RESOURCES.appTutorialMovieData;
        AppTutorialMovieElement element = null;

        // While the saved data is still loading there is no record to mark, so the event is dropped.
        if (appMovieData.movieInfo == null)
            return;

        for (int cnt = 0; cnt < phenomenonList[MovieSystem.Phenomenon.BagFull].Count; cnt++)
        {
            element = data.find(phenomenonList[MovieSystem.Phenomenon.BagFull][cnt]);

            if (element == null)
                continue;

            if (isMeetMovie(element.id))
            {
                continue;
            }

            AddMovieSetting(element);
        }
    }
}
