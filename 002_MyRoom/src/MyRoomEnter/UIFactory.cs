/*
 * Creates the room windows, each through a director that drives a builder; every builder receives
 * this factory, so the built windows can reach the shared operations and the finished callback.
 */
using System;
using UnityEngine;

namespace MyRoomEnter
{
	public class UIFactory
	{
		private Operations m_operations;

		private Action m_finished;

		public UIFactory(Action finished)
		{
			m_finished = finished;
		}

		/// <summary>
		/// The constructor leaves this null; UIClient sets it before creating any window.
		/// </summary>
		public Operations operations
		{
			get { return m_operations; }
			set { m_operations = value; }
		}

		public Action finished
		{
			get
			{
				return m_finished;
			}
		}

		public OpenWindow CreateOpenWindow()
		{
			var director = new OpenWindowDirector();
			return director.Create(new OpenWindowBuilder(this));
		}

		public MenuWindow CreateMenuWindow()
		{
			var director = new MenuWindowDirector();
			return director.Create(new MenuWindowBuilder(this));
		}

		public RoomSelectWindow CreateRoomSelectWindow()
		{
			var director = new RoomSelectWindowDirector();
			return director.Create(new RoomSelectWindowBuilder(this));
		}
	}
}
