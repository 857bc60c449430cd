/*
 * Toggles Google Play sign-in on click and keeps its sprite and the achievement and leaderboard
 * buttons in step with the sign-in state. Awake subscribes to the sign-in event so each event
 * refreshes the button, and OnDestroy unsubscribes and destroys both sub-buttons.
 * isLoginDisplaying records the state last drawn.
 */
using UnityEngine;
using System.Collections;

public class GooglePlusSignInButton : MonoBehaviour {
	private readonly static string[] googlePlusSpriteName = { "Common_input000", "Common_input001"};

	private GooglePlayGameServicesUtil.GooglePlusSignInHandler googlePlusSignInHandler;
	private bool isLoginDisplaying = false;
	void Awake () {
		// Kept in a field so OnDestroy can remove this same delegate instance.
		googlePlusSignInHandler = (bool result) => {
			RefreshGooglePlusButton ();
		};
		GooglePlayGameServicesUtil.googlePlusSignInEvent += googlePlusSignInHandler;
		// Sets a known sprite and isLoginDisplaying to false before the refresh compares against
		// it.
		UpdateSprite (false);
		RefreshGooglePlusButton ();
	}

	[SerializeField]
	GameObject
		achieveButton;
	[SerializeField]
	GameObject
		leaderboardButton;

	public void RefreshGooglePlusButton(){
		bool isLogin = GooglePlayGameServicesUtil.IsSignedInGooglePlus ();
		if (isLoginDisplaying != isLogin) {
			UpdateSprite (isLogin);
		}
		UpdateSubButtons ();
	}

	void UpdateSubButtons(){
		if (achieveButton != null) {
			// Sub-buttons show only while this button is active in the hierarchy and drawn as
			// signed in.
			CommonUtilBase.SetActiveRecursively (achieveButton, gameObject.activeInHierarchy && isLoginDisplaying);
		}

		if (leaderboardButton != null) {
			CommonUtilBase.SetActiveRecursively (leaderboardButton, gameObject.activeInHierarchy && isLoginDisplaying);
		}
	}

	void UpdateSprite(bool isLogin) {
		isLoginDisplaying = isLogin;
		UISprite sprite = GetComponent<UISprite> ();
		if (isLogin) {
			sprite.spriteName = googlePlusSpriteName [1];
		} else {
			sprite.spriteName = googlePlusSpriteName [0];
		}
	}


	void OnClick(){
		bool googleIsLogin = GooglePlayGameServicesUtil.IsSignedInGooglePlus ();
		if (googleIsLogin) {
			GooglePlayGameServicesUtil.LogoutGooglePlus ();
			RefreshGooglePlusButton (); 
		} else {
			// Started on GameSystem.inst, so the coroutine does not depend on this object staying
			// active.
			GameSystem.inst.StartCoroutine (LoginTask ());
		}
	}

	IEnumerator LoginTask(){
		CommonUtilBase.CreateConnectDialog ();
		yield return GooglePlayGameServicesUtil.LoginGooglePlusTask ();
		CommonUtilBase.DeleteConnectDialog ();
	}

	void OnDestroy () {
		GooglePlayGameServicesUtil.googlePlusSignInEvent -= googlePlusSignInHandler;
		Destroy (achieveButton);
		Destroy (leaderboardButton);
	}
}
