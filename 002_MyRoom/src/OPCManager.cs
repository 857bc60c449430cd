/*
 * Manages the other players' characters (OPCs) in a field: it spawns them from a hidden template
 * object, keeps them in one list, removes the far or dead ones, and decides each frame which ones
 * are drawn. Avatar display data can arrive before its character exists, so AddAvatarInfoTemp
 * caches it per seat for 30 seconds and AddNewOPC uses it up when it creates the character. Each
 * Update first removes characters outside the player's receive radius, then once a second drops
 * the dead ones and refreshes the player's team type, then expires old cached avatar data, and
 * last runs CreateDrawOPCList. CreateDrawOPCList sorts the list nearest-first and turns rendering
 * on or off under a count limit and a distance limit taken from saved settings or PvP constants.
 * Awake must run before any other member is used, because it creates both lists and sets the
 * static inst.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Enumerating yields the list in its current order, and CreateDrawOPCList re-sorts that order
/// nearest-first every frame.
/// </summary>
public class OPCManager : MonoBehaviour, IEnumerable<FieldPlayerController>
{
    /// <summary>
    /// Set in Awake, so it holds whichever instance woke last.
    /// </summary>
    public static OPCManager inst;

    //--------------------------------------------
    // ■ private variables
    //--------------------------------------------

    // OPCList
    private List<FieldPlayerController> opcList;

    // PlayerTransform
    private Transform m_playerTrans;

    // プレイヤーチームタイプ.
    private GameConstants.TeamType m_playerType;

    // 描画する最大人数(外部設定).
    public OptionGraphicSettingWindow.PersonNum opPersonNum;

    // 描画距離設定(外部設定).
    public OptionGraphicSettingWindow.DistanceNum opDisNum;

    // PvP フィールドフラグ.
    private bool m_isPvpField = false;

    // PvP時の描画キャラ数.
    private int MAX_PVP_PERSON_NUM = 20;

    // PvP時の描画範囲.
    public float MAX_PVP_DRAW_DISTANCE = 40f;

    // 個人用描画距離設定.
    enum DrawDistance
    {
        /// <summary>
        /// Values are draw radii in world units; CreateDrawOPCList compares them squared against
        /// squared distances.
        /// </summary>
        SHORT = 20,
        MIDDLE = 30,
        LONG = 40,
    }

    // 個人用描画距離設定人数設定.
    enum DrawPersonNum
    {
        /// <summary>
        /// A count of 0 sends CreateDrawOPCList into the path that shows only party members and
        /// staff.
        /// </summary>
        LOW = 0,
        MIDDLE = 10,
        HIGH = 20
    }

    // アバター情報更新待機.
    private GameObject originFieldPlayer;
    /// <summary>
    /// Seconds between dead-character sweeps, measured against Time.time from
    /// opcExistUpdateWaitStartTime.
    /// </summary>
    private float opcExistUpdateWaitTime = 1f;
    private float opcExistUpdateWaitStartTime = 0f;
    /// <summary>
    /// Avatar displays received before their character was created, with at most one entry per seat
    /// because AddAvatarInfoTemp ignores duplicates.
    /// </summary>
    private List<AvatarInfo> avaInfoTemp;

    private UpdateEvent _onAdd = new UpdateEvent();
    public virtual UpdateEvent onAdd
    {
        get
        {
            return _onAdd;
        }
    }

    // PvPフィールドか.
    public bool IsPvpField
    {
        get { return m_isPvpField; }
    }

    // 一時保存するアバター情報.
    private struct AvatarInfo
    {
        public SeatNo seatId;
        public AvatarDisplay disp;
        /// <summary>
        /// Expiry time, 30 seconds after creation: an entry made at Time.time 100 is dropped by the
        /// first Update at or after 130.
        /// </summary>
        public float available;

        public AvatarInfo(SeatNo seatId, AvatarDisplay disp)
        {
            this.seatId = seatId;
            this.disp = disp;
            available = Time.time + 30f;
        }
    }

    public class UpdateEvent : UnityEvent<FieldPlayerController>
    {
    }

    //--------------------------------------------
    // ■ MonoBehaviour(アバター生成)
    //--------------------------------------------

    void Awake()
    {
        inst = this;

        opcList = new List<FieldPlayerController>();
        avaInfoTemp = new List<AvatarInfo>();
        // If the player controller does not exist yet, the player transform is looked up by object
        // name instead.
        m_playerTrans = PlayerController.inst != null ? PlayerController.inst.transform : GameObject.Find(Module.gxl<string>(1603565623u)).transform;

        // 描画設定の読み込み.
        opDisNum = (OptionGraphicSettingWindow.DistanceNum)PlayerPrefs.GetInt(Module.gxp<string>(1142939709u));
        // PlayerPrefs.GetInt returns 0 for a key that was never saved, so a missing setting falls
        // back to SHORT here and to MIDDLE below.
        if (opDisNum == 0)
        {
            opDisNum = OptionGraphicSettingWindow.DistanceNum.SHORT;
        }

        opPersonNum = (OptionGraphicSettingWindow.PersonNum)PlayerPrefs.GetInt(Module.gxn<string>(350199889u));
        if (opPersonNum == 0)
        {
            opPersonNum = OptionGraphicSettingWindow.PersonNum.MIDDLE;
        }

        // PvP用の変更.
        ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(Module.gxo<string>(4225940327u));
        if (constElement != null)
        {
            // Replaces the default of 20 with the configured constant; int.Parse throws if the
            // value is not an integer.
            MAX_PVP_PERSON_NUM = int.Parse(constElement.value[0]);
        }

        constElement = null;

        constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(Module.gxo<string>(1441448134u));
        if (constElement != null)
        {
            // Replaces the default draw range of 40 with the configured constant.
            MAX_PVP_DRAW_DISTANCE = float.Parse(constElement.value[0]);
        }

        m_isBlackListUnDisp = CommonApi.LoadBlackListDispSettingEnable();
    }

    /// <summary>
    /// 特定プレイヤーブラックリスト非表示設定が有効か判定.
    /// </summary>
    /// <returns><c>true</c>, if adding black list regist was checked, <c>false</c> otherwise.</returns>
    /// <param name="playerNo">プレイヤーコード.</param>
    /// <param name="isBlackListRegist">ブラックリスト登録済みか.</param>
    public bool CheckAddBlackListRegist (ref int playerNo, out bool isBlackListRegist)
    {
        // Reports blacklist membership whatever the settings are; the return value also needs the
        // hide setting and the field-level display flag to be on.
        isBlackListRegist = BlackListManager.Contains (playerNo);
        return (m_isBlackListUnDisp == true) && ((isBlackListRegist == true) && (BlackListManager.isBlackListRegistDispSettingField == true));
    }

	//--------------------------------------------
	// ■ Public Function
	//--------------------------------------------

	// OPCの生成
	public FieldPlayerController AddNewOPC(ref SeatNo seatId, GameConstants.PlayerType plType, ref Vector3 pos, ref int plNo, ref string plName, int guildNo, ref int alliNo)
	{
		// OPCを生成(表示はしない)
		FieldPlayerController newOPC = CreateOPC(seatId, pos);

        // Avatar情報が更新されているか確認.
        AvatarDisplay ava = null;
        // Cached avatar data is used up once: removing it keeps a later character on the same seat
        // from getting the same display. If nothing is cached, ava stays null.
        int idx = GetAvatarInfoTempIndex(seatId);
        if (idx >= 0)
        {
            AvatarInfo info = avaInfoTemp[idx];
            ava = info.disp;
            RemoveAvatarInfoTemp(seatId);
        }

        newOPC.InitOPC(ava, plType, plNo, plName, guildNo, alliNo);

		// OpcListへ登録
		AddOPC (newOPC);

		// 生成したFCを返す
		return newOPC;
	}

	// OPCの生成
	private FieldPlayerController CreateOPC(SeatNo seatId, Vector3 pos)
	{
		// The template is built only once, lazily. It stays inactive and its components stay
		// disabled, so clones do not run logic until they are switched on below.
		if (originFieldPlayer == null)
		{
			originFieldPlayer = new GameObject(Module.gxp<string>(4051331694u));
			originFieldPlayer.SetActive(false);

			FieldPlayerController controller = originFieldPlayer.AddComponent<FieldPlayerController> ();
			controller.enabled = false;

			FieldPlayer plCtrl = originFieldPlayer.AddComponent<FieldPlayer> ();
			plCtrl.enabled = false;

			CharacterController cc = originFieldPlayer.AddComponent <CharacterController>();
			// These capsule values are set again on each clone after it is placed.
			cc.height = 1.8f;
			cc.radius = 0.5f;
			cc.slopeLimit = 89.0f;
			cc.stepOffset = 0.3f;
		}

        // 地面埋まり回避(Adjust).
		CommonUtilBase.AdjustHeight(ref pos, GameConstants.GROUND_ADJUST_Y);

        // 新規オブジェクトを生成してアクティブにする.
        var newOPC = GameObject.Instantiate(originFieldPlayer);
        // The clone is activated first so its components can be enabled and set up.
        newOPC.SetActive(true);

        // コンポーネント取得.
        FieldPlayerController ctrl = newOPC.GetComponent<FieldPlayerController>();
        ctrl.seatId = seatId;
        ctrl.enabled = true;

        CharacterController characterController = newOPC.GetComponent<CharacterController>();
        // A center at half the 1.8 height puts the capsule's bottom at the transform's origin.
        characterController.center = new Vector3(0, 0.9f, 0);
        // A CharacterController that is enabled can override a direct transform move, so it is
        // turned off while the position is written and then turned back on.
        characterController.enabled = false;
        newOPC.transform.position = pos;
        characterController.enabled = true;

        characterController.height = 1.8f;
        characterController.radius = 0.5f;
        characterController.slopeLimit = 89.0f;
        characterController.stepOffset = 0.3f;

        // オブジェクトサイズを変更や、当たり判定を設定する場合はここ
        newOPC.name = Module.gxo<string>(2006091185u) + seatId;

        return ctrl;
	}

	// OPCListへの登録
	private void AddOPC(FieldPlayerController opcObject)
	{
		opcList.Add (opcObject);
	}

	// インデックスに該当するプレイヤーオブジェクトの取得
	public GameObject GetOPC(int idx)
	{
		// List indexing throws ArgumentOutOfRangeException for an idx outside 0 to Count-1.
		return opcList[idx].gameObject;
	}

	public FieldPlayerController GetOPCCtrl(int idx)
	{
		return opcList[idx];
	}
		
	// OPC数を返す
	public int GetOPCCount()
	{
		return opcList.Count;
	}

	// seatIdからFieldPlayerControllerを取得する
	public FieldPlayerController GetOPCBySeatId(SeatNo seatId)
	{
		// Linear search that returns the first character on the seat, or null.
		for (int i = 0; i < opcList.Count; ++i)
		{
			if (opcList[i].seatId == seatId)
			{
				return opcList[i];
			}
		}
		return null;
	}

	// playerNo(charactorId)からFieldPlayerControllerを取得する
	public FieldPlayerController GetOPCByPlayerNo(int playerNo)
	{
		foreach (FieldPlayerController controller in opcList)
		{
			// Reads fieldPlayer on each entry, so every listed controller must have one.
			if (controller.fieldPlayer.playerNo == playerNo)
			{
				return controller;
			}
		}

		return null;
	}

	// 探す
	public FieldPlayerController GetOPCByPlayerName(string name)
	{
        foreach (FieldPlayerController controller in opcList)
        {
            if (controller.fieldPlayer.playerName == name)
            {
                return controller;
            }
        }

		return null;
	}
		
	// OPCGameObjectをイテレータ制御
	public IEnumerator<FieldPlayerController> GetEnumerator()
	{
		// Calling Remove or Reset while this enumeration is in progress changes the list, and List
		// then throws InvalidOperationException.
		foreach (FieldPlayerController opc in opcList)
		{
			yield return opc;
		}
	}
	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator (); // GetEnumeratorメソッドを呼ぶ
	}

    // キャラクター情報の取得
    public List<FieldPlayerController> GetOPCList()
    {
        // Returns the live list, not a copy: changes made by callers affect this manager, and the
        // order changes on every frame's sort.
        return opcList;
    }

    // 存在していないOPCの整理.
    public void UpdateExistOPCIdList()
    {
        // Restarts the timer, so Update waits another opcExistUpdateWaitTime seconds before the
        // next sweep.
        opcExistUpdateWaitStartTime = Time.time;

        // 落ちている人は詰める.
        for (int i = opcList.Count - 1; i >= 0; i--)
        {
            FieldPlayerController opc = opcList[i];
            // A Unity object destroyed elsewhere compares equal to null, so its entry is removed
            // from the list without calling Destroy again.
            if (opc != null)
            {
                if (opc.IsAlive() == false)
                {
                    // 詰める場合は抹消.
                    Remove(opc);
                }
            }
            else
            {
                // instance自体が削除されている場合は除外する.
                opcList.RemoveAt(i);
            }
        }
    }

    void Update()
    { 
        if (PlayerController.inst == null)
        {
            return;
        }

        // Distance removal runs only while the player controller provides a receive radius value.
        var showMax = PlayerController.inst.xxxx_recieve_radius;
        if (showMax != null)
        {
            // OpcList Reverse.
            int oIdx = opcList.Count - 1;
            while (oIdx >= 0)
            {
                FieldPlayerController opc = opcList[oIdx];
                if (opc != null)
                {
                    // Squared distance is compared with the squared radius, so no square root is
                    // needed; for example, a radius of 50 gives a limit of 2500.
                    if (Vector3.SqrMagnitude(opc.transform.position - PlayerController.inst.transform.position) > PlayerController.inst.sqr_xxxx_recieve_radius)
                    {
                        // プレイヤーから離れすぎたら削除する.
                        Remove(opc);
                    }
                }

                oIdx--;
            }
        }

        // With a start time of 10.0 and a wait of 1, the sweep runs on the first frame after 11.0.
        if (Time.time > opcExistUpdateWaitStartTime + opcExistUpdateWaitTime)
        {
            // Keeps the player's team current for IsSpectator.
            m_playerType = PlayerController.inst.fieldPlayer.teamType;
            UpdateExistOPCIdList();
        }

        // 拡張avatar情報の更新.
        int aIdx = avaInfoTemp.Count - 1;
        while (aIdx >= 0)
        {
            AvatarInfo info = avaInfoTemp[aIdx];
            // Drops cached avatar data whose 30-second window has passed without a matching
            // character being created.
            if (info.available <= Time.time)
            {
                avaInfoTemp.RemoveAt(aIdx);
            }

            aIdx--;
        }

        // Runs last, so it only sees characters that survived this frame's removals.
        CreateDrawOPCList();
    }

    /// <summary>
    /// OPCを削除する.
    /// </summary>
    /// <param name="opcObj">FieldPlayerController.</param>
    public void Remove(FieldPlayerController opcObj)
    {
        // Also drops cached avatar data for the seat so a later character there does not pick up a
        // stale display; the list entry goes at once, while Unity destroys the object at the end
        // of the frame.
        FieldPlayerController opc = opcObj;

        // 離れすぎ対策アバター情報の削除.
        RemoveAvatarInfoTemp(opc.seatId);

        opcList.Remove(opcObj);
        Destroy(opcObj.gameObject);
    }

	// 破棄
	public void Reset()
	{
		// 後方からカウント
		FieldPlayerController opc;
		// Runs backwards because RemoveAt shifts later entries down.
		for (int i = opcList.Count - 1; i >= 0; --i)
		{
			// Destroy削除を行うと要素数が変化する
			opc = opcList[i];
			if (opc != null)
			{
				opcList.RemoveAt(i);
				Destroy(opc.gameObject);
			}
		}
	}

    // アバター情報の追加
    public void AddAvatarInfoTemp(SeatNo seatId, AvatarDisplay ava)
    {
        // If the seat already has cached data, the new display is ignored and the old expiry time
        // is kept.
        if (GetAvatarInfoTempIndex(seatId) < 0)
        {
            avaInfoTemp.Add(new AvatarInfo(seatId, ava));
        }
    }

    private void RemoveAvatarInfoTemp(SeatNo seatId)
    {
        // Stops at the first match, which is the only one because entries are unique per seat.
        for (int i = avaInfoTemp.Count - 1; i >= 0; i--)
        {
            AvatarInfo info = avaInfoTemp[i];
            if (info.seatId == seatId)
            {
                avaInfoTemp.RemoveAt(i);
                break;
            }
        }
    }

    //--------------------------------------------
    // ■ Private Function
    //--------------------------------------------
    private int GetAvatarInfoTempIndex(SeatNo seatId)
    {
        for (int i = 0; i < avaInfoTemp.Count; i++)
        {
            AvatarInfo info = avaInfoTemp[i];
            if (info.seatId == seatId)
            {
                return i;
            }
        }

        // -1 means not cached; callers test for a negative value.
        return -1;
    }

    public float GetDrawDist()
    {
        // Stays 0 unless the setting is one of the three known values.
        float dist = 0;
        var personNum = opDisNum;
        if (personNum == OptionGraphicSettingWindow.DistanceNum.SHORT)
        {
            dist = (float)DrawDistance.SHORT;
        }
        else if (personNum == OptionGraphicSettingWindow.DistanceNum.MIDDLE)
        {
            dist = (float)DrawDistance.MIDDLE;
        }
        else if (personNum == OptionGraphicSettingWindow.DistanceNum.LONG)
        {
            dist = (float)DrawDistance.LONG;
        }

        return dist;
    }

    // 最大描画人数取得.
    public int GetDrawPersonNum()
    {
        int num = 0;
        var personNum = opPersonNum;
        // LOW maps to 0, so that setting draws only party members and staff.
        if (personNum == OptionGraphicSettingWindow.PersonNum.LOW)
        {
            num = (int)DrawPersonNum.LOW;
        }
        else if (personNum == OptionGraphicSettingWindow.PersonNum.MIDDLE)
        {
            num = (int)DrawPersonNum.MIDDLE;
        }
        else if (personNum == OptionGraphicSettingWindow.PersonNum.HIGH)
        {
            num = (int)DrawPersonNum.HIGH;
        }

        // 人数の切替.
        if (m_isPvpField == true)
        {
            // Pvp時.
            num = MAX_PVP_PERSON_NUM;
        }

        return num;
    }

	// 描画するOPCを決定する
    private void CreateDrawOPCList()
    {
    	// 距離を秤にかける物.
        float maxDistance = GetDrawDist();
        int maxPersonNum = GetDrawPersonNum();

        // PvP時やイベントメニュー表示中は専用の値を使う.
        if ((m_isPvpField == true) || (NicoEventMenuManager.m_instance != null))
        {
            maxPersonNum = MAX_PVP_PERSON_NUM;
            maxDistance = MAX_PVP_DRAW_DISTANCE;
        }

        // 初回ログイン表示中は誰も描画しない.
        if (FirstLoginPleaseTouch.inst != null)
        {
            maxPersonNum = 0;
        }

        Vector3 dist;

        // Each branch calls RenderChange only when the state actually changes; characters that are
        // already hidden are left alone.
        if (maxPersonNum == 0)
        {
            // パーティメンバーと代理人のみ描画する.
            for (int i = 0; i < opcList.Count; ++i)
            {
                FieldPlayerController opc = opcList[i];
                bool isPartyMember = (PartyManager.inst != null) && (PartyManager.inst.IsPartyMemberBySeatId(opc.seatId) == true);

                if ((isPartyMember == true) || (opc.EventstaffType != EventstaffManager.StaffType.None))
                {
                    CommonUtilBase.RenderChange(opc.gameObject, true);
                    opc.isRendering = true;
                    if (opc.PetCtrl != null)
                    {
                        opc.PetCtrl.IsVisible = true;
                    }
                }
                else if ((opc.isRendering == true) || (opc.IsModelRender == true))
                {
                    CommonUtilBase.RenderChange(opc.gameObject, false);
                    opc.isRendering = false;
                    if (opc.PetCtrl != null)
                    {
                        opc.PetCtrl.IsVisible = false;
                    }
                }
            }

            return;
        }

        // 前方カウント(残距離が少ない物から描画をする)
        opcList.Sort(CompareDistance);
        int drawCnt = 0;
        for (int i = 0; i < opcList.Count; ++i)
        {
            FieldPlayerController opc = opcList[i];
            dist = m_playerTrans.position - opc.transform.position;

            // 代理人は常に描画する.
            bool isDraw = (opc.EventstaffType != EventstaffManager.StaffType.None);
            isDraw |= (drawCnt < maxPersonNum) && (dist.sqrMagnitude <= maxDistance * maxDistance) && (opc.IsBlackList == false);

            if (isDraw == true)
            {
                // A character marked as hiding is not shown, but it still counts as drawn below.
                if ((opc.isRendering == false) && (opc.isHiding == false))
                {
                    CommonUtilBase.RenderChange(opc.gameObject, true);
                    opc.isRendering = true;
                    if (opc.PetCtrl != null)
                    {
                        opc.PetCtrl.IsVisible = true;
                    }

                    // エモーション中は装備を表示しない.
                    if ((opc.IsSheathe() == false) && (opc.getIsEmotioning() == true))
                    {
                        opc.WeaponDispChange(false);
                    }
                }

                // Counts every character that passed, including ones that were already visible.
                drawCnt++;
            }
            else if ((opc.isRendering == true) || (opc.IsModelRender == true))
            {
                CommonUtilBase.RenderChange(opc.gameObject, false);
                opc.isRendering = false;
                if (opc.PetCtrl != null)
                {
                    opc.PetCtrl.IsVisible = false;
                }
            }
        }
    }

    /// <summary>
    /// Passed to List.Sort, which is not stable, so characters at equal distances can swap order
    /// between frames.
    /// </summary>
    private int CompareDistance(FieldPlayerController a, FieldPlayerController b)
    {
        // The squared distances are compared as floats, so the nearer player sorts first.
        return (m_playerTrans.position - a.transform.position).sqrMagnitude.CompareTo((m_playerTrans.position - b.transform.position).sqrMagnitude);
    }

    #region PvPフィールドチェック

    // 引数のFieldElementがPvPフィールドか判定.
    public void CheckPvField(FieldElement ele)
    {
        // A null element leaves the PvP flag unchanged, but the display cap below is still set.
        if (ele != null)
        {
            // PvPフィールドチェック.
            if (ele.field_rule == FieldVsRule.PVP)
            {
                m_isPvpField = true;
            }
            else
            {
                m_isPvpField = false;
            }

            // 攻城戦フィールドもPvP扱い.
            if(TowerAttackController.CheckSiegeField(ele.field_no) == true)
            {
                m_isPvpField = true;
            }
        }

        // チーム戦サーバーか.
        if(GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo) == true)
        {
            // PvPのみ.
            NetManager.inst.opcDispMaxCount = MAX_PVP_PERSON_NUM;
        }
        else
        {
            // 非PvP.
            NetManager.inst.opcDispMaxCount = 25;
        }
    }

    // PvPフィールドで相手がチーム未所属(観戦者)か判定.
    public bool IsSpectator(System.Nullable<GameConstants.TeamType> fpc)
    {
        // True only on a PvP field where the local player has a team and the other player's team
        // is 0; a null team always returns false.
        if ((m_isPvpField == true) && (m_playerType != 0) && (fpc.HasValue == true) && (fpc.Value == 0))
        {
            return true;
        }

        return false;
    }
    #endregion

    #region ブラックリスト非表示

    /// <summary>
    /// ブラックリスト登録フラグの設定.
    /// </summary>
    /// <param name="player_No">対象プレイヤーコード.</param>
    /// <param name="flag">登録フラグ.</param>
    public void BlackListRegist(int player_No, bool flag)
    {
        // Does not stop at the first match, so every entry with this player number is updated.
        for (int i = 0; i < opcList.Count; ++i)
        {
            FieldPlayerController controller = opcList[i];
            if (player_No == controller.fieldPlayer.playerNo)
            {
                // ブラックリスト登録対象者フラグの設定.画面から消えてもいい
                controller.IsBlackList = flag;
            }
        }
    }
    #endregion

    private bool m_isBlackListUnDisp = false;

    // ブラックリスト非表示が有効か.
    public bool IsBlackListUnDisp
    {
        get { return m_isBlackListUnDisp; }
        set
        {
            // Turning hiding on switches effect rendering off for registered players, and turning
            // it off switches it back on.
            m_isBlackListUnDisp = value;

            SetBlackListEffectRender(!value);
        }
    }

    /// <summary>
    /// ブラックリスト非表示対象(バグ表示対策対象者)の表示設定(ほんとは非表示じゃないといかんのだが).
    /// </summary>
    /// <param name="flag">描画フラグ.</param>
    public void SetBlackListEffectRender(bool flag)
    {
        for (int i = 0; i < opcList.Count; ++i)
        {
            FieldPlayerController controller = opcList[i];
            if (controller.IsBlackListResist)
            {
                controller.SetEffectRender(flag);
            }
        }
    }

    /// <summary>
    /// 全員のLifeBarを更新
    /// </summary>
    /// <param name="updateName">screenName更新.</param>
    /// <param name="updateIcon">party更新.</param>
    public void UpdateLifeBarPanel(bool updateName, bool updateIcon)
    {
        for (int i = 0; i < opcList.Count; ++i)
        {
            // No null check here, so every entry must still be a live object.
            opcList[i].LifeBarUpdate(updateName, updateIcon);
        }
    }

    /// <summary>
    /// 全員のRenderQueuを変更
    /// </summary>
    /// <param name="queue"></param>
    public void SetRenderQueue(int queue)
    {
        // 後方からカウント
        for (int i = opcList.Count - 1; i >= 0; --i)
        {
            FieldPlayerController pc = opcList[i];
            if (pc != null)
            {
                pc.SetRenderQueue(queue);
            }
        }
    }

    /// <summary>
    /// 全員のRenderQueueを元に戻す.
    /// </summary>
    public void ResetRenderQueue()
    {
        // 後方からカウント
        for (int i = opcList.Count - 1; i >= 0; --i)
        {
            FieldPlayerController pc = opcList[i];
            if (pc != null)
            {
                pc.ResetRenderQueue();
            }
        }
    }
}
