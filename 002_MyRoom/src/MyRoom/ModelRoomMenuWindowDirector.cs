/*
 * Drives a builder through a fixed sequence: create the window, set the manager, button commands
 * and model rooms, then return the window.
 */
using UnityEngine;

namespace MyRoom
{
	public class ModelRoomMenuWindowDirector
	{
		/// <summary>
		/// ウィンドウ生成
		/// </summary>
		/// <param name="builder"> 生成用のインターフェース </param>
		public ModelRoomMenuWindow Create(IModelRoomMenuWindowBuilder builder)
		{
			//　生成
			builder.CreateWindow();
			builder.SetGoModelRoomManager();
			builder.SetHousingButtonCommand();
			builder.SetPermissionButtonCommand();
			builder.SetRoomChangeButtonCommand();
			builder.SetCloseButtonCommand();
			builder.SetModelRooms();

			return builder.GetWindow();
		}
	}
}
