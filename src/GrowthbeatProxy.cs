/*
 * Initialises push notifications when the component wakes and forwards tags and events to
 * GrowthPush, using each enum member's name as the tag or event name.
 */
using UnityEngine;

/// <summary>
/// Growthbeat（プッシュ通知）の窓口. GlobalObject が常駐させる.
/// </summary>
public class GrowthbeatProxy : MonoBehaviour
{
	/// <summary>タグの種類</summary>
	public enum ePushTag
	{
		CLIENT_VERSION,
		AppVersion,
		DeviceModel,
		OS,
	}

	/// <summary>イベントの種類</summary>
	public enum ePushEvent
	{
		StartTutorial,
	}

	/// <summary>アプリケーションID（Growthbeatの設定値）</summary>
	const string APPLICATION_ID = "<growthbeat-application-id>";
	/// <summary>クレデンシャルID（Growthbeatの設定値）</summary>
	const string CREDENTIAL_ID = "<growthbeat-credential-id>";
	/// <summary>送信者ID（プッシュ通知の設定値）</summary>
	const string SENDER_ID = "<push-sender-id>";

	/// <summary>プッシュ通知の受け取り設定を表すタグ名</summary>
	const string TAG_PUSH = "Push";

	void Awake()
	{
		Growthbeat.GetInstance().Initialize(APPLICATION_ID, CREDENTIAL_ID);
		GrowthPush.GetInstance().RequestDeviceToken(SENDER_ID);
	}

	public static void SetTag(ePushTag tag, string value)
	{
		// The tag name is the enum member's name, so ePushTag.OS sends the tag "OS"; renaming a
		// member changes the tag that is sent.
		GrowthPush.GetInstance().SetTag(tag.ToString(), value);
	}

	public static void setTrackEvent(ePushEvent pushEvent, string value)
	{
		GrowthPush.GetInstance().TrackEvent(pushEvent.ToString(), value);
	}

	/// <summary>
	/// プッシュ通知の受け取りを切り替える. 配信側はタグで対象を絞る.
	/// </summary>
	public static void pushSwitch(bool isOn)
	{
		// The on/off state goes into the Push tag as the string "on" or "off".
		GrowthPush.GetInstance().SetTag(TAG_PUSH, isOn ? "on" : "off");
	}
}
