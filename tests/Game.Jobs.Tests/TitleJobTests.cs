using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Title;

// The title's own jobs: the transfer code, the choice between this device's data and the server's, and the start of the
// tutorial. Each goes back to the title the game's own way (NetSwitcher), taps its buttons on BootManager, and comes back
// to Home as the player.
public class TitleJobTests
{
	// The server stand-in's state: another player's account, on a device of its own.
	static GameServer.State State()
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
		object api = typeof(GameServer.Server).GetField("api", flags).GetValue(Client.Server);
		return (GameServer.State)api.GetType().GetField("st", flags).GetValue(api);
	}

	static GameServer.Account Other(string name)
	{
		GameServer.State st = State();
		GameServer.Account a = st.ByName(name);
		if (a == null)
		{
			a = new GameServer.Account { uid = st.nextUid++, name = name, akey = name + "-akey" };
			st.accounts[a.uid] = a;
		}
		a.ckey = name + "-device";
		return a;
	}

	// The player types a code into the transfer page's four fields, four letters each.
	static void TypeCode(string code)
	{
		var fields = (List<UILabel>)typeof(InheritManager).GetField("InputFields", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Boot.inheritManager);
		Assert.Equal(4, fields.Count);
		for (int i = 0; i < 4; i++)
			fields[i].text = code.Substring(i * 4, 4);
	}

	// From the title: the transfer button, the warning closed (which asks whether the transfer is open), the code, yes.
	static void TakeOver(string code)
	{
		Tap("OnPressInheritButton");
		RunTo(BootManager.BootTransitMode.Inherit);
		Tap("OnPressTransferCloseWarning");
		Assert.True(Client.RunUntil(() => Idle() && Boot.inheritManager.GetEvent() == InheritManager.eInheritEvent.Top, 600));
		TypeCode(code);
		Tap("OnPressInheritStart");
		Assert.Equal(InheritManager.eInheritEvent.Confirm, Boot.inheritManager.GetEvent());
		Tap("OnPressUserInheritYes");
		Assert.True(Client.RunUntil(() => Idle() && Mode == BootManager.BootTransitMode.Inherit
			&& Boot.inheritManager.GetEvent() >= InheritManager.eInheritEvent.Success, 600));
	}

	[Fact]
	public void TransferCodeOfAnotherPlayerTakesTheirDataOverAndTheOwnCodeIsRefused()
	{
		Client.Boot();
		int uid = Client.Go.playerInfo.userId;
		string device = Client.Go.authckey;
		GameServer.Account rowan = Other("Rowan");
		// each player issues a code on their own device, as the menu's transfer does
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartInherit(Client.Go.net.akey, uid)));
		string own = Client.Go.net.resInherit.code;
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartInherit(rowan.akey, rowan.uid)));
		string code = Client.Go.net.resInherit.code;
		ToTitle();

		// the device's own code is refused with the owner failure, and nothing changes
		TakeOver(own);
		Assert.True(Client.Logged("login/auth/checkinherit -> res 0"));
		Assert.True(Client.Logged("inherit -> res 1003"));
		Assert.Equal(InheritManager.eInheritEvent.Failed, Boot.inheritManager.GetEvent());
		Assert.Equal(uid, Client.Go.playerInfo.userId);
		Assert.Equal(device, State().ByUid(uid).ckey);
		Tap("OnPressInheritTitleBack");
		RunTo(BootManager.BootTransitMode.Title);

		// the other player's code moves their data to this device
		TakeOver(code);
		Assert.Equal(InheritManager.eInheritEvent.Success, Boot.inheritManager.GetEvent());
		Assert.Equal(rowan.uid, Client.Go.playerInfo.userId);
		Assert.Equal(device, rowan.ckey);
		Assert.Equal("", State().ByUid(uid).ckey);
		Tap("OnPressUserInheritReturn");
		RunTo(BootManager.BootTransitMode.Title);

		// and back with the player's own code, now another device's, to Home
		TakeOver(own);
		Assert.Equal(uid, Client.Go.playerInfo.userId);
		Tap("OnPressUserInheritReturn");
		RunTo(BootManager.BootTransitMode.Title);
		StartToHome();
		Assert.Equal(uid, Client.Go.net.userId);
		Assert.Equal("Mira", Client.Go.playerInfo.name);
	}

	[Fact]
	public void DataChoiceKeepsThisDevicesPlayerAndABackupIsBoundToTheDevice()
	{
		Client.Boot();
		int uid = Client.Go.playerInfo.userId;
		string device = Client.Go.authckey;
		GameServer.Account mira = State().ByUid(uid);
		GameServer.Account sage = Other("Sage");
		ToTitle();

		// the server holds another player on this device's key, and this device's player on another device
		mira.ckey = "another-device";
		sage.ckey = device;
		Tap("OnButtonTitleStart");
		RunTo(BootManager.BootTransitMode.AuthResetSelect);
		Assert.True(Client.Logged("login/pre/auth -> res 7"));
		Assert.True(Client.Logged("inherit/resetselectdata -> res 0"));
		Assert.Equal(uid, Client.Go.local.uid);
		Assert.Equal(sage.uid, Client.Go.server.uid);
		Tap("OnPresslocalslot");
		RunTo(BootManager.BootTransitMode.AuthResetConfirm);
		Tap("OnPressResetYes");
		// the choice is sent, and the game starts again from the title (NetSwitcher)
		RunTo(BootManager.BootTransitMode.Title);
		Assert.True(Client.Logged("inherit/dataselect -> res 0"));
		Assert.Equal(device, mira.ckey);
		Assert.Equal("", sage.ckey);
		Assert.Equal(uid, Client.Go.playerInfo.userId);

		// this device's player is on another device and none on this one: the backup id is taken on
		mira.ckey = "another-device";
		Tap("OnButtonTitleStart");
		RunTo(BootManager.BootTransitMode.PreAccount);
		Assert.True(Client.Logged("login/pre/account -> res 6"));
		Tap("OnPressPreAccountYes");
		StartToHome();
		Assert.Equal(device, mira.ckey);
		Assert.Equal(uid, Client.Go.net.userId);
		Assert.Equal("Mira", Client.Go.playerInfo.name);
	}

	// The tutorial's navigator shows the text of that id; its button is tapped.
	static void Navigate(string id)
	{
		HomeTutorialPanel panel = null;
		var label = typeof(HomeTutorialPanel).GetField("textLabel", BindingFlags.Instance | BindingFlags.NonPublic);
		Assert.True(Client.RunUntil(() => (panel = Client.Home.tutorial.tutorialPanel) != null && ((UILabel)label.GetValue(panel)).text == id, 1500),
			"waiting for the navigator's " + id + " at " + TutorialController.instance.phaseMain + " on " + Client.Go.transitMode + ": " + LastRequests());
		Client.Tap(panel.gameObject, "OnButtonMain");
	}

	[Fact]
	public void TutorialRunsFromTheOpeningStoryAndEachStepItAsksForIsKept()
	{
		Client.Boot();
		GameServer.Account me = State().ByUid(Client.Go.playerInfo.userId);
		ToTitle();
		// the step a new account has with GAME_SERVER_TUTORIAL=0
		me.tutorial = 0;
		try
		{
			Tap("OnButtonTitleStart");
			StoryEventPlayer player = null;
			Assert.True(RunClosingNotices(() =>
			{
				player = Object.FindObjectOfType(typeof(StoryEventPlayer)) as StoryEventPlayer;
				return player != null && player.phase == StoryEventPlayer.Phase.Playing && player.state == StoryEventPlayer.State.Wait;
			}, 3000), "waiting for the opening story in " + Application.loadedLevelName + ": " + LastRequests());
			Assert.True(Client.Logged("POST hnt/tutorial -> res 0"));
			Assert.True(TutorialController.instance.isTutorial);
			Assert.Equal(TutorialController.PhaseMain.None, TutorialController.instance.phaseMain);
			Assert.Equal("Boot", Application.loadedLevelName);
			Assert.Equal("story_t100_name_1", player.subPlayers.text.uiLabelName.text);
			// the story's skip button; the first step (name entered) is sent before Home
			var button = player.gameObject.AddComponent<UIButtonMessage>();
			button.target = player.gameObject;
			button.functionName = "OnButtonSkip";
			button.SendMessage("OnClick");
			Assert.True(Client.RunUntil(AtHome, 1500), "waiting for Home");
			Assert.True(Client.Logged("tutorial/progress/1 -> res 0"));
			Assert.Equal(1, me.tutorial);
			Assert.True(TutorialController.instance.isTutorial);
			// Home: the tutorial script's first checkpoint passes the step the name sent; its navigator asks for the first quest
			Navigate("tutorial_main_1_1");
			Assert.Equal(TutorialController.PhaseMain.InputUsernameComplete, TutorialController.instance.phaseMain);
			// the quest button it points to opens the quest page
			Client.Tap("OnClickButtonMission");
			Client.Shows(TransitMode.Dungeon);

			// the quest page goes no further (its world map takes its size from the blank map picture); the first battle's
			// clear is arranged on the server, and the game comes back to the tutorial at its next step: the scout draw it
			// asks for sends the step, and its navigator then asks for the deck, on the team page's deck editor
			me.tutorial = 2;
			ToTitle();
			Tap("OnButtonTitleStart");
			Assert.True(RunClosingNotices(AtHome, 3000), "waiting for Home");
			Navigate("tutorial_main_2_1");
			Assert.Equal(TutorialController.PhaseMain.Mission1Complete, TutorialController.instance.phaseMain);
			Client.Tap("OnPressTab2");
			Client.Shows(TransitMode.Gacha);
			Client.Tap("OnPressPointGacha");
			Client.Tap("OnPressPointGachaOne");
			Assert.True(Client.RunUntil(() => TutorialController.instance.phaseMain == TutorialController.PhaseMain.ScoutGachaComplete, 1500),
				"waiting for the scout draw at " + Client.Go.transitMode + ": " + LastRequests());
			Assert.True(Client.Logged("tutorial/progress/3 -> res 0"));
			Assert.Equal(3, me.tutorial);
			Navigate("tutorial_main_3_1");
			Client.Tap("OnPressTab1");
			Client.Shows(TransitMode.Unit);
			Client.Tap("OnPressEditDeck");
			Client.Shows(TransitMode.EditDeck);
		}
		finally
		{
			// the next steps run on Home's pages: the player's tutorial is put back to its end
			me.tutorial = 8;
			ToTitle();
			StartToHome();
		}
		Assert.False(TutorialController.instance.isTutorial);
	}
}
