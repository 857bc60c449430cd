/*
 * Holds a player's status values copied from a ChrStatResponsePacket and tells listeners through a
 * UnityEvent when they change. SetStatus and UpdateStatus both copy the packet through Set, then
 * fire the event with true for a full set and false for an update. The hp, sp and Inspection
 * setters also fire it with false. Most public fields are written directly and fire nothing.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// プレイヤーの初期化時・戦闘前後で差分のあるParamを保持するクラス.
/// </summary>
public class PlayerStatus
{
	/// <summary>
	/// 変化時のイベント.
	/// </summary>
	public class UpdateEvent : UnityEvent<PlayerStatus, bool>
	{
	}

	public int charaNo;		//character info
	
	public byte featureNo;	//職業

	public int itemCapacity;

	//所持金額.
	public int money;

	//ステータス.
	public long experience;
	public long needExperience;
	public short level;

	public int jobExperience;
	public int needJobExperience;
	public short jobLevel;

	public short statusPoint;
	
	private int hp_;
	private int sp_;
	private int maxHp_;
	private int maxSp_;
	
	public short statusStr;
	public short statusInt;
	public short statusVit;
	public short statusMen;
	public short statusDex;

	public short statusMinAtk;
	public short statusMaxAtk;
	public short statusMinMAtk;
	public short statusMaxMAtk;
	public short statusAddDef;
	public short statusMulDef;
	public short statusAddMDef;
	public short statusMulMDef;
	public short statusHit;

	public byte atkElementNo;
	public byte defElementNo;

	public short correctStr;
	public short correctInt;
	public short correctVit;
	public short correctMen;
	public short correctDex;

	public int weight;
	public int maxWeight;

	// 転職回数
	public int reincarnationCount;

	// WvW勲章番号
	private int wvw_rank_id;

	//検品コメント
	private int inspection;

	/// <summary>
	/// Created at field initialisation, so onStatusUpdate is never null and listeners can subscribe
	/// at any time.
	/// </summary>
	private UpdateEvent _onStatusUpdate = new UpdateEvent();

	//アクセッサ
	public UpdateEvent onStatusUpdate { get { return _onStatusUpdate; } }

	/// <summary>
	/// HP.
	/// </summary>
	public int hp
	{
		get{ return hp_; }
		set
		{
			// The value is clamped against the current maxHp; with maxHp 100, a value of 130
			// stores 100 and -5 stores 0.
			hp_ = Mathf.Clamp(value, 0, maxHp);
			onStatusUpdate.Invoke(this, false);
		}
	}

	/// <summary>
	/// SP.
	/// </summary>
	public int sp
	{
		get{ return sp_; }
		set
		{
			// Unlike hp, sp is stored as given, with no clamp against maxSp.
			sp_ = value;
			onStatusUpdate.Invoke(this, false);
		}
	}
	
	/// <summary>
	/// MaxHP.
	/// </summary>
	public int maxHp
	{
		get{ return maxHp_; }
		set
		{
			// Changing a maximum fires no event and does not re-clamp the current hp.
			maxHp_ = value;
		}
	}

	/// <summary>
	/// MaxSP.
	/// </summary>
	public int maxSp
	{
		get{ return maxSp_; }
		set
		{
			maxSp_ = value;
		}
	}

	// WvW勲章番号.
	public int WvWRankId
	{
		get { return wvw_rank_id; }
	}

	public int Inspection{
		get{ return inspection; }
		set{ 
			inspection = value; 
			onStatusUpdate.Invoke(this, false);
		}
	}

	public bool SetWvWRankId( int wvw_rank_id )
	{
		// Only IDs present in the global rank data are accepted; any other ID keeps the previous
		// one and returns false.
		if( GlobalResources.GLOBAL_RESOURCES.wvwRankData.IsExist( wvw_rank_id ) == true )
		{
			this.wvw_rank_id = wvw_rank_id;
			return true;
		}
		return false;
	}

	/// <summary>
	/// ステータス更新
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void UpdateStatus( ChrStatResponsePacket packet )
	{
		Set( packet );
		onStatusUpdate.Invoke(this, false);
	}

	/// <summary>
	/// ステータス設定
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void SetStatus( ChrStatResponsePacket packet )
	{
		Set( packet );
		onStatusUpdate.Invoke(this, true);
	}

	/// <summary>
	/// ステータスをセットする
	/// </summary>
	/// <param name="packet"></param>
	private void Set( ChrStatResponsePacket packet )
	{
		featureNo = packet.inJobNo;

		money = packet.inHaveMoney;

		level = packet.inBaseLv;
		experience = packet.inNowExp;
		needExperience = packet.inNeedExp;

		jobLevel		= packet.inJobLv;
		jobExperience	= packet.inJobNowExp;
		needJobExperience = packet.inJobNeedExp;

		statusPoint		= packet.inStatPt;

		// The backing fields are written directly, so no clamp or per-field event applies here,
		// and hp is taken before maxHp is set.
		hp_ = packet.inHP;
		sp_ = packet.inSP;

		maxHp = packet.inMaxHP;
		maxSp = packet.inMaxSP;

		statusStr		= packet.inBaseSTR;
		statusInt		= packet.inBaseINT;
		statusVit		= packet.inBaseVIT;
		statusMen		= packet.inBaseMEN;
		statusDex		= packet.inBaseDEX;
		statusMinAtk	= packet.inMinATK;
		statusMaxAtk	= packet.inMaxATK;
		statusMinMAtk	= packet.inMinMATK;
		statusMaxMAtk	= packet.inMaxMATK;
		statusAddDef	= packet.inAddPhysicDEF;
		statusMulDef	= packet.inMultiplePhysicDEF;
		statusAddMDef	= packet.inAddMagicDEF;
		statusMulMDef	= packet.inMultipleMagicDEF;
		statusHit		= packet.inHIT;

		atkElementNo	= packet.inATKAttributeNo;
		defElementNo	= packet.inDEFAttributeNo;

		correctStr		= packet.inRevisionSTR;
		correctInt		= packet.inRevisionINT;
		correctVit		= packet.inRevisionVIT;
		correctMen		= packet.inRevisionMEN;
		correctDex		= packet.inRevisionDEX;

		weight = packet.inNowWeight;
		maxWeight = packet.inMaxWeight;

		reincarnationCount = packet.inReincarnationCount;

		// The result is ignored, so a rank ID unknown to the rank data leaves the previous ID in
		// place.
		SetWvWRankId( packet.RankId );

		// This goes through the property, so the event already fires once with false before the
		// caller fires its own.
		this.Inspection = packet.Inspection;
	}
}
