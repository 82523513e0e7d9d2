// Stand-in for the Android in-app billing plug-in's GoogleIABManager: the store's answers as events, raised from Update.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Raises the store's answers as static events. Post queues each answer and, when needed, creates
/// the one manager object, which is kept across scene loads. Update then runs every queued answer
/// in order on a later frame, until the queue is empty.
/// </summary>
public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	static GoogleIABManager instance;
	static readonly Queue<Action> pending = new Queue<Action>();

	/// <summary>Queues an answer; like the device's store it arrives on a later frame.</summary>
	internal static void Post(Action answer)
	{
		lock (pending)
		{
			pending.Enqueue(answer);
		}
		if (instance == null)
		{
			GameObject go = new GameObject("GoogleIABManager");
			instance = go.AddComponent<GoogleIABManager>();
			DontDestroyOnLoad(go);
		}
	}

	internal static void ClearPending()
	{
		lock (pending)
		{
			pending.Clear();
		}
	}

	void Update()
	{
		while (true)
		{
			Action answer;
			lock (pending)
			{
				if (pending.Count == 0)
				{
					return;
				}
				answer = pending.Dequeue();
			}
			answer();
		}
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void RaiseBillingNotSupported(string error) { if (billingNotSupportedEvent != null) billingNotSupportedEvent(error); }
	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }
	internal static void RaiseQueryInventoryFailed(string error) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }
	internal static void RaisePurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
	internal static void RaisePurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
	internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
	internal static void RaiseConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
}
