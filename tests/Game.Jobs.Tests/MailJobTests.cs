using System.Linq;
using UnityEngine;
using Xunit;

// The Home header buttons: the mail box (list, open one, take all) and the hunter report. Each starts with the header
// button's tap, sent to HomeManager:
//  mail box    OnPressPresent -> ConnectTypeMails -> Finished -> PageMailViewer; OnClickMailViewPlate (a MailPlate) ->
//              ConnectTypeMailDetails -> Finished -> PageMailDetail(One); OnPressReceiveAllMails (the warning) ->
//              OnPressWarningMailGetAllYes -> ConnectTypeMailGetAll -> Finished -> PageMailDetail(All).
//  report      OnPressHunterReport -> ConnectTypeHunterReportGetList -> Finished -> PageHunterReport.
public class MailJobTests
{
	static GlobalObject Go { get { return Client.Go; } }

	// A present waiting in the mail box on the server.
	static void Present(string kind, int amount, int bonusId)
	{
		Setup.Server(a => a.AddMail("Present", "", kind, 0, amount, bonusId));
	}

	static void OpenMailBox()
	{
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
		Client.Tap("OnPressPresent");
		Client.Shows(TransitMode.MailView);
	}

	[Fact]
	public void MailBoxListsTheUnopenedMails()
	{
		Client.Boot();
		Present("ring", 500, 2);
		OpenMailBox();
		Assert.True(Client.Logged("player/mails/list -> res 0"));
		Assert.Contains(Go.messages, m => m.sub == "Present" && !m.IsOpen());
	}

	[Fact]
	public void OpeningAMailReceivesItsItem()
	{
		Client.Boot();
		Setup.Server(a => a.mails.Clear());
		Present("ring", 500, 2);
		OpenMailBox();
		int id = Go.messages.Single().id, money = Go.playerInfo.money;
		MailPlate plate = Object.FindObjectsOfType(typeof(MailPlate)).Cast<MailPlate>().First(p => p.index == 0 && p.gameObject.activeInHierarchy);
		Client.Tap(plate.gameObject, "OnClickPlateButton");
		Client.Shows(TransitMode.MailDetail);
		Assert.True(Client.Logged("player/mails/view -> res 0"));
		Assert.Equal(money + 500, Go.playerInfo.money);
		Assert.DoesNotContain(Go.messages, m => m.id == id);
	}

	[Fact]
	public void TakingAllReceivesEveryMail()
	{
		Client.Boot();
		Present("jewel", 2, 1);
		Present("ring", 300, 2);
		OpenMailBox();
		int gem = Go.playerInfo.gem, money = Go.playerInfo.money;
		Client.Tap("OnPressReceiveAllMails");
		Client.Tap("OnPressWarningMailGetAllYes");
		Client.Shows(TransitMode.MailDetail);
		Assert.True(Client.Logged("player/mails/getallmail -> res 0"));
		Assert.True(Go.playerInfo.gem >= gem + 2);
		Assert.True(Go.playerInfo.money >= money + 300);
		Assert.Empty(Go.messages);
	}

	[Fact]
	public void HunterReportListsTheSubjects()
	{
		Client.Boot();
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
		Client.Tap("OnPressHunterReport");
		Client.Shows(TransitMode.HunterReport);
		Assert.True(Client.Logged("player/subject/getlist -> res 0"));
		Assert.Equal(Go.net.resHunterReportGetList.missions.Length, Go.homeHunterReportManager.missions.Count);
	}
}
