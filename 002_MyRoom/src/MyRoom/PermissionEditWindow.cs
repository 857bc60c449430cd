/*
 * Lets the player move characters between a candidate list and an approved list, up to a maximum
 * count, and then submit the result. A ListSelecter holds the selection state. Each successful add
 * or remove shows both lists in the two bar lists and passes them to the permission manager as
 * character numbers. After Create, the caller sets the permission manager, the approved-list
 * acquisition, the max count and the back command; the manager must be set before any bar is
 * clicked or Decision is pressed. Decision asks the manager to send the setting, then closes the
 * window through the back button's command.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyRoom
{
	public class PermissionEditWindow : UiPanelControl
	{
		private const string kPermissionDialogResourcePath = "ui/MyRoom/PermissionDialog1";

		[SerializeField]
		private UILabel m_left_title_label;

		[SerializeField]
		private UILabel m_sort_label;

		[SerializeField]
		private PullDownListButton m_sort_button;

		[SerializeField]
		private FilterSortBarList m_candidate_list;

		[SerializeField]
		private BarPageControl m_left_page_control;

		[SerializeField]
		private UITextButton m_decision_button;

		[SerializeField]
		private UITextButton m_back_button;

		[SerializeField]
		private UILabel m_right_title_label;

		[SerializeField]
		private UILabel m_message_label;
		
		[SerializeField]
		private UILabel m_max_count_label;

		[SerializeField]
		private BarListManager m_approved_list;

		[SerializeField]
		private BarPageControl m_right_page_control;

		private UIFocusableComponent m_focus;

		private IApprovedListAcquisition m_approved_list_acquisition;

		private IPermissionManager m_permission_manager;

		private ListSelecter<PermissionBar.BarMetaData> m_character_selecter;

		/// <summary>
		/// Instantiates the dialog prefab under the UI root and returns its PermissionEditWindow
		/// component for the setters below to configure.
		/// </summary>
		public static PermissionEditWindow Create()
		{
			return (CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MyRoom/PermissionDialog1")).GetComponent<PermissionEditWindow>();
		}
		
		protected override void Awake()
		{
			base.Awake();
			// Decision gets its action here, while the back button's component is added empty and
			// gets its action later in SetBackButtonCommand.
			m_decision_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickDecisionButton;
			m_back_button.gameObject.AddComponent<ActionCommandComponent>();
			m_left_title_label.text = StringTable.GetStringTable(StringTable.TableData.MYROOM_UI_SETTEING_LIST_FRIEND_LIST);
			m_sort_label.text = StringTable.GetStringTable(StringTable.TableData.FILTERSORT_BARLIST_SORT_TITLE_SORT);;
			m_decision_button.label_text = StringTable.GetStringTable(StringTable.TableData.BUTTON_DECISION);
			m_back_button.label_text = StringTable.GetStringTable(StringTable.TableData.OTHER_CANCEL);
			m_right_title_label.text = StringTable.GetStringTable(StringTable.TableData.MYROOM_UI_SETTEING_LIST_SECLECT_LIST);
			m_message_label.text = StringTable.GetStringTable(StringTable.TableData.MYROOM_UI_SETTEING_LIST_MESSAGE);;
			// Stays empty until SetMaxCount supplies the limit.
			m_max_count_label.text = string.Empty;
			// Any change to either list rebuilds focus so that the new bars can be navigated.
			m_candidate_list.list_chagne_event = UpdateFocus;
			m_approved_list.list_chagne_event = UpdateFocus;
			m_candidate_list.SetBarClickAction(ClickCandidateListBar);
			m_approved_list.SetBarClickAction(ClickApprovedListBar);
			m_decision_button.SetPanelControl(this);
			m_back_button.SetPanelControl(this);
			m_character_selecter = new ListSelecter<PermissionBar.BarMetaData>();
		}

		public void SetPermissionManager(IPermissionManager permission_manager)
		{
			m_permission_manager = permission_manager;
		}

		public void SetApprovedListAcquisition(IApprovedListAcquisition approved_list_acquisition)
		{
			// Captured so the callback can check whether the window was destroyed before the data
			// arrived, since Unity's overloaded == treats a destroyed object as null.
			GameObject game_object = base.gameObject;
			m_approved_list_acquisition = approved_list_acquisition;
			m_approved_list_acquisition.UpdateStart(delegate
			{
				if (!(game_object == null))
				{
					m_candidate_list.meta_datas = m_approved_list_acquisition.candidates;
					m_approved_list.meta_datas = m_approved_list_acquisition.approved_characters;
					// Seeds the selecter with the same arrays that are displayed, so later add and
					// remove results start from this state.
					m_character_selecter.SetListSelect(m_approved_list_acquisition.candidates, m_approved_list_acquisition.approved_characters);
					UpdateFocus();
				}
			});
		}

		public void SetMaxCount(int max_count)
		{
			m_max_count_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.MYROOM_PERMISSION_CAN_SET_MAX_COUNT), max_count);
			// The selecter enforces this cap, and an add beyond it reports false.
			m_character_selecter.max_select_amount = max_count;
		}

		public void SetBackButtonCommand(System.Action dst)
		{
			ActionCommandComponent component = m_back_button.GetComponent<ActionCommandComponent>();
			// Wraps the caller's action so the window destroys itself afterwards; the back key and
			// a finished decision both go through this path.
			component.action = delegate
			{
				dst();
				Object.Destroy(gameObject);
			};
		}

		private void Start()
		{
			// These sort options apply only to the candidate list; the approved list gets none.
			FilterSortBarList.SortInfo[] sort_infos = new FilterSortBarList.SortInfo[4]
			{
				new FilterSortBarList.SortInfo(StringTable.GetStringTable(StringTable.TableData.FILTERSORT_BARLIST_SORT_NAME), PermissionBar.NameAZSort),
				new FilterSortBarList.SortInfo(StringTable.GetStringTable(StringTable.TableData.FILTERSORT_BARLIST_SORT_LEVEL), PermissionBar.LevelAscendingSort),
				new FilterSortBarList.SortInfo(StringTable.GetStringTable(StringTable.TableData.FILTERSORT_BARLIST_SORT_LEVEL_DESC), PermissionBar.LevelDescendingSort),
				new FilterSortBarList.SortInfo(StringTable.GetStringTable(StringTable.TableData.FILTERSORT_BARLIST_SORT_JOB), PermissionBar.JobSort)
			};
			m_candidate_list.SortInit(sort_infos);
			UpdateFocus();
		}

		private void UpdateFocus()
		{
			// The old focus object is destroyed before a new one is built from the current
			// controls, so only one exists at a time.
			if (m_focus != null)
			{
				Object.Destroy(m_focus.gameObject);
			}
			m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
		}

		protected virtual GameObject[] GetFocusObjects()
		{
			// The order of this list sets the navigation order: sort button and candidates, left
			// paging, Decision, then approved bars, right paging and Back.
			List<GameObject> list = new List<GameObject>(m_sort_button.GetFocusObjList().ToArray());
			list.AddRange(m_candidate_list.GetFocusObjects());
			list.AddRange(m_left_page_control.GetFocusObjList().ToArray());
			list.Add(m_decision_button.gameObject);
			list.AddRange(m_approved_list.GetFocusObjects());
			list.AddRange(m_right_page_control.GetFocusObjList().ToArray());
			list.Add(m_back_button.gameObject);
			return list.ToArray();
		}

		public override void OnChildClick(GameObject component)
		{
			ButtonCommandComponent buttonCommand = component.GetComponent<ButtonCommandComponent>();
			// Children without a ButtonCommandComponent are ignored.
			if (!(buttonCommand == null))
			{
				buttonCommand.Execute();
			}
		}

		public override void OnBackKey()
		{
			// The back key runs the same command as the back button.
			OnChildClick(m_back_button.gameObject);
		}

		private void ClickCandidateListBar(BarBase bar)
		{
			PermissionBar.BarMetaData bar_data = (PermissionBar.BarMetaData)bar.MetaData;
			// On success the callback returns the remaining candidates and the selected
			// characters, which are displayed and stored in the manager; a false result means the
			// cap was reached, so an error dialog is shown.
			m_character_selecter.AddSelect(bar_data, delegate(bool result, PermissionBar.BarMetaData[] list_datas, PermissionBar.BarMetaData[] select_datas)
			{
				if (result)
				{
					m_candidate_list.meta_datas = list_datas;
					m_approved_list.meta_datas = select_datas;
					m_permission_manager.not_approved_characters = ConvertMetaDatas(list_datas);
					m_permission_manager.approved_characters = ConvertMetaDatas(select_datas);
				}
				else
				{
					OKWindowWithMultiMessage.Create(delegate
					{
					}, string.Empty, StringTable.GetStringTable(StringTable.TableData.MSG_ERROR_SELECT_MAX));
				}
			});
		}

		private void ClickApprovedListBar(BarBase bar)
		{
			PermissionBar.BarMetaData bar_data = (PermissionBar.BarMetaData)bar.MetaData;
			// Removal shows no dialog on failure, so a false result leaves the lists and the
			// manager unchanged.
			m_character_selecter.RemoveSelect(bar_data, delegate(bool result, PermissionBar.BarMetaData[] list_datas, PermissionBar.BarMetaData[] select_datas)
			{
				if (result)
				{
					m_candidate_list.meta_datas = list_datas;
					m_approved_list.meta_datas = select_datas;
					m_permission_manager.not_approved_characters = ConvertMetaDatas(list_datas);
					m_permission_manager.approved_characters = ConvertMetaDatas(select_datas);
				}
			});
		}

		private void ClickDecisionButton()
		{
			GameObject game_object = base.gameObject;
			// Disabled while the request is pending and re-enabled on success, or after a failure's
			// dialog is closed.
			enabled = false;
			m_permission_manager.PermissionSettingStart(delegate(ServerApiResult result)
			{
				// Success closes the window through the back-button path; a failure shows its dialog
				// first, whose OK does the same.
				if (result == ServerApiResult.GAMEAPIRESULT_OK)
				{
					if (!(game_object == null))
					{
						enabled = true;
						// Runs the back command, which calls the caller's action and then destroys
						// the window.
						OnChildClick(m_back_button.gameObject);
					}
					return;
				}
				string title = StringTable.GetStringTable(StringTable.TableData.MSG_SERVER_TIMEOUT_TITLE);
				string message = StringTable.GetStringTable(StringTable.TableData.MSG_COMMON_SERVER_ERROR);
				// GAMEAPIRESULT_FAIL shows the timeout message, and any other non-OK result keeps
				// the common server-error message under the same title.
				if (result == ServerApiResult.GAMEAPIRESULT_FAIL)
				{
					message = StringTable.GetStringTable(StringTable.TableData.MSG_SERVER_TIMEOUT);
				}
				OKWindowWithMultiMessage.Create(delegate
				{
					if (!(game_object == null))
					{
						enabled = true;
						OnChildClick(m_back_button.gameObject);
					}
				}, title, message);
			});
		}

		/// <summary>
		/// Maps each bar's friend_info.inCharaNo into an int array of the same length and order; an
		/// empty input gives an empty array.
		/// </summary>
		private int[] ConvertMetaDatas(PermissionBar.BarMetaData[] meta_datas)
		{
			int index = 0;
			int count = meta_datas.Length;
			int[] array = new int[count];
			while (index < count)
			{
				array[index] = meta_datas[index].friend_info.inCharaNo;
				index++;
			}
			return array;
		}
	}
}
