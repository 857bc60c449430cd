/*
 * Keeps the client's view of its party and of open party recruitments, and draws recruit buttons
 * over the heads of visible field players. A single instance, kept across scene loads and reached
 * through inst, polls the server every 10 seconds for the member list and the recruitment list,
 * and each reply is copied into the public fields. The recruitment reply also drives the recruit
 * buttons: it removes buttons whose recruitment is gone, refreshes those that remain and creates
 * missing ones. The member reply drives voice chat: joining the party room, or disconnecting when
 * muted or when no connection results. Reset and leave methods clear the shared state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// パーティマネージャ
/// </summary>
public class PartyManager : MonoBehaviour
{
    public static readonly int PARTY_SHARE_LEVEL_LIMIT = 11;
    /// <summary>
    /// Starts at 6 and is replaced in Awake when the constant table has an entry for it, so read it
    /// only after Awake has run.
    /// </summary>
    public static int PARTY_MEMBER_MAX = 6;
    
    /// <summary>
    /// Set when an entry in the recruitment list has the same seat as the party leader; isMyRecruit
    /// compares buttons against it.
    /// </summary>
    public PartyAcceptInfo? myPartyAcceptInfo = null; 
    /// <summary>
    /// Starts as an empty array rather than null, so the membership loops have nothing to scan
    /// before the first reply arrives.
    /// </summary>
    public PartyMemberInfo[] memberInfoS = new PartyMemberInfo[0];
    public PartyAcceptInfo[] acceptInfoS = new PartyAcceptInfo[0];
    public long partyId = 0;
    public int leaderCharaNo = 0;
    public PartyMemberInfo? leaderInfo = null; 
    public bool recruitFlag = false;
    private PartyRecruitButton m_RecruitButtonPre = null;
    /// <summary>
    /// Holds both live and destroyed buttons; Unity's == null is true for destroyed ones, so every
    /// pass over the list skips or removes them.
    /// </summary>
    private List<PartyRecruitButton> m_RecruitButtonList = null;
    /// <summary>
    /// Cleared by the reset methods; nothing in this class sets it back to true.
    /// </summary>
    [HideInInspector] public bool memberInfoUiShowable = true; // メンバーリストのUI自身が表示できる状態の場合にTrue
    private bool m_IsAreaParty = false;
    private bool m_partyBarDispEnable = true; //パーティ追従バーの開閉
    
    /// <summary>
    /// FromFileTime(0) is far in the past, so the first Update after login finds more than 10
    /// seconds elapsed and polls at once.
    /// </summary>
    private DateTime prevInfoTime = DateTime.FromFileTime(0);
    private DateTime lastAcceptListTime = DateTime.FromFileTime(0);

    public static PartyManager inst = null;

    private NetManager netMane { get { return NetManager.inst; } }

    public bool IsAreaParty
    {
        get { return m_IsAreaParty; }
        set { m_IsAreaParty = value; }
    }

    //Awake時
    void Awake()
    {
        // Any later instance overwrites this reference, and the object survives scene loads so
        // party state carries over between scenes.
        inst = this;
        DontDestroyOnLoad(gameObject);

        ConstElement pCe = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.PARTY_MAX_MEMBER_CONST_NAME);
        if (pCe != null)
        {
            // The first value of the constant becomes the member cap; int.Parse throws if it is
            // not an integer.
            PARTY_MEMBER_MAX = int.Parse(pCe.value[0]);
        }

        m_RecruitButtonList = new List<PartyRecruitButton>();
    }

    void Start()
    {
        // The prefab loaded here is cloned by CreatePartyRecruitButton, so buttons can only be
        // made after Start has run.
        m_RecruitButtonPre = Resources.Load<PartyRecruitButton>("Prefabs/PartyRecruitUI/PartyRecruitButton");
        m_partyBarDispEnable = CommonApi.LoadPartyBarEnable();
    }
    
    void Update () 
    {
        // Each poll sets its own timestamp before sending, so a request still waiting for its
        // reply does not trigger another one on the next frame.
        if (DateTime.Now - this.prevInfoTime >= TimeSpan.FromSeconds(10) && this.netMane.isLogin)
        {
            this.GetPartyInfoExec();
        }

        if (DateTime.Now - lastAcceptListTime >= TimeSpan.FromSeconds(10) && netMane.isLogin)
        {
            this.GetPartyAcceptInfo();
        }
    }

    /// <summary>
    /// 更新通知
    /// </summary>
    public void notifyPartyInfoUpdate()
    {
       // Treats a push from elsewhere as a fresh reply, which pushes both polls back a full 10
       // seconds.
       this.prevInfoTime = DateTime.Now;
        lastAcceptListTime = DateTime.Now;
    }

    /// <summary>
    /// 募集キャンセル
    /// </summary>
    public void CancelRecruit(PartyAcceptInfo in_PartyAcceptInfo)
    {
        // Only the player's own active recruitment is cancelled; any other entry is ignored and
        // nothing is sent.
        if (isMyRecruit(in_PartyAcceptInfo))
        {
            myPartyAcceptInfo = null;

            // The cancel request matches the scope of the party: area parties use the channel
            // request, and all other parties use the all-channel request.
            if (m_IsAreaParty)
            {
                NetManager.inst.SendPacket(new PartyChangeAcceptRequest(false, 0, 0, 0, string.Empty, string.Empty, 0, 0,0,0), true);
            }
            else
            {
                NetManager.inst.SendPacket(new PartyChangeAcceptAllChannelRequest(false, 0, 0, 0, string.Empty, string.Empty, 0,0,0,0), true);
            }
            // Cleared after the send, because isMyRecruit needs this flag and would return false
            // for the same entry once it is cleared.
            recruitFlag = false;

            PartyButtonDelete(in_PartyAcceptInfo.seatNo);
        }
    }

    /// <summary>
    /// パーティボタン作成
    /// </summary>
    private PartyRecruitButton CreatePartyRecruitButton( PartyAcceptInfo info )
    {
        PartyRecruitButton l_PartyRecruitButton = null;
        // No button is made when the seat has no field player or that player is not rendered; in
        // both cases null is returned.
        FieldPlayerController l_OPC = FieldPlayerManager.inst.GetFieldPlayerBySeatId( info.seatNo );
        if( l_OPC != null )
        {
            if( l_OPC.isRendering == true )
            {

                // The button is parented to the player's overhead panel, so it follows that player
                // on screen.
                l_PartyRecruitButton = GameObject.Instantiate(m_RecruitButtonPre, l_OPC.overheadPanel.rectTransform);

                // 表示切り替え
                l_PartyRecruitButton.DispEnable = m_partyBarDispEnable;

                //募集か否か
                if (isMyRecruit(info))
                {
                    //自分が募集
                    l_PartyRecruitButton.SetData(info, l_OPC);
                }
                else
                {
                    //他のプレイヤーが募集
                    l_PartyRecruitButton.SetData(info, l_OPC);
                }

            }
        }
        return l_PartyRecruitButton;
    }

    /// <summary>
    /// ボタンを追加
    /// </summary>
    public void AddPartyButton( PartyAcceptInfo info )
    {
        //ボタンを作る
        PartyRecruitButton l_PartyRecruitButton = CreatePartyRecruitButton( info );
        if( l_PartyRecruitButton != null )
        {
            m_RecruitButtonList.Add( l_PartyRecruitButton );
        }
    }

    /// <summary>
    /// ボタン全削除
    /// </summary>
    public void PartyButtonAllDelete()
    {
        if( m_RecruitButtonList != null )
        {
            // Destroyed entries are skipped, and the whole list is cleared afterwards, so no stale
            // references stay behind.
            for (int l_Counter = 0; l_Counter < m_RecruitButtonList.Count; l_Counter++)
            {
                if( m_RecruitButtonList[l_Counter] != null )
                {
                    //パーティボタン削除
                    GameObject l_Panel = m_RecruitButtonList[l_Counter].gameObject;
                    GameObject.DestroyImmediate( l_Panel );
                }
            }
            
            m_RecruitButtonList.Clear();
        }

    }

    /// <summary>
    /// ボタン削除
    /// </summary>
    public void PartyButtonDelete( SeatNo seet_id )
    {
        // A removal is followed by l_Counter-- so the element that moves into the freed slot is
        // still checked; every button for the seat is removed, not only the first.
        for (int l_Counter = 0; l_Counter < m_RecruitButtonList.Count; l_Counter++)
        {
            if( m_RecruitButtonList[l_Counter] == null )
            {
                // Destroyed entries are dropped first so PartyInfo is never read from them.
                m_RecruitButtonList.RemoveAt( l_Counter );
                l_Counter--;
                continue;
            }

            PartyAcceptInfo l_PartyAcceptInfo = m_RecruitButtonList[l_Counter].PartyInfo;
            if( l_PartyAcceptInfo.seatNo == seet_id )
            {
                //パーティボタン削除
                GameObject l_Panel = m_RecruitButtonList[l_Counter].gameObject;
                GameObject.DestroyImmediate( l_Panel );

                m_RecruitButtonList.RemoveAt( l_Counter );
                l_Counter--;
            }
        }
    }



    /// <summary>
    /// パーティのリセット状態にする
    /// </summary>
    public void PartyReset()
    {
        // The arrays are replaced with empty ones rather than nulled, so IsPartyMember and similar
        // loops keep working.
        memberInfoS = new PartyMemberInfo[0];
        acceptInfoS = new PartyAcceptInfo[0];

        // CancelRecruit runs before recruitFlag is cleared below; isMyRecruit needs the flag set,
        // so in the reverse order the cancel request would never be sent.
        if (myPartyAcceptInfo != null)
        {
            CancelRecruit(myPartyAcceptInfo.Value);
        }
        recruitFlag = false;
        // Resetting both timers holds the next polls back 10 seconds, so a reply cannot refill the
        // cleared state right away.
        prevInfoTime = DateTime.Now;
        lastAcceptListTime = DateTime.Now;
        partyId = 0;
        leaderCharaNo = 0;
        leaderInfo = null;

        //ボタン取る
        PartyButtonAllDelete();

        memberInfoUiShowable = false; // 所属していないので、表示しないようにする。
    }

    /// <summary>
    /// 自分のパーティ情報をリセット（不参加状態にする）
    /// </summary>
    public void MyPartyInfoReset()
    {
        if (VoiceChatManager.Instance != null)
        {
            // Only the current voice room is left; the manager itself stays, unlike PartySecede,
            // which kills it.
            VoiceChatManager.Instance.LeaveCurrentRoom();
        }
        
        // Unlike PartyReset, this keeps acceptInfoS, partyId and the recruit buttons, and sends
        // nothing to the server.
        myPartyAcceptInfo = null;
        leaderCharaNo = 0;
        leaderInfo = null;
        m_IsAreaParty = false;

        recruitFlag = false;
        memberInfoS = new PartyMemberInfo[0];

        memberInfoUiShowable = false; // 所属していないので、表示しないようにする。
    }

    /// <summary>
    /// パーティメンバーか判定する
    /// </summary>
    public bool IsPartyMember(int playerNo)
    {
        // A linear scan over at most PARTY_MEMBER_MAX entries; an empty list returns false.
        if( memberInfoS != null )
        {
            for( int i = 0; i < memberInfoS.Length; ++ i )
            {
                PartyMemberInfo l_PartyMemberInfo = memberInfoS[i];
                if( l_PartyMemberInfo.playerNo == playerNo )
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// パーティメンバーか判定する
    /// </summary>
    public bool IsPartyMemberBySeatId(SeatNo seatId)
    {
        if (memberInfoS != null)
        {
            for (int i = 0; i < memberInfoS.Length; ++i)
            {
                if (memberInfoS[i].seatNo == seatId)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// パーティ参加判定
    /// </summary>
    public bool IsPartyAffiliation()
    {
        // The party counts as joined only while the main player's number appears in the current
        // member list.
        return IsPartyMember(NetManager.inst.mainPlayer.playerNo);
    }

    private void checkVoiceChat()
    {
        // When mute is on, any voice connection is dropped and nothing else is done.
        if (GameSystem.inst.voiceChatConfig.isMuteVoiceChat)
        {
            if (VoiceChatManager.Instance != null)
            {
                VoiceChatManager.Instance.DisconnectServer();
            }
            return;
        }

        if( VoiceChatManager.Instance == null )
        {
            VoiceChatManager.Initialize();
        }
        
        // Up to two passes: each pass starts one join attempt for the first member marked logged
        // in, then stops early once the manager reports being in a room. If no member is logged
        // in, no join is attempted.
        for (int i = 0; i < 2; ++i)
        {
            if (memberInfoS == null)
            {
                break;
            }

            for (int j = 0; j < memberInfoS.Length; ++j)
            {
                if (memberInfoS[j].logined)
                {
                    // The connect and join steps run inside the silent-mode check's callback, so
                    // whether and when they run depends on that check.
                    GameSystem.inst.voiceChatConfig.CheckSilentModeWarning(() =>
                    {
                        // The party id as a string is the room name, so every member of the same
                        // party lands in the same room.
                        var roomName = partyId.ToString();
                        var vm = VoiceChatManager.Instance;
            
                        if (!vm.IsConnecting)
                            vm.ConnectServer();
                        if (vm.IsConnected)
                            vm.JoinRoom(VoiceChatManager.RoomType.Party, roomName);
            
                        vm.SetVolume(GameSystem.inst.voiceChatConfig.voiceChatVolume);
                        vm.Transmit = GameSystem.inst.voiceChatConfig.isSendVoiceChat;
                    });

                    break;
                }
            }
            
            if (VoiceChatManager.Instance.InRoom)
            {
                break;
            }
        }
            
        // Any connection that is neither up nor still opening after the join attempts is closed,
        // so no half-open voice session is left behind.
        if (!VoiceChatManager.Instance.IsConnected && !VoiceChatManager.Instance.IsConnecting)
        {
            VoiceChatManager.Instance.DisconnectServer();
        }
            
    }
    
    /// <summary>
    /// パーティ情報収集
    /// </summary>
    public void GetPartyInfoExec()
    {
        // The timestamp is set at request time, not reply time, so the 10-second interval is
        // measured from when each request was sent.
        prevInfoTime = DateTime.Now;

        CommonApi.GetPartyMemberListStart(( PartyMemberInfo[] in_memberInfoS, PartyMemberInfo in_leaderInfo, bool is_area, long party_id  ) =>
        {
            // in_leaderInfo is read before the empty check, so its playerNo is stored even when
            // the list is empty and is then cleared just below.
            leaderCharaNo = in_leaderInfo.playerNo;
            leaderInfo = in_leaderInfo;

            memberInfoS = in_memberInfoS;
            m_IsAreaParty = is_area;
            partyId = party_id;

            //パーティ情報が空だったらリーダー情報を消す
            if (in_memberInfoS.Length == 0)
            {
                leaderCharaNo = 0;
                leaderInfo = null;
                
                //募集してたら消す
                myPartyAcceptInfo = null;
                recruitFlag = false;

                //ボイスチャット切る
                VoiceChatManager.Kill();
            }

            var pms = in_memberInfoS;
            for (int i = 0; i < pms.Length; ++i)
            {
                var pm = pms[i];

                // Members not spawned on this client have no controller and are skipped.
                FieldPlayerController l_OPC = SceneManager.opcManager.GetOPCByPlayerNo(pm.playerNo);
                if (l_OPC != null)
                {
                    //ペットが有ったらペットをセット
                    l_OPC.SetPetInfo(l_OPC.TakePetNo);
                }
            }

            // This runs after memberInfoS and partyId are updated, because the voice check reads
            // both.
            checkVoiceChat();

            GameSystem.inst.chatDatas.CheckRemarkType();
        }, true );
    }

    /// <summary>
    /// Coroutine form of GetPartyInfoExec: the caller can wait for the reply. Its callback does not
    /// update partyId or leaderCharaNo on an empty list and does not touch voice chat, and false is
    /// passed as the last argument.
    /// </summary>
    public IEnumerator GetPartyInfoExecCor()
    {
        prevInfoTime = DateTime.Now;

        yield return CommonApi.GetPartyMemberListStart(( PartyMemberInfo[] in_memberInfoS, PartyMemberInfo in_leaderInfo, bool is_area ) =>
        {
            leaderCharaNo = in_leaderInfo.playerNo;
            leaderInfo = in_leaderInfo;

            memberInfoS = in_memberInfoS;
            m_IsAreaParty = is_area;

            //パーティ情報が空だったらリーダー情報を消す
            if (in_memberInfoS.Length == 0)
            {
                leaderInfo = null;

                myPartyAcceptInfo = null;
                recruitFlag = false;
            }

            var pms = in_memberInfoS;
            for (int i = 0; i < pms.Length; ++i)
            {
                var pm = pms[i];

                FieldPlayerController l_OPC = SceneManager.opcManager.GetOPCByPlayerNo(pm.playerNo);
                if (l_OPC != null)
                {
                    //ペットが有ったらペットをセット
                    l_OPC.SetPetInfo(l_OPC.TakePetNo);
                }
            }

            GameSystem.inst.chatDatas.CheckRemarkType();
        }, false );
    }

    /// <summary>
    /// パーティ募集収集
    /// </summary>
    public void GetPartyAcceptInfo()
    {
        lastAcceptListTime = DateTime.Now;

        GetPartyAccept(( PartyAcceptInfo[] infoS ) =>
        {
            // The stored list has already had blacklisted leaders removed by GetPartyAccept.
            acceptInfoS = infoS;

            //自分の募集を探す
            for (int l_Counter = 0; l_Counter < infoS.Length; l_Counter++)
            {
                // The player's own recruitment is found by the leader's seat. If none matches, the
                // previous myPartyAcceptInfo is kept rather than cleared.
                if (leaderInfo.HasValue && infoS[l_Counter].seatNo == leaderInfo.Value.seatNo)
                {
                    myPartyAcceptInfo = infoS[l_Counter];
                    break;
                }
            }

            //無くなった募集のボタンを削除
            for (int l_Index = 0; l_Index < m_RecruitButtonList.Count; l_Index++)
            {
                if( m_RecruitButtonList[l_Index] == null )
                {
                    m_RecruitButtonList.RemoveAt( l_Index );
                    l_Index--;
                    continue;
                }

                bool l_IsFound = false;
                foreach (var page in infoS)
                {
                    PartyAcceptInfo l_PartyInfo = m_RecruitButtonList[l_Index].PartyInfo;
                    if( page.seatNo == l_PartyInfo.seatNo && page.leader_no == l_PartyInfo.leader_no )
                    {
                        l_IsFound = true;
                        break;
                    }
                }

                if( !l_IsFound )
                {
                    //パーティボタン削除
                    GameObject l_Panel = m_RecruitButtonList[l_Index].gameObject;
                    // The entry is removed from the list before its object is destroyed, and
                    // l_Index-- keeps the next element from being skipped.
                    m_RecruitButtonList.RemoveAt( l_Index );
                    GameObject.DestroyImmediate( l_Panel );
                    l_Index--;
                }
            }

            //表示中のプレイヤーのボタンを更新または追加
            foreach (var info in infoS)
            {
                FieldPlayerController l_OPC = FieldPlayerManager.inst.GetFieldPlayerBySeatId( info.seatNo );
                if( l_OPC != null && l_OPC.isRendering )
                {
                    // Matching uses the same seat + leader_no key as the removal pass, so a
                    // surviving button is refreshed in place instead of being made again.
                    PartyRecruitButton l_Button = m_RecruitButtonList.Find(item => item != null && info.seatNo == item.PartyInfo.seatNo && info.leader_no == item.PartyInfo.leader_no);
                    if( l_Button != null )
                    {
                        l_Button.SetData(info, l_OPC);
                    }
                    else
                    {
                        //ボタン追加
                        PartyRecruitButton l_PartyRecruitButton = CreatePartyRecruitButton( info );
                        if( l_PartyRecruitButton != null )
                        {
                            m_RecruitButtonList.Add( l_PartyRecruitButton );
                        }
                    }
                }
            }
        });
    }

    /// <summary>
    /// パーティメイト募集
    /// </summary>
    public static Coroutine GetPartyAccept( System.Action<PartyAcceptInfo[]> dst )
    {
        // Sends the default list request; the reply is filtered before dst sees it.
        return NetManager.inst.ExchangePacket<PartyListAcceptResponse>(obj =>
        {
            RemoveBlackListFromPartyAcceptInfos(ref obj.infoS);
            dst(obj.infoS);
        }, new PartyListAcceptRequest());
    }

    /// <summary>
    /// パーティメイト募集
    /// </summary>
    public static Coroutine GetPartyAccept( System.Action<PartyAcceptInfo[]> dst, bool areapartyflg, double latitude, double longitude )
    {
        // Same as the overload above, but the request carries the area flag and a latitude and
        // longitude.
        return NetManager.inst.ExchangePacket<PartyListAcceptResponse>(obj =>
        {
            RemoveBlackListFromPartyAcceptInfos(ref obj.infoS);
            dst(obj.infoS);
        }, new PartyListAcceptRequest(areapartyflg, latitude, longitude));
    }

    /// <summary>
    /// サーバー全域対応版パーティメイト募集
    /// </summary>
    public static Coroutine GetPartyAccepttAllChannel(System.Action<PartyAcceptInfo[]> dst)
    {
        // All-channel variant; it uses its own request and response types with the same blacklist
        // filtering.
        return NetManager.inst.ExchangePacket<PartyListAcceptAllChannelResponse>(obj =>
        {
            RemoveBlackListFromPartyAcceptInfos(ref obj.infoS);
            dst(obj.infoS);
        }, new PartyListAcceptAllChannelRequest());
    }

    /// <summary>
    /// ブラックリスト（拒否リスト）ユーザーの募集情報を infoS 内から除去します
    /// </summary>
    public static void RemoveBlackListFromPartyAcceptInfos( ref PartyAcceptInfo[] infoS)
    {
        // FindAll builds a new array that replaces the caller's. Example: leaders 0, 7 and 42 with
        // 42 blacklisted leave 0 and 7; entries with leader_no 0 or below are kept without a
        // lookup.
        infoS = System.Array.FindAll(infoS, (item) => item.leader_no <= 0 || !BlackListManager.Contains(item.leader_no));
    }
    
    /// <summary>
    /// パーティ情報を其々Setする
    /// </summary>
    public void SetPartyInfo(PartyMemberInfo[] infos, PartyMemberInfo leader, bool is_area)
    {
        // Applies a member list supplied from outside, without a poll. It does not change partyId,
        // pets, voice chat or the timers, and on an empty list leaderCharaNo keeps the leader's
        // number.
        leaderCharaNo = leader.playerNo;
        leaderInfo = leader;
        memberInfoS = infos;
        IsAreaParty = is_area;
        if (infos.Length == 0)
        {
            leaderInfo = null;
            recruitFlag = false;
            myPartyAcceptInfo = null;
        }
    }

    /// <summary>
    /// 募集情報を其々Setする
    /// </summary>
    public void SetAcceptInfo(PartyAcceptInfo[] infos)
    {
        // Counts as a fresh recruitment reply, so Update waits another 10 seconds before polling.
        lastAcceptListTime = DateTime.Now;

        acceptInfoS = infos;
        // A match is looked for only when a leader is known; as with the poll, no match leaves
        // myPartyAcceptInfo unchanged.
        if (leaderInfo.HasValue)
        {
            foreach (var info in acceptInfoS)
            {
                if (info.seatNo == leaderInfo.Value.seatNo)
                {
                    myPartyAcceptInfo = info;
                    break;
                }
            }
        }
    }

    /// <summary>
    ///パーティー脱退する 
    /// </summary>
    public IEnumerator PartySecede()
    {
        // The leave request is sent first; local state is then cleared without waiting for a
        // reply.
        NetManager.inst.SendPacket(new PartyLeaveRequest(), true);
        if( myPartyAcceptInfo != null )
        {
            // Must run before myPartyAcceptInfo is nulled below, because isMyRecruit needs it to
            // find the player's own recruitment.
            CancelRecruit( myPartyAcceptInfo.Value );
        }
        myPartyAcceptInfo = null;
        memberInfoS = new PartyMemberInfo[0];
        leaderCharaNo = 0;
        leaderInfo = null;
        GameSystem.inst.chatDatas.CheckRemarkType();
        VoiceChatManager.Kill();
        // The coroutine ends in its first step.
        yield break;
    }

    /// <summary>
    ///募集ボタンの表示を切り替え
    /// </summary>
    public void SetPartyBarEnable(bool b)
    {
        // Stored so that buttons created later start in the same open/closed state.
        m_partyBarDispEnable = b;

        // Destroyed buttons left in the list are skipped so PartyInfo is never read from them.
        foreach (var reBtn in m_RecruitButtonList)
        {
            if (reBtn == null) continue;
            // The player's own recruit button is left as it is; only other players' bars are
            // toggled.
            if (isMyRecruit(reBtn.PartyInfo)) continue;
            reBtn.DispEnable = b;
        }
    }

    private bool isMyRecruit( PartyAcceptInfo in_PartyAcceptInfo )
    {
        // A recruitment counts as the player's own only when all of these hold: recruiting is
        // flagged, a recruitment has been found, the leader is the logged-in character, and the
        // seat matches.
        if( recruitFlag == true )
        {
            if( myPartyAcceptInfo.HasValue )
            {
                if( leaderCharaNo == ShortCutManager.m_inst.loginCharaNo )
                {
                    return in_PartyAcceptInfo.seatNo == myPartyAcceptInfo.Value.seatNo;
                }
            }

        }
        return false;
    }
}
