/*
 * Tracks the plots of a guild-room farm and shows them as NPCs, using four plot kinds: 1 field, 2
 * river, 3 forest and 4 mine. SetInfo must run first, because it stores the section info that
 * every later method reads and fills one situation list per kind. MapInTask then rebuilds the NPCs
 * one at a time and applies each plot's situation to its NPC. Applying a situation sets three
 * things on the NPC: remaining-time text over its head, an effect chosen by kind, state and bonus,
 * and a one-shot timer that switches the effect when the time runs out. SetSituation and
 * SetSectionExpAndLevel apply later changes, and the second one adds plots and NPCs when
 * experience raises the plot count.
 */
using UnityEngine;
using UGUI;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;



// ギルドルームで、農場を動かすコントローラ
public class GuildRoomFarmController : MonoBehaviour
{
	// おそらく一つしか出ないであろうので、一つのインスタンス
	private static GuildRoomFarmController static_instance = null;
	/// <summary>
	/// Stays null until Create is called.
	/// </summary>
	public static GuildRoomFarmController instance { get { return static_instance; } }

	private int m_facility_id = 0;
	public int facility_id { get { return m_facility_id; } }

	private long m_room_uid = 0;
	public long room_uid { get { return m_room_uid; } }

	private GuildRoomSectionInfo m_section_info = null;
	public GuildRoomSectionInfo section_info { get { return m_section_info; } }

	private List<NPCController> m_field_npcs = new List<NPCController>();
	private List<NPCController> m_fish_npcs = new List<NPCController>();
	private List<NPCController> m_mine_npcs = new List<NPCController>();
	private List<NPCController> m_tree_npcs = new List<NPCController>();

	private List<GuildRoomField.FrameSituation> m_field_infos = new List<GuildRoomField.FrameSituation>();
	/// <summary>
	/// Each call builds a new array, but its elements are the same objects held in the list, so
	/// changing one changes the stored state.
	/// </summary>
	public GuildRoomField.FrameSituation[] field_infos { get { return m_field_infos.ToArray(); } }

	private List<GuildRoomField.FrameSituation> m_fish_infos = new List<GuildRoomField.FrameSituation>();
	public GuildRoomField.FrameSituation[] fish_infos { get { return m_fish_infos.ToArray(); } }

	private List<GuildRoomField.FrameSituation> m_mine_infos = new List<GuildRoomField.FrameSituation>();
	public GuildRoomField.FrameSituation[] mine_infos { get { return m_mine_infos.ToArray(); } }

	private List<GuildRoomField.FrameSituation> m_tree_infos = new List<GuildRoomField.FrameSituation>();
	public GuildRoomField.FrameSituation[] tree_infos { get { return m_tree_infos.ToArray(); } }



	// 初期化
	public static GuildRoomFarmController Create()
	{
		// 生成されてたらスルー
		if (static_instance != null)
		{
			// A later call returns the existing instance, so only one controller GameObject is
			// ever made through Create.
			return static_instance;
		}

		// 生成
		GameObject game_object = new GameObject("GuildRoomFarmController");
		// AddComponent runs Awake at once, so the new object survives scene loads.
		static_instance = game_object.AddComponent<GuildRoomFarmController>();

		return static_instance;
	}

	// 開始
	public void Awake()
	{
		// 切り替えても削除しないようにする
		DontDestroyOnLoad(gameObject);
	}



	// 情報を設定
	public void SetInfo(
		int facility_id,
		long room_uid,
		GuildRoomFacilityInfo[] facility_infos,
		GuildRoomSectionInfo section_info)
	{
		// 設備の id
		m_facility_id = facility_id;
		m_room_uid = room_uid;

		// Must not be null: SetInfo reads its section counts right away, and every later method
		// depends on it too.
		m_section_info = section_info;

		// 在庫情報の取得に使う
		GetFrameSituationInGuildRoomFacilityInfo calculator = new GetFrameSituationInGuildRoomFacilityInfo();

		// 植えた時間
		DateTime plant_time = DateTime.Now;

		// 全てクリアして再構築
		m_field_infos.Clear();
		// The calls pass kind 4 for the mine and 3 for the forest, the same numbering that the
		// switches in GetSituations and GetNPC use. All four calls share one plant_time, so every
		// kind is worked out against the same moment.
		m_field_infos.AddRange(
			calculator.GetSituations(facility_infos, m_section_info.section_count_field, m_facility_id, 1, plant_time));

		m_fish_infos.Clear();
		m_fish_infos.AddRange(
			calculator.GetSituations(facility_infos, m_section_info.section_count_fish, m_facility_id, 2, plant_time));

		m_mine_infos.Clear();
		m_mine_infos.AddRange(
			calculator.GetSituations(facility_infos, m_section_info.section_count_mine, m_facility_id, 4, plant_time));

		m_tree_infos.Clear();
		m_tree_infos.AddRange(
			calculator.GetSituations(facility_infos, m_section_info.section_count_tree, m_facility_id, 3, plant_time));
	}



	// NPC 作成を一つずつ行うタスク作成
	public IEnumerator MapInTask()
	{
		// フィールドに出す分
		foreach (NPCController npc in m_field_npcs)
		{
			// NPCs from an earlier run are destroyed first, so running MapInTask again doesn't
			// duplicate them.
			SceneManager.npcManager.DestroyNPC(npc);
		}

		// 川に出す分
		foreach (NPCController npc in m_fish_npcs)
		{
			SceneManager.npcManager.DestroyNPC(npc);
		}

		// 鉱山に出す分
		foreach (NPCController npc in m_mine_npcs)
		{
			SceneManager.npcManager.DestroyNPC(npc);
		}

		// 森に出す分
		foreach (NPCController npc in m_tree_npcs)
		{
			SceneManager.npcManager.DestroyNPC(npc);
		}

		// クリア
		m_field_npcs.Clear();
		m_fish_npcs.Clear();
		m_mine_npcs.Clear();
		m_tree_npcs.Clear();



		// 野原に NPC を出す分
		for (int index = 0; index < m_section_info.section_count_field; ++index)
		{
			// Yielding the spawn coroutine makes each NPC finish before the next one starts. The
			// callback is empty because AddFarmNPC already registers the NPC. When there is no
			// placement or NPC data, AddFarmNPC returns null and this step just waits one frame.
			yield return
				AddFarmNPC(
					delegate (NPCController npc)
					{
						// ここでは何もしない
					},
					1,
					index
					);
		}

		// 川に NPC を出す分
		for (int index = 0; index < m_section_info.section_count_fish; ++index)
		{
			yield return
				AddFarmNPC(
					delegate (NPCController npc)
					{
						// ここでは何もしない
					},
					2,
					index
					);
		}

		// 鉱山に NPC を出す分
		for (int index = 0; index < m_section_info.section_count_mine; ++index)
		{
			yield return
				AddFarmNPC(
					delegate (NPCController npc)
					{
						// ここでは何もしない
					},
					4,
					index
					);
		}

		// 森に NPC を出す分
		for (int index = 0; index < m_section_info.section_count_tree; ++index)
		{
			yield return
				AddFarmNPC(
					delegate (NPCController npc)
					{
						// ここでは何もしない
					},
					3,
					index
					);
		}

		// あとは情報通りに状態を更新して行くだけ

		// 野原
		for (int remain = m_section_info.section_count_field - 1; remain >= 0; --remain)
		{
			// The NPC is found through placement data, not by its position in the list. GetNPC
			// returns null when there is no match, and UpdateNPC then does nothing.
			NPCController npc = GetNPC(1, remain);
			// GetSituation matches on the plot id, not on the list position. The plot id is
			// passed here as the id.
			var situation = GetSituation(1, remain);
			if (situation != null)
			{
				// The cast drops the fraction of a second, so a remaining time of 90.7 seconds
				// becomes 90.
				UpdateNPC(npc, 1, situation.state, situation.bonus_value, (int)situation.rest_time.TotalSeconds);
			}
		}

		// 川
		for (int remain = m_section_info.section_count_fish - 1; remain >= 0; --remain)
		{
			NPCController npc = GetNPC(2, remain);
			var situation = GetSituation(2, remain);
			if (situation != null)
			{
				UpdateNPC(npc, 2, situation.state, situation.bonus_value, (int)situation.rest_time.TotalSeconds);
			}
		}

		// 鉱山
		for (int remain = m_section_info.section_count_mine - 1; remain >= 0; --remain)
		{
			NPCController npc = GetNPC(4, remain);
			var situation = GetSituation(4, remain);
			if (situation != null)
			{
				UpdateNPC(npc, 4, situation.state, situation.bonus_value, (int)situation.rest_time.TotalSeconds);
			}
		}

		// 森
		for (int remain = m_section_info.section_count_tree - 1; remain >= 0; --remain)
		{
			NPCController npc = GetNPC(3, remain);
			var situation = GetSituation(3, remain);
			if (situation != null)
			{
				UpdateNPC(npc, 3, situation.state, situation.bonus_value, (int)situation.rest_time.TotalSeconds);
			}
		}
	}



	// 在庫情報を取得
	public GuildRoomField.FrameSituation[] GetSituations(int kind)
	{
		// An unknown kind returns null, and GetSituation then returns null as well.
		switch (kind)
		{
			case 1: return m_field_infos.ToArray();
			case 2: return m_fish_infos.ToArray();
			case 3: return m_tree_infos.ToArray();
			case 4: return m_mine_infos.ToArray();
		}

		// 不正
		return null;
	}



	// 在庫情報を取得
	// 存在しない場合は null
	public GuildRoomField.FrameSituation GetSituation(int kind, int frame_index)
	{
		var situations = GetSituations(kind);
		if (situations == null)
		{
			return null;
		}

		// Matching on id means the list order doesn't matter. If two entries share an id, the
		// first one wins.
		int index = Array.FindIndex(situations, info => info.id == frame_index);
		if (index < 0)
		{
			return null;
		}

		// 存在した
		return situations[index];
	}

	// 在庫情報を設定
	// 新規作成はない
	public void SetSituation(GuildRoomField.FrameSituation situation, int farm_kind)
	{
		// NPC に反映してから記録
		var npc = GetNPC(farm_kind, situation.id);
		// The NPC is updated even when no stored situation exists for this id.
		UpdateNPC(npc, farm_kind, situation.state, situation.bonus_value, (int)situation.rest_time.TotalSeconds);

		// 存在しないの？
		var info = GetSituation(farm_kind, situation.id);
		if (info == null)
		{
			return;
		}

		// The data is copied into the stored object, so references returned earlier by
		// GetSituation see the change.
		info.Copy(situation);
	}



	// 経験値とレベルを設定
	public void SetSectionExpAndLevel(int farm_kind, int exp, int level)
	{
		// 種類が範囲外
		if (farm_kind < 0 || 5 <= farm_kind)
		{
			// Kinds 0 to 4 pass this check and index the exp and level arrays.
			return;
		}

		// 作物の経験値を記録する
		m_section_info.exp[farm_kind] = exp;
		m_section_info.level[farm_kind] = level;

		// この経験値で必要な区画数
		int section_count = 0;

		// レベルアップ表
		int current_level = 0;

		// The facility's level_up_table picks which farm level-up table to use. If the facility is
		// not found, table 0 is used.
		GuildRoomFacilityElement facility_element = GlobalResources.GLOBAL_RESOURCES.guildRoomFacilityData.Find(m_facility_id);
		if (facility_element != null)
		{
			current_level = facility_element.level_up_table;
		}

		// 経験値に対するレベル増加表
		GuildRoomFarmLevelUpElement farm_level_up_element =
			GlobalResources.GLOBAL_RESOURCES.guildRoomFarmLevelUpData.FindInExp(current_level, exp);
		if (farm_level_up_element != null)
		{
			// This base count stays 0 when no row matches the experience.
			section_count = farm_level_up_element.GetSectionCount(farm_kind);
		}

		// 設備が使用する作物の経験値表を取得
		int section_id = GlobalResources.GLOBAL_RESOURCES.guildRoomFacilityData.GetSectionID(m_facility_id, farm_kind);

		// 作物の経験値に対する設備の拡張表
		GuildRoomFacilityLevelUpElement facility_level_up_element =
			GlobalResources.GLOBAL_RESOURCES.guildRoomFacilityLevelUpData.FindInExp(section_id, exp);
		if (facility_level_up_element != null)
		{
			// 拡張分の区画数
			section_count += facility_level_up_element.section_count;
		}

		// 現在の区画数
		int current_section_count = m_section_info.GetSectionCount(farm_kind);

		// 植える区画の数
		m_section_info.SetSectionCount(section_count, farm_kind);

		// For example, going from 3 plots to 5 gives 2, so plots 3 and 4 are added. If the count
		// stays the same or falls, the loop doesn't run and existing plots and NPCs are kept.
		int need_section_count = section_count - current_section_count;

		for (int product_count = 0; product_count < need_section_count; ++product_count)
		{
			int frame_index = current_section_count + product_count;

			// 既に在庫情報があればそれを使う
			var situation = GetSituation(farm_kind, frame_index);
			// A new plot gets a default situation with its id set to the new frame index.
			if (situation == null)
			{
				situation = new GuildRoomField.FrameSituation();
				situation.id = frame_index;

				switch (farm_kind)
				{
					case 1:
						m_field_infos.Add(situation);
						break;

					case 2:
						m_fish_infos.Add(situation);
						break;

					case 3:
						m_tree_infos.Add(situation);
						break;

					case 4:
						m_mine_infos.Add(situation);
						break;
				}
			}

			// NPC を出して状態を反映する
			AddFarmNPC(
				delegate (NPCController npc)
				{
					// This runs only once the spawn finishes. The spawn is not waited on here, so
					// several spawns can run at once. Each iteration captures its own situation.
					// Passing 0 seconds and bonus 0 means the effect depends on state alone and no
					// timer runs.
					UpdateNPC(npc, farm_kind, situation.state, 0, 0);
				},
				farm_kind
				,
				situation.id);
		}
	}



	// アクションの開始
	private void UpdateNPC(NPCController npc, int kind, int state, int bonus_value, int rest_time_second)
	{
		// NPC がいなければ何もしない
		if (npc == null)
		{
			return;
		}

		// 残り時間の表示
		var rest_time = new System.TimeSpan(0, 0, rest_time_second);
		AddRestTimeTextToName(npc.overheadPanel, rest_time);

		// エフェクト関連
		ChangeNPCEffect(npc.gameObject, kind, state, bonus_value);

		// タイマー
		AddActionTimer(npc.gameObject, kind, rest_time);
	}

	// NPC を取得
	private NPCController GetNPC(int kind, int frame_index)
	{
		// With no placement entry for this plot, there is no NPC to return.
		var release_kit = GlobalResources.GLOBAL_RESOURCES.guildRoomFarmPlacementData.Find(m_facility_id, kind, frame_index);
		if (release_kit == null)
		{
			return null;
		}

		// 先ずはどこにいるか
		List<NPCController> npcs = m_field_npcs;
		switch(kind)
		{
			case 1: npcs = m_field_npcs; break;
			case 2: npcs = m_fish_npcs; break;
			case 3: npcs = m_tree_npcs; break;
			case 4: npcs = m_mine_npcs; break;
		}

		// 該当の NPC の番号
		int index = npcs.FindIndex(npc => npc.NpcElement.npcNo == release_kit.npc_id);
		if (index < 0)
		{
			return null;
		}

		return npcs[index];
	}



	// NPCを農園に発生させる
	private Coroutine AddFarmNPC(System.Action<NPCController> dst, int kind, int index)
	{
		// Returns null when there is no placement, and a caller that yields it just waits one
		// frame.
		var element = GlobalResources.GLOBAL_RESOURCES.guildRoomFarmPlacementData.Find(m_facility_id, kind, index);
		if (element == null)
		{
			return null;
		}

		// NPC 取得
		var npc_element = GlobalResources.GLOBAL_RESOURCES.npcData.find(element.npc_id);
		if (npc_element == null)
		{
			return null;
		}

		return
			SceneManager.npcManager.AddNewNPCStart(
				delegate (FieldPlayerController field_player_controller)
				{
					// NPCs are added to the lists only here, so the lists hold only NPCs whose
					// spawn has finished.
					NPCController npc = field_player_controller.GetComponent<NPCController>();

					// 登録する場所
					switch (kind)
					{
						case 1: m_field_npcs.Add(npc); break;
						case 2: m_fish_npcs.Add(npc); break;
						case 3: m_tree_npcs.Add(npc); break;
						case 4: m_mine_npcs.Add(npc); break;
					}

					// 呼び出し元へ通知
					dst(npc);
				},
				npc_element);
	}

	private static void AddRestTimeTextToName(OverheadPanel.OverheadPanelNPC label, System.TimeSpan rest_time)
	{
		// 残り日数
		var rest_days = label.GetOrAddComponent<AddRestTimeTextDisplay>();
		rest_days.SetRestTime(rest_time);
	}



	// 農園エフェクトの変更
	public static void ChangeNPCEffect(GameObject parent, int kind, int state, int bonus_value)
	{
		if (parent == null)
		{
			return;
		}

		// エフェクトがあるなら削除して作り直し
		var effect_object = parent.transform.Find("GuildRoomFarmEffect");
		if (effect_object != null)
		{
			Destroy(effect_object.gameObject);
		}

		AddEffect(parent, kind, state, bonus_value);
	}

	// エフェクトを追加する
	private static void AddEffect(GameObject parent, int kind, int state, int bonus_value)
	{
		var effect_element = GlobalResources.GLOBAL_RESOURCES.guildRoomFarmEffectData.Find(kind, state, bonus_value);
		if (effect_element != null)
		{
			// The effect is made asynchronously. The callback puts it under the NPC with a neutral
			// local transform and turns off auto-destroy, so it stays until ChangeNPCEffect
			// replaces it. It also sets the name that ChangeNPCEffect looks up.
			EffectManager.StartEffect(
				delegate (EffectController effect_controller)
				{
					if (effect_controller != null)
					{
						effect_controller.transform.parent = parent.transform;
						effect_controller.transform.localPosition = new Vector3(0, 0, 0);
						effect_controller.transform.localRotation = Quaternion.identity;
						effect_controller.transform.localScale = Vector3.one;
						effect_controller.autoDestroy = false;
						effect_controller.name = "GuildRoomFarmEffect";
					}
				},
				effect_element.effect_id,
				0.0f,
				0.0f);
		}
	}



	// 残り時間が過ぎたらエフェクトを変えるタイマーを設定
	private static void AddActionTimer(GameObject game_object, int kind, System.TimeSpan rest_time)
	{
		// With zero or negative time left no new timer is set and an earlier timer does nothing, so
		// the current effect stays.
		if (rest_time.TotalSeconds <= 0.0)
		{
			var old_timer = game_object.GetComponent<ActionTimer>();
			if (old_timer != null)
			{
				// Instead of removing the component, its action is swapped for one that does
				// nothing.
				old_timer.action = delegate () { };
			}
			return;
		}
		// An existing timer is reused, so each NPC holds at most one.
		var timer = game_object.GetComponent<ActionTimer>();
		if (timer == null)
		{
			timer = game_object.AddComponent<ActionTimer>();
		}
		timer.SetRestTime(rest_time);
		timer.is_once = true;
		timer.action =
			delegate ()
			{
				// When time runs out, the effect switches to state 3 with bonus 0 for the same
				// kind.
				ChangeNPCEffect(game_object, kind, 3, 0);
			}
		;
		timer.interval = rest_time;
	}
}
