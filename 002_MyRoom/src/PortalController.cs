/*
 * Holds the state of a room portal: its type, destination field and entrance numbers, look,
 * collision distance and quest-based unlock conditions. One of the Init overloads sets it up. When
 * the destination field number is 0 and a position is given, Init adds a one-way off-mesh link to
 * that position, and it always registers a navigation obstacle through AutoGuideUtils. UnlockCheck
 * asks the server whether the unlock quests are cleared and then shows the released or unreleased
 * effect. Update removes the portal through the portal manager once an optional display end time
 * has passed.
 */
using System;
using System.Collections;
using UnityEngine;
using Torrelix.AutoGuide;

public class PortalController : MonoBehaviour
{
	public enum PortalType
	{
		NORMAL = 0,	//ŒˆŸmˆÄ
		MYTOWER,	//ƒ}ƒCƒ^ƒ[’Ê˜H
		EVOLUTION,	//“i‰»’Ê˜H
		QUEST_MAP,	//ƒNƒGƒXƒg‚©‚çƒ}ƒbƒv‚Ö‚Ìƒ|[ƒ^ƒ‹
		CHALLENGE,	////ƒ`ƒƒƒŒƒ“ƒW
		GRAID_QUEST_NEXT,	////ƒOƒŒƒCƒhƒNƒGƒXƒgŽŸ‚Ìˆ—
		USER_RAID,	////ƒ†[ƒU[ƒŒƒCƒhé‚è
		ETC,
	}

	private PortalType m_portalType = PortalType.NORMAL;

	private int			m_toFieldNo    = 0;
	private int			m_toEntransNo = 0;

	private PortalLooksType	m_locksType;

	/// <summary>
	/// The shorter Init overloads set this to 1.0; the eleven-argument overload takes it from the
	/// caller.
	/// </summary>
	private float		m_collidedDist = 0.0f;
	private int			m_portal_id = 0;

	//‰ðœðŒQID	0‚Ì‚Æ‚«‚Í”’Ê‚ÉŠJ‚­
	private int			UnlockQuestID1 = 0;
	/// <summary>
	/// When both ids are zero, UnlockCheck skips the server query and marks the portal unlocked;
	/// any positive id triggers the quest clear check.
	/// </summary>
	private int			UnlockQuestID2 = 0;
    protected int toFloorId = 0;

    protected GameObject m_effectObject = null;

	/// <summary>
	/// The six-argument Init sets this to the destination position or null; the eleven-argument
	/// Init leaves it unchanged.
	/// </summary>
	public System.Nullable<Vector3> sendPosition { get; set; }

	public UnityEngine.AI.NavMeshObstacle navMeshObstacle { get; private set; }

	//============================================================================
	// getter/setter
	// ============================================================================

	public PortalType portalType
	{
		get {
			return m_portalType;
		}
	}

	public int toFieldNo
	{
		get { return m_toFieldNo; }
	}
	public int toEntransNo
	{
		get { return m_toEntransNo; }
	}
	public PortalLooksType locksType
	{
		get { return m_locksType; }
	}
	public float collidedDist
	{
		get { return m_collidedDist; }
	}
	public int portal_id
	{
		get { return m_portal_id; }
		set { m_portal_id = value; }
	}

    public virtual int ToFloorId
    {
        get { return toFloorId; }
        set { toFloorId = value; }
    }

    protected bool		m_unlockPortal = false;

	//============================================================================
	// UpDate
	//============================================================================
	protected virtual void Update()
	{
		// isSetDispEnd stays false while m_dispEndDate is DateTime.MinValue, so portals without an
		// end time are never removed here.
		if( this.isSetDispEnd )
		{
			if( SceneManager.serverTimeManager.SeverTime > m_dispEndDate )
			{
				SceneManager.portalManager.Remove( this );
			}
		}
	}

	//============================================================================
	//============================================================================
	// •\Ž¦—p–¼‘OƒeƒLƒXƒg The name text for display
	//============================================================================
	protected OverheadPanel.OverheadPanelPortal overheadPanel;
	public void SetText( string text)
	{
		// An empty name with no panel yet returns without creating one. An empty name with an
		// existing panel still goes on and blanks the panel's text. The panel is created lazily
		// the first time a name is set.
		if( string.IsNullOrEmpty(text))
		{
			if( !overheadPanel )
			{
				return;
			}
		}
		if( !overheadPanel )
		{
			overheadPanel = UIManager.inst.overheadRoot.AddPanelPortal( this);
		}
		overheadPanel.portalName = text;
	}

	//============================================================================
	// ƒ|[ƒ^ƒ‹Ý’è‚·‚é
	// @parammype	:PortalType	ƒ|[ƒ^ƒ‹‚Ìí—Þ
	// @param:byte toFieldNo: PortalType.MYTOWER=‚È‚ç0		PortalType.EVOLUTION‚È‚ç0
	//                         PortalType.QUEST_MAP‚È‚çƒ}ƒbƒv‚h‚c
	//                         PortalType.CHALLENGE‚È‚ç0
	// @param:byte toEntNo: PortalType.MYTOWER=‚È‚ç-1
	//                       PortalType.EVOLUTION‚È‚ç-1
	//                       PortalType.QUEST_MAP‚È‚çƒoƒ‰ƒCƒeƒB‚h‚c
	//                       PortalType.CHALLENGE‚È‚ç§–Ìƒ`ƒƒƒŒƒ“ƒW‚h‚c
	// @param locksType	:PortalLooksType	ƒ|[ƒ^ƒ‹‚ÌŒ©‚½–Ú‚Ìí—Þ
	//============================================================================
	public void Init(PortalType type, int toFldNo, int toEntNo, PortalLooksType locksType)
	{
		// Chains to the full overload with portal id 0 and no destination position, so no off-mesh
		// link is made and sendPosition becomes null.
		Init( 0, type, toFldNo, toEntNo, locksType );
	}

	public void Init(int portalId, PortalType type, int toFldNo, int toEntNo, PortalLooksType locksType)
	{
		Init( portalId, type, toFldNo, toEntNo, locksType, null );
	}

	public void Init(int portalId, PortalType type, int toFldNo, int toEntNo, PortalLooksType locksType, Vector3? toPos)
	{
		m_portal_id = portalId;
		m_portalType = type;

		m_toFieldNo = toFldNo;
		m_toEntransNo = toEntNo;
		m_locksType = locksType;
		m_collidedDist = 1.0f;

		// A link is built only for field number 0 with a known position; for example, toFldNo 0
		// with pos (3,0,7) adds a link, while toFldNo 12 with the same pos does not.
		if (toFldNo == 0 && toPos.HasValue)
			CreateNaVMeshLink(toPos.Value);

		navMeshObstacle = AutoGuideUtils.SetPortalObstacle(this);

		// ‰ðœðŒQID
		UnlockQuestID1 = 0;
		UnlockQuestID2 = 0;

		sendPosition = toPos;

		// Marks the portal unlocked and activates it straight away, before any UnlockCheck runs.
		DispPortal(true);
	}

	//“ÆŽ©‚Ìƒpƒ‰ƒ[ƒ^

	//ƒì[ƒ‹ƒh‹ÈŠpˆÊ’u
	private float		m_DispNameTall = 4.0f;


	public void Init(int portalId, PortalType type, int toFldNo, 
		int toEntNo, PortalLooksType locksType, Vector3? toPos, 
		float dist, int unlock_quest_id1, int unlock_quest_id2,
		string rel_effFileName, string no_rel_effFileName)
	{
		portal_id = portalId;

		m_portalType = type;

		m_toFieldNo = toFldNo;
		m_toEntransNo = toEntNo;
		m_locksType = locksType;
		// Unlike the shorter overloads, this one takes the collision distance, unlock quests and
		// effect names from the caller and does not call DispPortal, so the unlock flag stays as
		// it was until UnlockCheck runs.
		m_collidedDist = dist;

		if (toFldNo == 0 && toPos.HasValue)
			CreateNaVMeshLink(toPos.Value);

		navMeshObstacle = AutoGuideUtils.SetPortalObstacle(this);

		// ‰ðœðŒQID
		UnlockQuestID1 = unlock_quest_id1;
		UnlockQuestID2 = unlock_quest_id2;

		// UnlockCheck shows the release effect when the quests are cleared and the other effect
		// otherwise.
		m_releaseEffFileName = rel_effFileName;
		m_noReleaseEffFileName = no_rel_effFileName;
	}

	public float DispNameTall
	{
		get { return m_DispNameTall; }
		set{ m_DispNameTall = value; }
	}

	// ’è‹KƒƒbƒVƒ…‚ÌƒŠƒ“ƒN‚ð Instantiate ‚·‚é
	// NavMeshLink ‚Ì startTransform, endTransform ‚ð‚»‚ê‚¼‚ê Instantiate ‚µ‚½‚à‚Ì‚ÈŠÂ‚ÉÝ’è‚·‚éB
	// @param toPos undefined ‚Ìê‡‚ÍƒŠƒ“ƒN‚ð¶¬‚µ‚È‚¢
	private void CreateNaVMeshLink(Vector3 toPos)
	{
		// This new object marks the landing point of the link; it is not parented to the portal.
		GameObject naVMeshLinkPrefab = new GameObject(this.transform.name + "_NavMeshLink");

		// Snaps the target to the ground. With a ground hit, y becomes its height, e.g. (3, 20, 7)
		// over ground at 0.5 becomes (3, 0.5, 7); without one, GetNearGroundPosition adjusts toPos
		// in place.
		float? groundHeight = CommonUtilBase.GetGroundHeight(toPos,1000.0f);
		if( groundHeight == null )
		{
			CommonUtilBase.GetNearGroundPosition(ref toPos);
		}
		else
		{
			toPos.y = groundHeight.Value;
		}

		Transform startNavMeshPositionObj = naVMeshLinkPrefab.transform;
		startNavMeshPositionObj.position = toPos; 

		// The OffMeshLink sits on the portal itself and runs from the portal to the landing point.
		// Because it is one-way, agents cannot cross back through it.
		var navMeshLink = this.gameObject.AddComponent<UnityEngine.AI.OffMeshLink>();
		navMeshLink.startTransform = transform;
		navMeshLink.endTransform = startNavMeshPositionObj;
		navMeshLink.biDirectional = false;
	}


	// Éƒ`ƒFƒbƒN
	// ƒNƒGƒXƒgƒNƒŠƒAState‚Æ”äŠr‚µ Quest‚ÉðŒŠÇ—‚³‚ê‚Ä‚¢‚évHold/”ñ•\Ž¦‚ðŒˆ’è‚·‚é
	virtual public IEnumerator UnlockCheck()
	{
		// With any positive unlock id, the coroutine waits on the server clear check. The callback
		// sets the unlock flag from the result and then reads that flag to choose the effect name.
		// With no ids, the portal is simply marked unlocked and its effect is not changed.
		if (this.UnlockQuestID1 > 0 || this.UnlockQuestID2 > 0)
		{
			yield return CommonApi.QuestClearCheckStart((_result) =>
				{
					DispPortal(_result == (int)QuestCode.CLEAR_QUEST);
					if (!m_unlockPortal)
					{
						SetPortalEffect(m_noReleaseEffFileName);
					}
					else
					{
						SetPortalEffect(m_releaseEffFileName);
					}
				}, this.UnlockQuestID1, this.UnlockQuestID2);
		}
		else
		{
			DispPortal(true);
		}
	}

	public bool UnlockPortal
	{
		get { return m_unlockPortal; }
	}

	protected void DispPortal(bool _b)
	{
		// The flag records the lock state, while the game object is activated together with all
		// its children whatever the flag is.
		m_unlockPortal = _b;
		if( this.gameObject != null )
		{
			CommonUtilBase.SetActiveRecursively(this.gameObject, true);
		}
	}

	protected string m_releaseEffFileName = string.Empty;
	protected string m_noReleaseEffFileName = string.Empty;

	protected int	m_NextQuestID = 0;

	public int NextQuestID
	{
		get { return m_NextQuestID; }
		set { m_NextQuestID = value; }
	}

	public GameObject EffectObject
	{
		get { return m_effectObject; }
		set { m_effectObject = value; }
	}

	protected int	m_UserRaidUID = 0;

	public int UserRaidUID
	{
		get
		{
			return m_UserRaidUID;
		}
		set
		{
			m_UserRaidUID = value;
		}
	}

	public void SetPortalEffect( string eff_name )
	{
		// ŒÃ‚¢ƒGƒtƒFƒNƒg‚ð”jŠü
		if (null != m_effectObject)
		{
			// The previous effect is destroyed first so that only one effect hangs under the
			// portal.
			Destroy(m_effectObject);
		}

		GameObject obj = EffectManager.GetPortalObject( eff_name );
		if (obj != null)
		{
			Transform trans = obj.transform;
			// Parenting at local zero places the effect at the portal's origin and makes it move
			// with the portal.
			trans.parent = transform;
			trans.localPosition = Vector3.zero;
			m_effectObject = obj;
		}
	}

	public void SetPortalEffectToPath(string path)
	{
		// ŒÃ‚¢ƒGƒtƒFƒNƒg‚ð”jŠü
		if (null != m_effectObject)
		{
			Destroy(m_effectObject);
		}

		GameObject obj = EffectManager.GetPortalObjectToPath(path);
		// Here the field is assigned before the null check, so a missing effect leaves it null.
		m_effectObject = obj;
		if (obj != null)
		{
			Transform trans = obj.transform;
			trans.parent = transform;
			trans.localPosition = Vector3.zero;
		}
	}


	// •K—v‚ ‚écollider‚âƒGƒtƒFƒNƒg‚ð•s—LŒø‚É‚µ‚½‚¢ê‡‚É‹ì“®
	virtual public void SetPortalDisable(bool disable)
	{
		string eff_name;
		// Disabling shows the non-release effect and enabling shows the release effect; colliders
		// are not changed here.
		if (disable)
			eff_name = PortalManager.NOT_RELESE_PORTAL_EFF_NAME;
		else
			eff_name = PortalManager.RELESE_PORTAL_EFF_NAME;

		SetPortalEffect(eff_name);
	}

	protected DateTime	m_dispEndDate = DateTime.MinValue;
	public System.DateTime DispEndDate
	{
		set{ m_dispEndDate = value; }
		get{ return m_dispEndDate; }
	}

	//à–¾‹¤—L•”
	public bool	isSetDispEnd
	{
		// DateTime.MinValue has zero ticks, so any later end date switches on the timed removal in
		// Update.
		get{ return m_dispEndDate.Ticks > 0; }
	}

	private bool m_IsMinimapEnable = true;
	public bool IsMinimapEnable
	{
		get { return m_IsMinimapEnable; }
		set { m_IsMinimapEnable = value; }
	}
}
