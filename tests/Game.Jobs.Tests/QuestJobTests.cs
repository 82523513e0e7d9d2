using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Quests: the stage list, the helper pick, the sortie refused for stamina, give up from the battle menu and a battle won
// in Main with the post-battle pages, driven by the taps on Home's and Main's buttons.
public class QuestJobTests
{
	static GlobalObject Go { get { return Client.Go; } }

	// The server's progress: the first stage of the first dungeon reached and not cleared, and stamina to spare.
	static void FirstStage()
	{
		// The battle before may still be on its way back to Home.
		Assert.True(Client.RunUntil(() => Object.FindObjectOfType(typeof(HomeManager)) != null && PlayerTaps.Idle(), 3000));
		Setup.Server(a =>
		{
			a.sta = 50;
			a.cleared.Remove("0/0/0");
			a.reached[0] = new[] { 0, 0 };
		});
		Setup.Sync();
	}

	// The stage the quest page chooses (PageMissionTop.SelectNewStage: the first stage not cleared). The page cannot choose
	// it here: its world map grid is sized from the map texture's scale in the scene, which a blank scene object does not
	// have, so the stage is set as the page sets it.
	static void ChooseFirstStage()
	{
		Go.playerInfo.SetBattleType(BattleType.Mission);
		Go.dungeonTypeIndex = 0;
		Go.dungeonIndex = 0;
		Go.stageIndex = 0;
		Go.stageIds = Go.dungeonInfo[0].dungeonList[0].stageList.ToArray();
	}

	// The sortie by taps: the stage's decide button (ConnectTypeHelpers), the first helper's plate on PageFriendList, and
	// the confirm page's sortie button, OnPressProgress -> ConnectTypeCreateToken(0) -> its Finished ->
	// ConnectTypeDungeonSneak.
	static void Sortie()
	{
		ChooseFirstStage();
		Client.Tap("OnClickStageDecide");
		Client.Shows(TransitMode.FriendList);
		// The first helper's plate the list shows.
		System.Func<FriendPlate> first = () => Client.Home.pageFriendList.friendPlates.Where(p => p.gameObject.activeInHierarchy && p.index >= 0).OrderBy(p => p.index).FirstOrDefault();
		Assert.True(Client.RunUntil(() => first() != null, 300), "no helper shown of " + Go.newUserList.Count + " helpers, " + Go.playerInfo.friends.Count + " friends");
		Client.Tap(first().gameObject, "OnClickPlateButton");
		Client.Shows(TransitMode.Confirm);
		// The sortie button carries the tween StartDungeionSneak marks as selected.
		var progress = new GameObject("ProgressButton");
		progress.AddComponent<Tween>();
		Client.Tap(progress, "OnPressProgress", Client.Home.gameObject);
	}

	// The sortie, then PlayMissionPrologue -> PageSceneJump -> Main, up to its deploy phase.
	static void SortieToMain()
	{
		Sortie();
		Assert.True(Client.RunUntil(() => Phase() == "Deploy", 3000), Go.transitMode + " " + Phase());
	}

	internal static string Phase()
	{
		return Manager.inctance == null ? "" : typeof(Manager).GetField("phase", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Manager.inctance).ToString();
	}

	[Fact]
	public void StageListShowsTheFirstDungeon()
	{
		Client.Boot();
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartDungeonList(AppNet.DungeonType.All)));
		Assert.True(Client.Logged("player/dungeonlist -> res 0"));
		Assert.Equal(0, Go.missionInfo.normalDungeonCurrent.dungeonId);
		Assert.InRange(Go.missionInfo.normalDungeonCurrent.stageId, 0, 1);
	}

	// The stage's decide button: ConnectTypeHelpers -> friend/helpers -> PageFriendList(Select), then back to Home.
	[Fact]
	public void HelperPickListsOtherPlayers()
	{
		Client.Boot();
		FirstStage();
		ChooseFirstStage();
		Client.Tap("OnClickStageDecide");
		Client.Shows(TransitMode.FriendList);
		Assert.True(Client.Logged("friend/helpers -> res 0"));
		Assert.NotEmpty(Go.newUserList);
		Assert.DoesNotContain(Go.newUserList, f => f.userId == Go.net.userId);
		Assert.Equal(Home.PageFriendList.Type.Select, Client.Home.pageFriendList.type);
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
	}

	// Too little stamina left on the server: the sneak is refused (602) and ConnectTypeDungeonSneak's Finished shows its
	// dialog back to Home; nothing is spent.
	[Fact]
	public void SortieWithoutEnoughStaminaIsRefused()
	{
		Client.Boot();
		FirstStage();
		Setup.Server(a => a.sta = 1);
		Setup.Sync();
		Sortie();
		Client.Shows(TransitMode.GenericDialog);
		Assert.True(Client.Logged("dungeon/sneakdungeon -> res 602"));
		Assert.Equal(1, Go.playerInfo.stamina);
		Client.Tap("OnPressGenericDialogOk");
		Client.Shows(TransitMode.Home);
	}

	// Give up from the battle's own menu: menu, exit, yes -> Main's ConnectTypeCreateToken(2) -> dungeon/giveupdungeon,
	// the mission-failed screen's tap back to Home, and the server holds no battle any more.
	[Fact]
	public void GiveUpFromTheBattleMenuEndsTheBattleAndReturnsHome()
	{
		Client.Boot();
		FirstStage();
		SortieToMain();
		Manager m = Manager.inctance;
		m.SendMessage("OnPressStartButton", m.gameObject);
		Assert.True(Client.RunUntil(() => Phase() == "Game", 600));
		m.SendMessage("OnPressMenu");
		Client.RunUntil(() => false, 30);
		m.SendMessage("OnPressMenuExit", m.menuDialog.gameObject);
		Client.RunUntil(() => false, 30);
		m.SendMessage("OnPressExitYes", m.exitDialog.gameObject);
		// The mission-failed screen, then its full-screen tap.
		Assert.True(Client.RunUntil(() => Phase() == "Over", 600));
		Client.RunUntil(() => false, 200);
		m.SendMessage("OnPressMissionFailedFullscreenTap");
		Assert.True(Client.RunUntil(() => Object.FindObjectOfType(typeof(HomeManager)) != null, 3000));
		Assert.True(Client.Logged("dungeon/giveupdungeon -> res 0"));
		Setup.Server(a => Assert.Null(a.battle));
	}

	// The sortie with the first helper (stamina spent, the helper's friend points), then Main: auto battle and the start
	// button, the waves fought by the game's own AI, and on the win the tap that starts Manager's own clear. Back at Home
	// the post-battle pages start with the deck's exp gain; the player's exp and money are the server's.
	[Fact]
	public void QuestWinInMainSendsTheClearAndReturnsHome()
	{
		Client.Boot();
		FirstStage();
		int money = Go.playerInfo.money, exp = Go.playerInfo.exp, rank = Go.playerInfo.rank, fp = Go.playerInfo.friendPoint;
		SortieToMain();
		Assert.Equal(50 - 3, Go.playerInfo.stamina);
		Assert.True(Go.playerInfo.friendPoint > fp);
		Manager m = Manager.inctance;
		// The deck StartBattle remapped: the five slots and the helper picked on the helper page.
		Assert.Equal(6, Go.battleMilestone.decks.main.Length);
		Assert.Equal(Go.playerInfo.friend.unitId, Go.battleMilestone.decks.main[5].unitId);
		BattleKindJobTests.AutoBattle(m);
		Client.RunUntil(() => false, 70);
		m.SendMessage("OnPressStartButton", m.gameObject);
		Assert.True(Client.RunUntil(() => Phase() == "Resurrected", 6000));
		Client.RunUntil(() => false, 100);
		m.SendMessage("OnPressNextButton");
		Assert.True(Client.RunUntil(() => Object.FindObjectOfType(typeof(HomeManager)) != null, 3000));
		Assert.True(Client.Logged("dungeon/cleardungeon -> res 0"));
		Assert.True(Client.Logged("dungeon/cleardungeon stage 0/0"));
		// The first post-battle page; its units are set up before their Start has made their unit figures (the character
		// images are ready at once here), so it stops there and the footer's Home tab leaves it.
		Assert.True(Client.RunUntil(() => Go.transitMode == TransitMode.GainExpInDeck, 1500), Go.transitMode.ToString());
		Assert.Equal(30, Go.rewardExp);
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
		Assert.True(Go.playerInfo.money > money);
		Assert.True(Go.playerInfo.exp > exp || Go.playerInfo.rank > rank);
		Setup.Server(a =>
		{
			Assert.Equal(a.exp, Go.playerInfo.exp);
			Assert.Equal(a.ring, Go.playerInfo.money);
			Assert.Equal(new[] { 0, 1 }, a.reached[0]);
		});
	}
}
