// Stand-in for the Growthbeat SDK (Growthbeat and GrowthPush): push registration, tags and events, recorded.
using System.Collections.Generic;

public class Growthbeat
{
	static readonly Growthbeat instance = new Growthbeat();

	public static Growthbeat GetInstance()
	{
		return instance;
	}

	public void Initialize(string applicationId, string credentialId)
	{
		GrowthPush.Record("initialize:" + applicationId);
	}
}

public class GrowthPush
{
	static readonly GrowthPush instance = new GrowthPush();
	static readonly List<string> requests = new List<string>();

	/// <summary>What the SDK was asked, oldest first ("tag:OS=Android", "event:StartTutorial=", ...).</summary>
	public static IList<string> Requests
	{
		get { lock (requests) { return requests.ToArray(); } }
	}

	public static GrowthPush GetInstance()
	{
		return instance;
	}

	public void RequestDeviceToken(string senderId)
	{
		Record("requestDeviceToken:" + senderId);
	}

	public void SetTag(string name, string value)
	{
		Record("tag:" + name + "=" + value);
	}

	public void TrackEvent(string name, string value)
	{
		Record("event:" + name + "=" + value);
	}

	public static void ResetForTests()
	{
		lock (requests)
		{
			requests.Clear();
		}
	}

	internal static void Record(string request)
	{
		lock (requests)
		{
			requests.Add(request);
		}
	}
}
