/*
 * A menu window that is instantiated from a prefab under the UI root. It shows daily and total
 * force scores in two panels and offers navigation buttons. Awake attaches an
 * ActionCommandComponent to five buttons and sets all label texts, and the Set...ButtonCommand
 * methods later store callbacks in those components. A click reaches OnChildClick, which runs the
 * ButtonCommandComponent on the clicked object, and the back key is routed as a click on the close
 * button. Start then builds horizontal focus navigation over four of the buttons.
 */
using System;
using UnityEngine;

namespace WvWMenu
{
	public class ForceStatusWindow : UiPanelControl
	{
		private const string kPath = GameConstants.UI_ROOT_PATH;
		private const string kName = SinglePrefabPaths.WVW_FORCE_STATUS_WINDOW_PREFAB;

		[SerializeField]
		private UILabel m_title_label;
		[SerializeField]
		private UITextButton m_influence_status_button;
		[SerializeField]
		private UITextButton m_occupation_button;
		[SerializeField]
		private UITextButton m_simple_command_button;
		[SerializeField]
		private UITextButton m_recent_log_button;
		[SerializeField]
		private UITextButton m_rank_info_button;
		[SerializeField]
		private UITextButton m_close_button;
		[SerializeField]
		private ForcePanel m_daily_status_panel;
		[SerializeField]
		private ForcePanel m_total_status_panel;

		/// <summary>
		/// The focus helper object for this window, or null before the first UpdateFocus.
		/// </summary>
		private UIFocusableComponent m_focus;

		/// <summary>
		/// Returns the ForceStatusWindow component on the newly created UI object from the
		/// kPath/kName prefab.
		/// </summary>
		public static ForceStatusWindow Create()
		{
			return CommonApiBase.CreateUi(kPath,kName).GetComponent<ForceStatusWindow>();
		}

		/// <summary>
		/// The command components must exist before any Set...ButtonCommand call, because those
		/// methods fetch them with GetComponent. The influence status button gets no such component
		/// here and has no setter.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			m_occupation_button.gameObject.AddComponent<ActionCommandComponent>();
			m_simple_command_button.gameObject.AddComponent<ActionCommandComponent>();
			m_recent_log_button.gameObject.AddComponent<ActionCommandComponent>();
			m_rank_info_button.gameObject.AddComponent<ActionCommandComponent>();
			m_close_button.gameObject.AddComponent<ActionCommandComponent>();

			m_title_label.text = StringTable.GetStringTable(StringTable.TableData.WVW_8F000);
			m_influence_status_button.label_text = StringTable.GetStringTable(StringTable.TableData.WVW_8F010);
			m_occupation_button.label_text = StringTable.GetStringTable(StringTable.TableData.WVW_8F011);
			m_simple_command_button.label_text = StringTable.GetStringTable(StringTable.TableData.WVW_8F015);
			m_daily_status_panel.SetNameText(StringTable.GetStringTable(StringTable.TableData.WVW_8F009));
			m_total_status_panel.SetNameText(StringTable.GetStringTable(StringTable.TableData.WVW_8F316));
			m_recent_log_button.label_text = StringTable.GetStringTable(StringTable.TableData.WVW_8F326);
			m_rank_info_button.label_text = StringTable.GetStringTable(StringTable.TableData.WVW_8F301);
			m_close_button.label_text = StringTable.GetStringTable(StringTable.TableData.NO_111_button);
		}

		public void SetDailyForcePoint(int red, int blue, int green)
		{
			m_daily_status_panel.SetPoint(red, blue, green);
		}

		public void SetTotalForcePoint(int red, int blue, int green)
		{
			m_total_status_panel.SetPoint(red, blue, green);
		}

		/// <summary>
		/// Replaces any earlier callback. It needs Awake to have run, or the component lookup
		/// returns null.
		/// </summary>
		public void SetOccupationButtonCommand(System.Action command)
		{
			m_occupation_button.GetComponent<ActionCommandComponent>().action = command;
		}

		public void SetSimpleCommandButtonCommand(System.Action command)
		{
			m_simple_command_button.GetComponent<ActionCommandComponent>().action = command;
		}

		public void SetRecentLogButtonCommand(System.Action command)
		{
			m_recent_log_button.GetComponent<ActionCommandComponent>().action = command;
		}

		public void SetRankInfoButtonCommand(System.Action command)
		{
			m_rank_info_button.GetComponent<ActionCommandComponent>().action = command;
		}

		public void SetCloseButtonCommand(System.Action command)
		{
			m_close_button.GetComponent<ActionCommandComponent>().action = command;
		}

		void Start()
		{
			UpdateFocus();
		}

		/// <summary>
		/// A clicked object with no ButtonCommandComponent is ignored.
		/// </summary>
		public override void OnChildClick(GameObject component)
		{
			var command_component = component.GetComponent<ButtonCommandComponent>();
			if(command_component != null)
			{
				command_component.Execute();
			}
		}

		/// <summary>
		/// Back behaves exactly like pressing close, so it runs whatever close callback has been
		/// set.
		/// </summary>
		public override void OnBackKey()
		{
			this.OnChildClick(m_close_button.gameObject);
		}

		/// <summary>
		/// Destroys any earlier focus object before creating a new one, so only one focus helper
		/// stays attached to this window.
		/// </summary>
		private void UpdateFocus()
		{
			if(m_focus != null)
			{
				GameObject.Destroy(m_focus.gameObject);
			}
			m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
		}

		/// <summary>
		/// The order sets the horizontal navigation order. The rank info and influence status
		/// buttons are not included. Subclasses may override this to change the set.
		/// </summary>
		protected virtual GameObject[] GetFocusObjects()
		{
			var res = new GameObject[]
			{
				m_occupation_button.gameObject,
				m_simple_command_button.gameObject,
				m_recent_log_button.gameObject,
				m_close_button.gameObject
			};
			return res;
		}

		/// <summary>
		/// Destroys the whole window object, including its panels and buttons.
		/// </summary>
		public void Delete()
		{
			GameObject.Destroy(this.gameObject);
		}
	}
}
