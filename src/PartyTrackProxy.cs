/*
 * Starts the PartyTrack SDK when the component starts, and passes tutorial completion and payment
 * events to it through static methods that need no instance.
 */
using UnityEngine;

/// <summary>
/// PartyTrack（広告効果測定）の窓口. GlobalObject が常駐させる.
/// </summary>
public class PartyTrackProxy : MonoBehaviour
{
	/// <summary>アプリID（PartyTrackの設定値）</summary>
	const int APP_ID = 0;
	/// <summary>アプリキー（PartyTrackの設定値）</summary>
	const string APP_KEY = "<partytrack-app-key>";

	/// <summary>チュートリアル完了のイベント名</summary>
	const string EVENT_TUTORIAL_FINISHED = "tutorial_finished";

	void Start()
	{
		Partytrack.start(APP_ID, APP_KEY);
	}

	/// <summary>
	/// チュートリアル完了を送る.
	/// </summary>
	public static void SendTutorialFinished()
	{
		Partytrack.sendEvent(EVENT_TUTORIAL_FINISHED);
	}

	/// <summary>
	/// 課金を送る.
	/// </summary>
	public static void SendPayment(string itemName, float price, string currency, int count)
	{
		// Passed on as given; PurchaseManager always sends a count of 1.
		Partytrack.sendPayment(itemName, price, currency, count);
	}
}
