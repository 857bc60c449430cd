// Stands in for the Google sign-in plugin: the Java class net.jalsator.common.GoogleSignInHelper that
// GoogleSignInService creates through AndroidJavaObject. There is no Google service here: the sign-in
// answers at once, as the plugin does by UnitySendMessage to the object named, with the token of this
// machine's Google account, or an empty token when there is none (only a test's own call sets none).
using UnityEngine;

namespace net.jalsator.common
{
	public class GoogleSignInHelper
	{
		/// <summary>The Google account signed in on this machine; null: none.</summary>
		public static string account = "google-" + SystemInfo.deviceUniqueIdentifier;

		public void StartGoogleSignIn(string objectName, string webClientId, string absolutePath, string crashServerUrl)
		{
			foreach (var target in Object.FindObjectsOfType<GameObject>())
			{
				if (target.name == objectName)
				{
					target.SendMessage("OnGoogleSignIn", account ?? string.Empty, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
