/*
 * A button command on a frame bar that chooses the next window from the bar's rental info. It
 * records the selected facility and frame in the managers, destroys the current window and asks
 * the factory to create the next one. Set must be called before Execute, since Execute uses all
 * four private fields.
 */
using UnityEngine;

namespace GuildRoom
{
	public class FacilityRentalFrameBarCommand : ButtonCommandComponent
	{
		private IWindowFactory m_window_factory;
		private GameObject m_window_object;
		private ISelectFacilityManager m_select_facility_manager;
		private IRentalManager m_rental_manager;

		public IRentalManager rental_manager;

		/// <summary>
		/// ウィンドウのファクトリを設定する.
		/// </summary>
		public IWindowFactory window_factory
		{
			set
			{
				m_window_factory = value;
			}
		}

		/// <summary>
		/// ウィンドウとして追加されているオブジェクトを設定する.
		/// </summary>
		public GameObject window_object
		{
			set
			{
				m_window_object = value;
			}
		}

		/// <summary>
		/// 選択中施設を管理しているクラスのインスタンス.
		/// </summary>
		public ISelectFacilityManager select_facility_manager
		{
			set
			{
				m_select_facility_manager = value;
			}
		}

		public void Set(GameObject window_object, IWindowFactory factory, ISelectFacilityManager select_facility_manager, IRentalManager rental_manager)
		{
			m_window_object = window_object;
			m_window_factory = factory;
			m_select_facility_manager = select_facility_manager;
			m_rental_manager = rental_manager;
		}

		/// <summary>
		/// 実行する.
		/// </summary>
		public override void Execute()
		{

			// Expects a FacilityRentalFrameBar on the same object and reads its meta data.
			var button = gameObject.GetComponent<FacilityRentalFrameBar>();
			var meta_data = (FacilityRentalFrameBar.BarMetaData)button.MetaData;

			int index = 0;

			// The checks run in order: locked, then permanent or more than a day left, then empty,
			// and otherwise near expiry. Example: an open, occupied frame with half a day left
			// goes to detail confirmation.
			if (!meta_data.rental_info.is_open)
			{ // ロック.
				index = (int)IWindowFactory.WindowType.FACILITY_FRAME_EXTENSION_CONFIRMATION;
			}
			else if (meta_data.rental_info.is_permanent_open || meta_data.rental_info.is_rest_time_more_one_day)
			{ // 解放
				index = (int)IWindowFactory.WindowType.FACILITY_GO_CONFIRMATION;
			}
			else if (meta_data.rental_info.is_empty)
			{ // 空き.
				index = (int)IWindowFactory.WindowType.FACILITY_RENTAL;
			}
			else
			{ // 期限間近.
				index = (int)IWindowFactory.WindowType.FACILITY_DETAIL_CONFIRMATION;
			}

			// データの更新.
			m_select_facility_manager.select_facility = meta_data.rental_info.facility;
			m_select_facility_manager.frame_index = meta_data.rental_info.frame_index;
			m_rental_manager.frame_index = meta_data.rental_info.frame_index;
			m_rental_manager.id = meta_data.rental_info.facility.id;

			// 現在のウィンドウを削除する.
			DestroyImmediate(m_window_object);
			
			// ウィンドウを作り直す.
			m_window_factory.CreateWindow(index);
		}
	}
}
