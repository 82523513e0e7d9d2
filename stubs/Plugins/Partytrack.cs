// Stand-in for the Party Track ad-tracking SDK's Partytrack: records what it was asked.
using System.Collections.Generic;

public static class Partytrack
{
	static readonly List<string> requests = new List<string>();

	/// <summary>What the SDK was asked, oldest first ("start:1", "event:tutorial", "payment:gem,120,JPY,1", ...).</summary>
	public static IList<string> Requests
	{
		get { lock (requests) { return requests.ToArray(); } }
	}

	public static void start(int appId, string appKey)
	{
		Record("start:" + appId);
	}

	public static void sendEvent(int eventId)
	{
		Record("event:" + eventId);
	}

	public static void sendEvent(string eventName)
	{
		Record("event:" + eventName);
	}

	public static void sendPayment(string itemName, float itemPrice, string itemPriceCurrency, int itemNum)
	{
		Record(string.Format(System.Globalization.CultureInfo.InvariantCulture, "payment:{0},{1},{2},{3}", itemName, itemPrice, itemPriceCurrency, itemNum));
	}

	public static void ResetForTests()
	{
		lock (requests)
		{
			requests.Clear();
		}
	}

	static void Record(string request)
	{
		lock (requests)
		{
			requests.Add(request);
		}
	}
}
