/*
 * Keeps the operations and the finish callback that the window builder reads, and creates the
 * exchange window by passing itself to a new builder that the window director runs.
 */
using System;

namespace ItemExchange
{
	public class UIFactory
	{
		private Operations m_operations;

		private Action m_finished;

		public UIFactory(Action finished)
		{
			this.m_finished = finished;
		}

		public Operations operations
		{
			get
			{
				return this.m_operations;
			}
			set
			{
				this.m_operations = value;
			}
		}

		public Action finished
		{
			get
			{
				return this.m_finished;
			}
			set
			{
				this.m_finished = value;
			}
		}

		public ItemExchangeWindow CreateItemExchangeWindow()
		{
			ItemExchangeWindowDirector itemExchangeWindowDirector = new ItemExchangeWindowDirector();
			return itemExchangeWindowDirector.Create(new ItemExchangeWindowBuilder(this));
		}
	}
}
