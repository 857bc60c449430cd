/*
 * Shows a league entry "ready" dialog, keeps it updated from the server, and reports the outcome
 * to the caller through a single callback. Create builds the singleton and fills it with the first
 * ready-info packet. Start draws that data once. Update then polls the server every few seconds,
 * and each reply either refreshes the labels or leads to a final entry or a forced cancel. The
 * Entry and Exit buttons send their own requests. Every way out calls the result callback and
 * destroys the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeagueEntryReadyDialog : UiPanelControl {
    /// <summary>
    /// Singleton reference. Awake sets it, and OnDestroy, the forced cancel and the server-started
    /// entry clear it.
    /// </summary>
    public static LeagueEntryReadyDialog inst;
    [SerializeField] UILabel m_titleLabel;
    [SerializeField] UILabel m_waitLabel;
    [SerializeField] UILabel m_teamRankLabel;
    [SerializeField] UILabel m_readyDetailLabel;
    [SerializeField] UILabel m_exitButtonLabel;
    [SerializeField] UILabel m_entryButtonLabel;
    [SerializeField] BoxCollider m_Collider;
    [SerializeField] ScrollBarPanel_lambda m_ScrollBarPanel;
    [SerializeField] GameObject m_entryButton;
    [SerializeField] UISprite m_entryButtonSprite;
    [SerializeField] GameObject m_exitButton;
    [SerializeField] GameObject m_dragPanelCol;

    float m_timer;
    /// <summary>
    /// While true, Update starts no new poll. It stays true from Start until a refresh coroutine
    /// finishes.
    /// </summary>
    bool m_isRequest;
    /// <summary>
    /// Set by the Exit button so that later clicks are ignored while the cancel request is running.
    /// </summary>
    bool m_cancelRequest;
    List<NameBar> m_BarList = new List<NameBar>();
    /// <summary>
    /// Called with success, the entry response (null on cancel) and the rule to use (Invalid on
    /// cancel).
    /// </summary>
    System.Action<bool, LeagueEntryResponse, LeagueUtil.EntryRule> result;

    int m_waitNum;
    int m_waitMax;
    int m_rank;
    LeagueGvEntryReadyChrInfo[] m_chrInfoS;
    int m_entryStartMinNum;

    LeagueUtil.EntryRule m_entryRule;

    /// <summary>
    /// Seconds between the end of one refresh and the start of the next poll.
    /// </summary>
    const float WAIT_TIME = 3.0f;

    /// <summary>
    /// Returns the existing dialog if one is open, and in that case ignores the new callback and
    /// packet. The packet fields are copied after CreateUi, so they are already set when Start
    /// first draws them.
    /// </summary>
    public static LeagueEntryReadyDialog Create(System.Action<bool, LeagueEntryResponse, LeagueUtil.EntryRule> result, LeagueGvEntryReadyResponse resPacket, LeagueUtil.EntryRule entryRule) {
        if (inst != null) {
            return inst;
        }

        inst = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH , "StemProgReadyDialog/LeagueEntryReadyDialog").GetComponent<LeagueEntryReadyDialog>();

        var transform = inst.transform;
        var pos = transform.localPosition;
        // Keeps the prefab's x and y and only sets the depth.
        transform.localPosition = new Vector3(pos.x, pos.y, -15);

        inst.result = result;
        inst.m_waitNum = resPacket.waitNum;
        inst.m_waitMax = resPacket.waitMax;
        inst.m_rank = resPacket.rank;
        inst.m_chrInfoS = resPacket.chrInfoS;
        inst.m_entryStartMinNum = resPacket.entryStartMinNum;
        inst.m_entryRule = entryRule;

        return inst;
    }

    protected override void Awake() {
        //シングルトン
        inst = this;

        m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.ヨウセイチュウ);
        m_waitLabel.text = string.Empty;
        m_teamRankLabel.text = string.Empty;
        m_readyDetailLabel.text = string.Empty;

        m_exitButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.シュツジョウクチュウシ);
        m_entryButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.エントリータイマーウンク);

        SetFocus();

        base.Awake();
    }

    void Start() {
        ColliderSet();
        // Blocks polling until the first UpdateInfo pass finishes.
        m_isRequest = true;

        StartCoroutine(UpdateInfo());
    }

    void Update() {
        m_timer += Time.deltaTime;

        // With m_timer reset to 0 after a refresh, a poll starts on the first frame where more
        // than 3.0 seconds have built up, for example at 3.01 s.
        if (m_timer > WAIT_TIME && !m_isRequest) {
            m_isRequest = true;
            StartCoroutine(UpdateReadyStatus());
        }
    }

    void OnDestroy() {
        // Clears the singleton only if it still points to this dialog, so a newer dialog's
        // reference is kept.
        if (inst == this) {
            inst = null;
        }
    }

    IEnumerator UpdateInfo() {
        m_waitLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ケイゾクチュウセイソウ), m_waitNum, m_waitMax);
        m_teamRankLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.チームランク), LeagueUtil.GetRankString(m_rank));
        m_readyDetailLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.キジュンジカン), m_entryStartMinNum);

        // Returns before the timer and flag are reset, so m_isRequest stays true and Update starts
        // no further poll.
        if (m_chrInfoS == null) {
            yield break;
        }

        // Removes all old bars before building one bar per character, so a repeated refresh does
        // not pile up duplicates.
        m_ScrollBarPanel.AllBarDestroy();
        m_BarList.Clear();
        if (m_chrInfoS != null) {
            for (int i = 0; i < m_chrInfoS.Length; i++) {
                CreateMemberBar(m_chrInfoS[i], i);
            }
            m_ScrollBarPanel.ScrollReset(false);
        }

        // Only the player whose number matches the first character entry gets a clickable, white
        // Entry button. Everyone else gets a gray button with its collider turned off.
        if (m_chrInfoS[0].character_no == PlayerController.inst.fieldPlayer.playerNo) {
            m_entryButton.GetComponent<Collider>().enabled = true;
            m_entryButtonLabel.color = Color.white;
            m_entryButtonSprite.color = Color.white;
        }
        else {
            m_entryButton.GetComponent<Collider>().enabled = false;
            m_entryButtonLabel.color = Color.gray;
            m_entryButtonSprite.color = Color.gray;
        }

        // Restarts the countdown from now, so polls are spaced from the end of each refresh rather
        // than from its start.
        m_timer = 0;
        m_isRequest = false;
    }

    void CreateMemberBar(LeagueGvEntryReadyChrInfo chrInfo, int bar_index) {
        // Builds one bar. The first lambda fills it, and the second adds the created bars to
        // m_BarList.
        m_ScrollBarPanel.CreateAndSetBar<NameBar>((bar, idx) => {
            string job_name = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(chrInfo.job_no);
            bar.NameText = string.Format("{0} <color=FFFFFF>Lv.{1}</color> {2}", chrInfo.name, chrInfo.level, job_name);
            // Puts the list index in front of the object name, so the first entry's bar starts
            // with "0_".
            bar.gameObject.name = bar_index.ToString() + "_" + bar.gameObject.name;
        }, (list) => {
            m_BarList.AddRange(list.ToArray());
        }, 1, NameBar.ResPath, this);
    }

    void ColliderSet() {
        // Stretches the collider over the whole UI root.
        m_Collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);
    }

    public override void OnChildClick(GameObject component) {
        // Once Exit has been pressed, no other button click is handled.
        if (m_cancelRequest) return;

        var name = component.name;
        if (name == "EntryButton") {
            StartCoroutine(EntryStart());
        } else if (name == "ExitButton") {
            m_cancelRequest = true;
            StartCoroutine(EntryCancel());
        }
    }

    /// <summary>
    /// Copies the new ready info into the fields and acts on the result. OK redraws the dialog.
    /// "Entry started" asks for matching info and then either completes the entry or force-cancels.
    /// Any other result just waits for the next poll.
    /// </summary>
    IEnumerator UpdateReadyStatus() {
        ServerApiResult comm_result = ServerApiResult.None;
        yield return CommonApi.LeagueGetGvEntryReadyInfoStart(res => {
            comm_result = res.result;
            m_waitNum = res.waitNum;
            m_waitMax = res.waitMax;
            m_rank = res.rank;
            m_chrInfoS = res.chrInfoS;
            m_entryStartMinNum = res.entryStartMinNum;
        });

        if (comm_result == ServerApiResult.GAMEAPIRESULT_OK) {
            yield return UpdateInfo();
        } else if (comm_result == ServerApiResult.GAMEAPIRESULT_LEAGUE_GV_ENTRY_STARTED) {
            int waitDuration_sec = 0;
            yield return CommonApi.LeagueGetMatchingInfoStart(res => {
                comm_result = res.result;
                waitDuration_sec = res.waitDuration_sec;
            });

            if (comm_result == ServerApiResult.GAMEAPIRESULT_OK) {
                // Reports success with the rule the dialog was created with, plus the server's
                // wait duration.
                yield return GvLeagueEntryStart((int)m_entryRule, waitDuration_sec);
            } else {
                yield return EntryReadyForceCancel();
            }
        }

        m_timer = 0;
        m_isRequest = false;
    }
    
    IEnumerator EntryCancel() {
        ServerApiResult comm_result = ServerApiResult.None;
        yield return CommonApi.LeagueGvEntryReadyCancelStart(res => {
            comm_result = res.result;
        });

        // On failure it only waits one second. It still reports a cancel and closes.
        if (comm_result != ServerApiResult.GAMEAPIRESULT_OK) {
            yield return new WaitForSeconds(1);
        }

        if(result != null) result(false, null, LeagueUtil.EntryRule.Invalid);
        Destroy(this.gameObject);
    }
    
    IEnumerator EntryStart() {
        ServerApiResult comm_result = ServerApiResult.None;
        LeagueEntryResponse resPacket = new LeagueEntryResponse();
        // Local copy of the rule, so the callback gets the same rule that was sent in the request.
        LeagueUtil.EntryRule entryRule = m_entryRule;

        yield return CommonApi.LeagueEntryStart(r => {
            comm_result = r.result;
            resPacket = r;
        }, (int)entryRule);

        if(comm_result == ServerApiResult.GAMEAPIRESULT_OK) {
            // Entry uses the rule the dialog was created with, as held in m_entryRule.
            if(result != null) result(true, resPacket, entryRule);
            Destroy(this.gameObject);
        } else {
            // On failure the dialog stays open. The loop waits until the OK window's object is
            // destroyed, and the dialog does not close.
            OkWindowExec _OkWindowExec = OkWindowExec.Create(_ret =>
                                                             {
                                                                 return;
                                                             },
                                                             StringTable.GetStringTable(StringTable.TableData.リーグネットワークエラー),
                                                             LeagueUtil.GetLeagueEntryErrorMessage(comm_result));

            while (_OkWindowExec) {
                yield return null;
            }
        }
    }

    /// <summary>
    /// 他プレイヤーが準備中で自プレイヤーをキャンセルできない場合に 強制キャンセルを行うためのコルーチン
    /// </summary>
    public IEnumerator EntryReadyForceCancel() {
        // Clears the singleton before destruction, so a following Create builds a new dialog.
        LeagueEntryReadyDialog.inst = null;

        string returnMessage = StringTable.GetStringTable(StringTable.TableData.リーグセツゾクイジョウ);
        UGUI.InformTextWindow.ShowText(returnMessage, true);
        Chat.AddSystemMessage(returnMessage);
        // Reports a cancel to the caller before the object is destroyed.
        if(result != null) result(false, null, LeagueUtil.EntryRule.Invalid);
        Destroy(this.gameObject);

        yield break;
    }

    /// <summary>
    /// 自プレイヤーがキャンセルしても 他プレイヤーは準備済みの場合に エントリーを開結するためのコルーチン
    /// </summary>
    public IEnumerator GvLeagueEntryStart(int entryRule, int waitDuration_sec) {
        // Does nothing if the singleton has already been cleared. This means only one caller can
        // finish the dialog through this path.
        if(LeagueEntryReadyDialog.inst == null) {
            yield break;
        }

        LeagueEntryReadyDialog.inst = null;

        if(result != null) {
            LeagueEntryResponse resPacket = new LeagueEntryResponse();
            // Builds a success response here rather than sending an entry request, carrying only
            // the result code and the wait duration.
            resPacket.result = ServerApiResult.GAMEAPIRESULT_OK;
            resPacket.waitDuration_sec = waitDuration_sec;
            result(true, resPacket, (LeagueUtil.EntryRule)entryRule);
        }

        Destroy(this.gameObject);
    }

    void SetFocus() {
        // Focus moves horizontally through the drag panel, then Exit, then Entry, in the order set
        // by GetFocusObjList.
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
    }

    GameObject[] GetFocusObjList() {
        List<GameObject> list = new List<GameObject>();
        list.Add(m_dragPanelCol);
        list.Add(m_exitButton);
        list.Add(m_entryButton);

        return list.ToArray();
    }
}
