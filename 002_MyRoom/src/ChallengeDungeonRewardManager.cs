/*
 * Spawns and lays out reward box NPCs for one challenge dungeon, one box per floor that the server
 * reports a reward for, and opens the matching reward window on request. Create builds the single
 * instance and fills in the dungeon number and floor list. Unity then runs Start, which reads the
 * box spacing, fetches the reward info, builds the boxes and adds the portal. Update repeats the
 * fetch and build every ten seconds. m_RewardBoxList keeps the boxes already spawned, so each
 * refresh only adds boxes for floors that are newly rewarded.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ChallengeDungeonRewardManager : MonoBehaviour
{
	/// <summary>
	/// Singleton reference set in Awake; Create returns it instead of building a second manager.
	/// </summary>
	public static ChallengeDungeonRewardManager inst = null;

	public int CDungeonNo
	{
		get { return m_CDungeonNo;  }
	}
	public ChallengeItemListResponse.BoxInfo[] RewardInfos
	{
		get { return m_RewardInfos; }
	}

	private int m_CDungeonNo = 0;
	private ChallengeItemListResponse.BoxInfo[] m_RewardInfos = null;
	private List<NPCController> m_RewardBoxList = null;
	private NPCElement m_RewardBoxNpcEle = null;
	private ChallengeDungeonFloorElement[] m_CDFloorElements = null;

	/// <summary>
	/// Time of the last reward info refresh; Update compares against it so that automatic refreshes
	/// run at most every ten seconds.
	/// </summary>
	private DateTime m_PrevInfoTime;

	/// <summary>
	/// Per-axis grid step read from the reward space constant; it stays zero when no matching
	/// constant exists, and every box offset then becomes zero.
	/// </summary>
	private Vector3 m_BoxSpace = Vector3.zero;
	private float m_BoxSpaceX = 5.0f;
	private float m_BoxSpaceZ = 5.0f;
	private readonly int ONE_ROW_MAX_BOX = 5;
	private readonly float BOX_SPACE = 5.0f;
	private readonly int REWARD_BOX_NPC_NO = 637;

	private float m_RowSpaceY = 0f;
	private int m_FloorFieldNo = 0;

	public static ChallengeDungeonRewardManager Create( int in_dungeon_no )
	{
		// An existing instance is returned unchanged, so in_dungeon_no is ignored on this path.
		if (inst != null)
			return inst;

		// AddComponent runs Awake at once, so inst is already set here; Start only runs later,
		// which lets the two fields below be filled before Init reads them.
		var instance = (new GameObject("ChallengeDungeonRewardManager")).AddComponent<ChallengeDungeonRewardManager>();
		instance.m_CDungeonNo = in_dungeon_no;
		instance.m_CDFloorElements = GlobalResources.GLOBAL_RESOURCES.challeDungeonFloorData.Find( in_dungeon_no );

		return instance;
	}

	void Awake()
	{
		inst = this;

		m_RewardBoxList = new List<NPCController>();
		m_RewardBoxNpcEle = GlobalResources.GLOBAL_RESOURCES.npcData.find( REWARD_BOX_NPC_NO ); // 637는 보상 박스 객체 NPC 표시 번호
		m_PrevInfoTime = DateTime.Now;
	}

	private IEnumerator Start()
	{
		yield return Init();
	}

	public IEnumerator Init()
	{
		// 스페이스 구함
		RewardBoxSpaceSet();

		// 뽑기 아이템 정보 갱신
		yield return RewardInfoUpdate();

		// 보상 상자 이동 포탈 추가~
		AddRewardRoomPortal();
	}

	private void RewardBoxSpaceSet()
	{
		// Without a floor entry with id 999 for this dungeon, m_FloorFieldNo stays 0 and
		// m_BoxSpace stays zero.
		var space = GlobalResources.GLOBAL_RESOURCES.challeDungeonFloorData.Find( m_CDungeonNo, 999 );

		if (space == null)
			return;

		m_FloorFieldNo = space.field_no;

		ConstElement xElem = null;
		var consts = GlobalResources.GLOBAL_RESOURCES.constData.elements;
		for(int i = 0; i < consts.Length; ++i )
		{
			if(consts[i].const_name == GameConstants.CHALLE_DUN_REWARD_SPACE )
			{
				if ( consts[i].value[1] != m_FloorFieldNo.ToString() ) // 해당 층의 보상함 위치와 다르면 패스
					continue;

				// 보상함 스페이스 정보를 담고 있는 상수
				xElem = consts[i];
				break; // 스페이스 구했으면 나감
			}
		}

		if (xElem == null)
			return;

		// value[0] holds comma-separated x, y and z; for example, "4,0,6" gives m_BoxSpace (4, 0,
		// 6).
		string[] temp = xElem.value[0].Split(new char[] { ',' } );
		m_BoxSpace.x = float.Parse(temp[0]);
		m_BoxSpace.y = float.Parse(temp[1]);
		m_BoxSpace.z = float.Parse(temp[2]);
	}

	void Update()
	{
		if(DateTime.Now - m_PrevInfoTime >= TimeSpan.FromSeconds(10))
		{
			// The timer is reset before the coroutine starts, so the frames that follow don't
			// launch more refreshes while the server call is pending.
			m_PrevInfoTime = DateTime.Now;
			StartCoroutine(RewardInfoUpdate());
		}
	}

	public IEnumerator RewardInfoUpdate()
	{
		yield return CommonApi.ChallengeItemListStart((res) =>
		{
			if (res != null)
			{
				// A null response or a null infoS keeps the previous reward info instead of
				// clearing it.
				if (res.infoS != null)
					m_RewardInfos = res.infoS;
			}
		});

		yield return CreateRewardBoxNpc();

		// The timer is reset again after the boxes are built, so the next automatic refresh is
		// measured from when this one finished.
		m_PrevInfoTime = DateTime.Now;
	}

	public IEnumerator CreateRewardBoxNpc()
	{
		Vector3 basePos = Vector3.zero;
		// Boxes are centred on the ChallengeRewardRoom field special for m_FloorFieldNo; without
		// one they are centred on the world origin.
		var fsp = FieldSpecials.Find(GlobalResources.GLOBAL_RESOURCES.fieldSpecialInfoList, FieldSpecialInfo.FieldSpecialType.ChallengeRewardRoom, m_FloorFieldNo);
		if (fsp.HasValue)
			basePos = fsp.Value.pos;

		int floorCount = m_CDFloorElements.Length;
		// Five boxes per row; for example, 12 floors give rowCount 3.
		int rowCount = (int)Mathf.Ceil(floorCount / (float)ONE_ROW_MAX_BOX);
		// centerRow is the 1-based middle row: 3 rows give Ceil(1.5) = 2, and 4 rows give 4/2 +
		// 0.5 = 2.5, a point between rows 2 and 3.
		float centerRow = (rowCount % 2 == 0) ? rowCount / 2 + 0.5f : Mathf.Ceil(rowCount / 2f);
		// ONE_ROW_MAX_BOX / 2 is integer division, so centerCol is 2 and columns 0 to 4 get x
		// offsets of +2, +1, 0, -1 and -2 times m_BoxSpace.x.
		int centerCol = (int)Mathf.Ceil(ONE_ROW_MAX_BOX / 2);

		for ( int i = 0; i < rowCount; ++i )
		{
			for ( int j = 0; j < ONE_ROW_MAX_BOX; ++j )
			{
				// 층에 해당하는 카운트만큼 실행
				if (i * ONE_ROW_MAX_BOX + j >= floorCount)
					yield break;

				float pos_x = 0, pos_y = 0, pos_z = 0;
				// Floors are placed in table order, row by row; the first index past floorCount
				// ends the whole coroutine.
				int f_id = m_CDFloorElements[i * ONE_ROW_MAX_BOX + j].floor_id;

				// 해당 포탈에 보물 상자가 존재하는 경우는 패스
				if (IsExistFloorBox(f_id))
					continue;

				var bInfo = GetRewardInfo(f_id);
				// Floors without a reward entry get no box but keep their grid slot, so the
				// positions stay the same across refreshes.
				if (bInfo.HasValue == false)
					continue;

				pos_x = ( centerCol - j ) * m_BoxSpace.x + basePos.x;
				// With centerRow 2, row i = 0 sits one step at -m_BoxSpace.y and +m_BoxSpace.z,
				// and row i = 2 sits one step the other way.
				pos_y = ( ( i + 1 ) - centerRow ) * m_BoxSpace.y + basePos.y;
				pos_z = ( centerRow - ( i + 1 ) ) * m_BoxSpace.z + basePos.z;

				yield return SceneManager.npcManager.AddNPCTask((FieldPlayerController res) =>
				{
					if ( res != null )
					{
						var trans = res.transform;
						trans.position = new Vector3(pos_x, pos_y, pos_z);
						trans.rotation = Quaternion.identity;
						var npcController = res as NPCController;

						if (npcController != null)
						{
							// The floor id stored in GeneralValue is the value IsExistFloorBox
							// matches on later refreshes.
							npcController.GeneralValue = f_id;
							m_RewardBoxList.Add(npcController);
							npcController.SetName( string.Format( StringTable.GetStringTable(StringTable.TableData.ChallengeRewardBoxName), f_id ) );
						}
					}
				}, m_RewardBoxNpcEle);
			}
		}
	}

	/// <summary>
	/// Static variant that spawns a box for every floor of dungeon 90001. It does no reward or
	/// duplicate checks, records nothing, and reads X, Y and Z spacing from three separate
	/// constants: X and Z default to 5, Y to 0.
	/// </summary>
	public static IEnumerator DebugCreateRewardBoxNpc()
	{
		Vector3 basePos = Vector3.zero;
		var fsp = FieldSpecials.Find(GlobalResources.GLOBAL_RESOURCES.fieldSpecialInfoList, FieldSpecialInfo.FieldSpecialType.ChallengeRewardRoom);
		if (fsp.HasValue)
			basePos = fsp.Value.pos;

		var floorElements = GlobalResources.GLOBAL_RESOURCES.challeDungeonFloorData.Find(90001);
		int floorCount = floorElements.Length;

		float spaceX, spaceZ;
		float spaceY = 0f;

		var constElem = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.CHALLE_DUN_REWARD_SPACE_X);
		if (constElem == null)
			spaceX = 5f;
		else
			spaceX = float.Parse(constElem.value[0]);

		constElem = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.CHALLE_DUN_REWARD_SPACE_Y);
		if (constElem != null)
			spaceY = float.Parse(constElem.value[0]);

		constElem = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.CHALLE_DUN_REWARD_SPACE_Z);
		if (constElem == null)
			spaceZ = 5f;
		else
			spaceZ = float.Parse(constElem.value[0]);

		int rowCount = (int)Mathf.Ceil(floorCount / 5f);
		float centerRow = (rowCount % 2 == 0) ? rowCount / 2 + 0.5f : Mathf.Ceil(rowCount / 2f);
		int centerCol = (int)Mathf.Ceil(2f);

		var boxNpcEle = GlobalResources.GLOBAL_RESOURCES.npcData.find(637);

		for (int i = 0; i < rowCount; ++i)
		{
			for (int j = 0; j < 5; ++j)
			{
				if (i * 5 + j >= floorCount)
					yield break;

				int f_id = floorElements[i * 5 + j].floor_id;
				float pos_x = (centerCol - j) * spaceX + basePos.x;
				float pos_y = ((i + 1) - centerRow) * spaceY + basePos.y;
				float pos_z = (centerRow - (i + 1)) * spaceZ + basePos.z;

				// This static method has no component of its own to run coroutines on, so
				// NetManager.inst hosts the spawn task.
				yield return NetManager.inst.StartCoroutine(SceneManager.npcManager.AddNPCTask((FieldPlayerController res) =>
				{
					if (res != null)
					{
						var trans = res.transform;
						trans.position = new Vector3(pos_x, pos_y, pos_z);
						trans.rotation = Quaternion.identity;
						var npcController = res as NPCController;

						if (npcController != null)
						{
							npcController.GeneralValue = f_id;
							npcController.SetName(string.Format(StringTable.GetStringTable(StringTable.TableData.ChallengeRewardBoxName), f_id));
						}
					}
				}, boxNpcEle));
			}
		}
	}

	/// <summary>
	/// Linear search that returns the first entry for the floor, or null when no info has been
	/// fetched or no entry matches.
	/// </summary>
	private ChallengeItemListResponse.BoxInfo? GetRewardInfo( int f_id )
	{
		if (m_RewardInfos != null)
		{
			for( int i = 0; i < m_RewardInfos.Length; ++i )
			{
				var boxInfo = m_RewardInfos[i];

				if(boxInfo.floor_id == f_id)
				{
					return boxInfo;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// A floor counts as having a box when any spawned NPC carries its id in GeneralValue.
	/// </summary>
	private bool IsExistFloorBox( int f_id )
	{
		using (var bLIEnum = m_RewardBoxList.GetEnumerator())
		{
			while (bLIEnum.MoveNext())
			{
				var npc = bLIEnum.Current;
				if (npc.GeneralValue == f_id)
					return true;
			}
		}

		return false;
	}

	public IEnumerator CreateRewardWindow( int f_id )
	{
		var rewardInfo = GetRewardInfo( f_id );
		GameObject obj = null;
		// Without reward info no window is created, and the method goes straight to the refresh.
		if(rewardInfo.HasValue)
		{
			if (rewardInfo.Value.is_opened)
			{
				obj = ChallengeDungeonRewardBagWindow.Create((res) => { }, f_id).gameObject;
			}
			else
			{
				obj = ChallengeDungeonRewardWindow.Create((res) => { }, f_id).gameObject;
			}
		}

		// A destroyed Unity object compares as false, so this loop waits until the window is
		// closed.
		while (obj)
			yield return null;

		// Refreshing afterwards picks up the changed reward state and adds any boxes that are
		// missing.
		yield return RewardInfoUpdate();
	}

	public void AddRewardRoomPortal()
	{
		// Adds the portal at the dungeon's portal_pop_pos, passing the last entered field number
		// and the dungeon entrance number.
		var cDElem = GlobalResources.GLOBAL_RESOURCES.challeDungeonData.Find(m_CDungeonNo);
		SceneManager.portalManager.AddNewEvolutionorlaVik(cDElem.portal_pop_pos, NetManager.inst.LastEnteredFieldNo, GameConstants.GetDungeonEntranceNo() );
	}
}
