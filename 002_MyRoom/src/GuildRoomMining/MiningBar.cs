/*
 * Mining bar showing an action name and a countdown: assigning MetaData sets the name label, and
 * Update redraws the remaining time each frame until finish_time passes, then hides the time
 * label.
 */
using System;
using UnityEngine;
using GuildRoomField;

namespace GuildRoomMining {
public class MiningBar : BarBase
{
    [SerializeField]
	private UILabel m_name_label;
    [SerializeField]
	private UILabel m_time_label;
	private BarMetaData m_meta_data;

	// 次バーに渡すメタデータ
	public class BarMetaData
	{
		public string action_name;
		public FrameSituation situation;
	}

	public override object MetaData {
		get {
			return m_meta_data;
		}	
		set
		{
			// A value of any other type throws InvalidCastException here.
			m_meta_data = (BarMetaData)value;

			//動作名
			m_name_label.text = m_meta_data.action_name;
		}	
	}

	// 更新
	public void Update()
	{
		// 素材アイテム情報が空であれば終了
		if (m_meta_data == null) {
			return;
		}

		TimeSpan diff_time = m_meta_data.situation.finish_time - System.DateTime.Now;

		//終了時刻を過ぎたら時間を非表示
		if (diff_time.TotalSeconds < 0.0) {
			m_time_label.gameObject.SetActive(false);
		}
		else
		{
			//残り時間を設定
			m_time_label.text = CommonApi.GetRestTimeText(diff_time, false);
		}
	}
}
}
