/*
 * Shows a panel with a mission page and a quest page. A page is on only when it has content and
 * the player's settings and current location allow it. SetMission and SetQuestData fill a page and
 * record whether it has content. UpdateDisp then combines that flag with the setting checks to
 * turn on each page and the panel object itself. Quest progress is built as color-tagged rich-text
 * lines.
 */
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UGUI
{
    public class ProgressPanel : MonoBehaviour
    {
        /// <summary>
        /// Page is a struct, so the properties below return copies, but Set and Delete still act on
        /// the shared GameObject and Text objects each copy refers to.
        /// </summary>
        [System.Serializable]
        public struct Page
        {
            public GameObject rootObject;
            public AtlasImage icon;
            public Text titleText;
            public Text messageText;

            public void Delete()
            {
                rootObject.SetActive(false);
                titleText.text = string.Empty;
                messageText.text = string.Empty;
            }

            /// <summary>
            /// Turns the root on here, but UpdateDisp runs after every Set and sets it again from
            /// the combined flags, so the final visibility is decided there.
            /// </summary>
            public void Set(string title, string message)
            {
                titleText.text = title.GetModifiedMessage();
                messageText.text = message.GetModifiedMessage();
                rootObject.SetActive(true);
            }
        }

        [SerializeField]
        private UnityEngine.UI.Button _button;

        [SerializeField]
        private Page _missionPage;

        [SerializeField]
        private Page _questPage;

        /// <summary>
        /// Values for the rich-text color tags in quest lines: CLEAR_COLOR marks a reached target,
        /// NORMAL_COLOR one still in progress.
        /// </summary>
        private readonly string CLEAR_COLOR = "#66CAFF";
        private readonly string NORMAL_COLOR = "#C0BFBD";

        //-----------------------------------------------------------

        private UnityEngine.UI.Button button
        {
            get
            {
                return _button;
            }
        }

        private Page missionPage
        {
            get
            {
                return _missionPage;
            }
        }

        private Page questPage
        {
            get
            {
                return _questPage;
            }
        }

        public bool questDisp_Element
        {
            get; private set;
        }

        /// <summary>
        /// Each check returns false as soon as it fails: disabled in the main UI setting, a server
        /// the WvW check matches, an active guild room editor, or a channel field that IsMyRoom
        /// matches.
        /// </summary>
        public bool questDisp_Setting
        {
            get
            {
                //プレイヤー設定によるQUESTの表示個の設定
                if (GameSystem.inst.mainUISetting.questProgressPanelEnable == false) return false;
                if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo)) return false;
                if (GuildRoomEdit.GuildRoomEditManager.GetInstance().edit_manager != null) return false;
                if (MyRoomEdit.MyRoomEditManager.GetInstance().IsMyRoom(SceneManager.netManager.channelFieldNo)) return false;

                // Beyond the checks above, a nonzero stored "QuestStateDisable" value hides the
                // quest page; with no stored value it reads 0 and the page shows.
                return PlayerPrefs.GetInt("QuestStateDisable") == 0;
            }
        }

        public bool missionDisp_Element
        {
            get; private set;
        }

        /// <summary>
        /// Uses the same gates as the quest setting but without the PlayerPrefs check, so this code
        /// gives the mission page no separate player opt-out.
        /// </summary>
        public bool missionDisp_Setting
        {
            get
            {
                //プレイヤー設定によるMISSIONの表示個の設定
                if (GameSystem.inst.mainUISetting.missionPanelEnable == false) return false;
                if (GuildRoomEdit.GuildRoomEditManager.GetInstance().edit_manager != null) return false;
                if (MyRoomEdit.MyRoomEditManager.GetInstance().IsMyRoom(SceneManager.netManager.channelFieldNo)) return false;
                if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo)) return false;

                return true;
            }
        }

        /// <summary>
        /// A page is shown only when it has content and its settings allow it, and dispDrawer keeps
        /// the panel on if either page is shown.
        /// </summary>
        public bool questDisp
        {
            get
            {
                return questDisp_Element && questDisp_Setting;
            }
        }

        public bool missionDisp
        {
            get
            {
                return missionDisp_Element && missionDisp_Setting;
            }
        }

        public bool dispDrawer
        {
            get
            {
                return questDisp || missionDisp;
            }
        }

        public UnityEvent onClickPanel
        {
            get
            {
                return button.onClick;
            }
        }

        //-----------------------------------------------------------

        void Awake()
        {
            // Both content flags are still false here, so this UpdateDisp hides both pages and the
            // panel until data is set.
            AtlasResources.inst.SetMainSpriteAtlas(missionPage.icon, "ui_mainmenu_04_00_mission");
            AtlasResources.inst.SetMainSpriteAtlas(questPage.icon, "ui_mainmenu_04_01");
            UpdateDisp();
        }

        public void SetQuestData(QuestProgressManager.ProgressInfo info)
        {
            // No info, no element or a quest id of 0 means there is no quest to show, so the page
            // is cleared and hidden.
            if (info == null || info.element == null || info.acceptInfo.quest_id == 0)
            {
                questPage.Delete();
                questDisp_Element = false;
                UpdateDisp();
                return;
            }

            string title = StringTable.GetStringTable(StringTable.TableData.TitleQuest);

            if (info.isCleared)
            {
                questPage.Set(title, StringTable.GetStringTable(StringTable.TableData.SystemProgressDetailFinish));
                questDisp_Element = true;
                UpdateDisp();
                return;
            }

            StringBuilder builder = new StringBuilder();

            int kind = info.element.quest_kind;
            // DEFEAT writes only monster lines, COLLECT only item lines, and COMPOUND writes
            // monster lines followed by item lines. Kinds not listed leave the builder empty, so
            // the page shows the title with a blank message.
            switch (kind)
            {
                case (int)QuestElement.QUEST_KIND.DEFEAT:
                case (int)QuestElement.QUEST_KIND.COLLECT:
                case (int)QuestElement.QUEST_KIND.COMPOUND:
                    {
                        if (kind != (int)QuestElement.QUEST_KIND.COLLECT)
                        {
                            // The three target slots pair with mobDefeatCounts by index, so that
                            // array can hold at most three entries. Item slots below pair with
                            // itemCollectCounts in the same way.
                            QuestTargetInfo[] targets = new QuestTargetInfo[]
                            {
                                info.element.targetMob1,
                                info.element.targetMob2,
                                info.element.targetMob3
                            };
                            for (int i = 0; i < info.mobDefeatCounts.Length; ++i)
                            {
                                QuestProgressManager.ProgressInfo.Pair<Monster, int> mob = info.mobDefeatCounts[i];
                                // A line break goes before every entry but the first, so the text
                                // has no blank first or last line.
                                if (0 < builder.Length)
                                {
                                    builder.AppendLine();
                                }
                                // The target counts as reached once the count meets the required
                                // number: with 5 required, a count of 3 gives "name  3/5" in
                                // NORMAL_COLOR and 5 gives "name  5/5" in CLEAR_COLOR.
                                bool targetResult = (mob.Value < targets[i].num) ? false : true;
                                builder.AppendFormat("<color={0}>{1}  {2}/{3}</color>", targetResult ? CLEAR_COLOR : NORMAL_COLOR, mob.Key.monster_jname, mob.Value, targets[i].num);
                            }
                        }

                        if (kind != (int)QuestElement.QUEST_KIND.DEFEAT)
                        {
                            QuestTargetInfo[] targets = new QuestTargetInfo[]
                            {
                                 info.element.targetItem1,
                                 info.element.targetItem2,
                                 info.element.targetItem3
                            };
                            for (int i = 0; i < info.itemCollectCounts.Length; ++i)
                            {
                                QuestProgressManager.ProgressInfo.Pair<ItemElement, int> item = info.itemCollectCounts[i];
                                if (0 < builder.Length)
                                {
                                    builder.AppendLine();
                                }
                                bool targetResult = (item.Value < targets[i].num) ? false : true;
                                builder.AppendFormat("<color={0}>{1}  {2}/{3}</color>", targetResult ? CLEAR_COLOR : NORMAL_COLOR, item.Key.jpName, item.Value, targets[i].num);
                            }
                        }
                    }
                    break;
                case (int)QuestElement.QUEST_KIND.ISLAND_INVASION:
                    builder.Append(StringTable.GetStringTable(StringTable.TableData.SystemProgressDetailIslandInvasion));
                    break;
                case (int)QuestElement.QUEST_KIND.ACHIEVE:
                    {
                        // Each achievement becomes a bulleted line colored by its flag, with no
                        // count shown.
                        for (int i = 0; i < info.achieveClears.Length; ++i)
                        {
                            QuestProgressManager.ProgressInfo.Pair<AchievementElement, bool> achieve = info.achieveClears[i];
                            if (builder.Length > 0)
                            {
                                builder.AppendLine();
                            }
                            builder.AppendFormat("<color={0}>・{1}</color>", achieve.Value ? CLEAR_COLOR : NORMAL_COLOR, achieve.Key.name);
                        }
                    }
                    break;
            }

            questPage.Set(title, builder.ToString());
            questDisp_Element = true;

            UpdateDisp();
        }

        public void SetMission(GuideLineElement element)
        {

            // A missing element or an empty description hides the mission page.
            if (element == null || string.IsNullOrEmpty(element.missionDescText))
            {
                missionPage.Delete();
                missionDisp_Element = false;
            }
            else
            {
                missionPage.Set(StringTable.GetStringTable(StringTable.TableData.TitleMission), element.missionDescText);
                missionDisp_Element = true;
            }

            UpdateDisp();
        }

        /// <summary>
        /// The ProgressDrawerControl is looked up on this same object, so turning its gameObject
        /// off hides this panel and both pages with it.
        /// </summary>
        public void UpdateDisp()
        {
            missionPage.rootObject.SetActive(missionDisp);
            questPage.rootObject.SetActive(questDisp);

            GetComponent<ProgressDrawerControl>().gameObject.SetActive(dispDrawer);
        }
    }
}
