using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Treasure Hunter: the top, the floors fought in Main with their boxes, the give-up, the pick-up rewards and the unlock
// with a gem. Each starts with the Home category button OnClickButtonTreasure -> PageTreasureHunterLoading -> the
// TreasureHunter scene, whose HomeManagerTreasureHunter.StartTreasureHunterTop sends ConnectTypeTreasureHunterInfo ->
// Finished -> PageTreasureHunterTop; then the page's buttons, sent to HomeManagerTreasureHunter:
//  sortie      OnPressTreasureMissionEnter -> TreasureHunterConfirm; the confirm page's progress button OnPressProgress
//              (HomeManager), with no waiting units its confirm dialog's yes -> ConnectTypeTreasureHunterCreateToken(0) ->
//              ConnectTypeTreasureHunterSneak -> Finished -> PlayMissionPrologue -> Main. In Main the win's next button
//              shows the floor's boxes (OnPressTreasureBox on a box), the full-screen tap sends Manager's
//              ConnectTypeTreasureHunterCreateToken(3) -> ConnectTypeTreasureHunterClear -> ClearTreasureHunter: Main again
//              on the next floor, or Home after the last. The battle menu's exit gives up (token 2, giveup).
//  pick-ups    OnPressPickUpReward -> PageTreasureHunterPickUpReward; OnPressBack -> the top.
//  unlock      OnPressUnLockDungeon -> OnPressUnLockOK -> OnPressGenericConfirmDialogYes (HomeManager) ->
//              ConnectTypeTreasureUnLock -> Finished -> Home.
public class TreasureJobTests
{
	const int Tower = 1;

	static GlobalObject Go { get { return Client.Go; } }

	static void Top()
	{
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
		Client.Tap("OnClickButtonTreasure");
		Client.Shows(TransitMode.TreasureHunterTop);
	}

	// The open tower's sortie from its top, on the floor the top selects, up to Main's deploy phase.
	internal static Manager Sortie()
	{
		Top();
		Client.Tap<HomeManagerTreasureHunter>("OnPressTreasureMissionEnter");
		Client.Shows(TransitMode.TreasureHunterConfirm);
		Client.Tap(Client.Home.mo.progressButton.gameObject, "OnPressProgress", Client.Home.gameObject);
		Client.Shows(TransitMode.GenericConfirmDialog);
		Client.Tap("OnPressGenericConfirmDialogYes");
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "Deploy", 3000), Go.transitMode + " " + QuestJobTests.Phase());
		return Manager.inctance;
	}

	// A floor won with auto battle, its next button, a box's tap and the full-screen tap that sends the clear.
	static void WinAndOpenABox(Manager m)
	{
		BattleKindJobTests.AutoBattle(m);
		Client.Tap(m.gameObject, "OnPressStartButton");
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "Resurrected", 6000), QuestJobTests.Phase());
		Client.Tap(m.gameObject, "OnPressNextButton");
		// A box takes its tap once it has fallen and stands idle.
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "TreasureBox" && BoxState() == "Ready", 600), QuestJobTests.Phase() + " " + BoxState());
		TreasureBoxEffect box = Boxes()[0];
		Client.Tap(box.GetComponentInChildren<BoxCollider>().gameObject, "OnPressTreasureBox", box.gameObject);
		Assert.True(Client.RunUntil(() => m.pressFullscreenTap.enabled, 600));
		Client.Tap(m.pressFullscreenTap.gameObject, "OnPressFullscreenTap", m.gameObject);
	}

	// The state of Main's treasure box play: Init, Fall, Ready (waiting for a tap), PlayBox, PlayItem, End.
	static string BoxState()
	{
		object boxes = typeof(Manager).GetField("treasureController", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Manager.inctance);
		return boxes == null ? "" : boxes.GetType().GetField("state").GetValue(boxes).ToString();
	}

	static TreasureBoxEffect[] Boxes()
	{
		return Object.FindObjectsOfType(typeof(TreasureBoxEffect)).Cast<TreasureBoxEffect>().ToArray();
	}

	[Fact]
	public void TopShowsTheOpenTower()
	{
		Client.Boot();
		Top();
		Assert.True(Client.Logged("treasurehunter/info -> res 0"));
		Assert.True(Go.IsOpenTreasureHunter);
		Assert.Equal(new[] { Tower }, Go.GetOpenTxHDungeonIds);
	}

	// Both floors of the tower: the first floor's clear loads Main again on the next, whose clear ends the tower at Home
	// with its reward mail.
	[Fact]
	public void FloorsWonInMainOpenTheirBoxesAndGoOnToTheNextFloor()
	{
		Client.Boot();
		Setup.Server(a => a.treasure[Tower] = new[] { 0, 0, 0 });
		int clears = Clears();
		Manager m = Sortie();
		Assert.True(Client.Logged("treasurehunter/sneak -> res 0"));
		Assert.Equal(0, Go.stageIndex);
		Assert.NotNull(Go.dungeonTreasure);
		WinAndOpenABox(m);
		Assert.True(Client.RunUntil(() => Manager.inctance != m && QuestJobTests.Phase() == "Deploy", 3000), QuestJobTests.Phase());
		Assert.Equal(clears + 1, Clears());
		Assert.Equal(1, Go.stageIndex);

		int mails = Go.playerInfo.numNewMails;
		WinAndOpenABox(Manager.inctance);
		Assert.True(Client.RunUntil(() => Object.FindObjectOfType(typeof(HomeManager)) != null && Go.net.isDone, 3000), QuestJobTests.Phase());
		Assert.Equal(clears + 2, Clears());
		Assert.Equal(mails + 1, Go.playerInfo.numNewMails);
	}

	static int Clears()
	{
		lock (Client.ServerLog) return Client.ServerLog.Count(l => l.Contains("treasurehunter/clear -> res 0"));
	}

	// The battle menu's exit on the first floor: Main's ConnectTypeTreasureHunterCreateToken(2) -> treasurehunter/giveup,
	// the mission-failed tap back to Home, and the tower locked until its next opening.
	[Fact]
	public void GiveUpLocksTheTower()
	{
		Client.Boot();
		Setup.Server(a => a.treasure[Tower] = new[] { 0, 0, 0 });
		Manager m = Sortie();
		Client.Tap(m.gameObject, "OnPressStartButton");
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "Game", 600));
		Client.Tap(m.gameObject, "OnPressMenu");
		Client.Tap(m.menuDialog.gameObject, "OnPressMenuExit", m.gameObject);
		Client.Tap(m.exitDialog.gameObject, "OnPressExitYes", m.gameObject);
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "Over", 600), QuestJobTests.Phase() + " menu " + m.menuDialog.isOn + " exit " + m.exitDialog.isOn + " " + string.Join("|", Client.ServerLog.FindAll(l => !l.Contains(" GET "))));
		Assert.True(Client.RunUntil(() => m.missionFailedFullscreenTap.enabled, 600));
		Client.Tap(m.missionFailedFullscreenTap.gameObject, "OnPressMissionFailedFullscreenTap", m.gameObject);
		Assert.True(Client.RunUntil(() => Object.FindObjectOfType(typeof(HomeManager)) != null && Go.net.isDone, 3000));
		Assert.True(Client.Logged("treasurehunter/giveup -> res 0"));
		Top();
		Assert.True(Go.GetTxHDungeonOpenNextTime(Tower) > TimeUtil.GetNowTime());
	}

	// A floor lost in Main: the floor's enemies beat the deck and the continue offer
	// (Manager.OpenContinueDialog) opens. Its yes and the confirm's yes -> Main's ConnectTypeTreasureHunterCreateToken(1)
	// (treasurehunter/continue/token) -> ConnectTypeTreasureHunterContinue (treasurehunter/continue, one gem) -> the
	// deploy phase; the start lost again, the offer's no and the give up's yes -> treasurehunter/giveup, back to Home.
	[Fact]
	public void FloorLostOffersAContinueForAGem()
	{
		Client.Boot();
		Setup.Server(a => a.treasure[Tower] = new[] { 0, 0, 0 });
		// the first floor served with the second quest stage's enemy set, whose boss beats the deck
		int[] tower = Setup.Master.treasureDungeons.Find(d => d[0] == Tower);
		int floorSet = tower[2];
		tower[2] = 2;
		Manager m;
		try { m = Sortie(); }
		finally { tower[2] = floorSet; }
		int gems = Go.playerInfo.gem, serverGems = 0;
		Setup.Server(a => serverGems = a.jewel);
		Client.Tap(m.gameObject, "OnPressStartButton");
		QuestJobTests.Tap(m.continueDialog, "OnPressContinueYes");
		QuestJobTests.Tap(m.continueConfirmDialog, "OnPressContinueConfirmYes");
		Assert.True(Client.RunUntil(() => Client.Logged("treasurehunter/continue -> res 0") && !m.continueConfirmDialog.isOn, 600), QuestJobTests.Phase());
		Assert.True(Client.Logged("treasurehunter/continue/token -> res 0"));
		Assert.Equal(gems - 1, Go.playerInfo.gem);
		Setup.Server(a => Assert.Equal(serverGems - 1, a.jewel));
		Assert.Equal("Deploy", QuestJobTests.Phase());

		Client.Tap(m.gameObject, "OnPressStartButton");
		QuestJobTests.Tap(m.continueDialog, "OnPressContinueNo");
		QuestJobTests.Tap(m.giveUpDialog, "OnPressGiveUpYes");
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "Over" && m.missionFailedFullscreenTap.enabled, 600), QuestJobTests.Phase());
		Assert.True(Client.Logged("treasurehunter/giveup -> res 0"));
		Client.Tap(m.missionFailedFullscreenTap.gameObject, "OnPressMissionFailedFullscreenTap", m.gameObject);
		Assert.True(Client.RunUntil(() => Object.FindObjectOfType(typeof(HomeManager)) != null && Go.net.isDone, 3000));
	}

	// The top's pick-up button opens the tower's drop rewards page, and its back button returns to the top.
	[Fact]
	public void PickUpRewardsPageOpensFromTheTop()
	{
		Client.Boot();
		Top();
		Client.Tap<HomeManagerTreasureHunter>("OnPressPickUpReward");
		Client.Shows(TransitMode.TreasureHunterPickUpReward);
		Client.Tap<HomeManagerTreasureHunter>("OnPressBack");
		Client.Shows(TransitMode.TreasureHunterTop);
	}

	[Fact]
	public void AGemUnlocksTheLockedTower()
	{
		Client.Boot();
		// the tower locked until an hour from now, as a give-up leaves it
		Setup.Server(a => a.treasure[Tower] = new[] { GameServer.Api.Now() + 3600, 0, 1 });
		Top();
		Assert.True(Go.GetTxHDungeonOpenNextTime(Tower) > TimeUtil.GetNowTime());
		int gems = Go.playerInfo.gem;

		Client.Tap<HomeManagerTreasureHunter>("OnPressUnLockDungeon");
		Client.Tap<HomeManagerTreasureHunter>("OnPressUnLockOK");
		Client.Shows(TransitMode.GenericConfirmDialog);
		Client.Tap("OnPressGenericConfirmDialogYes");
		Client.RunUntil(() => Client.Logged("shop/treasurehunter/recover") && PlayerTaps.Idle(), 900);

		Assert.True(Client.Logged("shop/treasurehunter/recover -> res 0"));
		Assert.Equal(gems - 1, Go.playerInfo.gem);
		Assert.True(Go.GetTxHDungeonOpenNextTime(Tower) <= TimeUtil.GetNowTime());
	}
}
