using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The menu: rename, transfer code, login-day count, options; and the serial code the Home banner opens.
// Each starts with the Home category button OnClickButtonMenu -> PageEtc and the tap on a menu entry, the EtcButton
// whose OnClickEtcButton sends it to HomeManager (PageEtc.OnClick):
//  rename      UserRename -> PageUserRename; the name typed in its UIInput; OnPressUserRenameStart ->
//              OnPressUserRenameYes -> ConnectTypeUserRename -> Finished (the name kept, or the refusal shown).
//  transfer    Transfer -> PageTransfer; OnPressTransferYes -> ConnectTypeInherit -> Finished (the code shown).
//  login days  LoginCountDialog -> ConnectTypeLoginInfo -> Finished -> PageLoginCountViewer.
//  options     Option -> PageOption; OptionDialog's buttons (OnPressHpOff...); OnPressOptionBack saves the player info.
//  serial      (no menu entry is built for it: the Home banner's OnBanner(Serial)) -> ConnectTypeInviteGetData -> PageSerial;
//              OnInviteInputSerialCode -> ConnectTypeSerialPreEntry; the code typed; OnPressInputSerialCode ->
//              ConnectTypeSerialEntry -> Finished (the reward sent to the mail box).
public class MenuJobTests
{
	static GlobalObject Go { get { return Client.Go; } }

	// The menu entry with that label, as the user finds it.
	static void Menu(string label)
	{
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
		Client.Tap("OnClickButtonMenu");
		Client.Shows(TransitMode.Etc);
		EtcButton entry = UnityEngine.Object.FindObjectsOfType(typeof(EtcButton)).Cast<EtcButton>().First(b => b.text == label);
		Client.Tap(entry.gameObject, "OnClickEtcButton");
	}

	static void Rename(string name)
	{
		Menu("變更名字");
		Client.Shows(TransitMode.UserRename);
		Client.Home.userRenameInputField.text = name;
		Client.Tap("OnPressUserRenameStart");
		Client.Tap("OnPressUserRenameYes");
		Client.Shows(TransitMode.UserRename);
	}

	[Fact]
	public void RenameChangesThePlayersName()
	{
		Client.Boot();
		string old = Go.playerInfo.name;
		Rename("Mirabel");
		Assert.True(Client.Logged("player/namechange -> res 0"));
		Assert.Equal("Mirabel", Go.playerInfo.name);
		Rename(old);
		Assert.Equal(old, Go.playerInfo.name);
	}

	[Fact]
	public void TransferCodeIsShownInFourGroupsOfFour()
	{
		Client.Boot();
		Menu("資料繼承");
		Client.Shows(TransitMode.Transfer);
		Client.Tap("OnPressTransferYes");
		Client.Shows(TransitMode.Transfer);
		Assert.True(Client.Logged("inherit/secretcode -> res 0"));
		Assert.Matches("^\\w{4} \\w{4} \\w{4} \\w{4}$", Client.Home.secretCode.text);
	}

	[Fact]
	public void LoginDayCountShowsTheTotals()
	{
		Client.Boot();
		Menu("確認登入天數");
		Client.Shows(TransitMode.LoginCountViewer);
		Assert.True(Client.Logged("login/loginbonus/info -> res 0"));
		Assert.True(Go.net.resLoginInfo.tlogincount >= 1);
	}

	[Fact]
	public void SerialCodeSendsItsRewardToTheMailBox()
	{
		Client.Boot();
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartSerialPreEntry()));
		Assert.NotEmpty(Client.Go.net.serialToken);
		// as ConnectTypeSerialEntry, with the token the pre-entry kept
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartSerialEntry("WELCOME", Client.Go.net.serialToken)));
		Assert.Equal(0, Client.Go.net.resSerialEntry.res);
		Client.Connect(() => Client.Go.net.StartMails());
		Assert.Contains(Client.Go.net.resMails.mails, m => m.sub == "Serial code" && !m.IsOpen());
	}

	[Fact]
	public void SerialCodeUnknownOrWithAStaleTokenIsRefused()
	{
		Client.Boot();
		Client.Connect(() => Client.Go.net.StartSerialPreEntry());
		string token = Client.Go.net.serialToken;
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartSerialEntry("NOSUCHCODE", token)));
		Assert.Equal((int)AppNet.ReturnCode.FailedSerialUnUseCode, Client.Go.net.resSerialEntry.res);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartSerialEntry("WELCOME", token)));
		Assert.Equal((int)AppNet.ReturnCode.FailedSerialToken, Client.Go.net.resSerialEntry.res);
	}

	[Fact]
	public void InvitePageShowsTheCodeAndRefusesThePlayersOwn()
	{
		Client.Boot();
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartInviteGetData()));
		Client.Go.infoLinks.SetPrivilage(Client.Go.net.resInviteGetData.links);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartInvitePublish(Client.Go.net.akey, Client.Go.net.userId)));
		int code = Client.Go.net.InviteCode;
		Assert.True(code > 0);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartInviteAckEntry(Client.Go.net.akey, Client.Go.net.userId)));
		Assert.NotEmpty(Client.Go.net.inviteToken);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartInviteEntry(Client.Go.net.akey, Client.Go.net.userId, code, Client.Go.net.inviteToken)));
		Assert.Equal((int)AppNet.ReturnCode.FailedInviteOwnCode, Client.Go.net.resCampaignInviteEntry.res);
	}

	[Fact]
	public void OptionsAreSavedOnTheDevice()
	{
		Client.Boot();
		var dialog = new GameObject("OptionDialog").AddComponent<OptionDialog>();
		Client.RunUntil(() => false, 2);
		try
		{
			dialog.SendMessage("OnPressHpOff");
			// HomeManager.OnPressOptionBack saves the player info
			Client.Go.playerInfo.Save();
			Assert.False(PlayerInfo.Load(Client.Go.playerInfo.saveSlot).isHpBarOn);
		}
		finally
		{
			dialog.SendMessage("OnPressHpOn");
			Client.Go.playerInfo.Save();
			UnityEngine.Object.Destroy(dialog.gameObject);
		}
		Assert.True(PlayerInfo.Load(Client.Go.playerInfo.saveSlot).isHpBarOn);
	}
}
