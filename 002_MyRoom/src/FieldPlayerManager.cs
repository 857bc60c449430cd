/*
 * Keeps track of the characters on the field: the own player, OPCs, mobs and NPCs, reached through
 * the scene's managers. It finds characters by seat, gathers hit targets by team and flag, picks
 * the nearest character under a screen point, and limits which shadows are shown. Awake reads the
 * shadow limit and distance from constData, and Start caches the managers and the own player. The
 * lookup methods and LateUpdate depend on those cached fields, so Start must have run first. A map
 * from playerNo to NPC element is built on first use and dropped by ClearConstCache.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FieldPlayerManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so each Awake overwrites it and the last instance to wake is the one held.
    /// </summary>
    public static FieldPlayerManager inst;
    /// <summary>
    /// Maximum number of shadows shown in one pass; Awake replaces the default 30 when constData
    /// has the entry.
    /// </summary>
    public int SHADOW_NUM_LIMIT = 30;
    public bool debug_isPVTestMode;

    /// <summary>
    /// Gates LateUpdate, so with 1 second shadows are re-evaluated about once per second rather
    /// than every frame.
    /// </summary>
    private readonly float SHADOW_INTERVAL = 1f;		// 影制御を行う間隔[sec]デフォルト
    /// <summary>
    /// Compared in squared form in CheckShadowDraw, so 20 becomes 400.
    /// </summary>
    private float SHADOW_DRAW_DISTANCE = 20f;
    private NPCManager npcManager;
    private MobManager mobManager;
    private OPCManager opcManager;
    private GameObject myPlayer;
    private FieldPlayerController myPlFldPl;

    private float m_ShadowUPdateTime = 0;	// 影制御で最後に制御実施した時間
    private int m_shadowCounter = 0;			// 影制御数

    public bool ownNameDisp;//プレイヤー独自の名前表示
    public bool ownIconDisp;//プレイヤー独自のアイコン表示
    public int nameDispKind;//取得値0は表示しない。1は名前だけ2は名前とバー3は基本的にバー
    public int dispDist;//取得値なので10倍してます

    /// <summary>
    /// Null means not built yet; GetEventStaffNPC fills it lazily and ClearConstCache sets it back
    /// to null.
    /// </summary>
    private CompactDictionary<int, NPCElement> eventStaffNPCDict { get; set; }


    void Awake()
    {
        inst = this;

        // 影の表示数上限
        var ele = GlobalResources.GLOBAL_RESOURCES.constData.Find(Module.gxm<System.String>(3973917489u));
        // When the entry is missing, the inspector value or the default of 30 stays.
        if (ele != null)
        {
            if (PlayerPrefs.HasKey(Module.gxp<System.String>(260082936u)))
            {
                // The stored int picks a column of ele.value; an out-of-range index throws, and a
                // non-numeric value makes int.Parse throw.
                SHADOW_NUM_LIMIT = int.Parse(ele.value[PlayerPrefs.GetInt(Module.gxm<System.String>(179678565u))]);
            }
            else
            {
                SHADOW_NUM_LIMIT = int.Parse(ele.value[0]);
            }
        }

        // 影の表示距離
        ele = GlobalResources.GLOBAL_RESOURCES.constData.Find(Module.gxp<System.String>(2938832312u));
        if (ele != null)
        {
            SHADOW_DRAW_DISTANCE = float.Parse(ele.value[0]);
        }
    }

    void Start()
    {
        this.mobManager = SceneManager.mobManager;

        this.ownNameDisp = CommonApi.LoadMyLifeBarEnable();
        this.ownIconDisp = CommonApi.LoadLifeBarIconEnable();
        // Defaults that apply unless stored settings override them below.
        this.nameDispKind = 3;
        this.dispDist = 20;


        // A stored 0 keeps kind 3, and so does a missing key, because GetInt returns 0.
        if (PlayerPrefs.GetInt(Module.gxm<System.String>(2481784251u)) != 0)
        {
            this.nameDispKind = PlayerPrefs.GetInt( Module.gxo<System.String>(1334014501u));
        }

        // Stored step to distance: 0 gives 10 and 1 gives 20.
        this.dispDist = (PlayerPrefs.GetInt(Module.gxo<System.String>(1269525952u)) + 1) * 10;

        this.opcManager = SceneManager.opcManager;
        this.npcManager = SceneManager.npcManager;
        // If no object is found, GetComponent on the null result throws, so the player object must
        // exist before Start.
        this.myPlayer = GameObject.Find(Module.gxl<System.String>(1603565623u));
        this.myPlFldPl = this.myPlayer.GetComponent<FieldPlayerController>();
    }

    #region [Method] カメラの中心に一番近くて自キャラじゃないキャラを返す

    /// <summary>
    /// 指定されたseatIdのインスタンスを返す
    /// </summary>
    public FieldPlayerController GetFieldPlayerBySeatId(SeatNo seatId)
    {
        // Checks the own player first, then OPCs, then mobs; the first match wins and null means
        // no one holds the seat.
        FieldPlayerController fieldPl = null;

        // 味方
        if (this.myPlFldPl.seatId == seatId)
        {
            return this.myPlFldPl;
        }

        // OPC
        fieldPl = this.opcManager.GetOPCBySeatId(seatId);
        if (fieldPl != null)
        {
            return fieldPl;
        }

        // 相手のモブ
        fieldPl = this.mobManager.GetMobBySeatId(seatId);
        return fieldPl;
    }

    public List<FieldPlayerController> GetTargets(FieldPlayer owner, int hitTgtType)
    {
        // Shortcut that takes team and seat from the owner.
        return GetTargets(hitTgtType, owner.teamType, owner.SeatId);
    }

    public List<FieldPlayerController> GetTargets(int hitTgtType, GameConstants.TeamType owner_team, SeatNo owner_seatId)
    {
        var list = new List<FieldPlayerController>();

        // hitTgtType is a bit set, so Party|Enemy selects both sides at once.
        bool is_hitTgtType_party    = (hitTgtType & (int)GameConstants.HitTargetType.Party) > 0;//味方
        bool is_hitTgtType_enemy    = (hitTgtType & (int)GameConstants.HitTargetType.Enemy) > 0;//相手
        bool is_hitTgtType_me       = (hitTgtType & (int)GameConstants.HitTargetType.Own) > 0;//自分
        bool is_hitTgtType_my_party = (hitTgtType & (int)GameConstants.HitTargetType.MyParty) > 0;//自分のパーティー

        // 自分
        FieldPlayerController owner_fp = GetFieldPlayerBySeatId(owner_seatId);
        if (owner_fp != null && is_hitTgtType_me)
        {
            list.Add(owner_fp);
        }

        // 召喚されたモブなら召喚主を探す
        FieldPlayerController owner_mob = mobManager.GetMobBySeatId(owner_seatId);
        bool is_owner_summoned = owner_mob != null && owner_mob.PlayerSummonerSeatNo != SeatNo.None;
        FieldPlayerController summoner = null;
        if (is_owner_summoned)
        {
            summoner = GetFieldPlayerBySeatId(owner_mob.PlayerSummonerSeatNo);
        }

        // 自キャラ
        FieldPlayerController own = myPlFldPl;
        // The own player is skipped when it is the owner itself, or when its team is 0, which no
        // branch here ever targets.
        if (own != null && own.fieldPlayer != null
            && (int)own.fieldPlayer.SeatId != (int)owner_seatId
            && (int)own.fieldPlayer.teamType != 0)
        {
            // The else-if chain adds the own player at most once, even if several flags match.
            if (is_hitTgtType_enemy && own.fieldPlayer.teamType != owner_team)
            {
                list.Add(own);
            }
            else if (is_hitTgtType_party && own.fieldPlayer.teamType == owner_team)
            {
                list.Add(own);
            }
            else if (is_hitTgtType_my_party && own.fieldPlayer.teamType == owner_team)
            {
                // Passes if the owner is in the party; for a summoned owner it also tries the
                // summoner.
                if (owner_fp != null && PartyManager.inst.IsPartyMember(owner_fp.fieldPlayer.playerNo))
                {
                    list.Add(own);
                }
                else if (is_owner_summoned && summoner != null && PartyManager.inst.IsPartyMember(summoner.fieldPlayer.playerNo))
                {
                    list.Add(own);
                }
            }
        }

        // OPC
        if (opcManager != null)
        {
            // Same seat and team-0 exclusions as the own player, without the MyParty case.
            foreach (FieldPlayerController opcFPC in opcManager)
            {
                if ((int)opcFPC.fieldPlayer.SeatId == (int)owner_seatId)
                {
                    continue;
                }
                if ((int)opcFPC.fieldPlayer.teamType == 0)
                {
                    continue;
                }

                if (is_hitTgtType_enemy && opcFPC.fieldPlayer.teamType != owner_team)
                {
                    list.Add(opcFPC);
                }
                else if (is_hitTgtType_party && opcFPC.fieldPlayer.teamType == owner_team)
                {
                    list.Add(opcFPC);
                }
            }
        }

        // モブ
        if (mobManager != null)
        {
            // Mobs follow the same rules as OPCs.
            foreach (FieldPlayerController mobFPC in mobManager)
            {
                if ((int)mobFPC.fieldPlayer.SeatId == (int)owner_seatId)
                {
                    continue;
                }
                if ((int)mobFPC.fieldPlayer.teamType == 0)
                {
                    continue;
                }

                if (is_hitTgtType_enemy && mobFPC.fieldPlayer.teamType != owner_team)
                {
                    list.Add(mobFPC);
                }
                else if (is_hitTgtType_party && mobFPC.fieldPlayer.teamType == owner_team)
                {
                    list.Add(mobFPC);
                }
            }
        }

        // Order is owner, own player, OPCs, then mobs; a character can appear once per section at
        // most.
        return list;
    }

    /// <summary>
    /// 画面上の指定された位置に一番近いキャラを返す。
    /// </summary>
    public FieldPlayer GetFieldPlayerByScreenPosition(Vector2 scPos, float limDist, float adjustRadius,
        System.Predicate<FieldPlayerController> npcCondition = null,
        System.Predicate<FieldPlayerController> opcCondition = null)
    {
        FieldPlayer selPlayer = null;
        // Smallest depth seen so far, so the character nearest the camera under the point wins
        // over all OPCs and NPCs.
        float minZ = float.MaxValue;

        // OPC
        using (var it = this.opcManager.GetEnumerator())
        {
            while (it.MoveNext())
            {
                var gObj = it.Current;
                if (opcCondition != null && opcCondition(gObj) == false)
                {
                    continue;
                }

                GetFieldPlayerByScreenPositionInnerTest(gObj, scPos, limDist, adjustRadius, ref minZ, ref selPlayer);
            }
        }

        // NPC
        using (var it = this.npcManager.GetEnumerator())
        {
            while (it.MoveNext())
            {
                // Cast so NpcElement can be read for the radius choice.
                var gObj = (NPCController)it.Current;
                if (npcCondition != null && npcCondition(gObj) == false)
                {
                    continue;
                }
                float adjust;
                // ObjectCharactor NPCs use the radius as given; any other NPC widens it, e.g. 10
                // becomes 25.
                if (gObj.NpcElement.objType == (int)NPCType.ObjectCharactor)
                {
                    adjust = adjustRadius;
                }
                else
                {
                    adjust = adjustRadius * 2.5f;//*2.5倍に広げる
                }
                GetFieldPlayerByScreenPositionInnerTest(gObj, scPos, limDist, adjust, ref minZ, ref selPlayer);
            }
        }

        // Mobs are not searched; null when nothing was hit.
        return selPlayer;
    }

    /// <summary>
    /// <see cref="GetFieldPlayerByScreenPosition"/> 用の内部テスト処理
    /// </summary>
    private void GetFieldPlayerByScreenPositionInnerTest(FieldPlayerController gObj, Vector2 scPos,
                                                        float limDist, float adjustRadius,
        ref float minZ, ref FieldPlayer selPlayer)
    {
        if (gObj == null)
        {
            return;
        }

        float newZ;
        // IsHitScreenPosition supplies the depth newZ used for ranking.
        if (gObj.IsHitScreenPosition(scPos, out newZ, limDist, adjustRadius) == false)
        {
            return;
        }

        // Strict less-than keeps the earlier candidate on ties, so OPCs, tested first, win ties
        // against NPCs.
        if (newZ < minZ)
        {
            selPlayer = gObj.fieldPlayer;
            minZ = newZ;
        }
    }

    #endregion

    public GameObject GetMyPlayer()
    {
        return this.myPlayer;
    }

    public MobManager GetMobManager()
    {
        return this.mobManager;
    }

    public OPCManager GetOPCManager()
    {
        return this.opcManager;
    }

    #region [Method]

    /// <summary>
    /// フィールドのキャラクターをリセットする
    /// </summary>
    public void Reset()
    {
        this.mobManager.Reset();
        this.opcManager.Reset();
    }

    public void nameDispChange(int in_dispDist, int in_kind)
    {
        // Distance step to units: 0 gives 20 and 1 gives 30.
        this.dispDist = (in_dispDist+2) * 10;
        this.nameDispKind = in_kind;
    }

    /// <summary>
    /// 指定されたglobalIdを持つキャラクターを削除する。
    /// (きっとPC限定)
    /// </summary>
    public void Remove(SeatNo seatId)
    {
        var fPl = GetFieldPlayerBySeatId(seatId);
        if (fPl != null)
        {
            // Both managers get the removal call without checking which one holds the character.
            this.mobManager.Remove(fPl);
            this.opcManager.Remove(fPl);
        }
    }

    /// <summary>
    /// キャラクター表示距離を返す。
    /// </summary>
    public float GetDrawDist()
    {
        // The larger of the two managers' distances, so neither group is cut short.
        return Mathf.Max( this.mobManager.GetDrawDist(), this.opcManager.GetDrawDist() );
    }

    #endregion

    void LateUpdate()
    {
        // 影の表示
        if(Time.time > m_ShadowUPdateTime + SHADOW_INTERVAL)
        {
            // The counter is the shadow budget shared with CheckShadowDraw, so it starts at zero
            // for each pass.
            m_shadowCounter = 0;
            m_ShadowUPdateTime = Time.time;
            Transform baseTran = this.myPlayer.transform;
            int i;

            // OPC
            for (i = 0 ; i < opcManager.GetOPCCount() ; i++ )
            {
                CheckShadowDraw(opcManager.GetOPCCtrl(i), baseTran);
            }

            // 先にこちらで、近い順に並べておかないといけない
            if (m_shadowCounter < SHADOW_NUM_LIMIT)
            {
                mobManager.SortByDistance(baseTran);
            }

            // モブ
            for (i = 0 ; i < mobManager.GetMobCount() ; i++ )
            {
                CheckShadowDraw(mobManager.GetMobCtrl(i), baseTran);
            }

        }

    }

    // 影を透明・表示にして良いかどうかをチェック
    void CheckShadowDraw(FieldPlayerController fieldPl, Transform plTrans)
    {
        // Characters without a shadow object use no budget.
        if (fieldPl.ShadowObj == null)
        {
            return;
        }

        // A shadow is shown only when both render flags are true, the character is within distance
        // and budget remains.
        if (fieldPl.isRendering == true && fieldPl.IsModelRender == true)
        {
            Vector3 diffVec = plTrans.position - fieldPl.transform.position;
            // Squared compare avoids a square root: with distance 20, a character 15 away gives
            // 225, below 400, and is shown.
            if(diffVec.sqrMagnitude < (SHADOW_DRAW_DISTANCE * SHADOW_DRAW_DISTANCE) && m_shadowCounter < SHADOW_NUM_LIMIT)
            {
                // 表示してあげる
                if (fieldPl.ShadowObj.activeSelf == false)
                {
                    fieldPl.ShadowObj.SetActive(true);
                }
                // Counted whether it was just enabled or already active, so active shadows keep
                // using the budget.
                m_shadowCounter++;
                return;
            }
        }

        // 表示状態にあったら消してあげる
        if (fieldPl.ShadowObj.activeSelf == true)
        {
            fieldPl.ShadowObj.SetActive(false);
        }
    }

    public NPCElement GetEventStaffNPC(int playerNo) {
        // Built once from constData on the first call and reused until ClearConstCache.
        if (this.eventStaffNPCDict == null) {
            eventStaffNPCDict = new CompactDictionary<int, NPCElement>();
            // For each row, value[0] is the playerNo and value[1] the NPC id.
            var constDataList = GlobalResources.GLOBAL_RESOURCES.constData.FindList(Module.gxl<System.String>(3750966876u));

            for( int i=0; i < constDataList.Count; ++i ) {
                var constData = constDataList[i];

                int iplayerNo;
                // A row is skipped if either field fails to parse or the NPC id is not in npcData.
                if (!int.TryParse(constData.value[0], out iplayerNo)) {
                    continue;
                }

                int iNPCId;
                if (!int.TryParse(constData.value[1], out iNPCId)) {
                    continue;
                }

                NPCElement npcElement = GlobalResources.GLOBAL_RESOURCES.npcData.find(iNPCId);
                if (npcElement == null) {
                    continue;
                }
                // Indexer assignment, so a duplicate playerNo keeps the last row's NPC.
                eventStaffNPCDict[iplayerNo] = npcElement;
            }
        }
        NPCElement retNPCElement;
        eventStaffNPCDict.TryGetValue(playerNo, out retNPCElement);

        return retNPCElement;
    }

    public void ClearConstCache()
    {
        // The next GetEventStaffNPC call rebuilds the map from the current constData.
        this.eventStaffNPCDict = null;
    }
}
