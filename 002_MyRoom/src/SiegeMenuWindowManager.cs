/*
 * Runs the siege menu flow opened from an NPC. One live instance, kept in the static inst, checks
 * guild and alliance membership through server calls, works out whether a siege session is
 * running, loads the fort list, shows NPC messages and then opens the siege menu window. When a
 * fort is picked, FortsSelectTask confirms the destination and reloads alliance data. It then
 * either lists the fort's fields in a transport window or joins its first field directly, and ends
 * by sending a siege entrance request. The guild number, role flags, fort list, time table and
 * session flag are cached by init and reused by the selection steps, so init must finish before a
 * fort is selected. The transport window's button, back-key and bar callbacks all report through
 * the nullable isSelected flag that SelectFortsFieldExce polls.
 */
using UnityEngine;
using System;
using System.Collections;

public class SiegeMenuWindowManager : MonoBehaviour {
    /// <summary>
    /// Runs inside AddComponent in Create, before Init starts, so inst and the hidden transport
    /// window already exist when init and the selection steps use them. The window stays inactive
    /// until SelectFortsFieldExce shows it.
    /// </summary>
    private void Awake() {
        inst = this;
        transportWindow = TransportSelectWindow.Create();
        transportWindow.titleLabel.text = StringTable.GetStringTable(StringTable.TableData.BATTLE_MEMBER_LIST_TITLE);
        transportWindow.cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CLOSE);
        transportWindow.barPanel.BarClickFunc = OnClickFortsFieldBar;
        transportWindow.onButtonClick += OnButtonClick;
        transportWindow.onBackKey += OnBackKey;
        transportWindow.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Returns the live instance when there is one, so a second request neither starts a second
    /// flow nor reruns init with the new npc_no and mode.
    /// </summary>
    static public SiegeMenuWindowManager Create(int npc_no, SiegeMenuWindow.CreateMode mode) {
        if(inst == null) {
            var o = new GameObject("SiegeMenuWindowManager");
            var siegeMenuWindowManager = o.AddComponent<SiegeMenuWindowManager>();
            siegeMenuWindowManager.Init(npc_no, mode);
            return siegeMenuWindowManager;
        }
        return inst;
    }

    /// <summary>
    /// The coroutine runs on this component, so destroying the manager's GameObject also stops it.
    /// </summary>
    private Coroutine Init(int npc_no, SiegeMenuWindow.CreateMode mode) {
        return StartCoroutine(init(npc_no,mode));
	}

	private IEnumerator init(int npc_no, SiegeMenuWindow.CreateMode mode) {
        // NON_ENTREE_TIME keeps its default of 3 minutes unless this constant exists; only its
        // first value is parsed.
        var nonEnteTimeConst = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.SIEGE_NON_ENTREE_TIME);
	    if(nonEnteTimeConst != null) {
            NON_ENTREE_TIME = int.Parse(nonEnteTimeConst.value[0]);
        }
        CommonUtilBase.CreateConnectDialog();
        // m_GuildNo starts at 0, so unless this callback stores a positive guild number, the check
        // below treats the player as having no guild.
        yield return CommonApi.GetGuildInfoStart((guildInfo, guildMembers) => {
            m_GuildNo = guildInfo.guild_no;
            m_isGuildMaster = guildInfo.leader_no == PlayerController.inst.playerStatus.charaNo;
            // The player's own member entry is found by character number, and its sub_leader_flg
            // value of 1 marks a sub master.
            var myMemberInfo = Array.Find(guildMembers, member => PlayerController.inst.fieldPlayer.playerNo == member.charactor_no);
            m_isGuildSubMaster = myMemberInfo.sub_leader_flg == 1;
        },0,true);
        var brendName = GlobalResources.GLOBAL_RESOURCES.npcData.find(npc_no).name;
        // Without a guild, NPC text 1 is shown and the manager removes itself once the message
        // window closes.
        if(m_GuildNo <= 0) {
            CommonUtilBase.DeleteConnectDialog();
            var messageTxt = GlobalResources.GLOBAL_RESOURCES.npcTextData.GetText(npc_no, 1);
            yield return CreateMessageWindow(messageTxt, brendName);
            Destroy();
            yield break;
        }
        var allianceNo = 0;
        yield return CommonApi.SiegeGetAllianceInfo(result => {
            allianceNo = result.alli_no;
        },0);
        // Without an alliance, leaders and sub leaders are offered to create one; the coroutine
        // ends but the manager stays alive until they answer. Everyone else gets a message and the
        // manager is destroyed right away.
        if(allianceNo <= 0) {
            CommonUtilBase.DeleteConnectDialog();
            if(m_isGuildMaster || m_isGuildSubMaster) {
                YesNoExec.Create(res => {
                    if(res) {
                        StartCoroutine(MakeAllianceTask());
                    } else {
                        Destroy();
                    }
                }, StringTable.GetStringTable(StringTable.TableData.SIEGE_MAKE_ALLIANCE_TITLE), StringTable.GetStringTable(StringTable.TableData.SIEGE_MAKE_ALLIANCE_MSG));
            } else {
                OkWindowExec.Create(res => {
                }, StringTable.GetStringTable(StringTable.TableData.CANT_OPENING_SIEGE_TITLE), StringTable.GetStringTable(StringTable.TableData.CANT_OPENING_SIEGE_MSG));
                Destroy();
            }
            yield break;
        }
        // The local clock is only a fallback in case the server time callback does not replace it.
        DateTime nowTime = DateTime.Now;
        yield return OfficialPvMenuManager.GetNowTime(t => {
            nowTime = t.Value;
        },true);
        // The chosen time table entry is cached because JoinTowerExce later checks entry times
        // against it.
        m_IsSession = GetNearInSessionTimeTable(timeTable => {
            m_SiegeTimeTableEle = timeTable;
        }, nowTime);
        yield return CommonApi.FortInfoListingStart(Result => {
            m_SiegeFortSimpleInfos = Result;
        });
        // True when any fort in the freshly loaded list is owned by this alliance.
        bool isFortsOwner = allianceNo > 0 && IsFortsOwnership(allianceNo);
        CommonUtilBase.DeleteConnectDialog();
        var createMode = mode;
        // During a session the requested mode is kept. Outside one, alliances that own a fort get
        // FortsOwner and everyone else gets FortsNotOwner. For example, a FortsNotOwner request
        // from an owning alliance outside the session shows NPC text 3 and then opens the menu as
        // FortsOwner.
        if(m_IsSession) {
            if(mode == SiegeMenuWindow.CreateMode.FortsNotOwner) {
                var openingMessageTxt = GlobalResources.GLOBAL_RESOURCES.npcTextData.GetText(npc_no, 2);
                yield return CreateMessageWindow(openingMessageTxt, brendName);
            }
        } else if(isFortsOwner) {
            if(mode == SiegeMenuWindow.CreateMode.FortsNotOwner) {
                var ownerMessageTxt = GlobalResources.GLOBAL_RESOURCES.npcTextData.GetText(npc_no, 3);
                yield return CreateMessageWindow(ownerMessageTxt, brendName);
            }
            createMode = SiegeMenuWindow.CreateMode.FortsOwner;
        } else {
            var notOwnerMessageTxt = GlobalResources.GLOBAL_RESOURCES.npcTextData.GetText(npc_no, 2);
            yield return CreateMessageWindow(notOwnerMessageTxt, brendName);
            createMode = SiegeMenuWindow.CreateMode.FortsNotOwner;
        }
        // Closing the menu window tears down the whole manager.
        menuWindow = SiegeMenuWindow.Create(r => {
            Destroy();
        }, createMode);
    }

    /// <summary>
    /// Clearing inst lets the next Create build a fresh manager. The shared NowTime on
    /// OfficialPvMenuManager is also reset here.
    /// </summary>
    private void Destroy() {
        if(transportWindow) {
            Destroy(transportWindow.gameObject);
        }
        OfficialPvMenuManager.NowTime = null;
        inst = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// Polls every frame until the paged message window has been destroyed, so callers can yield on
    /// this to wait for the player to close it.
    /// </summary>
    private IEnumerator CreateMessageWindow(string msg, string npcName) {

        var m = UGUI.PagedMessageWindow.Create(null, 0f);
        m.SetMessageInfo(msg, npcName);
        while(m) {
            yield return null;
        }
    }

    /// <summary>
    /// result starts as a failure, so if the callback never sets it, the failure text is shown.
    /// After either message is acknowledged, the manager is destroyed.
    /// </summary>
    private IEnumerator MakeAllianceTask() {
        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.SiegeMakeAlliance(res => {
            result = res;
        });
        CommonUtilBase.DeleteConnectDialog();
        string title = string.Empty;
        string msg = string.Empty;
        if(result == ServerApiResult.GAMEAPIRESULT_OK) {
            title = StringTable.GetStringTable(StringTable.TableData.SIEGE_MAKE_ALLIANCE_SUCCESS_TITLE);
            msg = StringTable.GetStringTable(StringTable.TableData.SIEGE_MAKE_ALLIANCE_SUCCESS_MSG);
        } else {
            title = StringTable.GetStringTable(StringTable.TableData.SIEGE_MAKE_ALLIANCE_FAILED_TITLE);
            msg = StringTable.GetStringTable(StringTable.TableData.SIEGE_MAKE_ALLIANCE_FAILED_MSG);
        }
        OkWindowExec.Create(res => {
            Destroy();
        }, title, msg);
    }

    /// <summary>
    /// When either constant is missing, the decision is left to siegeTimeTableData.IsSession.
    /// Otherwise the 1-based weekday constant becomes a DayOfWeek by subtracting 1, so 1 means
    /// Sunday. The session is on only strictly between the two parsed times on that weekday.
    /// Outside it, game_period moves forward to the next hold day: for a Saturday hold checked on a
    /// Wednesday, nextday is 6 - 3 = 3. On the hold day after the end time, nextday is 0 and
    /// game_period stays today. The callback is invoked once on every path.
    /// </summary>
    public static bool GetNearInSessionTimeTable(System.Action<SiegeTimeTableElement> table, DateTime now_time) {
        bool isIn = false;
        SiegeTimeTableElement sessionTimeTable = new SiegeTimeTableElement();
        var ConstWeekday = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.SIEGE_HOLD_WEEKDAY);
        var ConstTimeday = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.SIEGE_HOLD_TIME);
        if(ConstWeekday == null || ConstTimeday == null) {
            isIn = GlobalResources.GLOBAL_RESOURCES.siegeTimeTableData.IsSession(timeTable => {
                sessionTimeTable = timeTable;
            }, now_time);
        } else {
            System.DayOfWeek hold_weekday = (System.DayOfWeek)(int.Parse(ConstWeekday.value[0]) - 1);
            bool inHoldTime = false;
		    if(now_time.DayOfWeek == hold_weekday) {
                var start_time = System.TimeSpan.Parse(ConstTimeday.value[0]);
                var end_time = System.TimeSpan.Parse(ConstTimeday.value[1]);
                inHoldTime = start_time < now_time.TimeOfDay && end_time > now_time.TimeOfDay;
            }
            if(inHoldTime) {
                isIn = true;
                sessionTimeTable.game_period = now_time;
            } else {
                isIn = false;
                int nextday = (int)hold_weekday - (int)now_time.DayOfWeek;
                if(nextday < 0) {
                    nextday += 7;
                }
                sessionTimeTable.game_period = now_time.AddDays(nextday);
            }
            sessionTimeTable.game_start_time = ConstTimeday.value[0];
            sessionTimeTable.game_end_time = ConstTimeday.value[1];
        }
        table(sessionTimeTable);
        return isIn;
	}

    /// <summary>
    /// Public entry point the menu window calls when a fort is chosen.
    /// </summary>
    public void FortsSelectTask(SiegeMenuWindow.CreateMode selectMode, SiegeFortsElement ele) {
        StartCoroutine(FortsSelectTaskInternal(selectMode, ele));
    }

    /// <summary>
    /// The menu is hidden while the fort is handled, and every early exit below shows it again.
    /// </summary>
    private IEnumerator FortsSelectTaskInternal(SiegeMenuWindow.CreateMode selectMode, SiegeFortsElement ele) {
        menuWindow.gameObject.SetActive(false);
        var targetSiegeFort = Array.Find(m_SiegeFortSimpleInfos, item => item.fort_no == ele.fort_no);
        var yes_no = false;
        yield return ShowDestinationDialog(res=>{
            yes_no = res;
        },ele,targetSiegeFort);
        if(!yes_no) {
            menuWindow.gameObject.SetActive(true);
            yield break;
        }
        int fieldNo = 0;
        CommonUtilBase.CreateConnectDialog();
        // Alliance data is fetched again here so ownership is judged against the player's current
        // alliance and not the one seen in init.
        AllianceData allianceData = default(AllianceData);
        yield return CommonApi.SiegeGetAllianceInfo(result => {
            allianceData = result;
        },0);
        bool isOwner = isFortOwner(ele.fort_no, allianceData.alli_no);
        bool success = false;
        // FortsOwner mode offers the fort's released fields through MoveTowerExce; any other mode
        // goes through JoinTowerExce.
        if(selectMode == SiegeMenuWindow.CreateMode.FortsOwner) {
            yield return MoveTowerExce((_success,_fieldNo)=> {
                success = _success;
                fieldNo = _fieldNo;
            },ele,targetSiegeFort,isOwner);
        } else {
            yield return JoinTowerExce((_success,_fieldNo)=> {
                success = _success;
                fieldNo = _fieldNo;
            },ele,isOwner);
        }
        if(!success) {
            menuWindow.gameObject.SetActive(true);
            yield break;
        }
        int guildNo = 0;
        // Guild membership is checked again after a field is chosen. Without a guild, a message is
        // shown and the menu returns instead of sending the entrance request.
        yield return CommonApi.GetGuildInfoStart((guildInfo, guildMembers) => {
            guildNo = guildInfo.guild_no;
        },0,false);
        CommonUtilBase.DeleteConnectDialog();
        if(guildNo <= 0) {
            OkWindowExec.Create(res => {
                menuWindow.gameObject.SetActive(true);
            },StringTable.GetStringTable(StringTable.TableData.NEXT_ALLIANCE_SIEGE),StringTable.GetStringTable(StringTable.TableData.SIEGE_NEXT_ALLI_CTR));
            yield break;
        }
        // The entrance entry for the chosen field, looked up with 0 as the second key, supplies
        // the field number, position and angle sent with the siege entrance request.
        FieldEntranceElement fieldEntranceEle = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(fieldNo,0);
        GameCommandApi.RequestCommand(GameConstants.REQUEST_SIEGE_ENTRANCE, new object[] {
            fieldEntranceEle.field_no,
            fieldEntranceEle.position_x,
            fieldEntranceEle.position_y,
            fieldEntranceEle.position_z,
            fieldEntranceEle.angle
        });
    }

    /// <summary>
    /// The first fort with a matching number decides the result, and an unknown fort number counts
    /// as not owned.
    /// </summary>
    private bool isFortOwner(int fort_no, int allianceNo) {
        for(int i = 0; i < m_SiegeFortSimpleInfos.Length; i++) {
            if(fort_no != m_SiegeFortSimpleInfos[i].fort_no) {
                continue;
            }
            return m_SiegeFortSimpleInfos[i].owner_allience_no == allianceNo;
        }
        return false;
    }

    /// <summary>
    /// With no owning alliance or guild, the NO_ALLIANCE text is returned without a server call.
    /// Otherwise the owner guild's name is formatted with one template and every other guild is
    /// appended with another. Owner text always comes first, whatever order the server uses, and
    /// any trailing newline characters are removed. Adding a null string in C# counts as adding
    /// empty text, so both pieces may start out null.
    /// </summary>
    public IEnumerator GetAllianceNames(System.Action<string> result, SiegeFortSimpleInfo info) {
        string ownerName = null;
        string nameList = null;
        if(info.owner_allience_no <= 0 || info.owner_guild_no <= 0) {
            result(StringTable.GetStringTable(StringTable.TableData.NO_ALLIANCE));
            yield break;
        }
        AllianceData[] allianceDatas = new AllianceData[0];
        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.SiegeGetAllianceGuild(res => {
            allianceDatas = res;
        },info.owner_allience_no);
        CommonUtilBase.DeleteConnectDialog();
        for(int i=0;i<allianceDatas.Length;i++) {
            if(allianceDatas[i].guild_no == info.owner_guild_no) {
                ownerName = string.Format(Module.Get<string>(401350727U),allianceDatas[i].guild_name);
            } else {
                nameList += string.Format(Module.Get<string>(1558101047U),allianceDatas[i].guild_name);
            }
        }
        result((ownerName + nameList).TrimEnd('\n'));
    }

    /// <summary>
    /// The shorter select message is replaced by the fort-war entrance message when world select is
    /// on and the current server group is not the international one. The alliance names are loaded
    /// before the dialog is built.
    /// </summary>
    private IEnumerator ShowDestinationDialog(System.Action<bool> result, SiegeFortsElement ele, SiegeFortSimpleInfo fortInfo) {
        string msg = string.Format(StringTable.GetStringTable(StringTable.TableData.BATTLE_MEMBER_LIST_SELECT_MSG),ele.fort_name);
        if(ChannelSelectWindow.isWorldSelect && ServerInfo.currentServerInfo.serverGroupNo != ChannelSelectWindow.interNationalServerNo) {
            msg = string.Format(StringTable.GetStringTable(StringTable.TableData.SIEGE_FORTSWAR_ENTRANCE_MSG),ele.fort_name);
        }
        string title = string.Format(StringTable.GetStringTable(StringTable.TableData.SIEGE_FORTSWAR_ENTRANCE_TITLE),ele.fort_name);
        string names = null;
		yield return GetAllianceNames(inName => { names = inName; }, fortInfo);
        // The yes/no callback is passed straight through as result. The positions and scales below
        // place the frame, message and title for the added layout.
        var yesno_obj = YesNoWindowWithFrame.Create(result);
        yesno_obj.FrameMsg.transform.SetLocalPosY(45f);
        yesno_obj.Msg.transform.SetLocalPosY(-60f);
        yesno_obj.Msg.transform.localScale = new Vector3(28,28,1);
        yesno_obj.FrameSprite.transform.SetLocalPosY(60f);
        yesno_obj.SetModal();
        yesno_obj.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.CANCEL), StringTable.GetStringTable(StringTable.TableData.OK));
        yesno_obj.SetMsgLabel(StringTable.GetStringTable(StringTable.TableData.BATTLE_MEMBER_LIST_TITLE), msg, names, string.Empty);
        // An extra UILabel parented to the dialog shows the formatted title above the message,
        // using the dialog's message font.
        var go = new GameObject(Module.Get<string>(73820461U));
        var m_label = go.AddComponent<UILabel>();
        go.transform.parent = yesno_obj.gameObject.transform;
        m_label.font = yesno_obj.Msg.font;
		m_label.text = title;
        m_label.transform.localPosition = new Vector3(0,110,-1);
        m_label.transform.localScale = new Vector3(30,30,1);
        // Holds the caller until the dialog object is destroyed, by which time result has already
        // been called.
        yield return new WaitWhile(()=>yesno_obj);
    }

    /// <summary>
    /// The alliance guild list is loaded to find this guild's join_time. join_time is multiplied by
    /// 1000 before conversion, so it is treated as seconds and passed on as milliseconds.
    /// </summary>
    private IEnumerator MoveTowerExce(System.Action<bool,int> result, SiegeFortsElement ele, SiegeFortSimpleInfo fortInfo, bool isOwner) {
        int fieldNo = 0;
        AllianceData[] allianceDatas = new AllianceData[0];
        yield return CommonApi.SiegeGetAllianceGuild(res => {
            allianceDatas = res;
        },0);
        var alliInfo = Array.Find(allianceDatas, item => item.guild_no == m_GuildNo);
		var join_Time = CommonUtilBase.UnixTimeStampToDateTime(alliInfo.join_time * 1000L);
        // An owner may move only if the fort has not changed owner since its guild joined the
        // alliance; otherwise, and for non-owners, false is reported once the OK window is closed.
        if(isOwner) {
			if(fortInfo.owner_change_time < join_Time) {
                CommonUtilBase.DeleteConnectDialog();
				OkWindowExec okwin;
				okwin = OkWindowExec.Create(res=> {
					result.Invoke(false,fieldNo);
				},StringTable.GetStringTable(StringTable.TableData.NEXT_ALLIANCE_SIEGE),StringTable.GetStringTable(StringTable.TableData.SIEGE_NEXT_ALLI_CTR));
				yield return new WaitWhile(()=>okwin);
			} else {
                CommonUtilBase.DeleteConnectDialog();
                yield return SelectFortsFieldExce(result, ele.released_field_no);
            }
        } else {
            CommonUtilBase.DeleteConnectDialog();
			OkWindowExec okwin;
			okwin = OkWindowExec.Create(res => {
				result.Invoke(false, fieldNo);
			}, StringTable.GetStringTable(StringTable.TableData.NEXT_ALLIANCE_SIEGE), StringTable.GetStringTable(StringTable.TableData.SIEGE_NEXT_TOKYO_CTR));
            yield return new WaitWhile(()=>okwin);
        }
    }

    /// <summary>
    /// The current time is taken from the server when available and then checked against the time
    /// table cached by init.
    /// </summary>
    private IEnumerator JoinTowerExce(System.Action<bool,int> result, SiegeFortsElement ele, bool isOwner) {
        int fieldNo = 0;
        DateTime now_time = DateTime.Now;
        yield return OfficialPvMenuManager.GetNowTime(t => {
            now_time = t.Value;
        },true);
        var game_period = SiegeTimeTableEle.game_period;
        var start_time = System.TimeSpan.Parse(SiegeTimeTableEle.game_start_time);
        var end_time = System.TimeSpan.Parse(SiegeTimeTableEle.game_end_time);
        // Entry is allowed only on game_period's date, from the start time until NON_ENTREE_TIME
        // minutes before the end. With a 20:00–21:00 window and 3 minutes, 20:56 is accepted and
        // 20:57 is refused, because the cutoff test uses <=.
        if(game_period.Year != now_time.Year || game_period.Month != now_time.Month || game_period.Day != now_time.Day
            || start_time > now_time.TimeOfDay
            || end_time.Add(-System.TimeSpan.FromMinutes(NON_ENTREE_TIME)) <= now_time.TimeOfDay) {
            CommonUtilBase.DeleteConnectDialog();
            OkWindowExec okwin;
            okwin = OkWindowExec.Create(res => {
                result.Invoke(false,fieldNo);
            }, StringTable.GetStringTable(StringTable.TableData.NEXT_ALLIANCE_SIEGE),StringTable.GetStringTable(StringTable.TableData.SIEGE_NEXT_WAR_CTR));
            yield return new WaitWhile(()=>okwin);
        }else {
            CommonUtilBase.DeleteConnectDialog();
            // Owners choose among the fort's fields, and everyone else is sent to the first entry
            // of fort_field_no.
            if(isOwner) {
                yield return SelectFortsFieldExce(result, ele.fort_field_no);
            } else {
                result.Invoke(true, ele.fort_field_no[0]);
            }
        }
    }

    /// <summary>
    /// isSelected is reset to null before the window is shown so an earlier choice cannot end the
    /// wait at once. Cancel or back sets false, and a confirmed bar sets true with the field
    /// number.
    /// </summary>
    private IEnumerator SelectFortsFieldExce(System.Action<bool,int> result, int[] fieldNos) {
        isSelected = null;
        CreateFortFieldBar(fieldNos);
        transportWindow.gameObject.SetActive(true);
        while (!isSelected.HasValue) {
            yield return null;
        }
        transportWindow.gameObject.SetActive(false);
        result(isSelected.Value, selectedFieldNo);
    }

    /// <summary>
    /// The bars are rebuilt on each call, and field numbers missing from fieldData get no bar.
    /// Linking each bar to the panel's draggable panel lets drags that start on a bar scroll the
    /// list.
    /// </summary>
    private void CreateFortFieldBar(int[] fieldNos) {
        transportWindow.barPanel.AllBarDestroy();
        for (int i = 0; i < fieldNos.Length; i++) {
            FieldElement fieldEle = GlobalResources.GLOBAL_RESOURCES.fieldData.find(fieldNos[i]);
            if(fieldEle == null) {
                continue;
            }
            var barObj = CommonApiBase.CreateUi("UI_Siege", "gvgBarPanel", true);
            barObj.AddComponent<UIDragPanelContents>().draggablePanel = transportWindow.barPanel.draggablePanel;
            SiegeFieldBar bar = barObj.GetComponent<SiegeFieldBar>();
            bar.Init(fieldEle);
            transportWindow.barPanel.AddBar(barObj);
        }
        transportWindow.SetFocus();
        transportWindow.barPanel.ScrollReset();
        transportWindow.barPanel.BarRoot.repositionNow = true;
    }

    /// <summary>
    /// Only the button named "cancel" reacts, and it ends the wait in SelectFortsFieldExce with
    /// false.
    /// </summary>
    private void OnButtonClick(GameObject component) {
	    string name = component.name;
	    if(name != null) {
	        if(name == "cancel") {
	            isSelected = false;
	        }
	    }
	}

    /// <summary>
    /// The back key counts as cancelling the field choice.
    /// </summary>
    private void OnBackKey() {
        isSelected = false;
    }

    /// <summary>
    /// The transport window is hidden while the confirmation is open. Declining shows it again, and
    /// accepting records the bar's field number and ends the polling loop, which hides the window
    /// for good.
    /// </summary>
    private void OnClickFortsFieldBar(GameObject obj) {
        if (!obj) {
            return;
        }
        var bar = obj.GetComponent<SiegeFieldBar>();
        if (bar == null) {
            return;
        }
        transportWindow.gameObject.SetActive(false);
        var fieldEle = GlobalResources.GLOBAL_RESOURCES.fieldData.find(bar.filedNo);
        var yesnoBox = YesNoExec.Create(delegate(bool res) {
            if (!res) {
                transportWindow.gameObject.SetActive(true);
                return;
            }
            isSelected = true;
            selectedFieldNo = bar.filedNo;
        }, StringTable.GetStringTable(StringTable.TableData.BATTLE_MEMBER_LIST_TITLE), string.Format(StringTable.GetStringTable(StringTable.TableData.BATTLE_MEMBER_LIST_SELECT_MSG), fieldEle.field_jname));
    }

    /// <summary>
    /// Stays null until init loads the fort list; FortsSelectTaskInternal and isFortOwner read it
    /// without a null check.
    /// </summary>
    public SiegeFortSimpleInfo[] SiegeFortSimpleInfos {
        get {
            return m_SiegeFortSimpleInfos;
        }
    }

    public SiegeTimeTableElement SiegeTimeTableEle {
        get {
            return m_SiegeTimeTableEle;
        }
    }

    public bool IsSession {
        get {
            return m_IsSession;
        }
    }

    public bool IsGuildMaster {
        get {
            return m_isGuildMaster;
        }
    }

    public bool IsGuildSubMaster {
        get {
            return m_isGuildSubMaster;
        }
    }

    public int GuildNo {
        get {
            return m_GuildNo;
        }
    }


    /// <summary>
    /// True when any fort's owner alliance equals alli_no. A fort list that has not loaded counts
    /// as owning nothing.
    /// </summary>
    private bool IsFortsOwnership(int alli_no) {
        if (m_SiegeFortSimpleInfos == null) {
            return false;
        }
        for (int i = 0; i < m_SiegeFortSimpleInfos.Length; i++) {
            if (m_SiegeFortSimpleInfos[i].owner_allience_no != alli_no) {
                continue;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Set in Awake and cleared in Destroy; Create uses it to keep only one manager alive.
    /// </summary>
    public static SiegeMenuWindowManager inst;
    private SiegeMenuWindow menuWindow;
    private TransportSelectWindow transportWindow;
    private SiegeFortSimpleInfo[] m_SiegeFortSimpleInfos;
    private SiegeTimeTableElement m_SiegeTimeTableEle;
    private bool m_IsSession;
    private bool m_isGuildMaster;
    private bool m_isGuildSubMaster;
    private int m_GuildNo;
    /// <summary>
    /// Number of minutes before the session end at which joining closes; init may replace the
    /// default from a game constant.
    /// </summary>
    private int NON_ENTREE_TIME = 3;

    /// <summary>
    /// Null while the player has not yet decided; SelectFortsFieldExce waits for a value.
    /// </summary>
    private bool? isSelected;
    private int selectedFieldNo;

}
