using System.Collections.Generic;
using Xunit;

// The Home header buttons: the mail box (list, open one, take all) and the hunter report.
// Each starts with the header button's tap, sent to HomeManager:
//  mail box    OnPressPresent -> ConnectTypeMails -> Finished -> PageMailViewer; OnClickMailViewPlate (a MailPlate) ->
//              ConnectTypeMailDetails -> Finished -> PageMailDetail(One); OnPressReceiveAllMails (the warning) ->
//              OnPressWarningMailGetAllYes -> ConnectTypeMailGetAll -> Finished -> PageMailDetail(All), or the "no
//              presents" dialog when nothing was taken.
//  report      OnPressHunterReport -> ConnectTypeHunterReportGetList -> Finished -> PageHunterReport.
public class MailJobTests
{
	// A present put in the mail box through the game's debug channel; the client reloads the player data after it.
	static void Present(string kind, int amount, int bonusId)
	{
		var param = new Dictionary<string, string> { { "kind", kind }, { "amount", amount.ToString() }, { "bonusId", bonusId.ToString() } };
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartDebug("addmail", param)));
	}

	// ConnectTypeMails: the list, keeping the unopened mails.
	static void OpenMailBox()
	{
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartMails()));
		Client.Go.ApplyMailInfos(Client.Go.net.resMails);
	}

	[Fact]
	public void MailBoxListsTheUnopenedMails()
	{
		Client.Boot();
		Present("ring", 500, 2);
		OpenMailBox();
		Assert.True(Client.Logged("player/mails/list -> res 0"));
		Assert.Contains(Client.Go.net.resMails.mails, m => m.sub == "Welcome");
		Assert.NotEmpty(Client.Go.messages);
		Assert.All(Client.Go.messages, m => Assert.False(m.IsOpen()));
	}

	[Fact]
	public void OpeningAMailReceivesItsItem()
	{
		Client.Boot();
		Present("ring", 500, 2);
		OpenMailBox();
		ResMails mail = Client.Go.messages[Client.Go.messages.Count - 1];
		int money = Client.Go.playerInfo.money;
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartMailDetail(mail.id)));
		// as ConnectTypeMailDetails and PageMailDetail.ApplyOne
		Assert.Equal(0, Client.Go.net.resMailDetail.res);
		Client.Go.messages.Remove(mail);
		Client.Go.ApplyLoginBonus(Client.Go.net.resMailDetail);
		Assert.Equal(money + 500, Client.Go.playerInfo.money);
		OpenMailBox();
		Assert.DoesNotContain(Client.Go.messages, m => m.id == mail.id);
	}

	[Fact]
	public void TakingAllReceivesEveryMail()
	{
		Client.Boot();
		Present("jewel", 2, 1);
		Present("ring", 300, 2);
		OpenMailBox();
		int count = Client.Go.messages.Count;
		int gem = Client.Go.playerInfo.gem, money = Client.Go.playerInfo.money;
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartMailGetAll(Client.Go.messages.Count, Client.Go.homeMailFilter.GetFilterBit())));
		// as ConnectTypeMailGetAll and PageMailDetail.ApplyAll
		ResMailGetAll res = Client.Go.net.resMailGetAll;
		Assert.Equal(count, res.num);
		Client.Go.messages.Clear();
		Client.Go.ApplyAllGetMails(res);
		Assert.True(Client.Go.playerInfo.gem >= gem + 2);
		Assert.True(Client.Go.playerInfo.money >= money + 300);
		OpenMailBox();
		Assert.Empty(Client.Go.messages);
	}

	[Fact]
	public void TakingAllFromAnEmptyBoxReceivesNothing()
	{
		Client.Boot();
		Client.Connect(() => Client.Go.net.StartMailGetAll(100, 0));
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartMailGetAll(100, 0)));
		// ConnectTypeMailGetAll shows the "no presents" dialog for num 0
		Assert.Equal(0, Client.Go.net.resMailGetAll.num);
	}

	[Fact]
	public void HunterReportListsTheSubjects()
	{
		Client.Boot();
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartHunterReportGetList()));
		// as ConnectTypeHunterReportGetList
		ResHunterReportGetList res = Client.Go.net.resHunterReportGetList;
		Assert.Equal(0, res.res);
		Client.Go.homeHunterReportManager = new HomeHunterReportManager(res);
		Client.Go.playerInfo.numNewMails = res.new_mail;
		Assert.Equal(res.missions.Length, Client.Go.homeHunterReportManager.missions.Count);
		Assert.True(Client.Logged("player/subject/getlist -> res 0"));
	}
}
