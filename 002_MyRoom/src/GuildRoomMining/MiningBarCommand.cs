/*
 * Handles a tap on a mining bar: marks the window busy, selects the bar's frame, and once its
 * finish time has passed, refreshes accepted items, accepts the mined material, reopens seed
 * selection and destroys the current window.
 */
using System;
using UnityEngine;
using GuildRoomField;

namespace GuildRoomMining {
/// <summary>
/// 展開中の掘削バーが押された時の処理を記述するクラス
/// override対象
/// </summary>
public class MiningBarCommand : IBarCommand
{
	private IWindowFactory      m_factory;
	private GameObject          m_window_object;
	private MiningWindow        m_mining_window;
	private ISelectFrameManager m_select_frame_manager = null;
	private IMiningManager      m_mining_manager = null;

	public IWindowFactory factory {
		set {
			m_factory = value;
		}
	}

	public GameObject window_object {
		set {
			m_window_object = value;
		}
	}

	public MiningWindow mining_window {
		set { 
			m_mining_window = value;
		}
	}

	public ISelectFrameManager select_frame_manager {
		set {
			m_select_frame_manager = value;
		}
	}

	public IMiningManager mining_manager {
		set
		{
			m_mining_manager = value;
		}
	}

	/// <summary>
	/// バーのタップ処理（override）
	/// </summary>
	/// <param name="bar">タップしたバー</param>
	public void Execute(BarBase bar)
	{
		// The busy flag stays true on the finished path, which ends by destroying the window; only
		// an unfinished frame resets it below.
		m_mining_window.isProcessing = true;

		MiningBar.BarMetaData bar_meta_data = (MiningBar.BarMetaData)bar.MetaData;
		m_select_frame_manager.situation = bar_meta_data.situation;

		TimeSpan diff_time = m_select_frame_manager.situation.finish_time - System.DateTime.Now;

		// Zero or less remaining counts as finished; a finish_time one second ago gives -1 and
		// takes this path.
		if (diff_time.TotalSeconds <= 0.0) {
			// シード解放待ちの場合
			m_mining_manager.UpdateAcceptItems((ServerApiResult result) => {
				m_mining_manager.AcceptGuildRoomMaterial(() => {
					// ｳｲﾝﾄﾞｩ再描画
					m_factory.CreateWindow((int)WindowFactory.WindowType.seed_select);
					UnityEngine.Object.DestroyImmediate(m_window_object);
				});
			});
			return;
		}

		m_mining_window.isProcessing = false;
	}

}
}
