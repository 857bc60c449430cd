/*
 * Takes a screenshot with the game UI and system panel hidden and the CopyWrite overlay shown. Its
 * completion callback then restores the UI, destroys the overlay and screenshot objects, and
 * passes the result and text to the caller.
 */
using System;
using UnityEngine;

public class GameFieldScreenshot {

	public Coroutine StartScreenshot( Action<bool, string> dst ) {
		SetDevMenuVisible( false );
		var       screenshot     = ( new ScreenshotFactory() ).CreateScreenshot();
		UIManager.visibleForScreenshot = false;
		GameSystem.inst.game_system_panel_enabled = false;
		CopyWrite copy_write = CopyWrite.Create();
		return screenshot.StartScreenshot( ( result , text ) => {

			GameSystem.inst.game_system_panel_enabled = true;
			UIManager.visibleForScreenshot     = true;
			if( copy_write != null ) GameObject.Destroy( copy_write.gameObject );
			if( screenshot != null ) GameObject.Destroy( screenshot.gameObject );
			dst( result , text );
		});
	}

	/// <summary>
	/// Calls to this method are removed from builds that do not define DEV_BUILD_ONLY.
	/// </summary>
	[System.Diagnostics.Conditional( "DEV_BUILD_ONLY" )]
	private void SetDevMenuVisible( bool visible ) {
	}
}
