/*
 * Counts down a PvP room's wait time and shows a message once 30 seconds or fewer remain. Every
 * ADJUST_TIME seconds it replaces the local count with the server's value, and it destroys itself
 * if the server returns no detail. After the countdown, a coroutine starts that repeatedly checks
 * whether the room still appears in the room list. If the room is gone, it shows a second message
 * and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UGUI;

public class PvStartTimer : MonoBehaviour
{
	/// <summary>
	/// Seconds of summed frame time between server resyncs of m_Time.
	/// </summary>
	private const float ADJUST_TIME = 10f;

	public enum TEXT_KEY
	{
		MSG_1,
		MSG_2
	}
	
	/// <summary>
	/// Remaining wait in seconds. isStart reports true once this reaches zero or below.
	/// </summary>
	private float m_Time = 0;

	/// <summary>
	/// Points at the most recent instance to run Awake, whose object survives scene loads.
	/// </summary>
	static public PvStartTimer inst = null;
	bool m_isInit = false;
	bool m_isMsg = false;
	long m_RoomID = 0;
	float m_GetTimeCnt = 0f;
	/// <summary>
	/// Ensures that CheckRoomInfo is started only once.
	/// </summary>
	bool isEndTask = false;
	private CompactDictionary<int, string> m_TextDict = null;

	void LoadText()
	{
		m_TextDict = new CompactDictionary<int, string>();

		// Adds one empty entry per TEXT_KEY name, so the two indexer assignments below overwrite
		// existing keys.
		for (int i = 0; i < typeof(TEXT_KEY).GetEnumNames().Length;)
		{
			string message = "";

			m_TextDict.Add(i, message);
			i++;
		}

		m_TextDict[(int)TEXT_KEY.MSG_1] = StringTable.GetStringTable(StringTable.TableData.WK_PVP_NWB_TITLE_MSG_01);
		m_TextDict[(int)TEXT_KEY.MSG_2] = StringTable.GetStringTable(StringTable.TableData.WK_PVP_NWB_TITLE_MSG_02);
	}

	/// <summary>
	/// Starts the countdown. For example, Init(60, id) shows MSG_1 after about 30 seconds.
	/// </summary>
	public void Init(int time, long id)
	{
		m_Time = time;
		m_RoomID = id;
		m_isInit = true;
	}

	// Use this for initialization
	void Awake()
	{
		m_isInit = false;
		inst = this;
		m_RoomID = 0;
		DontDestroyOnLoad(gameObject);

		isEndTask = false;
	}

	// Use this for initialization
	void Start()
	{
		LoadText();
	}

	// Update is called once per frame
	void Update()
	{
		if (m_isInit)
		{
			if (0f <= m_Time)
			{
				m_Time -= Time.deltaTime;
				m_GetTimeCnt += Time.deltaTime;

				// m_isMsg limits MSG_1 to a single showing.
				if (!m_isMsg && 30f >= m_Time)
				{
					UGUI.InformTextWindow.ShowText(m_TextDict[(int)TEXT_KEY.MSG_1], true);
					m_isMsg = true;
				}

				// Once ten seconds of frames have added up, the counter resets to zero and a fresh
				// server time is requested.
				if (ADJUST_TIME <= m_GetTimeCnt)
				{
					StartCoroutine(GetTime());
					m_GetTimeCnt = 0f;
				}

				// Returning here keeps the room check from starting while the countdown is still
				// running.
				return;
			}
		}

		if (!isEndTask)
		{
			isEndTask = true;
			StartCoroutine(CheckRoomInfo());
		}
	}

	public void Destroy()
	{
		Destroy(gameObject);
	}

	public bool isStart()
	{
		if (0 >= m_Time)
		{
			return true;
		}

		return false;
	}

	// 最新時間を取得する
	IEnumerator GetTime()
	{
		// A value of -1 means the callback received no detail, in which case the timer object is
		// destroyed.
		int time = -1;

		yield return CommonApi.PvpGetRoomDetailStart((obj) =>
		{
			if (obj.HasValue)
			{
				var info = obj.Value;
				time = info.waitTime_sec;
			}
		}, m_RoomID);

		if (time == -1)
		{
			Destroy(gameObject);
		}
		else
		{
			m_Time = time;
		}
	}

	IEnumerator CheckRoomInfo()
	{
		while (true)
		{
			int time = 0;

			yield return CommonApi.PvpGetRoomDetailStart((obj) =>
			{
				if (obj.HasValue)
				{
					var info = obj.Value;
					time = info.waitTime_sec;
				}
			}, m_RoomID);

			// Waits the room's reported wait time plus 5 seconds. A waitTime_sec of 12 gives 17
			// seconds, and 5 seconds if no detail came back.
			yield return new WaitForSeconds(5f + time);

			bool isExist = false;

			yield return CommonApi.PvpListRoomStart((arg1, arg2) =>
			{
				var rooms = arg2;

				for (int i = 0; i < rooms.Length; i++)
				{
					var room = rooms[i];

					if (room.room_uid == m_RoomID)
					{
						isExist = true;
					}
				}
			});

			// If the room is still listed, the loop runs again.
			if (!isExist)
			{
				UGUI.InformTextWindow.ShowText(m_TextDict[(int)TEXT_KEY.MSG_2], true);

				Destroy();
				break;
			}
		}
	}
}
