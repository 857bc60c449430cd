/*
 * On click, signs in through a coroutine if needed, then shows all leaderboards.
 */
using UnityEngine;
using System.Collections;

public class GooglePlusLeaderboardButton : MonoBehaviour {
	void OnClick(){
		StartCoroutine (OnClickTask ());
	}

	private IEnumerator OnClickTask(){
		if (!GooglePlayGameServicesUtil.IsSignedInGooglePlus()) {
			yield return GooglePlayGameServicesUtil.LoginGooglePlusTask ();
		}
		// Checked again so leaderboards open only when login succeeded.
		if (GooglePlayGameServicesUtil.IsSignedInGooglePlus ()) {
			GooglePlayGameServicesUtil.ShowAllLeaderboards ();
		}
	}
}
