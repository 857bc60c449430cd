// Stands in for the Alvoto push-notification SDK (com.garnorex.push). This machine has no push
// service: the stand-in records what the game registers and reports, and has no device token.
using System.Collections.Generic;
using UnityEngine;

namespace com.garnorex.push
{
	public class AlvotoPushService : MonoBehaviour
	{
		public bool isLoggedIn { get; private set; }
		public int serverID { get; private set; }
		public string garnorexID { get; private set; }
		public bool isFirstLaunchReported { get; private set; }
		public readonly List<int> customEvents = new List<int>();

		/// <summary>Empty: no push service registers this device here.</summary>
		public string firebaseDeviceToken => string.Empty;

		public static AlvotoPushService Create()
		{
			return new GameObject(nameof(AlvotoPushService)).AddComponent<AlvotoPushService>();
		}

		public void Login()
		{
			isLoggedIn = true;
		}

		public void initialize(int serverID, string garnorexID, int languageCode, int languageType, bool isDebug, bool isDebugLog)
		{
			this.serverID = serverID;
			this.garnorexID = garnorexID;
		}

		public void FirstLaunch()
		{
			isFirstLaunchReported = true;
		}

		public void Purchase()
		{
			Debug.Log("AlvotoPushService: purchase reported");
		}

		public void CustomEvent(int eventID)
		{
			customEvents.Add(eventID);
		}
	}
}
