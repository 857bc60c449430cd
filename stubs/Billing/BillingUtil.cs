// Stands in for the app-store billing plugin that the game's BillingUtil wraps (Google Play /
// App Store in-app purchase). No store is reachable here: it connects, but every purchase
// answers unpaid, so there is never a receipt to consume. Only a test's own call to
// AddPendingReceipt makes a receipt wait, as a finished store purchase would.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class BillingUtil
{
	private static readonly List<string> pendingReceipts = new List<string>();
	private static bool isInitialized;

	/// <summary>True between InitBilling and CloseBilling.</summary>
	public static bool IsInitialized { get { return isInitialized; } }

	/// <summary>Connects to the store; dst gets whether the connection stands.</summary>
	public static IEnumerator InitBilling(Action<bool> dst, MonoBehaviour mono)
	{
		isInitialized = true;
		yield return null;
		if (dst != null)
		{
			dst(true);
		}
	}

	public static void CloseBilling()
	{
		isInitialized = false;
	}

	/// <summary>A receipt of a finished store purchase that has not yet been consumed.</summary>
	public static bool ExistUnpaidReceipt()
	{
		lock (pendingReceipts)
		{
			return pendingReceipts.Count > 0;
		}
	}

	/// <summary>Asks the store to deliver transactions it holds; this store holds none.</summary>
	public static void FireUpdateTransactions()
	{
	}

	/// <summary>Consumes every waiting receipt; dst gets whether all were consumed.</summary>
	public static IEnumerator RequestConsumeAllTask(Action<bool> dst)
	{
		yield return null;
		lock (pendingReceipts)
		{
			pendingReceipts.Clear();
		}
		if (dst != null)
		{
			dst(true);
		}
	}

	/// <summary>For tests only: makes a finished purchase of productId wait to be consumed.</summary>
	public static void AddPendingReceipt(string productId)
	{
		lock (pendingReceipts)
		{
			pendingReceipts.Add(productId);
		}
	}
}
