using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Boot: start-up, the terms gate, the title, sign-up of a new player, the login sequence and the asset download; and the
// comeback, a sortie left without its clear offered again at the next start:
//  BootManager.StartComeback (after the download) -> the confirm dialog -> OnPressGenericConfirmYes -> StartComebackYes ->
//  PageConnecting CreateToken (dungeon/token/create) -> DungeonSneak (dungeon/sneakdungeon) -> StartComebackDungeon ->
//  PageToMain -> Main; and the battle milestone, a battle left mid-way resumed from what the device kept of it.
public class BootJobTests
{
	[Fact]
	public void FirstStartSignsUpDownloadsTheAssetsAndReachesHome()
	{
		Client.Boot();
		Assert.True(Client.Logged("login/startup/android -> res 0"));
		Assert.True(Client.Logged("login/signup/namecheck -> res 0"));
		Assert.True(Client.Logged("login/signup/android -> res 0"));
		Assert.True(Client.Logged("player/getdata -> res 0"));
		Assert.True(Client.Logged("GET assets/android/android.unity3d"));
		Assert.Equal("Home", Application.loadedLevelName);
		Assert.Equal("Mira", Client.Go.playerInfo.name);
		Assert.True(Client.Go.net.userId > 0);
	}

	// A start a week after the last check of the bundles checks them again (info/assetlist) before the manifest.
	[Fact]
	public void AStartWhoseBundleCheckIsDueChecksTheBundles()
	{
		Client.Boot();
		Setup.Server(a => a.battle = null);
		Title.ToTitle();
		int checks = Client.ServerLog.FindAll(l => l.Contains("info/assetlist/android -> res 0")).Count;
		LocalFile.Version.ResetValidate();
		Title.StartToHome();
		Assert.Equal(checks + 1, Client.ServerLog.FindAll(l => l.Contains("info/assetlist/android -> res 0")).Count);
		LocalFile.Version.SetValidate();
	}

	// A bundle missing from the device whose first download fails: the start retries it, and the retry that succeeds ends
	// the download.
	[Fact]
	public void ABundleWhoseFirstDownloadFailsIsTakenFromItsRetry()
	{
		Client.Boot();
		Setup.Server(a => a.battle = null);
		Title.ToTitle();
		string caching = System.IO.Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_DIR"), "Caching");
		foreach (string dir in System.IO.Directory.GetDirectories(caching, "*_android_aidata.unity3d"))
			System.IO.Directory.Delete(dir, true);
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
		object assets = typeof(GameServer.Server).GetField("assets", flags).GetValue(Client.Server);
		var bundles = (System.Collections.Generic.Dictionary<string, byte[]>)assets.GetType().GetField("bundles", flags).GetValue(assets);
		byte[] aidata = bundles["aidata.unity3d"];
		bundles.Remove("aidata.unity3d");
		Title.Tap("OnButtonTitleStart");
		Assert.True(Title.RunClosingNotices(() =>
		{
			if (!bundles.ContainsKey("aidata.unity3d") && Client.Logged("GET assets/android/aidata.unity3d -> 404"))
				bundles["aidata.unity3d"] = aidata;
			return Title.AtHome() || (Title.Boot != null && Title.Mode == BootManager.BootTransitMode.NetworkError);
		}, 6000), "no Home after the retry: " + Title.LastRequests());
		bundles["aidata.unity3d"] = aidata;
		Assert.True(Title.AtHome(), "the retried download failed: " + Title.LastRequests());
		Assert.True(Client.Logged("GET assets/android/aidata.unity3d -> " + aidata.Length + " bytes"));
	}

	[Fact]
	public void ASortieLeftWithoutItsClearIsResumedAtTheNextStart()
	{
		Client.Boot();
		// the server still holds the battle of a sortie into the first stage that was neither cleared nor given up
		Setup.Server(a =>
		{
			a.battle = new GameServer.Battle { kind = "dungeon", type = 0, dungeon = 0, stage = 0, hash = "left" };
			a.sta = Math.Max(a.sta, 10);
		});
		Title.ToTitle();
		Title.Tap("OnButtonTitleStart");
		Title.RunClosingNotices(() => Title.Idle() && Title.Mode == BootManager.BootTransitMode.GenericConfirmDialog, 3000);
		Assert.Equal(BootManager.BootTransitMode.GenericConfirmDialog, Title.Mode);
		Assert.True(Client.Go.CheckReserveDungeon());
		int sorties = Client.ServerLog.FindAll(l => l.Contains("dungeon/sneakdungeon -> res 0")).Count;
		Title.Tap("OnPressGenericConfirmYes");
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "Deploy", 3000), "no battle after the comeback: " + Title.LastRequests());
		Assert.Equal("Main", Application.loadedLevelName);
		Assert.True(Client.Logged("dungeon/token/create -> res 0"));
		Assert.Equal(sorties + 1, Client.ServerLog.FindAll(l => l.Contains("dungeon/sneakdungeon -> res 0")).Count);
		Assert.False(Client.Go.CheckReserveDungeon());
		Assert.Equal(0, Client.Go.dungeonIndex);
		Assert.Equal(0, Client.Go.stageIndex);

		GiveUp();
	}

	// The battle given up from its menu (start, menu, exit, yes, the mission-failed screen's tap, a hunter mission's
	// epilogue skipped), back to Home.
	static void GiveUp(string giveUp = "dungeon/giveupdungeon", string epilogue = null)
	{
		int giveups = Client.ServerLog.FindAll(l => l.Contains(giveUp + " -> res 0")).Count;
		Manager m = Manager.inctance;
		Client.Tap(m.gameObject, "OnPressStartButton");
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "Game", 600));
		Client.Tap(m.gameObject, "OnPressMenu");
		Client.Tap(m.menuDialog.gameObject, "OnPressMenuExit", m.gameObject);
		Client.Tap(m.exitDialog.gameObject, "OnPressExitYes", m.gameObject);
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "Over" && m.missionFailedFullscreenTap.enabled, 600));
		Client.Tap(m.missionFailedFullscreenTap.gameObject, "OnPressMissionFailedFullscreenTap", m.gameObject);
		if (epilogue != null)
			StoryJobTests.Skip(epilogue);
		Assert.True(Client.RunUntil(() => Object.FindObjectOfType(typeof(HomeManager)) != null && Client.Go.net.isDone, 3000));
		// A resumed battle's start skipped the day's login (notice, login bonus), which Home's first page then runs.
		if (!Client.Go.IsLoginBonus())
		{
			Client.Tap("OnPressTab3");
			Assert.True(Title.RunClosingNotices(() => Title.AtHome() && Client.Go.IsLoginBonus() && Client.Go.transitMode == TransitMode.Home && PlayerTaps.Idle(), 3000),
				"no day's login: " + Client.Go.transitMode + " " + Title.LastRequests());
		}
		Assert.Equal(giveups + 1, Client.ServerLog.FindAll(l => l.Contains(giveUp + " -> res 0")).Count);
	}

	// The battle milestone: a battle left mid-way keeps its milestone on the device (Manager.SaveBattleMilestone at the
	// deploy phase and at each wave). At the next start SceneConnect finds it after the tutorial check and asks the
	// server whether its battle is still open (dungeon/battlemilestone; 603 drops it), then asks the player: the first
	// dialog's yes uses the milestone, loads the player data and BootManager.FinishSceneConnect(State.Milestone) goes to
	// Main, whose StartBattle restores the battle; no opens the second dialog (yes there drops it, no goes back).
	[Fact]
	public void ABattleLeftMidwayIsResumedFromItsMilestoneAtTheNextStart()
	{
		Client.Boot();
		// the sortie costs the stage's stamina, which the jobs before may have spent
		Setup.Server(a => a.sta = Math.Max(a.sta, 10));
		Setup.Sync();
		QuestJobTests.SortieToMain();
		Manager m = Manager.inctance;
		Client.Tap(m.gameObject, "OnPressStartButton");
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "Game", 600));
		string hash = Client.Go.battleMilestone.hash;
		int stamina = Client.Go.playerInfo.stamina;
		int sorties = Client.ServerLog.FindAll(l => l.Contains("dungeon/sneakdungeon -> res 0")).Count;
		Title.ToTitle();
		Title.Tap("OnButtonTitleStart");
		Assert.True(Client.RunUntil(() => PlayerTaps.Shown("BattleMilestone") && PlayerTaps.Idle(), 3000), "no milestone dialog: " + Title.LastRequests());
		Assert.True(Client.Logged("dungeon/battlemilestone -> res 0"));
		GameObject connect = SceneConnect.Instance.gameObject;
		Client.Tap(new GameObject("Button"), "OnPressGenericConfirmDialogNo", connect);
		Client.Tap(new GameObject("Button"), "OnPressGenericConfirmDialogNo", connect);
		Client.Tap(new GameObject("Button"), "OnPressGenericConfirmDialogYes", connect);
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "Deploy", 3000), "no battle after the milestone: " + Title.LastRequests());
		Assert.Equal("Main", Application.loadedLevelName);
		Assert.Equal(hash, Client.Go.net.hash);
		Assert.Equal(stamina, Client.Go.playerInfo.stamina);
		Assert.Equal(sorties, Client.ServerLog.FindAll(l => l.Contains("dungeon/sneakdungeon -> res 0")).Count);
		GiveUp();
	}

	// A hunter mission's battle and a treasure floor's, each left mid-way: the start sends the milestone's hash to the
	// battle kind's own path by the kind the player data keeps (AppNet.StartBattleMilestone: huntermission/battlemilestone,
	// treasurehunter/battlemilestone), the first dialog's yes resumes it in Main, and its give up from the menu ends it (a
	// hunter mission's give up is Main's ConnectTypeHxMCreateToken(3), huntermission/token/create, then its clear).
	[Fact]
	public void HunterMissionAndTreasureBattlesLeftMidwayAreResumedFromTheirMilestones()
	{
		Client.Boot();
		Setup.Server(a => { a.sta = Math.Max(a.sta, 20); a.treasure[1] = new[] { 0, 0, 0 }; });
		Setup.Sync();
		HunterMissionJobTests.SortieToMain();
		Assert.True(Manager.inctance.isHxM);
		int tokens = Client.ServerLog.FindAll(l => l.Contains("huntermission/token/create -> res 0")).Count;
		ResumeAtTheNextStart("huntermission/battlemilestone -> res 0");
		Assert.True(Manager.inctance.isHxM);
		GiveUp("huntermission/clear", "story_m1_name_1");
		Assert.Equal(tokens + 1, Client.ServerLog.FindAll(l => l.Contains("huntermission/token/create -> res 0")).Count);

		TreasureJobTests.Sortie();
		ResumeAtTheNextStart("treasurehunter/battlemilestone -> res 0");
		Assert.True(Manager.inctance.isTreasureHunter);
		GiveUp("treasurehunter/giveup");
	}

	// The battle in Main started, the game left for the title and started again: the milestone's dialog, its yes, and
	// the same battle back in Main's deploy phase.
	static void ResumeAtTheNextStart(string milestone)
	{
		Client.Tap(Manager.inctance.gameObject, "OnPressStartButton");
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "Game", 600));
		string hash = Client.Go.battleMilestone.hash;
		Title.ToTitle();
		Title.Tap("OnButtonTitleStart");
		Assert.True(Client.RunUntil(() => PlayerTaps.Shown("BattleMilestone") && PlayerTaps.Idle(), 3000), "no milestone dialog: " + Title.LastRequests());
		Assert.True(Client.Logged(milestone));
		Client.Tap(new GameObject("Button"), "OnPressGenericConfirmDialogYes", SceneConnect.Instance.gameObject);
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "Deploy", 3000), "no battle after the milestone: " + Title.LastRequests());
		Assert.Equal("Main", Application.loadedLevelName);
		Assert.Equal(hash, Client.Go.net.hash);
	}
}

// The title's buttons, as their UIButtonMessages send them to BootManager, and the way back to the title.
static class Title
{
	public static BootManager Boot { get { return Object.FindObjectOfType(typeof(BootManager)) as BootManager; } }

	public static BootManager.BootTransitMode Mode
	{
		get { return (BootManager.BootTransitMode)typeof(BootManager).GetField("transitMode", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Boot); }
	}

	public static void Tap(string message)
	{
		var go = new GameObject("Button");
		var button = go.AddComponent<UIButtonMessage>();
		button.target = Boot.gameObject;
		button.functionName = message;
		go.SendMessage("OnClick");
		Object.Destroy(go);
	}

	public static bool Idle() { return Boot != null && Client.Go != null && Client.Go.net.isDone; }

	public static void RunTo(BootManager.BootTransitMode mode)
	{
		Assert.True(Client.RunUntil(() => Idle() && Mode == mode, 1500), "waiting for " + mode + " at " + (Boot == null ? "no title" : Mode.ToString()) + ": " + LastRequests());
	}

	public static string LastRequests()
	{
		lock (Client.ServerLog)
			return string.Join("\n", Client.ServerLog.GetRange(Math.Max(0, Client.ServerLog.Count - 8), Math.Min(8, Client.ServerLog.Count)));
	}

	// As the game's "back to title" does.
	public static void ToTitle()
	{
		Assert.True(Client.RunUntil(() => Client.Go.net.isDone, 600));
		Application.LoadLevel("NetSwitcher");
		RunTo(BootManager.BootTransitMode.Title);
	}

	// Runs frames until done() holds, closing the notice page, the login bonus and the friend notice whenever they are shown.
	public static bool RunClosingNotices(Func<bool> done, int maxFrames)
	{
		return Client.RunUntil(() =>
		{
			if (Time.frameCount % 15 == 0)
			{
				var notice = Object.FindObjectOfType(typeof(WebViewWindow)) as WebViewWindow;
				if (notice != null)
					notice.CloseURL();
				string phase = SceneConnect.Instance != null ? typeof(SceneConnect).GetField("currentPhase", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SceneConnect.Instance).ToString() : null;
				if (phase == "LoginBonus")
					SceneConnect.Instance.SendMessage("OnButtonLoginBonus");
				if (phase == "Friend")
					SceneConnect.Instance.SendMessage("OnButtonFriend");
			}
			return done();
		}, maxFrames);
	}

	public static bool AtHome() { return Object.FindObjectOfType(typeof(HomeManager)) != null && Client.Go.net.isDone; }

	// The start button on the title, on to Home.
	public static void StartToHome()
	{
		Tap("OnButtonTitleStart");
		Assert.True(RunClosingNotices(AtHome, 3000), "waiting for Home: " + LastRequests());
	}
}
