/*
 * Bar command that hides the given window and opens a status preview of the bar's furniture, using
 * a custom yes label and the default no label. The preview's callback shows the window again
 * whatever the answer. Only a yes answer passes the bar on to the wrapped select command.
 */
using UnityEngine;

namespace GuildRoom
{
	public class FurnitureSaleBarCommandPreview : IBarCommand
	{
		private GameObject m_window_object;
		private IBarCommand m_select_command;
		private string m_yes_button_text;

		public FurnitureSaleBarCommandPreview( GameObject window_object, IBarCommand select_command, string yes_button_text )
		{
			m_window_object = window_object;
			m_select_command = select_command;
			m_yes_button_text = yes_button_text;
		}

		protected GameObject window_object
		{
			get
			{
				return m_window_object;
			}
		}

		protected IBarCommand select_command
		{
			get
			{
				return m_select_command;
			}
		}

		protected string yes_button_text
		{
			get
			{
				return m_yes_button_text;
			}
		}

		public virtual void Execute( BarBase bar )
		{
			// The bar's MetaData must be a FurnitureBar.BarMetaData, or the cast throws.
			var data = ( FurnitureBar.BarMetaData )bar.MetaData;

			StatusPreviewWindow.Create( result =>
			{
				m_window_object.SetActive( true );

				if ( result )
				{
					select_command.Execute( bar );
				}
			},
			new FurnitureStatusPreveiwInfo( data.furniture.id ),
			m_yes_button_text,
			StringTable.GetStringTable( StringTable.TableData.DEFAULT_NO )
			 );

			// Hidden after Create returns. Only the preview's result callback shows the window
			// again.
			m_window_object.SetActive( false );
		}
	}

}
