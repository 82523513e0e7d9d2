using System;
using UnityEngine;
using Xunit;

// Login: a second start of the same device (the pre-checks and the auth of PageAuth), its failure codes, and the
// daily rollover that runs the login sequence again from Home.
public class LoginJobTests
{
	[Fact]
	public void SecondStartOfTheSameDeviceReachesTheSamePlayer()
	{
		Client.Boot();
		int uid = Client.Go.playerInfo.userId;
		// as BootManager.StartPreUserData -> StartPreAuth -> StartAuth -> StartLogin
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartPreUserData(uid)));
		Assert.Equal(0, Client.Go.net.resPreUserData.res);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartPreAuth(uid, Client.Go.authckey)));
		Assert.Equal(0, Client.Go.net.resPreAuth.res);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartAuth()));
		Assert.Equal(0, Client.Go.net.signUpRes);
		Assert.Equal(uid, Client.Go.net.userId);
		Assert.True(Client.Logged("login/pre/auth -> res 0"));
		// the player id stays, so StartLogin goes on to PageAuth.LoadData without a backup restore
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartGetPlayerData()));
		Assert.Equal("Mira", Client.Go.net.resGetPlayerData.name);
	}

	[Fact]
	public void PreAuthWithAnotherDeviceKeyIsSentToTheAccountCheck()
	{
		Client.Boot();
		int uid = Client.Go.playerInfo.userId;
		string device = Client.Go.authckey;
		try
		{
			// the pre-check sends the device's own key (AppNet.CreatePostParamPreAuth)
			Client.Go.authckey = "another-device";
			Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartPreAuth(uid, Client.Go.authckey)));
			// BootManager.preAuthSuccess: a nonzero code goes to StartPreAccount, which knows no account for this key
			Assert.Equal((int)AppNet.ReturnCode.PreAuthUserMissing, Client.Go.net.resPreAuth.res);
			Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartPreAccount(Client.Go.authckey)));
			Assert.Equal((int)AppNet.ReturnCode.PreAuthNull, Client.Go.net.resPreAccount.res);
		}
		finally
		{
			Client.Go.authckey = device;
		}
	}

	[Fact]
	public void PreUserDataOfAnUnknownPlayerFails()
	{
		Client.Boot();
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartPreUserData(999999)));
		// BootManager.preUserDataSuccess shows the pre-auth failure dialog for a nonzero code
		Assert.NotEqual(0, Client.Go.net.resPreUserData.res);
	}

	[Fact]
	public void DailyRolloverRunsTheLoginSequenceAgain()
	{
		Client.Boot();
		Client.Go.lastDate = DateTime.Now.AddDays(-2);
		Assert.True(Client.Go.IsRollOverData());
		int before = Client.ServerLog.FindAll(l => l.Contains("login/baseinfo")).Count;
		// as PageDailyUpdate.LoadVersionCheck
		bool done = false, failed = false;
		Application.LoadLevelAdditive("VersionCheck");
		Client.RunUntil(() => SceneConnect.Instance != null, 10);
		SceneConnect.Instance.callbackForSuccess = () => done = true;
		SceneConnect.Instance.callbackForError = () => failed = true;
		SceneConnect connect = SceneConnect.Instance;
		// the player closes the notice page, the login bonus and the friend-point notice whenever they are up
		Client.RunUntil(() =>
		{
			if (Time.frameCount % 15 == 0 && !done && !failed)
			{
				var notice = UnityEngine.Object.FindObjectOfType(typeof(WebViewWindow)) as WebViewWindow;
				if (notice != null)
					notice.CloseURL();
				connect.SendMessage("OnButtonLoginBonus");
				connect.SendMessage("OnButtonFriend");
			}
			return done || failed;
		}, 1500, true);
		Assert.True(done);
		Assert.True(Client.ServerLog.FindAll(l => l.Contains("login/baseinfo")).Count > before);
		Assert.True(Client.Logged("login/loginbonus/bonusinfo -> res 0"));
		Assert.False(Client.Go.IsRollOverData());
	}
}
