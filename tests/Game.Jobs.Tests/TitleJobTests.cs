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
		GameServer.Account mira = State().ByUid(uid), rowan = Other("Rowan");
		// each player has issued a code on their own device (the menu's transfer, MenuJobTests)
		string own = "MIRA0000CODE0001", code = "ROWA0000CODE0002";
		mira.inheritCode = own;
		rowan.inheritCode = code;
		mira.inheritPlatform = rowan.inheritPlatform = mira.platform;
		ToTitle();

		// a refused code shows its failure texts, and nothing changes: the player, the devices, the code
		void Refused(string taken, int res, BootEnum title, BootEnum body)
		{
			TakeOver(taken);
			Assert.True(Client.Logged("inherit -> res " + res));
			Assert.Equal(InheritManager.eInheritEvent.Failed, Boot.inheritManager.GetEvent());
			foreach (var (field, text) in new[] { ("title", title), ("body", body) })
				Assert.Equal(Client.Go.homeStringList.GetString(text), ((UILabel)typeof(InheritManager)
					.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Boot.inheritManager)).text);
			Assert.Equal(uid, Client.Go.playerInfo.userId);
			Assert.Equal(device, mira.ckey);
			Assert.Equal("Rowan-device", rowan.ckey);
			Assert.Equal(taken, State().ByUid(taken == own ? uid : rowan.uid).inheritCode);
			Tap("OnPressInheritTitleBack");
			RunTo(BootManager.BootTransitMode.Title);
		}
		// the device's own code (owner), a code issued on the other platform, a player taken over a minute ago (interval)
		Refused(own, 1003, BootEnum.Title_InheritOwnerFailed, BootEnum.Mes_InheritOwnerFailed);
		Assert.True(Client.Logged("login/auth/checkinherit -> res 0"));
		rowan.inheritPlatform = mira.platform == "ios" ? "android" : "ios";
		Refused(code, 1002, BootEnum.Title_InheritPlatformFailed, BootEnum.Mes_InheritPlatformFailed);
		rowan.inheritPlatform = mira.platform;
		rowan.inheritAt = GameServer.Api.Now() - 60;
		Refused(code, 1001, BootEnum.Title_InheritIntervalFailed, BootEnum.Mes_InheritIntervalFailed);
		rowan.inheritAt = 0;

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

	// Where the tutorial and the client stand, for a failure's message.
	static string Where()
	{
		return TutorialController.instance.phaseMain + " event " + TutorialController.instance.checkpointIndex + "/" + TutorialController.instance.eventIndex + " on " + Client.Go.transitMode + " in " + Application.loadedLevelName + " " + QuestJobTests.Phase() + ": " + LastRequests();
	}

	// The quest page's first mission: the stage's decide button, the first helper's plate and the confirm page's sortie
	// button, on to the battle in Main.
	static void SortieToBattle()
	{
		Client.Tap("OnClickButtonMission");
		Client.Shows(TransitMode.Dungeon);
		// the page opens with the first stage not cleared chosen (PageMissionTop.SelectNewStage)
		Assert.True(Client.RunUntil(() => PlayerTaps.Idle() && CYSAREX.Singleton<MissionUIManager>.Instance.IsSelectedMission, 600), "no mission chosen " + Where());
		Client.Tap("OnClickStageDecide");
		Client.Shows(TransitMode.FriendList);
		FriendPlate helper = null;
		Assert.True(Client.RunUntil(() => (helper = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Cast<FriendPlate>(Object.FindObjectsOfType(typeof(FriendPlate))), p => p.gameObject.activeInHierarchy && p.index == 0)) != null, 600), "no helper " + Where());
		Client.Tap(helper.gameObject, "OnClickPlateButton");
		Client.Shows(TransitMode.Confirm);
		Client.Tap(Client.Home.mo.progressButton.gameObject, "OnPressProgress", Client.Home.gameObject);
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "Deploy", 3000), "no battle " + Where());
		Manager m = Manager.inctance;
		Client.Tap(m.gameObject, "OnPressStartButton");
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "Game", 600), "no battle " + Where());
	}

	// Where the player's finger stands on the device's screen over a point of the battle's map: the map's point on the
	// battle screen (Manager.MapToScreen, y down), back through the screen's fit (VirtualResolution.GetMousePosition).
	static Vector3 Finger(Manager m, Vector2 mapPosition)
	{
		var toScreen = typeof(Manager).GetMethod("MapToScreen", BindingFlags.Instance | BindingFlags.NonPublic);
		Vector3 screen = (Vector3)toScreen.Invoke(m, new object[] { (Vector3)mapPosition });
		VirtualResolution vr = m.GetComponent<VirtualResolution>();
		Vector3 origin = vr.GetMousePosition(Vector3.zero), unit = vr.GetMousePosition(Vector3.one) - origin;
		return new Vector3((screen.x - origin.x) / unit.x, (-screen.y - origin.y) / unit.y, 0f);
	}

	// The battle fought by hand (auto battle is off in the tutorial): each defender not aiming at an enemy is dragged
	// from where it stands onto the nearest enemy on the field, until the stage is cleared; then its next button. A
	// fallen deck (the continue offer) is a lost battle.
	static void FightByDrag()
	{
		Manager m = Manager.inctance;
		for (int frame = 0; QuestJobTests.Phase() != "Resurrected"; frame++)
		{
			if (frame == 20000 || QuestJobTests.Phase() == "Over" || m.continueDialog.isOn)
				Assert.Fail("the battle is not won " + Where());
			Defender idle = System.Linq.Enumerable.FirstOrDefault(m.aliveDefenders, d => !d.isVip && d.actionStat != Defender.ActionStat.AimChara);
			Attacker enemy = idle == null || QuestJobTests.Phase() != "Game" ? null : System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OrderBy(
				System.Linq.Enumerable.Where(m.getAttackers, a => a.isAlive && a.enterFrame == 0), a => (a.mapPosition - idle.mapPosition).magnitude));
			if (enemy == null)
			{
				Client.RunUntil(() => false, 1);
				continue;
			}
			Input.Press(Finger(m, idle.touchCollisionPosition));
			Client.RunUntil(() => false, 1);
			Input.Move(Finger(m, enemy.touchCollisionPosition));
			Client.RunUntil(() => false, 2);
			Input.Release();
			Client.RunUntil(() => false, 1);
		}
		Client.RunUntil(() => false, 100);
		m.SendMessage("OnPressNextButton");
		Assert.True(Client.RunUntil(AtHome, 3000), "waiting for Home " + Where());
	}

	// The pages a won battle leaves at Home, under the navigator: the deck's exp gain, skipped, and its OK; the reward with
	// the first clear's gem window, skipped, a rank up's window when it comes, and its OK, back to Home (the tutorial's
	// helper is offered as no friend).
	static void RewardPages()
	{
		Client.Shows(TransitMode.GainExpInDeck);
		Client.Tap("OnPressGainExpInDeckSkip");
		GameObject ok = Client.Home.mo.gainExpInDeckOkButtonCollider;
		Assert.True(Client.RunUntil(() => ok.activeInHierarchy, 1500), "no exp gain OK " + Where());
		int oldRank = Client.Go.rewardOldPlayerRank;
		Client.Tap(ok, "OnPressGainExpInDeckOk", Client.Home.gameObject);
		Client.Shows(TransitMode.Reward);
		Client.Tap("OnPressRewardJewelOk");
		Client.Tap("OnPressRewardSkip");
		if (Client.Go.playerInfo.rank > oldRank)
		{
			Assert.True(Client.RunUntil(() => Client.Home.mo.rootMissionRankup.GetComponent<Tween>().isOn, 1500), "no rank up " + Where());
			Client.Tap("OnPressRankupOk");
		}
		Client.Tap(Client.Home.mo.rewardOkButtonCollider, "OnPressRewardOk", Client.Home.gameObject);
		Client.Shows(TransitMode.Home);
	}

	// The step the tutorial asks for: the navigator's text, and the step sent and kept.
	static void Kept(GameServer.Account me, TutorialController.PhaseMain phase)
	{
		Assert.True(Client.RunUntil(() => TutorialController.instance.phaseMain == phase, 1500), "waiting for " + phase + " " + Where());
		Assert.True(Client.Logged("tutorial/progress/" + (int)phase + " -> res 0"));
		Assert.Equal((int)phase, me.tutorial);
	}

	// A unit plate of the list on screen the tap can choose, once the list shows it.
	static CUnit Plate(System.Func<MemberInfo, bool> match)
	{
		object page = typeof(HomeManager).GetField("pageViewUnit", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Client.Home);
		FieldInfo infos = page.GetType().GetField("unitInfos", BindingFlags.Instance | BindingFlags.NonPublic);
		CUnit found = null;
		Assert.True(Client.RunUntil(() =>
		{
			var shown = (List<SortUnit.UnitInfo>)infos.GetValue(page);
			found = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Cast<CUnit>(Object.FindObjectsOfType(typeof(CUnit))), p => p.gameObject.activeInHierarchy
				&& p.isEnabled && p.index >= 0 && p.index < shown.Count && shown[p.index].mi != null && match(shown[p.index].mi));
			return found != null;
		}, 300), "no unit plate " + Where());
		return found;
	}

	[Fact]
	public void TutorialRunsFromTheOpeningStoryAndEachStepItAsksForIsKept()
	{
		Client.Boot();
		GameServer.Account me = State().ByUid(Client.Go.playerInfo.userId);
		ToTitle();
		// the step a new account has with GAME_SERVER_TUTORIAL=0, and no quest reached (the quest jobs' clears left off)
		me.tutorial = 0;
		me.reached.Remove(0);
		me.cleared.RemoveWhere(s => s.StartsWith("0/"));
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
			// the quest button it points to opens the quest page, and the first mission's sortie its battle, fought by hand;
			// its clear sends the step
			SortieToBattle();
			FightByDrag();
			Kept(me, TutorialController.PhaseMain.Mission1Complete);

			// the scout draw it then asks for, over the won battle's pages, tapped through; the draw sends the step
			Navigate("tutorial_main_2_1");
			Assert.Equal(TutorialController.PhaseMain.Mission1Complete, TutorialController.instance.phaseMain);
			RewardPages();
			Client.Tap("OnPressTab2");
			Client.Shows(TransitMode.Gacha);
			Client.Tap("OnPressPointGacha");
			Client.Tap("OnPressPointGachaOne");
			Kept(me, TutorialController.PhaseMain.ScoutGachaComplete);

			// the deck: a drawn unit put in the second slot on the team page's deck editor, saved on leaving it
			Navigate("tutorial_main_3_1");
			Client.Tap("OnPressTab1");
			Client.Shows(TransitMode.Unit);
			Client.Tap("OnPressEditDeck");
			Client.Shows(TransitMode.EditDeck);
			GameObject view = Client.Home.dataPageEditDeck.editDeckWindow.units[1].UnitView.gameObject;
			Client.Tap(view, "OnPressChangeEditDeckUnit", Client.Home.gameObject);
			Client.Tap(view, "OnClickChangeEditDeckUnit", Client.Home.gameObject);
			Client.Shows(TransitMode.ViewUnit);
			int[] deck = Client.Go.playerInfo.deck[Client.Go.playerInfo.teamIndex].deck;
			MemberInfo chosen = null;
			Client.Tap(Plate(mi => System.Array.IndexOf(deck, mi.no) < 0 && (chosen = mi) != null).gameObject, "OnClickUnit", Client.Home.gameObject);
			Client.Shows(TransitMode.ConfirmUnit);
			Client.Tap("OnPressConfirmUnitSelect");
			Client.Shows(TransitMode.EditDeck);
			Client.Tap("OnPressBack");
			Kept(me, TutorialController.PhaseMain.DeckSetupComplete);
			Assert.Equal(chosen.no, Client.Go.playerInfo.deck[Client.Go.playerInfo.teamIndex].deck[1]);

			// the second mission, from the quest button it points to, fought by hand with the tutorial's helper; its clear
			// sends the step
			Navigate("tutorial_main_4_1");
			SortieToBattle();
			FightByDrag();
			Kept(me, TutorialController.PhaseMain.Mission2Complete);

			// the power-up, over the won battle's pages: a drawn unit raised with another as its material, the training
			// scene's skip
			Navigate("tutorial_main_5_1");
			RewardPages();
			Client.Tap("OnPressTab1");
			Client.Shows(TransitMode.Unit);
			Client.Tap("OnPressStrMix");
			Client.Shows(TransitMode.ViewUnit);
			MemberInfo baseUnit = null;
			Client.Tap(Plate(mi => mi.unitId == 2 && (baseUnit = mi) != null).gameObject, "OnClickUnit", Client.Home.gameObject);
			Client.Shows(TransitMode.EditStrMix);
			Client.Tap("OnPressEditStrMixAdd");
			Client.Shows(TransitMode.ViewUnit);
			// a unit of no deck (the arena's included) is a material
			MemberInfo material = null;
			Client.Tap(Plate(mi => mi.no != baseUnit.no && !me.InDeck(mi.no) && (material = mi) != null).gameObject, "OnClickUnit", Client.Home.gameObject);
			var selected = (List<MemberInfo>)typeof(HomeManager).GetField("selectedUnits", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Client.Home);
			Assert.True(Client.RunUntil(() => selected.Exists(mi => mi.no == material.no), 300), "the material " + material.no + " (unit " + material.unitId + ") is not selected; base " + baseUnit.no + " (unit " + baseUnit.unitId + ") " + Where());
			Client.Tap("OnPressBack");
			Client.Shows(TransitMode.EditStrMix);
			UnitJobTests.Built("pageEditStrMix");
			Client.Tap("OnPressEditStrMixOk");
			Client.Shows(TransitMode.EventMix);
			Kept(me, TutorialController.PhaseMain.MixComplete);
			Assert.Null(Client.Go.playerInfo.GetMember(material.no));
			Effects.Skip<SceneTraining>("TrainingEnd");
			Client.Shows(TransitMode.ResultStrMix);
			Client.Tap<PageResultTraining>("PressOk");

			// the rare draw
			Navigate("tutorial_main_6_1");
			Client.Tap("OnPressTab2");
			Client.Shows(TransitMode.Gacha);
			Client.Tap("OnPressRareGacha");
			Client.Tap("OnPressRareGachaExec");
			Kept(me, TutorialController.PhaseMain.RareGachaComplete);

			// the shop: its page, the navigator's last words, and the last step sent
			Navigate("tutorial_main_7_1");
			Client.Tap("OnPressTab4");
			Client.Shows(TransitMode.Shop);
			Navigate("tutorial_main_7_2");
			Assert.True(Client.RunUntil(() => !TutorialController.instance.isTutorial, 1500), "waiting for the end " + Where());
			Assert.True(Client.Logged("tutorial/progress/8 -> res 0"));
			Assert.Equal(8, me.tutorial);
		}
		catch
		{
			// a step that stops leaves the player's tutorial at its end for the jobs after this one; its failure is the one shown
			me.tutorial = 8;
			try { ToTitle(); StartToHome(); } catch { }
			throw;
		}
		ToTitle();
		StartToHome();
		Assert.False(TutorialController.instance.isTutorial);
	}
}
