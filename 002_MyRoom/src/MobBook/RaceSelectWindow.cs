/*
 * Runs the race selection window, which has a title, a list of race bars, left and right buttons
 * and a back button. Callers pass in the bar data and the actions to run when a bar is clicked or
 * back is chosen, and the window only forwards these events. Key focus is rebuilt once at Start
 * and again each time the bar list changes. It covers the bars first, then the left, back and
 * right buttons. Pressing the back key goes through the same path as clicking the back button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MobBook
{
	public class RaceSelectWindow : UiPanelControl
	{
		[SerializeField] private UILabel m_title_label;
		[SerializeField] private BarListManager m_race_list;
		[SerializeField] private GameObject m_left_button;
		[SerializeField] private GameObject m_right_button;
		[SerializeField] private UITextButton m_back_button;
		private UIFocusableComponent m_focus;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RaceSelectWindow(){}

		public static RaceSelectWindow Create()
		{
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "MobBook_Race").GetComponent<RaceSelectWindow>();
		}
		
		protected override void Awake()
		{
			base.Awake();
			// SetBackButtonCommand looks this component up, so it has to be called after Awake.
			m_back_button.gameObject.AddComponent<ActionCommandComponent>();
			// Focus is rebuilt on each list change because the set of bar objects can differ.
			m_race_list.list_chagne_event = UpdateFocus;
			m_title_label.text = StringTable.GetStringTable(StringTable.TableData.MOB_RACE_SECET_WINDOW);
			m_back_button.label_text = StringTable.GetStringTable(StringTable.TableData.BACK);
		}

		public void SetRaceBarCommand(Action<RaceBar.BarMetaData> command)
		{
			m_race_list.SetBarClickAction((bar)=>
			{
				// The cast assumes every bar in this list carries RaceBar metadata.
				command((RaceBar.BarMetaData)bar.MetaData);
			});
		}

		public void SetBackButtonCommand(Action command)
		{
			m_back_button.GetComponent<ActionCommandComponent>().action = command;
		}

		public void SetRaces(RaceBar.BarMetaData[] meta_datas)
		{
			m_race_list.meta_datas = meta_datas;
		}

		// Use this for initialization
		private void Start()
		{
			UpdateFocus();
		}

		public override void OnChildClick(GameObject component)
		{
			// Clicks on objects without a command component do nothing.
			var action = component.GetComponent<ButtonCommandComponent>();
			if (action != null)
			{
				action.Execute();
			}
		}

		public override void OnBackKey()
		{
			OnChildClick(m_back_button.gameObject);
		}

		private void UpdateFocus()
		{
			if (m_focus != null)
			{
				// The previous focus object is destroyed before a new one is made, so focus
				// controllers do not pile up.
				UnityEngine.Object.Destroy(m_focus.gameObject);
			}
			
			m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
		}
		
		protected virtual GameObject[] GetFocusObjects()
		{
			var list	= new System.Collections.Generic.List<GameObject>(m_race_list.GetFocusObjects());
			// The buttons come after the bars in this fixed order, which sets the order of
			// horizontal navigation.
			list.AddRange(new GameObject[]{m_left_button,m_back_button.gameObject,m_right_button});
			return list.ToArray();
		}

		public void Delete()
		{
			Destroy(gameObject);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}
	}
}
