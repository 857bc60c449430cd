/*
 * A panel wrapping FacilityDetailUI with a decision button and a cancel button. Awake attaches
 * window-change components to each button and subscribes to the detail's callback, so
 * SetWindowFactory only works after Awake. The callback stores the chosen day in the rental
 * manager and enables or dims the decision button depending on whether the cost is affordable.
 * SetFacilityInfo writes the facility id into the rental manager, so rental_manager must be set
 * before it is called. Clicks and the back key are routed to a ButtonCommandComponent on the
 * target object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoom
{
	public class FacilityDetailWindow : UiPanelControl
	{
		public static readonly string kResourcePath = Module.gxp<string>(2677971535u);

		[SerializeField] private FacilityDetailUI m_facility_detail;
		[SerializeField] private UILabel m_rental_button_label;
		[SerializeField] private UILabel m_back_button_label;
		
		private UIFocusableComponent m_focus;
		private IRentalManager m_rental_manager;
		public IRentalManager rental_manager
		{
			set
			{
				m_rental_manager = value;
			}
		}
	
		/// <summary>
		/// 初期化時処理を行う.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			// Components go on the label's parent object, which is the button itself; every later
			// lookup uses the same parent path.
			m_rental_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, (int)IWindowFactory.WindowType.FACILITY_EXTENSION);
			m_back_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, (int)IWindowFactory.WindowType.FACILITY_DETAIL_CONFIRMATION);
			m_facility_detail.call_back = CounterCallBack;
		}

		/// <summary>
		/// ウィンドウ遷移時に必要なウィンドウのファクトリを設定する.
		/// </summary>
		/// <param name="factory">設定するファクトリ</param>
		public void SetWindowFactory(IWindowFactory factory)
		{
			// Finds the components added in Awake; if called before Awake, GetComponent finds
			// nothing to assign to.
			m_rental_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
			m_back_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
		}

		private void Start()
		{
			// パネルの親から子に戻ってくるためにUiComponentControlを設定しておく.
			m_rental_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_back_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

			m_rental_button_label.text = StringTable.GetStringTable(StringTable.TableData.COMMON_DECISION);
			m_back_button_label.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);

			// Builds the keyboard/pad focus set from the detail UI's objects plus both buttons.
			UpdateFocusObjects();
		}

		#region 情報設定メソッド

		/// <summary>
		/// 施設の情報を設定する.
		/// </summary>
		/// <param name="facility_info">設定する施設の情報.</param>
		public void SetFacilityInfo(Facility facility_info)
		{
			// Dereferences m_rental_manager, so the manager must have been set before this call.
			m_rental_manager.id = facility_info.id;
			m_facility_detail.SetFacilityInfo(facility_info);
		}

		/// <summary>
		/// GPを設定する.
		/// </summary>
		/// <param name="gp">設定するGP.</param>
		public void SetGP(long gp)
		{
			m_facility_detail.SetGP(gp);
		}

		#endregion
	
		#region private メソッド

		/// <summary>
		/// カウンタが変更されたときに行うコールバック.
		/// </summary>
		/// <param name="rental_day">レンタルする日設定された値.</param>
		/// <param name="need_gp">借りるときに必要なGP.</param>
		/// <param name="now_gp">自分が持っているGP.</param>
		private void CounterCallBack(int rental_day, int need_gp, long now_gp)
		{
			// The day is recorded on every counter change, so the manager holds the last value
			// shown.
			m_rental_manager.day = rental_day;
			
			// Uses the same comparison as the detail's label colour: owning exactly the needed GP
			// enables the button.
			if (need_gp > now_gp)
			{
				m_rental_button_label.alpha = 0.5f;
				m_rental_button_label.transform.parent.GetComponent<UIButton>().isEnabled = false;
			}
			else
			{
				m_rental_button_label.alpha = 1;
				m_rental_button_label.transform.parent.GetComponent<UIButton>().isEnabled = true;
			}
		}

		/// <summary>
		/// フォーカス対象のオブジェクトを更新する.
		/// </summary>
		private void UpdateFocusObjects()
		{
			List<GameObject> objs = new List<GameObject>(m_facility_detail.GetFocusObjects());
			objs.Add(m_rental_button_label.transform.parent.gameObject);
			objs.Add(m_back_button_label.transform.parent.gameObject);

			// Destroys any earlier focus component first, so only one focus set exists for this
			// window.
			if (m_focus != null) DestroyImmediate(m_focus.gameObject);
			m_focus = UIFocusableComponent.CreateAndSetFocus(objs.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
		}

		/// <summary>
		/// パネル内にいるコンポーネントがクリックされればする処理.
		/// </summary>
		/// <param name="component">クリックされたコンポーネント.</param>
		public override void OnChildClick(GameObject component) 
		{
			var command = component.GetComponent<ButtonCommandComponent>();
			if (command != null)
			{
				command.Execute();
			}
		}
		
		/// <summary>
		/// バックキーされたときに行う処理.
		/// </summary>
		public override void OnBackKey()
		{
			// The back key behaves like pressing the cancel button.
			m_back_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
		}

		#endregion
	}
}
