/*
 * Bridges the game to Google Play Games on Android by calling static Java methods through
 * AndroidJavaClass, and keeps the game's achievement progress and Google's in step. Sign-in runs
 * as a coroutine that waits on a static event, and some native calls report back by naming a
 * NativeStringMessageReciever object and polling its received flag. A sync coroutine loads the
 * game server's clear and status lists, then Google's achievement list for the signed-in player,
 * merges them by Google achievement id, and pushes missing unlocks and steps to Google. The merged
 * array and its owner player id are static state shared with the public unlock and step methods,
 * which act only while that owner matches the signed-in player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayGameServicesUtil
{
	public delegate void GooglePlusSignInHandler(bool result);
	/// <summary>
	/// Backing delegate for googlePlusSignInEvent; the accessors below change it, and
	/// GooglePlusSignInListener invokes it.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static GooglePlusSignInHandler googlePlusSignInEventHandler;
	/// <summary>
	/// Merged Google and game achievement records from the last successful sync. It is null before
	/// any sync, while a sync runs, and after a sync whose player changed mid-way.
	/// </summary>
	static AchieveInfoGoogleAndGame[] achieveInfoSyncData;
	/// <summary>
	/// Player id that achieveInfoSyncData belongs to. Callers compare it with the current signed-in
	/// id before pushing anything to Google.
	/// </summary>
	static string achieveInfoSyncDataOwnerPlayerId;
	public static event GooglePlusSignInHandler googlePlusSignInEvent
	{
		add
		{
			// Lock-free subscribe: it builds the combined delegate from the value last read and
			// publishes it only if the field still holds that value. If another thread changed the
			// field in between, it rereads and retries, so no handler is lost.
			GooglePlusSignInHandler expectedHandler;
			GooglePlusSignInHandler currentHandler = GooglePlayGameServicesUtil.googlePlusSignInEventHandler;
			do
			{
				expectedHandler = currentHandler;
				currentHandler = System.Threading.Interlocked.CompareExchange<GooglePlusSignInHandler>(ref GooglePlayGameServicesUtil.googlePlusSignInEventHandler, (GooglePlusSignInHandler)System.Delegate.Combine(expectedHandler, value), currentHandler);
			}
			while (currentHandler != expectedHandler);
		}
		remove
		{
			// Same compare-and-swap retry loop as add, using Delegate.Remove so a concurrent add
			// or remove is not overwritten.
			GooglePlusSignInHandler expectedHandler;
			GooglePlusSignInHandler currentHandler = GooglePlayGameServicesUtil.googlePlusSignInEventHandler;
			do
			{
				expectedHandler = currentHandler;
				currentHandler = System.Threading.Interlocked.CompareExchange<GooglePlusSignInHandler>(ref GooglePlayGameServicesUtil.googlePlusSignInEventHandler, (GooglePlusSignInHandler)System.Delegate.Remove(expectedHandler, value), currentHandler);
			}
			while (currentHandler != expectedHandler);
		}
	}
	
	/// <summary>
	/// Raises googlePlusSignInEvent with the sign-in result. It does nothing when there are no
	/// subscribers.
	/// </summary>
	public static void GooglePlusSignInListener(bool result)
	{
		if (GooglePlayGameServicesUtil.googlePlusSignInEventHandler != null)
		{
			GooglePlayGameServicesUtil.googlePlusSignInEventHandler(result);
		}
	}
	private static void SetGooglePlusDisplayMessages()
	{
		// Joins the four localized lines with "\n" between them and none after, e.g.
		// "A","B","C","D" becomes "A\nB\nC\nD", then hands the single string to the Java bridge.
		string str = string.Empty;
		string[] array = new string[]
		{
			StringTable.GetStringTable(StringTable.TableData.GPG_3036),
			StringTable.GetStringTable(StringTable.TableData.GPG_3035),
			StringTable.GetStringTable(StringTable.TableData.GPG_3031),
			StringTable.GetStringTable(StringTable.TableData.GPG_3034)
		};
		for (int i = 0; i < array.Length; i++)
		{
			str = str + array[i];
			if (i < array.Length - 1)
			{
				str = str + "\n";
			}
		}
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.tools.playgames.PlayGamesBridge");
		androidJavaClass.CallStatic("setGooglePlusDisplayMessages", new object[]
		{
			str
		});
	}
	/// <summary>
	/// Enables or disables the Java side's debug logging to match the game setting first, then
	/// returns the availability code from the Java side. The -1 start value is always overwritten
	/// by the call.
	/// </summary>
	public static int IsGooglePlayServicesAvailable()
	{
		int result = -1;
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.tools.playgames.PlayGamesBridge");
		androidJavaClass.CallStatic("setDebugLogEnabled", new object[]
		{
			GameSystemBase.EnableDebugLog
		});
		result = androidJavaClass.CallStatic<int>("isGooglePlayServicesAvailable", new object[0]);
		return result;
	}
	/// <summary>
	/// Sends the display messages before initializing the manager, then passes two fixed strings to
	/// initGPGManager.
	/// </summary>
	public static void CreateGooglePlayGameServices()
	{
		GooglePlayGameServicesUtil.SetGooglePlusDisplayMessages();
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.tools.playgames.GPGManager");
		androidJavaClass.CallStatic("setDebugLogEnabled", new object[]
		{
			GameSystemBase.EnableDebugLog
		});
		androidJavaClass.CallStatic("initGPGManager", new object[]
		{
			"GPGManagerCallback",
			"example-games"
		});
	}
	public static void StartGooglePlayGameServices()
	{
		// Asks the bridge to sign in only when not already signed in; IsSignedInGooglePlus also
		// returns false when the feature is disabled.
		if (!GooglePlayGameServicesUtil.IsSignedInGooglePlus())
		{
			AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.tools.playgames.PlayGamesBridge");
			androidJavaClass.CallStatic("signIn", new object[0]);
		}
	}
	
	public static void StopGooglePlayGameServices()
	{
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.tools.playgames.PlayGamesBridge");
		androidJavaClass.CallStatic("signOut", new object[0]);
	}
	public static bool IsSignedInGooglePlus()
	{
		// With the feature disabled this returns false without touching the Java side.
		if (!GameSystemBase.IsEnableGooglePlus)
		{
			return false;
		}
		bool result = false;
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.tools.playgames.PlayGamesBridge");
		result = androidJavaClass.CallStatic<bool>("isSignedIn", new object[0]);
		return result;
	}
	
	public static string GetSignedInPlayerId()
	{
		// Returns an empty string without a native call when the feature is disabled, so player-id
		// comparisons elsewhere fail through their IsNullOrEmpty checks.
		if (!GameSystemBase.IsEnableGooglePlus)
		{
			return string.Empty;
		}
		string result = string.Empty;
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.tools.playgames.PlayGamesBridge");
		result = androidJavaClass.CallStatic<string>("getSignedInPlayerId", new object[0]);
		return result;
	}
	
	/// <summary>
	/// Records in PlayerPrefs that the login flow ran before starting it. It then subscribes a
	/// local callback, starts sign-in, and yields one frame at a time until googlePlusSignInEvent
	/// fires. The result value is ignored, and the callback is removed afterwards.
	/// </summary>
	public static IEnumerator LoginGooglePlusTask()
	{
		PlayerPrefs.SetInt(GooglePlayGameServicesUtil.PL_PREFS_PGS_LOGIN_FLOW_PASSED, 1);
		bool googlePlusSignInFinished = false;
		GooglePlusSignInHandler callback = delegate(bool result)
		{
			googlePlusSignInFinished = true;
		};
		GooglePlayGameServicesUtil.googlePlusSignInEvent += callback;
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.tools.playgames.GPGManager");
		androidJavaClass.CallStatic("signIn", new object[0]);
		while (!googlePlusSignInFinished)
		{
			yield return null;
		}
		GooglePlayGameServicesUtil.googlePlusSignInEvent -= callback;
		yield break;
	}
	public static void LogoutGooglePlus()
	{
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.tools.playgames.PlayGamesBridge");
		androidJavaClass.CallStatic("signOut", new object[0]);
	}
	
	public static void ShowAchievements()
	{
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.tools.playgames.PlayGamesBridge");
		androidJavaClass.CallStatic("showAchievements", new object[0]);
	}
	/// <summary>
	/// Private wrappers: each forwards one achievement id, plus a step count for increments, to the
	/// Java side without any return value.
	/// </summary>
	private static void RevealAchievement(string id)
	{
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.tools.playgames.GPGManager");
		androidJavaClass.CallStatic("revealAchievement", new object[]
		{
			id
		});
	}
	
	private static void UnlockAchievement(string id)
	{
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.tools.playgames.PlayGamesBridge");
		androidJavaClass.CallStatic("unlockAchievement", new object[]
		{
			id
		});
	}
	
	private static void IncrementAchievement(string id, int numSteps)
	{
		// Sends nothing unless the game server session is logged in.
		if (!NetManager.inst.isLogin)
		{
			return;
		}
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.tools.playgames.GPGManager");
		androidJavaClass.CallStatic("incrementAchievement", new object[]
		{
			id,
			numSteps
		});
	}
	
	/// <summary>
	/// Increments an achievement and waits for the native result. The listener's object name is
	/// passed to Java so the reply can reach it, and the coroutine polls listener.recieved each
	/// frame. The reply is read as "code,id"; success needs code 0 and the echoed id to equal the
	/// requested one, e.g. "0,abc" for id "abc" gives true. int.Parse throws if the first field is
	/// not a number.
	/// </summary>
	private static IEnumerator IncrementAchievementImmediateTask(Action<bool> dst, string id, int numSteps)
	{
		// Reports failure at once when the game session is not logged in, without calling Java.
		if (!NetManager.inst.isLogin)
		{
			dst(false);
			yield break;
		}
		NativeStringMessageReciever listener = CommonUtilBase.CreateComponentObject<NativeStringMessageReciever>(string.Format("MessageReciever({0}-{1})", new object[]
		{
			"IncrementAchievementImmediate",
			UnityEngine.Random.Range(0, int.MaxValue),
			id,
			numSteps
		}));
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.tools.playgames.GPGManager");
		androidJavaClass.CallStatic("incrementAchievementImmediate", new object[]
		{
			listener.name,
			id,
			numSteps
		});
		while (!listener.recieved)
		{
			yield return null;
		}
		string[] array = listener.message.Split(new char[]
		{
			','
		});
		int result = int.Parse(array[0]);
		string a = array[1];
		bool completedSucc = result == 0 && a == id;
		dst(completedSucc);
		UnityEngine.Object.Destroy(listener);
		yield break;
	}
	/// <summary>
	/// Coroutine lock serializing step pushes. Coroutines run on Unity's main thread, so the check
	/// and the set below happen without another coroutine running in between.
	/// </summary>
	static bool isActiveSetStepIncrementalAchievementTask;
	/// <summary>
	/// True only when GameSystem.inst exists, the game session is logged in (or that check is
	/// skipped), and Google reports a signed-in player.
	/// </summary>
	private static bool isLoggedIn(bool ignoreGameLoginCheck)
	{
		bool gameLogin;
		if (ignoreGameLoginCheck)
		{
			gameLogin = true;
		}
		else
		{
			gameLogin = NetManager.inst != null && NetManager.inst.isLogin;
		}
		bool inGame = GameSystem.inst != null && gameLogin;
		bool loggedIn = inGame && GooglePlayGameServicesUtil.IsSignedInGooglePlus();
		return loggedIn;
	}
	/// <summary>
	/// Linear search of the cached sync data by Google id. It returns null when no sync has been
	/// cached or the id is not in it.
	/// </summary>
	private static AchieveInfoGoogleAndGame GetAchievementInfo(string googleAchieveId)
	{
		if (GooglePlayGameServicesUtil.achieveInfoSyncData == null)
		{
			return null;
		}
		AchieveInfoGoogleAndGame[] array = GooglePlayGameServicesUtil.achieveInfoSyncData;
		for (int i = 0; i < array.Length; i++)
		{
			AchieveInfoGoogleAndGame achieveInfoGoogleAndGame = array[i];
			if (achieveInfoGoogleAndGame.googleAchive.id == googleAchieveId)
			{
				return achieveInfoGoogleAndGame;
			}
		}
		return null;
	}
	
	
	/// <summary>
	/// Does nothing, not even calling dst, if the element's Google id has no cached record.
	/// Otherwise it delegates using the cached owner id as the expected player.
	/// </summary>
	public static IEnumerator SetStepIncrementalAchievement(Action<bool> dst, AchievementElement achieveEle, int currentStep, bool ignoreGameLoginCheck)
	{
		AchieveInfoGoogleAndGame info = GooglePlayGameServicesUtil.GetAchievementInfo(achieveEle.google_achieve_id);
		if (info == null)
		{
			yield break;
		}
		yield return GooglePlayGameServicesUtil.SetStepIncrementalAchievement(dst, info, currentStep, ignoreGameLoginCheck, GooglePlayGameServicesUtil.achieveInfoSyncDataOwnerPlayerId);
		yield break;
	}
	/// <summary>
	/// Waits for any other step push to finish, then takes the lock. It increments only when the
	/// right player is signed in and the target is ahead of Google's count: currentStep 7 with
	/// current_steps 4 sends 3 steps and, on success, records 7 locally. When nothing is sent, dst
	/// is not called.
	/// </summary>
	private static IEnumerator SetStepIncrementalAchievement(Action<bool> dst, AchieveInfoGoogleAndGame info, int currentStep, bool ignoreGameLoginCheck, string playerId)
	{
		while (GooglePlayGameServicesUtil.isActiveSetStepIncrementalAchievementTask)
		{
			yield return null;
		}
		GooglePlayGameServicesUtil.isActiveSetStepIncrementalAchievementTask = true;
		if (GooglePlayGameServicesUtil.isLoggedIn(ignoreGameLoginCheck) && !string.IsNullOrEmpty(playerId) && playerId == GooglePlayGameServicesUtil.GetSignedInPlayerId())
		{
			int addSteps = currentStep - info.googleAchive.current_steps;
			if (addSteps > 0)
			{
				yield return GameSystem.inst.StartCoroutine(GooglePlayGameServicesUtil.IncrementAchievementImmediateTask(delegate(bool isSuc)
				{
					if (isSuc)
					{
						info.SetStateSteps(currentStep);
					}
					dst(isSuc);
				}, info.googleAchive.id, addSteps));
			}
		}
		// Released on every path, including when no increment was sent.
		GooglePlayGameServicesUtil.isActiveSetStepIncrementalAchievementTask = false;
		yield break;
	}
	/// <summary>
	/// Public unlock by game element. It is a no-op unless a sync has cached a record for the
	/// element's Google id.
	/// </summary>
	public static void UnlockAchievement(AchievementElement achieveEle)
	{
		AchieveInfoGoogleAndGame achievementInfo = GooglePlayGameServicesUtil.GetAchievementInfo(achieveEle.google_achieve_id);
		if (achievementInfo == null)
		{
			return;
		}
		GooglePlayGameServicesUtil.UnlockAchievement(achievementInfo, GooglePlayGameServicesUtil.achieveInfoSyncDataOwnerPlayerId);
	}
	/// <summary>
	/// Acts only when the signed-in player is the one the data was loaded for. Standard
	/// achievements are unlocked natively only if not already unlocked. Incremental ones get their
	/// remaining steps, e.g. total 10 and current 6 sends 4. The cached record is marked unlocked
	/// in both cases even when no native call is made.
	/// </summary>
	private static void UnlockAchievement(AchieveInfoGoogleAndGame info, string playerId)
	{
		bool signedIn = GooglePlayGameServicesUtil.IsSignedInGooglePlus();
		if (!signedIn || string.IsNullOrEmpty(playerId) || playerId != GooglePlayGameServicesUtil.GetSignedInPlayerId())
		{
			return;
		}
		if (info.googleAchive.type == GoogleAchievement.TYPE_STANDARD)
		{
			if (info.googleAchive.state != GoogleAchievement.STATE_UNLOCKED)
			{
				GooglePlayGameServicesUtil.UnlockAchievement(info.googleAchive.id);
			}
			info.SetStateUnlocked();
		}
		else if (info.googleAchive.type == GoogleAchievement.TYPE_INCREMENTAL)
		{
			if (info.googleAchive.state != GoogleAchievement.STATE_UNLOCKED)
			{
				int remainingSteps = info.googleAchive.total_steps - info.googleAchive.current_steps;
				if (remainingSteps > 0)
				{
					GooglePlayGameServicesUtil.IncrementAchievement(info.googleAchive.id, remainingSteps);
				}
			}
			info.SetStateUnlocked();
		}
	}
	private static IEnumerator LoadGameAchievementsTask(Action<AchieveClearInfo[], AchieveStatus[]> dst)
	{
		// Starts an auth session only if one is not already active and ends only the one it
		// started, so an outer session is left open. The lists stay null if the API callback never
		// sets them.
		bool isRequestedAuth = !NetManager.inst.isAuthLogin;
		if (isRequestedAuth)
		{
			yield return NetManager.inst.StartAuth();
		}
		AchieveClearInfo[] gameAchieveClearInfoList = null;
		AchieveStatus[] gameAchieveStatusList = null;
		yield return CommonApi.AchiveAccountListGetStart(delegate(AchieveClearInfo[] clearInfos, AchieveStatus[] statuses)
		{
			gameAchieveClearInfoList = clearInfos;
			gameAchieveStatusList = statuses;
		});
		if (isRequestedAuth)
		{
			NetManager.inst.EndAuth();
		}
		dst(gameAchieveClearInfoList, gameAchieveStatusList);
		yield break;
	}
	/// <summary>
	/// PlayerPrefs key set to 1 when the Google login flow starts.
	/// </summary>
	public static readonly string PL_PREFS_PGS_LOGIN_FLOW_PASSED = "PL_PREF_PGS_LOGIN_FLOW_PASSED";

	/// <summary>
	/// Loads Google's achievements through a temporary receiver object, destroyed once its message
	/// is read. Expected message: first line is the player id, each further line is tab-separated
	/// id, current steps, total steps, type, state. A null message yields an empty list and null
	/// player.
	/// </summary>
	private static IEnumerator LoadGoogleAchievementsTask(Action<GoogleAchieveInfo[], string> dst)
	{
		NativeStringMessageReciever listener = new GameObject(string.Format("MessageReciever({0}-{1})", "LoadAchievements", UnityEngine.Random.Range(0, int.MaxValue))).AddComponent<NativeStringMessageReciever>();
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.tools.playgames.GPGManager");
		androidJavaClass.CallStatic("loadAchievements", new object[]
		{
			listener.name
		});
		while (!listener.recieved)
		{
			yield return null;
		}
		string playerId = null;
		string message = listener.message;
		UnityEngine.Object.Destroy(listener.gameObject);
		if (message == null)
		{
			dst(new GoogleAchieveInfo[0], null);
			yield break;
		}
		string[] lines = message.Split(new char[]
		{
			'\n'
		});
		string[] achieveLines;
		// A message with a single line yields no player id and no achievements, which later makes
		// the sync treat it as a player mismatch.
		if (lines.Length > 1)
		{
			playerId = lines[0];
			achieveLines = new string[lines.Length - 1];
			Array.Copy(lines, 1, achieveLines, 0, achieveLines.Length);
		}
		else
		{
			achieveLines = new string[0];
		}
		GoogleAchieveInfo[] achieveInfos = new GoogleAchieveInfo[achieveLines.Length];
		int lineIndex = 0;
		while (lineIndex < achieveLines.Length)
		{
			string[] fields = achieveLines[lineIndex].Split(new char[]
			{
				'\t'
			});
			GoogleAchieveInfo googleAchieveInfo = new GoogleAchieveInfo();
			// Lines with fewer than five fields still take a slot in the array, left as a default
			// GoogleAchieveInfo.
			if (fields.Length >= 5)
			{
				googleAchieveInfo.id = fields[0];
				googleAchieveInfo.type = int.Parse(fields[3]);
				googleAchieveInfo.state = int.Parse(fields[4]);
				// Only incremental achievements use the reported step counts. Others are treated
				// as one step: 1 of 1 if unlocked, 0 of 1 otherwise. int.Parse throws on
				// non-numeric fields.
				if (googleAchieveInfo.type == GoogleAchievement.TYPE_INCREMENTAL)
				{
					googleAchieveInfo.total_steps = int.Parse(fields[2]);
					googleAchieveInfo.current_steps = int.Parse(fields[1]);
				}
				else
				{
					googleAchieveInfo.total_steps = 1;
					googleAchieveInfo.current_steps = ((googleAchieveInfo.state == GoogleAchievement.STATE_UNLOCKED) ? 1 : 0);
				}
			}
			achieveInfos[lineIndex] = googleAchieveInfo;
			lineIndex++;
		}
		dst(achieveInfos, playerId);
		yield break;
	}
	/// <summary>
	/// Keeps only Google achievements whose id matches a game achievement element with a non-empty
	/// Google id, then attaches game progress to each. An achievement cleared on the game server
	/// counts as Google's total_steps. Otherwise the step count is value_a from the first status
	/// with the same achive_no, and it stays at its default if there is none. Both game lists must
	/// be non-null here.
	/// </summary>
	private static AchieveInfoGoogleAndGame[] GetAchievementsByGoogleAchieveInfos(GoogleAchieveInfo[] googleAchieveInfos, AchieveClearInfo[] gameAchieveClearInfoList, AchieveStatus[] gameAchieveStatusList)
	{
		AchievementElement[] elements = GlobalResources.GLOBAL_RESOURCES.achievementData.elements;
		CompactDictionary<string, AchievementElement> compactDictionary = new CompactDictionary<string, AchievementElement>();
		AchievementElement[] array = elements;
		for (int i = 0; i < array.Length; i++)
		{
			AchievementElement achievementElement = array[i];
			if (achievementElement != null && !string.IsNullOrEmpty(achievementElement.google_achieve_id))
			{
				compactDictionary.Add(achievementElement.google_achieve_id, achievementElement);
			}
		}
		List<AchieveInfoGoogleAndGame> list = new List<AchieveInfoGoogleAndGame>();
		for (int j = 0; j < googleAchieveInfos.Length; j++)
		{
			string googleAchieveInfoId = googleAchieveInfos[j].id;
			AchievementElement matchedElement = null;
			if (compactDictionary.TryGetValue(googleAchieveInfoId, out matchedElement))
			{
				AchieveInfoGoogleAndGame achieveInfoGoogleAndGame = new AchieveInfoGoogleAndGame();
				achieveInfoGoogleAndGame.achieveElement = matchedElement;
				achieveInfoGoogleAndGame.googleAchive = googleAchieveInfos[j];
				list.Add(achieveInfoGoogleAndGame);
			}
		}
		AchieveInfoGoogleAndGame[] result = list.ToArray();
		for (int m = 0; m < result.Length; m++)
		{
			AchieveInfoGoogleAndGame achieveInfoGoogleAndGame = result[m];
			int achive_no = achieveInfoGoogleAndGame.achieveElement.achive_no;
			AchieveClearInfo[] clearInfos = gameAchieveClearInfoList;
			for (int k = 0; k < clearInfos.Length; k++)
			{
				AchieveClearInfo achieveClearInfo = clearInfos[k];
				if (achieveClearInfo.achive_no == achive_no)
				{
					achieveInfoGoogleAndGame.isUnlockedGameAchieve = true;
					break;
				}
			}
			if (achieveInfoGoogleAndGame.isUnlockedGameAchieve)
			{
				achieveInfoGoogleAndGame.currentStepsGameAchive = achieveInfoGoogleAndGame.googleAchive.total_steps;
			}
			else
			{
				AchieveStatus[] statuses = gameAchieveStatusList;
				for (int l = 0; l < statuses.Length; l++)
				{
					AchieveStatus achieveStatus = statuses[l];
					if (achieveStatus.achive_no == achive_no)
					{
						achieveInfoGoogleAndGame.currentStepsGameAchive = achieveStatus.value_a;
						break;
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// True only when cached sync data exists and belongs to the player currently signed in, so a
	/// player switch makes earlier sync data count as uninitialized.
	/// </summary>
	public static bool IsinitializedSyncGoogleAchievements()
	{
		bool flag = GooglePlayGameServicesUtil.achieveInfoSyncData != null && !string.IsNullOrEmpty(GooglePlayGameServicesUtil.achieveInfoSyncDataOwnerPlayerId) && GooglePlayGameServicesUtil.achieveInfoSyncDataOwnerPlayerId == GooglePlayGameServicesUtil.GetSignedInPlayerId();
		return flag;
	}
	/// <summary>
	/// Runs the sync with the game-login check enabled, on GameSystem.inst.
	/// </summary>
	public static Coroutine SyncGoogleAchievement(Action<bool> dst)
	{
		return GooglePlayGameServicesUtil.SyncGoogleAchievement(dst, false);
	}
	public static Coroutine SyncGoogleAchievement(Action<bool> dst, bool ignoreGameLoginCheck)
	{
		return GameSystem.inst.StartCoroutine(GooglePlayGameServicesUtil.SyncGoogleAchievementTask(dst, ignoreGameLoginCheck));
	}
	private static bool isRunningSyncGoogleAchievementTask;
	/// <summary>
	/// Waits for any running sync, then takes the lock. It clears the cache up front, so readers
	/// see no data while loading. It loads game progress, then Google progress, and proceeds only
	/// if Google's player id matches the signed-in one. Each path resets the lock before calling
	/// dst.
	/// </summary>
	private static IEnumerator SyncGoogleAchievementTask(Action<bool> dst, bool ignoreGameLoginCheck)
	{
		while (GooglePlayGameServicesUtil.isRunningSyncGoogleAchievementTask)
		{
			yield return null;
		}
		GooglePlayGameServicesUtil.isRunningSyncGoogleAchievementTask = true;
		if (GooglePlayGameServicesUtil.isLoggedIn(ignoreGameLoginCheck))
		{
			GooglePlayGameServicesUtil.achieveInfoSyncData = null;
			GooglePlayGameServicesUtil.achieveInfoSyncDataOwnerPlayerId = null;
			AchieveClearInfo[] gameAchieveClearInfoList = null;
			AchieveStatus[] gameAchieveStatusList = null;
			yield return GameSystem.inst.StartCoroutine(GooglePlayGameServicesUtil.LoadGameAchievementsTask(delegate(AchieveClearInfo[] clearInfos, AchieveStatus[] statuses)
			{
				gameAchieveClearInfoList = clearInfos;
				gameAchieveStatusList = statuses;
			}));
			string achievePlayerId = null;
			GoogleAchieveInfo[] googleAchieveInfoList = null;
			yield return GameSystem.inst.StartCoroutine(GooglePlayGameServicesUtil.LoadGoogleAchievementsTask(delegate(GoogleAchieveInfo[] infos, string playerId)
			{
				googleAchieveInfoList = infos;
				achievePlayerId = playerId;
			}));
			string signedInPlayerId = GooglePlayGameServicesUtil.GetSignedInPlayerId();
			// The signed-in id is captured here and checked again after all pushes, to detect a
			// player switch during the awaited step pushes.
			bool playerMismatch = string.IsNullOrEmpty(achievePlayerId) || achievePlayerId != signedInPlayerId;
			bool canSync = !playerMismatch && googleAchieveInfoList != null;
			if (canSync)
			{
				GooglePlayGameServicesUtil.DebugLogAchiveInfo(gameAchieveClearInfoList, gameAchieveStatusList, googleAchieveInfoList);
				AchieveInfoGoogleAndGame[] syncData = GooglePlayGameServicesUtil.GetAchievementsByGoogleAchieveInfos(googleAchieveInfoList, gameAchieveClearInfoList, gameAchieveStatusList);
				GooglePlayGameServicesUtil.DebugLogAchiveInfo(syncData);
				// Cached before pushing, but the owner id stays null until the pushes finish, so
				// public callers cannot use this data yet.
				GooglePlayGameServicesUtil.achieveInfoSyncData = syncData;
				AchieveInfoGoogleAndGame[] achieveInfos = syncData;
				for (int i = 0; i < achieveInfos.Length; i++)
				{
					AchieveInfoGoogleAndGame achieveInfoGoogleAndGame = achieveInfos[i];
					// Standard achievements are unlocked on Google only when the game has cleared
					// them and Google has not.
					if (achieveInfoGoogleAndGame.googleAchive.type == GoogleAchievement.TYPE_STANDARD)
					{
						if (achieveInfoGoogleAndGame.isUnlockedGameAchieve)
						{
							if (achieveInfoGoogleAndGame.googleAchive.state != GoogleAchievement.STATE_UNLOCKED)
							{
								GooglePlayGameServicesUtil.UnlockAchievement(achieveInfoGoogleAndGame, achievePlayerId);
							}
						}
					}
					else if (achieveInfoGoogleAndGame.googleAchive.type == GoogleAchievement.TYPE_INCREMENTAL)
					{
						if (achieveInfoGoogleAndGame.googleAchive.state != GoogleAchievement.STATE_UNLOCKED)
						{
							// The target step count is Google's total when the game has cleared
							// the achievement, otherwise the game's progress.
							// SetStepIncrementalAchievement sends only the positive difference,
							// and its result is ignored here.
							int addSteps = 0;
							if (achieveInfoGoogleAndGame.isUnlockedGameAchieve)
							{
								addSteps = achieveInfoGoogleAndGame.googleAchive.total_steps;
							}
							else
							{
								addSteps = (int)achieveInfoGoogleAndGame.currentStepsGameAchive;
							}
							yield return GameSystem.inst.StartCoroutine(GooglePlayGameServicesUtil.SetStepIncrementalAchievement(delegate(bool isSucceeded)
							{
							}, achieveInfoGoogleAndGame, addSteps, ignoreGameLoginCheck, achievePlayerId));
						}
					}
				}
				// Keeps the cache only if the same player is still signed in after the pushes;
				// otherwise it drops the data so it cannot be applied to another player.
				if (!string.IsNullOrEmpty(signedInPlayerId) && signedInPlayerId == GooglePlayGameServicesUtil.GetSignedInPlayerId())
				{
					GooglePlayGameServicesUtil.achieveInfoSyncDataOwnerPlayerId = signedInPlayerId;
				}
				else
				{
					GooglePlayGameServicesUtil.achieveInfoSyncData = null;
					GooglePlayGameServicesUtil.achieveInfoSyncDataOwnerPlayerId = null;
				}
				GooglePlayGameServicesUtil.isRunningSyncGoogleAchievementTask = false;
				dst(true);
			}
			else
			{
				GooglePlayGameServicesUtil.isRunningSyncGoogleAchievementTask = false;
				dst(false);
			}
		}
		else
		{
			GooglePlayGameServicesUtil.isRunningSyncGoogleAchievementTask = false;
			dst(false);
		}
		yield break;
	}
	/// <summary>
	/// Returns at once when debug logging is off; otherwise it walks the merged records.
	/// </summary>
	private static void DebugLogAchiveInfo(AchieveInfoGoogleAndGame[] achieveInfos)
	{
		if (!GameSystemBase.EnableDebugLog)
		{
			return;
		}
		int infoIndex = 0;
		while (infoIndex < achieveInfos.Length)
		{
			AchieveInfoGoogleAndGame achieveInfoGoogleAndGame = achieveInfos[infoIndex];
			infoIndex++;
		}
	}
	/// <summary>
	/// Returns at once when debug logging is off; otherwise it walks the three loaded lists, so
	/// none of them may be null on that path.
	/// </summary>
	private static void DebugLogAchiveInfo(AchieveClearInfo[] gameAchieveClearInfoList, AchieveStatus[] gameAchieveStatusList, GoogleAchieveInfo[] googleAchieveInfoList)
	{
		if (!GameSystemBase.EnableDebugLog)
		{
			return;
		}
		int clearIndex = 0;
		while (clearIndex < gameAchieveClearInfoList.Length)
		{
			AchieveClearInfo clearInfo = gameAchieveClearInfoList[clearIndex];
			clearIndex++;
		}
		int statusIndex = 0;
		while (statusIndex < gameAchieveStatusList.Length)
		{
			AchieveStatus status = gameAchieveStatusList[statusIndex];
			statusIndex++;
		}
		int infoIndex = 0;
		while (infoIndex < googleAchieveInfoList.Length)
		{
			GoogleAchieveInfo info = googleAchieveInfoList[infoIndex];
			infoIndex++;
		}
	}
	public static void ShowAllLeaderboards()
	{
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.tools.playgames.GPGManager");
		androidJavaClass.CallStatic("showAllLeaderboards", new object[0]);
	}
	/// <summary>
	/// Silently drops the score when no player is signed in or the feature is disabled.
	/// </summary>
	public static void submitLeaderboardScore(string leaderboardId, long score)
	{
		if (!GooglePlayGameServicesUtil.IsSignedInGooglePlus())
		{
			return;
		}
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.tools.playgames.GPGManager");
		androidJavaClass.CallStatic("submitLeaderboardScore", new object[]
		{
			leaderboardId,
			score
		});
	}
}
