/*
 * Builds a PublishSettingWindow by calling the builder's steps in a fixed order: window creation
 * first, then the manager and each button command. It returns the builder's window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyRoom
{
    public class PublishSettingWindowDirector
    {
		public PublishSettingWindow Create(IPublishSettingWindowBuilder builder) {
			builder.CreateWindow ();
			builder.SetPublishSettingManager ();
			builder.SetHousingButtonCommand ();
			builder.SetPermissionButtonCommand ();
			builder.SetRoomChangeButtonCommand ();
			builder.SetModelRoomButtonCommand ();
			builder.SetCloseButtonCommand ();
			builder.SetBackButtonCommand ();
			return builder.GetWindow ();
		}

	}
}
