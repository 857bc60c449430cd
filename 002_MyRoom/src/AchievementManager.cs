/*
 * Builds and caches per-category lists of achievements for the achievement menus by merging the
 * static achievement definitions with the server's status and clear records. Entries are filtered
 * by period, locale and hide flags. The class also loads friend and guild member counts in
 * coroutines that report back through a callback, adds or removes the achievement menu icon,
 * applies a buff described by an achievement's buff string, and opens the result window for one
 * achievement. Awake sets the static instance and creates the collections, so it must run before
 * any other member is used. ListUpdate rebuilds the cache, achiveMessageWindow calls it before
 * reading the cache, and Reset and AllDelete clear the cache, the icon and the counts.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class AchievementManager : MonoBehaviour {
    [HideInInspector]
    public List<string> newCategoryList;

	public static AchievementManager m_inst;

    /// <summary>
    /// Pairs a definition with the server data whose achive_no matches it; status and clearInfo
    /// stay null when no such record came back, and isClear becomes true only when a clear record
    /// matched.
    /// </summary>
    public class AchievementInfo
    {
        public AchieveStatus? status;
        public AchievementElement element;
        public AchieveClearInfo? clearInfo;
        public bool isClear;
    }

    public enum Result
    {
        Close,              //呼び出し元のアチーブ画面を閉じる
        Update,             //情報を更新して戻る
        Back                //戻る
    }

    /// <summary>
    /// Keyed by category name and filled only by ListUpdate, which creates a list for every known
    /// category and then drops the ones left empty.
    /// </summary>
    private CompactDictionary<string, List<AchievementInfo>> AchievementInfoList;
    /// <summary>
    /// Both counts are null until GetFriendList or GetGuildInfo finishes, and Reset and AllDelete
    /// set them back to null, so null means not loaded, as distinct from a real 0.
    /// </summary>
    private int? FriendCount;
    private int? GuildMemberCount;
    private bool _isGetItem;

    public bool isGetItrem
    {
        set { _isGetItem = value; }
    }

    public int? GetFriendCount()
    {
        return FriendCount;
    }

    public int? GetGuildMemberCount()
    {
        return GuildMemberCount;
    }

    // 指定カテゴリのアチーブメント情報一覧取得
    public List<AchievementInfo> GetAchievementInfoList(string categoryName)
    {
        // Unknown categories and categories removed as empty both give null rather than an empty
        // list, so callers must check for null.
        if (AchievementInfoList.ContainsKey(categoryName))
        {
            return AchievementInfoList[categoryName];
        }
        return null;
    }

    public void AchievementInfoListReset()
    {
        AchievementInfoList.Clear();
    }

    private void Awake()
    {
        // ListUpdate clears the cache through m_inst but fills this object's own dictionary, so
        // the static must point at this object.
        m_inst = this;
        newCategoryList = new List<string>();
        AchievementInfoList = new CompactDictionary<string, List<AchievementManager.AchievementInfo>>();
    }

    /// <summary>
    /// フレンドリストから各情報を取得
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetFriendList(Action<bool> loadEnd)
    {
        // When logged in, loadEnd is called only from inside the response callback; when offline,
        // the count is set to 0 and loadEnd is called at once without a request.
        if( NetManager.inst.isLogin == true)
        {
            yield return CommonApi.ListingFriend(info =>
            {
                this.FriendCount = info.Length;
                loadEnd(true);
            }, false);
        }
        else
        {
            this.FriendCount = 0;
            loadEnd(true);
        }
    }

    /// <summary>
    /// ギルド情報を受け取ってメンバー数を更新
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetGuildInfo(Action<bool> loadEnd)
    {
        // A request is made only when the player is logged in and has a non-empty guild name;
        // otherwise the count is 0.
        if(NetManager.inst.isLogin == true && PlayerController.inst.guildName != string.Empty )
        {
            yield return CommonApi.GetGuildInfoStart((info, memInfo) =>
            {
                this.GuildMemberCount = memInfo.Length;
                loadEnd(true);
            }, 0, false);
        }
        else
        {
            this.GuildMemberCount = 0;
            loadEnd(true);
        }
    }

    /// <summary>
    /// Unlike AllDelete, this also clears newCategoryList, but it leaves the main UI, the item flag
    /// and the gameplay state untouched.
    /// </summary>
    public void Reset()
    {
        newCategoryList.Clear();
        AchievementInfoListReset();
        MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Achieve);
        this.FriendCount = null;
        this.GuildMemberCount = null;
    }

    public void AllDelete()
    {
        UIManager.MainUIVisible = true;
        AchievementInfoListReset();
        this._isGetItem = false;
        MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Achieve);
        this.FriendCount = null;
        this.GuildMemberCount = null;
        // Gameplay is re-enabled and a quest progress check is booked with zero delay.
        SceneManager.invalidGamePlay = false;
        SceneManager.questProgressManager.ReservationQuestProgressCheck(0.0F, QuestProgressManager.RESERVE_TYPE.DEFAULT);
    }

    /// <summary>緊急お知らせにボタン表示するためにブックマーク作るだけのコルーチン</summary>
    public IEnumerator AchieveBookMarkCreate(float waitTime)
    {
        // In PvP, in CDgn, or on a sport or WvW server the coroutine ends before the wait, so no
        // icon is added there.
        if (PvController.m_inst != null)
        {
            //PvPの情報見るだけ
            yield break;
        }
        if (CDgnController.m_inst != null)
        {
            //CDgnの情報見るだけ
            yield break;
        }
        if (ServerInfo.currentServerInfo != null && (GameConstants.IsSportServer(ServerInfo.currentServerInfo.serverGroupNo) || GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo)))
        {
            //ランキングマッチの情報見るだけ
            yield break;
        }
        yield return new WaitForSeconds(waitTime);
        MenuIconExec.AddIcon(MenuIconDatas.IconKind.Achieve);
    }

    public void AchieveBuffCreate(AchievementElement ele)
    {
        // The buff string is space separated: a key, a value inserted into the message, and a
        // number in the third field; fewer than three fields, or a non-integer third field, makes
        // this method throw.
        if (ele.buff == string.Empty)
        {
            return;
        }
        string[] buffData = ele.buff.Split(' ');
        string title = string.Empty;
        string key = buffData[0];
        BuffIconElement.Target target = BuffIconElement.Target.ACHIEVE;
        // An unrecognised key leaves the title empty and the target ACHIEVE, and the message and
        // the buff are still applied.
        switch (key)
        {
            case "TITLE":
                title = string.Format(StringTable.GetStringTable(StringTable.TableData.ACHIEVE_BUFF_TITLE), buffData[1]);
                break;
            case "EBUF1":
                title = string.Format(StringTable.GetStringTable(StringTable.TableData.ACHIEVE_BUFF_EBUF), buffData[1]);
                target = BuffIconElement.Target.EBUF;
                break;
            case "ECRE1":
                title = string.Format(StringTable.GetStringTable(StringTable.TableData.ACHIEVE_BUFF_ECRE), buffData[1]);
                target = BuffIconElement.Target.ECRE;
                break;
        }
        Chat.AddSystemMessage(title);
        // The third field is multiplied by 60, so "TITLE x 3" passes 180.
        int loginHour = int.Parse(buffData[2]) * 60;
        PlayerController.inst.SetLoginBornusBuf(loginHour, true, target);
    }

    public IEnumerator ListUpdate()
    {
        CommonUtilBase.CreateConnectDialog();

        // The arrays start empty and the time starts as local time, so if a callback never assigns
        // them, nothing matches and the local clock is used for the period check.
        AchieveStatus[] aInfos = new AchieveStatus[0];
        yield return CommonApi.AchieveGetStatusListStart(dst => aInfos = dst);
        AchieveClearInfo[] clearAchives = new AchieveClearInfo[0];
        yield return CommonApi.AchieveGetClearInfoListStart(dst => clearAchives = dst);

        DateTime serverTime = DateTime.Now;
        yield return CommonApi.GetServerTimeOnLocale(t => serverTime = t);

        string[] allCategoryNames = GlobalResources.GLOBAL_RESOURCES.achievementData.AllCategoryNames;
        int categoryIndex;
        int achievementIndex;
        AchievementElement[] achievementEleList = GlobalResources.GLOBAL_RESOURCES.achievementData.elements;

        // Every known category gets a fresh empty list, so an element whose category is not among
        // them is skipped below.
        AchievementManager.m_inst.AchievementInfoListReset();
        for (categoryIndex = 0; categoryIndex < allCategoryNames.Length; categoryIndex++)
        {
            string categoryName = allCategoryNames[categoryIndex];
            AchievementInfoList.Add(categoryName, new List<AchievementInfo>());
        }

        for (achievementIndex = 0; achievementIndex < achievementEleList.Length; achievementIndex++)
        {
            AchievementInfo overItem = new AchievementInfo();
            AchievementElement achievementEle = achievementEleList[achievementIndex];
            // Only the first status with the same achive_no is used.
            for (int statusIndex = 0; statusIndex < aInfos.Length; statusIndex++)
            {
                AchieveStatus tempStatus = aInfos[statusIndex];
                if (tempStatus.achive_no != achievementEle.achive_no)
                {
                    continue;
                }

                overItem.status = tempStatus;
                break;
            }

            overItem.isClear = false;
            for (int clearAchivesIndex = 0; clearAchivesIndex < clearAchives.Length; clearAchivesIndex++)
            {
                AchieveClearInfo tempClearAchive = clearAchives[clearAchivesIndex];
                if (tempClearAchive.achive_no != achievementEle.achive_no)
                {
                    continue;
                }

                overItem.clearInfo = tempClearAchive;
                overItem.isClear = true;
                break;
            }

            // Matching is done before the filters, which drop elements that are out of period, in
            // an unknown category, have hide set to 2, or are not allowed for the locale.
            if (!achievementEle.isDuringPeriod(serverTime))
            {        //期間が終了している
                continue;
            }

            // カテゴリが存在しなかった場合は上記listが生成されないのでチェック
            if (!AchievementInfoList.ContainsKey(achievementEle.categoryName))
            {
                continue;
            }

            overItem.element = achievementEle;
            if (overItem.element.hide == 2)
            {
                continue;
            }
            if (!overItem.element.isPermitLocale)
            {
                continue;
            }

            // Uncleared elements and cleared ones with an unclaimed reward are always listed; a
            // claimed one is hidden only when hide is 1, so a cleared hide-1 element shows until
            // its reward is taken.
            if (overItem.isClear == false)
            {
                //未クリア
                AchievementInfoList[achievementEle.categoryName].Add(overItem);
            }
            else
            {
                //クリア済み
                if (!overItem.clearInfo.HasValue)
                {
                    continue;
                }

                AchieveClearInfo clrInfo = overItem.clearInfo.Value;
                if (!clrInfo.gained)
                {
                    //報酬未獲得
                    AchievementInfoList[achievementEle.categoryName].Add(overItem);
                }
                else
                {
                    //報酬受取済み
                    if (overItem.element.hide == 1)
                    {
                        continue;
                    }

                    AchievementInfoList[achievementEle.categoryName].Add(overItem);
                }
            }
        }

        // After this, GetAchievementInfoList returns null for categories that kept no entries.
        removeEmptyCategory();

        CommonUtilBase.DeleteConnectDialog();
    }

    // 中身のないカテゴリをAchievementInfoListから削除
    private void removeEmptyCategory()
    {
        // Keys are collected first and removed in a second loop, so the dictionary is not changed
        // while it is being enumerated.
        List<string> removeCategoryList = new List<string>();
        foreach (var pair in AchievementInfoList.GetEnumerable())
        {
            if (pair.Value.Count <= 0)
            {
                removeCategoryList.Add(pair.Key);
            }
        }

        foreach (string category in removeCategoryList)
        {
            AchievementInfoList.Remove(category);
        }
    }

    //アチーブメントの結果へ
    public Coroutine AchiveMessageWindow(int achieveNo)
    {
        // Returns the Coroutine so that callers can yield until the window is open.
        return StartCoroutine(achiveMessageWindow(achieveNo));
    }

    private IEnumerator achiveMessageWindow(int achieveNo)
    {
        // Waits until the hair salon has finished closing and its Instance is null before the main
        // UI is hidden.
        if (HairSalonManager.Instance != null)
        {
            yield return this.StartCoroutine(HairSalonManager.Instance.Close());
            while (HairSalonManager.Instance != null)
            {
                yield return null;
            }
        }

        UIManager.MainUIVisible = false;
        AchievementElement ele = GlobalResources.GLOBAL_RESOURCES.achievementData.find(achieveNo);
        // The cache is rebuilt before the lookup, so the selected entry reflects fresh server
        // data.
        yield return ListUpdate();

        // If ListUpdate filtered this achievement or its category out, the main UI is restored
        // and no window is opened.
        List<AchievementInfo> infoList = this.GetAchievementInfoList(ele.categoryName);
        AchievementInfo selectInfo = infoList == null ? null : infoList.Find(obj => obj.element.achive_no == ele.achive_no);
        if (selectInfo == null)
        {
            UIManager.MainUIVisible = true;
            yield break;
        }

        // Opens the category menu, then the category, then the achievement, and marks the detail
        // view to close the whole chain.
        AchievementCategoryMenu categoryMenu = AchievementCategoryMenu.Create();
        AchievementResult resultMenu = categoryMenu.SelectExec(ele.categoryName);
        AchievementCategory detailMenu = resultMenu.SelectExec(selectInfo);
        detailMenu.WillCloseAll = true;

        // The category no longer counts as new once the player has viewed it this way.
        this.newCategoryList.Remove(ele.categoryName);
    }
}
