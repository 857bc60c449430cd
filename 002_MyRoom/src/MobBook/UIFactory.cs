/*
 * Creates the mob book windows through director and builder pairs, passing this factory to each
 * builder. The three selection windows are made once, kept, and shown again on later requests. The
 * menu and the mob list windows are built new on each call and are not tracked. The finished
 * action wraps the caller's callback so that every kept selection window is deleted before that
 * callback runs.
 */
using System;
using UnityEngine;

namespace MobBook
{
	public class UIFactory
	{
		private Operations			m_operations;
		private Action				m_finished;
		private FieldSelectWindow	m_field_select_window;
		private RaceSelectWindow	m_race_select_window;
		private ElementSelectWindow	m_element_select_window;
		
		public UIFactory(Action finished)
		{
			// The window fields are read when the action runs, not when it is built, so windows
			// created later are still deleted.
			m_finished	= ()=>
			{
				if(m_field_select_window != null)m_field_select_window.Delete();
				if(m_race_select_window  != null)m_race_select_window .Delete();
				if(m_element_select_window  != null)m_element_select_window .Delete();
				finished();
			};
		}

		public Operations operations
		{
			get { return m_operations; }
			// UIClient sets this before the first window is created.
			set { m_operations = value; }
		}

		public Action finished
		{
			get { return m_finished; }
		}

		public MenuWindow CreateMenuWindow()
		{
			var director = new MenuWindowDirector();
			return director.Create(new MenuWindowBuilder(this));
		}

		public FieldSelectWindow CreateFieldSelectWindow()
		{
			// Only the first request builds the window, and later requests reuse it.
			if(m_field_select_window == null)
			{
				var director			= new FieldSelectWindowDirector();
				m_field_select_window	= director.Create(new FieldSelectWindowBuilder(this));
			}

			m_field_select_window.Show();
			return			m_field_select_window;
		}

		public RaceSelectWindow CreateRaceSelectWindow()
		{
			if(m_race_select_window == null)
			{
				var director = new RaceSelectWindowDirector();
				m_race_select_window = director.Create(new RaceSelectWindowBuilder(this));
			}			
			// Show reactivates a window that an earlier Hide may have turned off.
			m_race_select_window.Show();
			return m_race_select_window;
		}

		public ElementSelectWindow CreateElementSelectWindow()
		{
			if(m_element_select_window == null)
			{
				var director = new ElementSelectWindowDirector();
				m_element_select_window = director.Create(new ElementSelectWindowBuilder(this));
			}			
			m_element_select_window.Show();
			return m_element_select_window;
		}

		public MobListWindow CreateFieldFilterMobListWindow(int field_id)
		{
			var director = new MobListWindowDirector();
			// A new list window is built on each call, and since the factory keeps no reference to
			// it, finished does not delete it.
			return director.Create(new FieldFilterMobListWindowBuilder(this, field_id));
		}

		public MobListWindow CreateRaceFilterMobListWindow(byte race_id)
		{
			var director = new MobListWindowDirector();
			return director.Create(new RaceFilterMobListWindowBuilder(this, race_id));
		}


		public MobListWindow CreateElementFilterMobListWindow(ElementType element_type)
		{
			var director = new MobListWindowDirector();
			return director.Create(new ElementFilterMobListWindowBuilder(this, element_type));
		}
	}
}
