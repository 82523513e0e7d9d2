using System;
using UnityEngine;
using Xunit;

// The menu: rename, transfer code, login-day count, serial code and invitation, options.
// Each starts with the Home category button OnClickButtonMenu -> PageEtc and the tap on a menu entry, OnClickEtcButton
// (an EtcButton, PageEtc.OnClick), sent to HomeManager:
//  rename      UserRename -> PageUserRename; the name typed in its UIInput; OnPressUserRenameStart ->
//              OnPressUserRenameYes -> ConnectTypeUserRename -> Finished (the name kept, or the refusal shown).
//  transfer    Transfer -> PageTransfer; OnPressTransferYes -> ConnectTypeInherit -> Finished (the code shown).
//  login days  LoginCountDialog -> ConnectTypeLoginInfo -> Finished -> PageLoginCountViewer.
//  serial      (no menu entry is built for it: the Home banner's OnBanner(Serial)) -> ConnectTypeInviteGetData -> PageSerial; OnInviteInputSerialCode -> ConnectTypeSerialPreEntry;
//              the code typed; OnPressInputSerialCode -> ConnectTypeSerialEntry -> Finished (reward to the mail box).
//              Invite: OnInviteOutCode -> ConnectTypeInvitePublish; OnInviteInPutCode -> ConnectTypeInviteAckEntry;
//              OnPressSerialStart -> ConnectTypeInviteEntry.
//  options     Option -> PageOption; OptionDialog's buttons (OnPressHpOff...); OnPressOptionBack saves the player info.
public class MenuJobTests
{
	// as ConnectTypeUserRename: the name the server returns is kept on success
	static int Rename(string name)
	{
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartUserRename(name)));
		if (Client.Go.net.resNameChange.res == 0)
			Client.Go.playerInfo.name = Client.Go.net.resNameChange.name;
		return Client.Go.net.resNameChange.res;
	}

	[Fact]
	public void RenameChangesThePlayersName()
	{
		Client.Boot();
		string old = Client.Go.playerInfo.name;
		try
		{
			Assert.Equal(0, Rename("Mirabel"));
			Assert.Equal("Mirabel", Client.Go.playerInfo.name);
			Assert.True(Client.Logged("player/namechange -> res 0"));
		}
		finally
		{
			Rename(old);
		}
	}

	[Fact]
	public void RenameToABannedOrTakenNameIsRefused()
	{
		Client.Boot();
		string old = Client.Go.playerInfo.name;
		Assert.Equal((int)AppNet.ReturnCode.RenameError, Rename("admin7"));
		Assert.Equal((int)AppNet.ReturnCode.RenameError, Rename("Aster"));
		Assert.Equal(old, Client.Go.playerInfo.name);
	}

	[Fact]
	public void TransferCodeIsIssuedInFourGroupsOfFour()
	{
		Client.Boot();
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartInherit(Client.Go.net.akey, Client.Go.net.userId)));
		ResInherit res = Client.Go.net.resInherit;
		Assert.Equal(0, res.res);
		// HomeManager.TransferYesProxy splits the code with a space before every fourth character
		string shown = res.code;
		for (int i = 0; i < 3; i++)
			shown = shown.Insert(4 + i * 5, " ");
		Assert.Equal(19, shown.Length);
		int today = DateTime.UtcNow.Year * 10000 + DateTime.UtcNow.Month * 100 + DateTime.UtcNow.Day;
		Assert.True(res.date > today);
	}

	[Fact]
	public void LoginDayCountShowsTheTotals()
	{
		Client.Boot();
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartLoginInfo()));
		ResLoginInfo res = Client.Go.net.resLoginInfo;
		Assert.True(res.tlogincount >= 1);
		Assert.NotEmpty(res.tbonus.bonus);
		Assert.True(Client.Logged("login/loginbonus/info -> res 0"));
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
