/*
 * Builds a per-field list of WvW occupation data inside a coroutine. It requests field info with
 * field objects, then area info, one after the other, and merges the results by field number. The
 * list is cleared and rebuilt only after both replies arrive. Field records create the entries
 * first; object and area records then fill in the occupation object's name, its remaining HP and
 * the owning force. GetFieldInfo reads whatever the last completed update left, so callers should
 * wait for the completion callback.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WvWMenu {
/// <summary>
/// 占領情報取得
/// </summary>
public class FieldInfoAcquisition : IFieldInfoAcquisition {

	/// <summary>
	/// チャンネルのフィールド番号
	/// </summary>
	int m_login_field_no = 0;

	/// <summary>
	/// フィールド情報
	/// </summary>	
	List<FieldInfo> m_field_infos = new List<FieldInfo>();

	/// <summary>
	/// チャンネルのフィールド番号
	/// </summary>
	public int login_field_no {get {return m_login_field_no;}}	

	/// <summary>
	/// フィールド情報の取得
	/// </summary>
	/// <param name="field_no">フィールド番号</param>
	/// <returns>フィールド情報</returns>
	public FieldInfo GetFieldInfo (int field_no) {
		// Linear search that returns the first entry with this field number, or null when there is
		// none, for example before any update has finished.
		int index = m_field_infos.FindIndex ((field_info) => field_info.field_no == field_no);
		if (index >= 0) {
			return m_field_infos[index];
		}
		return null;
	}

	/// <summary>
	/// 更新
	/// </summary>
	/// <returns>コルーチン</returns>
	/// <param name="dst">完了時のコールバック</param>
	public Coroutine UpdateStart (System.Action dst) {
		// Runs UpdateTask on CommonUtilBase's coroutine runner; yielding the returned Coroutine
		// waits until dst has been called.
		return CommonUtilBase.StartCoroutine (UpdateTask (dst));
	}

	/// <summary>
	/// WvW情報取得タスク
	/// </summary>
	/// <returns>コルーチンハンドラ</returns>
	/// <param name="dst">完了時のコールバック</param>
	public System.Collections.IEnumerator UpdateTask (System.Action dst) {

		// The count stays raised while both requests are outstanding and is lowered before the
		// merge starts.
		ConnectCounter.GetInstance ().PlusCount ();

		//--ログイン中のフィールド番号の更新
		m_login_field_no = NetManager.inst.channelFieldNo;

		// Only the callbacks below assign these, and the merge reads their Length with no null
		// check.
		WvWFieldInfo[] wvw_field_infos = null;
		WvWFieldOBj[] wvw_field_objects = null;
		WvWAreaInfo[] wvw_area_infos = null;

		// Yielding each request in turn means the area request starts only after the field reply
		// has been handled.
		yield return CommonApi.WvWGetFieldInfo ((WvWFieldInfo[] arg1, WvWFieldOBj[] arg2) => {
			wvw_field_infos = arg1;
			wvw_field_objects = arg2;
			}
		);

		yield return CommonApi.WvWGetAreaInfo (
			(WvWAreaInfo[] arg1) => {
				wvw_area_infos = arg1;
			}
		);

		ConnectCounter.GetInstance ().MinusCount ();

		//************************
		//フィールド情報
		//************************

		//--フィールド情報の取得
		int wvw_field_infos_num = wvw_field_infos.Length;

		//--リストのクリア
		m_field_infos.Clear ();
		// Reused as the current entry across all three merge loops.
		FieldInfo field_info = null;

		// Each server field record becomes one entry, with force numbers 1, 2 and 3 read as red,
		// blue and green. If a field number appears twice, later lookups find only the first
		// entry.
		for (int wvw_field_infos_cnt = 0; wvw_field_infos_cnt < wvw_field_infos_num; ++wvw_field_infos_cnt) {

			//--初期化
			field_info = new FieldInfo ();

			//--フィールド情報の取得
			WvWFieldInfo wvw_field_info = wvw_field_infos[wvw_field_infos_cnt];

			//--フィールド番号設定
			field_info.field_no = wvw_field_info.field_no;

			//--人数設定
			field_info.player_count = wvw_field_info.field_pc_num;

			//--赤の人数
			field_info.red_player_count = wvw_field_info.GetForcePcNum(1);
			//--青の人数
			field_info.blue_player_count = wvw_field_info.GetForcePcNum(2);
			//--緑の人数
			field_info.green_player_count = wvw_field_info.GetForcePcNum(3);			

			//--リストに追加
			m_field_infos.Add (field_info);
		}


		//************************
		//フィールドオブジェクト
		//************************

		WvWFieldOBj[] wvw_field_object = wvw_field_objects;
		int wvw_field_object_num = wvw_field_object.Length;

		for (int field_object_cnt = 0; field_object_cnt < wvw_field_object_num; ++field_object_cnt) {

			WvWFieldOBj field_obj = wvw_field_object [field_object_cnt];

			// An object whose field has no entry gets a new one holding only field_no, so its
			// player counts are not set here.
			int field_obj_index = m_field_infos.FindIndex (
				(FieldInfo temp) => temp.field_no == field_obj.field_no
			);

			if (field_obj_index >= 0) {
				field_info = m_field_infos[field_obj_index ];
			} else {

				//--なかった場合新規に作成する
				field_info = new FieldInfo ();

				//--フィールド番号設定
				field_info.field_no = field_obj.field_no;

				//--リストに追加
				m_field_infos.Add (field_info);
			}

			// The name and base max HP come from the neutral-force monster of the object's
			// definition. If that definition or monster is missing, the name is left as it was and
			// the base HP is 0.
			WvWObjectElement element = GlobalResources.GLOBAL_RESOURCES.wvwObjectData.FindByID (field_obj.id);
			int org_mhp = 0;
			if (element != null) {
				Monster monster_data;
				monster_data = GlobalResources.GLOBAL_RESOURCES.monsterData.find (element.mobNos[WvWForceType.NEUTRALITY]);
				if (monster_data != null) {
					field_info.occupation_object_name = monster_data.monster_jname;
					org_mhp = monster_data.status_mhp;
				}
			}
			// A positive mhp from the server overrides the master-data value. With a master value
			// of 5000 and 1200 damage, HP is 3800; with a server mhp of 8000, it is 6800.
			if (field_obj.mhp > 0) {
				org_mhp = field_obj.mhp;
			}
			// When several objects share a field, each one overwrites this value, so the last one
			// wins.
			field_info.occupation_object_hp = org_mhp - field_obj.damege;

		}


		//************************
		//エリアオブジェクト
		//************************

		int wvw_area_infos_num = wvw_area_infos.Length;

		// Area records set only force_no and follow the same rule of creating an entry when it is
		// missing.
		for (int wvw_area_infos_cnt = 0; wvw_area_infos_cnt < wvw_area_infos_num; ++wvw_area_infos_cnt) {

			WvWAreaInfo wvw_area_info = wvw_area_infos [wvw_area_infos_cnt];

			int field_info_index = m_field_infos.FindIndex (
				(FieldInfo temp) => temp.field_no == wvw_area_info.field_no
			);

			if (field_info_index >= 0) {
				field_info = m_field_infos [field_info_index];
			} else {

				//--なかった場合新規に作成する
				field_info = new FieldInfo ();

				//--フィールド番号設定
				field_info.field_no = wvw_area_info.field_no;

				//--リストに追加
				m_field_infos.Add (field_info);
			}

			//--所属勢力設定
			field_info.force_no = wvw_area_info.force_no;
		}

		// Called after all three merges, so the listener sees the complete list.
		dst ();
	}
}
}
