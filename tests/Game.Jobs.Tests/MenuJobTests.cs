using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The menu: rename, transfer code, login-day count, options; and the serial and invite codes the Home banner opens.
// Each starts with the Home category button OnClickButtonMenu -> PageEtc and the tap on a menu entry, the EtcButton
// whose OnClickEtcButton sends it to HomeManager (PageEtc.OnClick):
//  rename      UserRename -> PageUserRename; the name typed in its UIInput; OnPressUserRenameStart ->
//              OnPressUserRenameYes -> ConnectTypeUserRename -> Finished (the name kept, or the refusal shown).
//  transfer    Transfer -> PageTransfer; OnPressTransferYes -> ConnectTypeInherit -> Finished (the code shown).
//  login days  LoginCountDialog -> ConnectTypeLoginInfo -> Finished -> PageLoginCountViewer.
//  options     Option -> PageOption; OptionDialog's buttons (OnPressHpOff...); OnPressOptionBack saves the player info.
//  serial      (the menu builds no entry for it) the Home banner's OnBanner(Serial) -> ConnectTypeInviteGetData -> PageSerial;
//              its link buttons: OnInviteInputSerialCode -> ConnectTypeSerialPreEntry; the code typed; OnPressInputSerialCode
//              -> ConnectTypeSerialEntry -> Finished (the reward sent to the mail box, or the refusal shown).
//  invite      the same page: OnInviteOutCode -> ConnectTypeInvitePublish (the player's code shown); OnInviteInPutCode ->
//              ConnectTypeInviteAckEntry; the code typed; OnPressSerialStart -> ConnectTypeInviteEntry -> Finished.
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
		Entry(label);
	}

	// The entry with that label on the menu shown, once the menu has built its entries anew (as it does each time it opens).
	static void Entry(string label)
	{
		PlayerLoop.Tick();
		Client.RunUntil(PlayerTaps.Idle, 300);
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

	// The Home banner that opens the serial page (its BannerTransitMode.Serial): HomeBanner.OnBanner -> HomeManager.OnBanner
	// -> ConnectTypeInviteGetData -> Finished -> PageSerial, whose buttons are built from the served privilege links.
	static void OpenSerialPage()
	{
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
		HomeBanner banner = UnityEngine.Object.FindObjectsOfType(typeof(HomeBanner)).Cast<HomeBanner>().First(b => b.GetTransit() == BannerTransitMode.Serial);
		Client.Tap(banner.gameObject, "OnBanner");
		Client.Shows(TransitMode.Serial);
		Assert.True(Client.Logged("campaign/privilege/getlist -> res 0"));
	}

	// The serial page's button whose link names that handler.
	static void Link(string handler)
	{
		OpenURLButton button = UnityEngine.Object.FindObjectsOfType(typeof(OpenURLButton)).Cast<OpenURLButton>().First(b => b.CallMethod == handler);
		Client.Tap(button.gameObject, "OnClickOpenURLButton");
	}

	// Runs frames until the serial page's dialog stands in that phase and takes a tap.
	static void Dialog(SerialCodeManager.eSerialEvent phase)
	{
		Client.RunUntil(() => Client.Home.serialManager.NowPhase == phase && PlayerTaps.Idle(), 600);
		Assert.Equal(phase, Client.Home.serialManager.NowPhase);
		Assert.True(PlayerTaps.Idle());
	}

	static UILabel SerialField(string name)
	{
		object field = typeof(SerialCodeManager).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Client.Home.serialManager);
		return field as UILabel ?? ((List<UILabel>)field)[0];
	}

	// The serial code typed on the serial input and its send button.
	static void SendSerial(string code)
	{
		SerialField("serialCodeLabel").text = code;
		Client.Tap("OnPressInputSerialCode");
	}

	// The page's back button (HomeManager.OnPressBack) until the menu is shown again.
	static void BackToMenu()
	{
		Client.RunUntil(() =>
		{
			if (PlayerTaps.Idle() && Go.transitMode == TransitMode.Serial)
				Client.Tap("OnPressBack");
			return Go.transitMode == TransitMode.Etc;
		}, 1500);
		Client.Shows(TransitMode.Etc);
	}

	[Fact]
	public void SerialCodeSendsItsRewardToTheMailBox()
	{
		Client.Boot();
		OpenSerialPage();
		Link("OnInviteInputSerialCode");
		Dialog(SerialCodeManager.eSerialEvent.Serial);
		Assert.True(Client.Logged("campaign/serialcode/preentry -> res 0"));
		SendSerial("WELCOME");
		Dialog(SerialCodeManager.eSerialEvent.Success);
		Assert.True(Client.Logged("campaign/serialcode/entry -> res 0"));
		BackToMenu();
		Client.Tap("OnPressPresent");
		Client.Shows(TransitMode.MailView);
		Assert.Contains(Go.messages, m => m.sub == "Serial code" && !m.IsOpen());
	}

	// An unknown code fails and the back button returns to the input; sent again there, the pre-entry's token is spent.
	[Fact]
	public void SerialCodeUnknownOrWithAStaleTokenIsRefused()
	{
		Client.Boot();
		OpenSerialPage();
		Link("OnInviteInputSerialCode");
		Dialog(SerialCodeManager.eSerialEvent.Serial);
		SendSerial("NOSUCHCODE");
		Dialog(SerialCodeManager.eSerialEvent.Failed);
		Assert.True(Client.Logged("campaign/serialcode/entry -> res 1200"));
		Client.Tap("OnPressBack");
		Dialog(SerialCodeManager.eSerialEvent.Serial);
		SendSerial("WELCOME");
		Dialog(SerialCodeManager.eSerialEvent.Failed);
		Assert.True(Client.Logged("campaign/serialcode/entry -> res 1202"));
		BackToMenu();
	}

	// The invite link shows the player's code; the code typed on the invite input link is the player's own and refused.
	[Fact]
	public void InvitePageShowsTheCodeAndRefusesThePlayersOwn()
	{
		Client.Boot();
		OpenSerialPage();
		Link("OnInviteOutCode");
		Dialog(SerialCodeManager.eSerialEvent.Invite);
		Assert.True(Client.Logged("campaign/invite/publish -> res 0"));
		int code = Go.net.InviteCode;
		Assert.True(code > 0);
		Client.Tap("OnPressInviteClose");
		Dialog(SerialCodeManager.eSerialEvent.Branch);
		Link("OnInviteInPutCode");
		Dialog(SerialCodeManager.eSerialEvent.Top);
		Assert.True(Client.Logged("campaign/invite/ackentry -> res 0"));
		SerialField("InputFields").text = code.ToString();
		Client.Tap("OnPressSerialStart");
		Dialog(SerialCodeManager.eSerialEvent.Failed);
		Assert.True(Client.Logged("campaign/invite/entry -> res 1103"));
		BackToMenu();
	}

	// The option page's dialog sits on its root in the scene, its manager Home; its back button saves the player info.
	[Fact]
	public void OptionsAreSavedOnTheDevice()
	{
		Client.Boot();
		Option("OnPressHpOff");
		Assert.False(PlayerInfo.Load(Go.playerInfo.saveSlot).isHpBarOn);
		Option("OnPressHpOn");
		Assert.True(PlayerInfo.Load(Go.playerInfo.saveSlot).isHpBarOn);
		Option("OnPressLoseTipsOn");
		Assert.True(PlayerInfo.Load(Go.playerInfo.saveSlot).isEnableLoseTips);
	}

	static OptionDialog optionDialog;

	static void Option(string button)
	{
		Menu("選項");
		Client.Shows(TransitMode.Option);
		Assert.True(Client.RunUntil(() => Client.Home.optionRoot.gameObject.activeInHierarchy, 300));
		if (optionDialog == null)
		{
			optionDialog = new GameObject("OptionDialog").AddComponent<OptionDialog>();
			optionDialog.transform.parent = Client.Home.optionRoot;
			optionDialog.manager = Client.Home.gameObject;
		}
		Client.Tap(optionDialog.gameObject, button);
		Client.Tap(optionDialog.gameObject, "OnPressOptionBack");
		Client.Shows(TransitMode.Etc);
	}

	// The menu's view pages, each entry tapped on the menu and left by the page's back button (HomeManager.OnPressBack), or
	// the web view window's (WebViewWindow.CloseURL):
	//  notices    Information -> OpenNews(the info link) -> PageViewText (Info) -> the web view window loads the link.
	//  news       News (built when links are served as external) -> PageNews; a link's button opens it on the device.
	//  book, help Book -> PageBook; Help -> PageHelp.
	//  support    Support -> Application.OpenURL(the support link).
	//  copyright  Copyright -> OpenEulaProxy(EulaCopy) -> ConnectTypeEula (the text read from the copyright link, laid out
	//             by EulaManager) -> PageViewText (ViewText).
	//  terms      Eula -> OpenEulaProxy(Eula) -> PageViewText (EulaSelect).
	[Fact]
	public void ViewPagesOpenFromTheMenu()
	{
		Client.Boot();
		int loads = Kogarasi.WebView.WebViewBehavior.Requests.Count;
		Menu("公告");
		Client.Shows(TransitMode.Info);
		string info = "load:" + Go.infoLinks.GetLinks(InfoLinks.Key.info);
		Assert.True(Client.RunUntil(() => Kogarasi.WebView.WebViewBehavior.Requests.Skip(loads).Contains(info) && PlayerTaps.Idle(), 300));
		Client.Tap<WebViewWindow>("CloseURL");
		Client.Shows(TransitMode.Etc);

		Entry("最新消息/攻略情報");
		Client.Shows(TransitMode.News);
		var news = (NewsButton)UnityEngine.Object.FindObjectOfType(typeof(NewsButton));
		Client.Tap(news.gameObject, "OnClickNewsButton");
		Client.RunUntil(() => Application.OpenedURLs.Contains(Go.infoLinks.external[0].url), 30);
		Assert.Contains(Go.infoLinks.external[0].url, Application.OpenedURLs);
		Back();

		Entry("圖鑑");
		Client.Shows(TransitMode.Book);
		Back();
		Entry("遊戲說明");
		Client.Shows(TransitMode.Help);
		Back();

		Entry("客戶服務");
		Client.RunUntil(() => Application.OpenedURLs.Contains(Go.infoLinks.GetLinks(InfoLinks.Key.support)), 30);
		Assert.Contains(Go.infoLinks.GetLinks(InfoLinks.Key.support), Application.OpenedURLs);

		Entry("版權聲明");
		Client.Shows(TransitMode.ViewText);
		Assert.True(Client.Logged("GET web/copyright -> 200"));
		Assert.Equal(AppNet.Phase.EulaCopy, Client.Home.EulaPhase);
		Back();
		Entry("使用條款");
		Client.Shows(TransitMode.EulaSelect);
		Back();

		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
	}

	static void Back()
	{
		Client.Tap("OnPressBack");
		Client.Shows(TransitMode.Etc);
	}
}
