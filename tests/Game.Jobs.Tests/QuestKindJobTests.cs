using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The special and hard quests, each a dungeon of one stage (the master data's dungeon lists 2 and 3), sortied and won
// as a quest is, from the page each opens on:
//  special     Home's category button OnClickButtonSpecial -> PageMissionTop.OpenPage(Event), whose world map shows the
//              special dungeons the dungeon list answers (sdun); the dungeon's icon (HMWorldMapIcon's click ->
//              HomeManager.OnClickMission) opens its stages; the sortie sends dungeon/specialdungeon.
//  hard        the quest page's level button (MissionUILevelSelectButton, shown while the list answers the hard progress
//              and the master data hold hard dungeons) -> OnPressButtonChangeLevel, which turns the page to the hard
//              dungeons; the sortie sends dungeon/harddungeon.
public class QuestKindJobTests
{
	static GlobalObject Go { get { return Client.Go; } }

	// The user's tap on the icon of the dungeon of that title on the page's world map.
	static void Dungeon(string title)
	{
		HMWorldMapSelectUI shown = null;
		Assert.True(Client.RunUntil(() => PlayerTaps.Idle() && (shown = Object.FindObjectsOfType(typeof(HMWorldMapSelectUI)).Cast<HMWorldMapSelectUI>()
			.FirstOrDefault(u => u.IsUse && u.gameObject.activeInHierarchy && u.GetMissionName() == title)) != null, 600), "no " + title + " on the map");
		shown.IconTransform.gameObject.SendMessage("OnClick");
		Assert.True(Client.RunUntil(() => PlayerTaps.Idle() && CYSAREX.Singleton<MissionUIManager>.Instance.IsSelectedMission, 600));
	}

	// The win in Main, its clear, and the pages Home then opens tapped through back to Home.
	static void WinToHome()
	{
		Manager m = Manager.inctance;
		BattleKindJobTests.AutoBattle(m);
		Client.RunUntil(() => false, 70);
		m.SendMessage("OnPressStartButton", m.gameObject);
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "Resurrected", 6000), QuestJobTests.Phase());
		Client.RunUntil(() => false, 100);
		m.SendMessage("OnPressNextButton");
		Assert.True(Client.RunUntil(() => Object.FindObjectOfType(typeof(HomeManager)) != null, 3000));
		Assert.True(Client.Logged("dungeon/cleardungeon -> res 0"));
		RewardsToHome(false);
	}

	// Home's exp gain and reward pages after a win, tapped through back to Home. A quest's reward page shows its first
	// clear's gems; a hunter mission's, after the count-up, the mission's reward window (the map's reward), whose OK shows
	// the page's own OK.
	internal static void RewardsToHome(bool hunterMission)
	{
		Client.Shows(TransitMode.GainExpInDeck);
		int oldRank = Go.rewardOldPlayerRank;
		Client.Tap("OnPressGainExpInDeckSkip");
		GameObject ok = Client.Home.mo.gainExpInDeckOkButtonCollider;
		Assert.True(Client.RunUntil(() => ok.activeInHierarchy, 1500));
		Client.Tap(ok, "OnPressGainExpInDeckOk", Client.Home.gameObject);
		Client.Shows(TransitMode.Reward);
		if (!hunterMission)
			Client.Tap("OnPressRewardJewelOk");
		Client.Tap("OnPressRewardSkip");
		if (Go.playerInfo.rank > oldRank)
		{
			Assert.True(Client.RunUntil(() => Client.Home.mo.rootMissionRankup.GetComponent<Tween>().isOn, 1500));
			Client.Tap("OnPressRankupOk");
		}
		if (hunterMission)
		{
			Tween window = Client.Home.mo.hxmRewardWindowTween;
			Assert.True(Client.RunUntil(() => window.isOn, 1500));
			Assert.False(Client.Home.mo.rewardOkButtonCollider.activeInHierarchy);
			Client.Tap("OnPressHxMRewardOk");
		}
		bool offered = !Go.IsInFriends(Go.playerInfo.friendInfo.userId);
		Client.Tap(Client.Home.mo.rewardOkButtonCollider, "OnPressRewardOk", Client.Home.gameObject);
		if (offered)
		{
			Client.Shows(TransitMode.FriendConfirm);
			Client.Tap("OnPressFriendConfirmBack");
		}
		Client.Shows(TransitMode.Home);
	}

	[Fact]
	public void SpecialQuestWinSendsTheClearAndReturnsHome()
	{
		Client.Boot();
		QuestJobTests.Stamina(50);
		Client.Tap("OnClickButtonSpecial");
		Client.Shows(TransitMode.Dungeon);
		Assert.Equal((int)HomeManager.DungeonType.Event, Go.dungeonTypeIndex);
		Assert.NotEmpty(Go.missionInfo.specialDungeon);
		Dungeon(Go.dungeonInfo[2].dungeonList[0].title);
		QuestJobTests.Sortie();
		Assert.True(Client.Logged("dungeon/specialdungeon -> res 0"));
		Assert.Equal(50 - Go.dungeonInfo.GetStageInfo(2, 0, 0).stamina, Go.playerInfo.stamina);
		WinToHome();
		Setup.Server(a => Assert.Contains("2/0/0", a.cleared));
	}

	// The level button is shown and takes taps once the page has opened with the hard quests open; after the clear, the
	// quest button opens the kind last chosen, and the level button turns the page back to the normal quests.
	[Fact]
	public void HardQuestFromTheLevelButtonWinSendsTheClearAndReturnsHome()
	{
		Client.Boot();
		QuestJobTests.Stamina(50);
		QuestJobTests.QuestPage();
		Assert.True(Go.missionInfo.IsOpen(DungeonInfo.Type.Hard));
		LevelButton();
		Assert.Equal((int)HomeManager.DungeonType.HardQuest, Go.dungeonTypeIndex);
		Dungeon(Go.dungeonInfo[3].dungeonList[0].title);
		QuestJobTests.Sortie();
		Assert.True(Client.Logged("dungeon/harddungeon -> res 0"));
		WinToHome();
		Setup.Server(a => Assert.Contains("3/0/0", a.cleared));
		Client.Tap("OnClickButtonMission");
		Client.Shows(TransitMode.Dungeon);
		Assert.Equal((int)HomeManager.DungeonType.HardQuest, Go.dungeonTypeIndex);
		LevelButton();
		Assert.Equal((int)HomeManager.DungeonType.Quest, Go.dungeonTypeIndex);
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
	}

	// The tap on the quest page's level button, once it is shown with its collider on.
	static void LevelButton()
	{
		const BindingFlags fields = BindingFlags.Instance | BindingFlags.NonPublic;
		object button = typeof(MissionUIManager).GetField("m_MissionLevelSelectButton", fields).GetValue(CYSAREX.Singleton<MissionUIManager>.Instance);
		var collider = (BoxCollider)typeof(MissionUILevelSelectButton).GetField("m_buttonCollider", fields).GetValue(button);
		Assert.True(Client.RunUntil(() => PlayerTaps.Idle() && collider.enabled, 600), "no level button");
		Client.Tap(collider.gameObject, "OnPressButtonChangeLevel", Client.Home.gameObject);
	}
}
