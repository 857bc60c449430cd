/*
 * Builds the operations, passes them to a UI factory, checks whether the room is open, then shows
 * the menu window if it is or the open window otherwise.
 */
using System;
using UnityEngine;

namespace MyRoomEnter
{
	public class UIClient
	{
		public UIClient()
		{

		}
		public void Start(Action dst)
		{
			var operations = new Operations();
			operations.CreateOperations(new OperationFactory());
			var factory = new UIFactory(dst);
			factory.operations = operations;
			var room_open_status = factory.operations.room_open_status_acquisition;
			room_open_status.UpdateStart(()=>
				{
					if (room_open_status.is_opened)
					{
						factory.CreateMenuWindow();
					}
					else
					{
						factory.CreateOpenWindow();
					}
				});
		}
	}
}
