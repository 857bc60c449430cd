/*
 * Builds the guild battle result window from one AsfGuildBattleGetResultResponsePacket. It shows a
 * bar for the player's own side, a ranking list of leader guilds, and a second list with the
 * member guilds of whichever ranking bar was clicked. Create loads the prefab and stores the
 * packet. Start then fills the own bar and the ranking, calls FirstBarClick on the ranking list
 * and sets up focus navigation. Each bar click rebuilds the guild list and refreshes the focus
 * parts. The close button and the back key both fire onClickClose, which leaves the actual closing
 * to its listener.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace AsfGuildBattle
{
    public class ResultWindow : UiPanelControl
    {
        //左側の王座奪還戦タイトル
        [SerializeField]
        private UILabel _leftTitleLabel = null;
        private UILabel leftTitleLabel
        {
            get { return _leftTitleLabel; }
        }

        //右側のタイトル(ランキングのデフォルトはすべてのギルドを表示)
        [SerializeField]
        private UILabel _rightTitleLabel = null;
        private UILabel rightTitleLabel
        {
            get { return _rightTitleLabel; }
        }

        //キャンセルボタンのラベル
        [SerializeField]
        private UILabel _closeButtonLabel = null;
        private UILabel closeButtonLabel
        {
            get { return _closeButtonLabel; }
        }

        //キャンセルボタン
        [SerializeField]
        private GameObject _closeButton = null;
        private GameObject closeButton
        {
            get { return _closeButton; }
        }

        //ランキングバー
        [SerializeField]
        private BarListManager _rankingBarListManager = null;
        private BarListManager rankingBarListManager
        {
            get { return _rankingBarListManager; }
        }

        //ランキングページ番号
        [SerializeField]
        private BarPageControl _rankingPageInput = null;
        private BarPageControl rankingPageInput
        {
            get { return _rankingPageInput; }
        }

        //ギルドバー
        [SerializeField]
        private BarListManager _guildBarListManager = null;
        private BarListManager guildBarListManager
        {
            get { return _guildBarListManager; }
        }

        //ギルドページ番号
        [SerializeField]
        private BarPageControl _guildPageInput = null;
        private BarPageControl guildPageInput
        {
            get { return _guildPageInput; }
        }

        //自組織の情報
        [SerializeField]
        private ResultBar _myTeamBar = null;
        private ResultBar myTeamBar
        {
            get { return _myTeamBar; }
        }

        //サーバーからのデータ
        private AsfGuildBattleGetResultResponsePacket responsePacket
        {
            get;
            set;
        }

        //キャンセルボタンイベント
        private ClickEvent _onClickClose = new ClickEvent();
        public ClickEvent onClickClose
        {
            get { return _onClickClose; }
        }

        //クラス自身の作成
        public static ResultWindow Create(AsfGuildBattleGetResultResponsePacket _responsePacket)
        {
            var result_window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, ResourcePathData.GetPath(ScriptablePath.ASF_GUILD_BATTLE, I18nText.RESULT_WINDOW_PATH), false).GetComponent<ResultWindow>();
            // The packet is assigned after the prefab is created, so it is read only from Start
            // onward; Awake only sets fixed text.
            result_window.responsePacket = _responsePacket;
            return result_window;
        }

        protected override void Awake()
        {
            base.Awake();

            //ラベルの文言
            leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ASF_GUILD_RESULT_WINDOW_TITLE);
            closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);
        }

        // Use this for initialization
        private void Start()
        {
            //表示物設置
            SetupDisp();
        }

        /// <summary>
        /// Only the close button is handled here. Bar clicks arrive through the click actions set
        /// in SetupDisp and SetRankings.
        /// </summary>
        public override void OnChildClick(GameObject component)
        {
            if(component == closeButton)
            {
                onClickClose.Invoke();
            }
        }

        public override void OnBackKey()
        {
            // The back key behaves like the close button. The window does not destroy itself; the
            // onClickClose listener has to do that.
            onClickClose.Invoke();
        }

        //表示物設置
        private void SetupDisp()
        {
            //自分の組織
            var bar_meta = new ResultBar.BarMetaData();
            bar_meta.rank = responsePacket.myRank;
            bar_meta.coreKill = responsePacket.myTotalCoreKill;
            bar_meta.name = responsePacket.myLeaderGuildName;
            // Clicking the own bar also runs ClickRankingBar and lists its member guilds. Its
            // enableChange stays false, so it never recolors on selection.
            myTeamBar.onClickEvent = ClickRankingBar;

            if(null != responsePacket.infoS)
            {
                for(int index = 0; index < responsePacket.infoS.Length; ++index)
                {
                    // Finds the ranking entry whose leader guild number matches the player's. The
                    // loop does not stop at a match, so with duplicates the last one wins. With no
                    // match, guildData stays null and a click shows an empty guild list.
                    if(responsePacket.myLeaderGuildNo == responsePacket.infoS[index].leaderGuildNo)
                    {
                        bar_meta.guildData = responsePacket.infoS[index].guildData;
                    }
                }
            }

            myTeamBar.MetaData = bar_meta;


            //ランキング
            SetRankings();
            // Called after SetRankings, so the ranking bars already hold their data.
            rankingBarListManager.FirstBarClick();



            // 初期フォーカス設定
            SetFocus();
        }

        //ランキング
        private void SetRankings()
        {
            //バーに入れるデータをランキングから生成
            ResultBar.BarMetaData[] result_data = null;
            // When infoS is null, the ranking list gets neither data nor a click action.
            if(null != responsePacket.infoS)
            {
                result_data = new ResultBar.BarMetaData[responsePacket.infoS.Length];
                for(int index = 0; index < responsePacket.infoS.Length; ++index)
                {
                    result_data[index] = new ResultBar.BarMetaData();
                    result_data[index].rank = responsePacket.infoS[index].rank;
                    result_data[index].coreKill = responsePacket.infoS[index].totalCoreKillCount;
                    result_data[index].name = responsePacket.infoS[index].leaderGuildName;
                    result_data[index].guildData = responsePacket.infoS[index].guildData;
                    // Ranking bars may recolor on selection, unlike the own bar.
                    result_data[index].enableChange = true;
                }

                rankingBarListManager.SetBarClickAction(ClickRankingBar);
                rankingBarListManager.meta_datas = result_data;
            }
        }

        //クリック
        private void ClickRankingBar(BarBase bar)
        {
            var meta = (ResultBar.BarMetaData)bar.MetaData;
            if(null != meta)
            {
                // A null guildData counts as zero guilds, so the list receives an empty array
                // rather than null.
                int guild_count = (null != meta.guildData)? meta.guildData.Length: 0;
                var guild_result_data = new ResultBar.BarMetaData[guild_count];
                for (int index = 0; index < guild_count; ++index)
                {
                    guild_result_data[index] = new ResultBar.BarMetaData();
                    guild_result_data[index].coreKill = meta.guildData[index].coreKillCount;
                    guild_result_data[index].name = meta.guildData[index].guildName;
                    // Rank keeps its default of -1, so guild rows show only a name and a core kill
                    // count; the guild style also hides the frames.
                    guild_result_data[index].guildBarStyle = true;
                }

                // ギルド欄の右上にクリックしたギルド名を表示
                rightTitleLabel.text = (0 < guild_count)? guild_result_data[0].name: string.Empty;

                // The page control is hidden when there are no guilds and shown otherwise.
                if(null == meta.guildData || meta.guildData.Length <= 0)
                {
                    guildPageInput.gameObject.SetActive(false);
                }
                else
                {
                    guildPageInput.gameObject.SetActive(true);
                }

                // Paging and scroll are reset on every click, so each new guild list starts from
                // its beginning.
                guildPageInput.NowPage = 1;
                guildBarListManager.meta_datas = guild_result_data;
                guildBarListManager.ScrollReset();

                // The guild bars have just changed, so the focus parts are rebuilt from the
                // current bar objects.
                SetFocus();
            }
            else
            {
                // A bar without metadata leaves the guild list and title unchanged.
                return;
            }
        }

        //フォーカス
        private UIFocusableComponent currentFocusCom
        {
            get;
            set;
        }

        //開いたときにフォーカスを設定
        private void SetFocus()
        {
            // Later calls reuse the focus component and only replace its parts; the first call
            // creates it on this window's GameObject.
            if(currentFocusCom)
            {
                currentFocusCom.SetParts(GetFocusObjList(), false);
                return;
            }

            currentFocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
        }

        //フォーカスできるリスト作成
        private List<GameObject> GetFocusObjList()
        {
            // List order: ranking bars, ranking page control, close button, guild bars, guild page
            // control. The guild page control's objects are added even while that control is
            // hidden.
            var focus_list = new List<GameObject>();
            focus_list.AddRange(rankingBarListManager.GetFocusObjects());
            focus_list.AddRange(rankingPageInput.GetFocusObjList());
            focus_list.Add(closeButton);
            focus_list.AddRange(guildBarListManager.GetFocusObjects());
            focus_list.AddRange(guildPageInput.GetFocusObjList());

            return focus_list;
        }

        //クリックイベント
        public class ClickEvent : UnityEvent { }
    }
}
