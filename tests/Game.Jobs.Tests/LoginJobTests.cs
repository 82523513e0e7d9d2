using System;
using UnityEngine;
using Xunit;

// Login: a second start of the same device from the title (BootManager.StartPreUserData -> StartPreAuth ->
// StartVersionCheck ... PageAuth -> Home), the pre-check's refusal of a player id the server does not know, and the daily
// rollover that Home's own day check runs (the generic dialog, then PageDailyUpdate's version check scene).
// A pre-auth with another device's key (StartPreAccount, then the data choice or the backup id) runs in TitleJobTests.
public class LoginJobTests
{
	static int Count(string text)
	{
		lock (Client.ServerLog) return Client.ServerLog.FindAll(l => l.Contains(text)).Count;
	}

	// No sortie is left open on the server, so the start offers no comeback.
	static void NoBattleLeft()
	{
		Setup.Server(a => a.battle = null);
	}

	[Fact]
	public void SecondStartOfTheSameDeviceReachesTheSamePlayer()
	{
		Client.Boot();
		int uid = Client.Go.playerInfo.userId;
		int auths = Count("login/pre/auth -> res 0"), logins = Count("player/getdata -> res 0");
		NoBattleLeft();
		Title.ToTitle();
		Title.StartToHome();
		Assert.True(Client.Logged("login/pre/userdata -> res 0"));
		Assert.Equal(auths + 1, Count("login/pre/auth -> res 0"));
		Assert.True(Count("player/getdata -> res 0") > logins);
		Assert.Equal(uid, Client.Go.net.userId);
		Assert.Equal("Mira", Client.Go.playerInfo.name);
	}

	[Fact]
	public void PreUserDataOfAnUnknownPlayerFails()
	{
		Client.Boot();
		int uid = Client.Go.playerInfo.userId;
		NoBattleLeft();
		Title.ToTitle();
		// the device holds a player id the server does not know
		Client.Go.playerInfo.userId = 999999;
		try
		{
			Title.Tap("OnButtonTitleStart");
			Title.RunTo(BootManager.BootTransitMode.GenericDialog);
			Assert.True(Client.Logged("login/pre/userdata -> res 2"));
			Title.Tap("OnPressGenericDialogBack");
			Title.RunTo(BootManager.BootTransitMode.Title);
		}
		finally
		{
			Client.Go.playerInfo.userId = uid;
		}
		Title.StartToHome();
		Assert.Equal(uid, Client.Go.net.userId);
	}

	[Fact]
	public void DailyRolloverRunsTheLoginSequenceAgain()
	{
		Client.Boot();
		NoBattleLeft();
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
		int baseinfo = Count("login/baseinfo"), bonus = Count("login/loginbonus/bonusinfo -> res 0");
		// the day has changed since the last login
		Client.Go.lastDate = DateTime.Now.AddDays(-2);
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.GenericDialog);
		Client.Tap("OnPressGenericDialogOk");
		Assert.True(Title.RunClosingNotices(() => Client.Go.transitMode == TransitMode.Home && PlayerTaps.Idle(), 3000),
			"at " + Client.Go.transitMode + " after the daily update");
		Assert.True(Count("login/baseinfo") > baseinfo);
		Assert.Equal(bonus + 1, Count("login/loginbonus/bonusinfo -> res 0"));
		Assert.False(Client.Go.IsRollOverData());
	}
}
