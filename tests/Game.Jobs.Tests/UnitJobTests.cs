using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

// Units: deck edit (quest and arena), aura books (equip, remove, sell), power-up and Nen mix, evolution, selling units.
// Each job starts as the user does, with the tap on its button: the button's message sent to HomeManager, the page's
// handler, HomeManager.StartConnecting, PageConnecting, the connect type's Finished and the page it opens.
//  deck        OnPressTab1 -> PageUnit; OnPressEditDeck -> PageEditDeck; OnClickChangeEditDeckUnit (a deck slot) ->
//              PageViewUnit(Edit); OnClickUnit (a unit plate, CUnit) -> OnPressConfirmUnitSelect -> PageEditDeck; leaving
//              it (OnPressTab3) -> TransitTo sends ConnectTypeSaveDeck -> Finished -> Home. Arena deck: the arena top's
//              OnPressArenaEditDeck (HomeManagerArena), the same leave -> ConnectTypeSaveArenaDeck.
//  aura book   OnPressEditAuraBook -> OnPressSelectAuraBook -> PageViewAuraBook(Select); OnClickAuraBook (AuraBookIcon) ->
//              PageAuraBookDetail; OnPressAuraBookDetailDecide -> ConnectTypeSaveAuraBook -> Finished. Sell:
//              OnPressSellAuraBook -> OnClickAuraBook -> PageAuraBookTradeSell; OnPressDecideTradeAuraBookSell ->
//              OnPressGenericConfirmDialogYes -> ConnectTypeSellAuraBook -> Finished -> PageViewAuraBook.
//  power-up    OnPressStrMix -> PageViewUnit(StrMix); OnClickUnit (base) -> PageEditStrMix; OnPressEditStrMixAdd ->
//              OnClickUnit (material) -> OnPressBack -> PageEditStrMix; OnPressEditStrMixOk -> ConnectTypePowerUp ->
//              Finished -> PageEventMix (Training scene; its skip TrainingEnd) -> PageResultStrMix; PressOk. Nen mix:
//              OnPressNenStrMix, a "Hatsu Stone" as the material, OnPressEditStrMixOk -> PageWarning -> OnPressWarningOk
//              -> OnPressGenericConfirmDialogYes -> ConnectTypePowerUp(Skill). A unit whose skill is at its top shows
//              no selectable plate, so the server's refusal (1500) is not reached from the page.
//  evolution   OnPressEvoMix -> PageViewUnit(EvoMix); OnClickUnit (base) -> OnPressConfirmUnitSelect -> PageEditEvoMix
//              (it picks the materials itself, so wrong ones cannot be sent); OnPressEditEvoMixOk ->
//              ConnectTypeJobChange -> Finished -> PageEventMix (Awakening scene; its skip AwakeningEnd) ->
//              PageResultEvoMix; OnPressEvoMixEnd.
//  sell        OnPressSellUnit -> PageViewUnit(Sell); OnClickUnit (each unit), the selection's OK -> PageConfirmSell; OnPressConfirmSellOK ->
//              ConnectTypeSellUnit -> Finished -> PageViewUnit.
public class UnitJobTests
{
	static PlayerInfo Player { get { return Client.Go.playerInfo; } }

	[Fact]
	public void SavingTheDeckStoresTheNewOrder()
	{
		Client.Boot();
		Setup.Sync();
		int[] deck = Player.deck[Player.teamIndex].deck;
		int[] wanted = { deck[1], deck[0], deck[2], deck[3], deck[4] };
		Player.deck[Player.teamIndex].deck = (int[])wanted.Clone();

		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => new HomeManager.ConnectTypeSaveDeck()));
		Assert.Equal(0, Client.Go.net.resSaveDeck.res);
		Player.Save();
		Setup.Sync();

		Assert.True(Client.Logged("player/savedeck -> res 0"));
		Assert.Equal(wanted, Player.deck[Player.teamIndex].deck);
	}

	[Fact]
	public void SavingTheArenaDeckStoresIt()
	{
		Client.Boot();
		Setup.Sync();
		int[] wanted = { Setup.Unit(3), Setup.Unit(1), 0, 0, 0 };
		Player.arenaDeck[Player.arenaTeamIndex].deck = (int[])wanted.Clone();

		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => new HomeManager.ConnectTypeSaveArenaDeck()));
		Assert.Equal(0, Client.Go.net.resSaveDeck.res);
		Setup.Sync();

		Assert.True(Client.Logged("player/savearenadeck -> res 0"));
		Assert.Equal(wanted, Player.arenaDeck[Player.arenaTeamIndex].deck);
	}

	[Fact]
	public void DeckWithoutLeaderIsRefusedWith103AndNotStored()
	{
		Client.Boot();
		Setup.Sync();
		int[] before = (int[])Player.deck[Player.teamIndex].deck.Clone();
		Player.deck[Player.teamIndex].deck = new[] { 0, Setup.Unit(2), 0, 0, 0 };

		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => new HomeManager.ConnectTypeSaveDeck()));
		Assert.Equal((int)AppNet.ReturnCode.DeckNoneLeader, Client.Go.net.resSaveDeck.res);
		Setup.Sync();

		Assert.Equal(before, Player.deck[Player.teamIndex].deck);
	}

	[Fact]
	public void DeckOverCostIsRefusedWith102AndNotStored()
	{
		Client.Boot();
		// five "Master Hunter"s (cost 6 each) are past the cost limit of a rank below 5
		var heavy = Setup.Units(5, 5);
		Setup.Sync();
		int[] before = (int[])Player.deck[Player.teamIndex].deck.Clone();
		Player.deck[Player.teamIndex].deck = heavy.ToArray();

		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => new HomeManager.ConnectTypeSaveDeck()));
		Assert.Equal((int)AppNet.ReturnCode.DeckCostError, Client.Go.net.resSaveDeck.res);
		Assert.True(Client.Logged("player/savedeck -> res 102"));
		Setup.Sync();

		Assert.Equal(before, Player.deck[Player.teamIndex].deck);
	}

	[Fact]
	public void EquippingAndRemovingAnAuraBook()
	{
		Client.Boot();
		Setup.Server(a => a.books[20001] = Math.Max(1, a.books.GetValueOrDefault(20001)));
		Setup.Sync();

		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartSaveAuraBook(20001)));
		Player.SetAuraBook(20001);
		Assert.Equal(20001, Player.auraBookInfo.id);
		Setup.Sync();
		Assert.Equal(20001, Player.auraBookInfo.id);

		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.EjectSaveAuraDeck()));
		Player.EjectAuraBook();
		Setup.Sync();
		Assert.Equal(-1, Player._auraBookInfo);
	}

	[Fact]
	public void EquippingAnAuraBookNotOwnedIsRefused()
	{
		Client.Boot();
		Setup.Server(a => a.books.Remove(20009));

		Assert.Equal(AppNet.Phase.Error, Client.Connect(() => Client.Go.net.StartSaveAuraBook(20009)));
		Assert.True(Client.Logged("player/saveaurabook -> res 1600"));
	}

	[Fact]
	public void SellingAnAuraBookPaysAndLowersTheCount()
	{
		Client.Boot();
		Setup.Server(a => { a.books[20002] = 2; if (a.bid == 20002) a.bid = 0; });
		Setup.Sync();
		int money = Player.money;

		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartSellAuraBook(20002, 1)));
		Client.Go.ApplySellAuraBook(Client.Go.net.resSellAuraBook);

		Assert.True(Client.Logged("mix/aurabooksell -> res 0"));
		Assert.True(Player.money > money);
		Assert.Equal(1, Player.FindAuraBook(20002).possess);
	}

	[Fact]
	public void SellingTheLastCopyOfTheEquippedAuraBookIsRefused()
	{
		Client.Boot();
		Setup.Server(a => { a.books[20003] = 1; a.bid = 20003; });
		Setup.Sync();
		int money = Player.money;

		Assert.Equal(AppNet.Phase.Error, Client.Connect(() => Client.Go.net.StartSellAuraBook(20003, 1)));
		Assert.True(Client.Logged("mix/aurabooksell -> res 1601"));
		Setup.Sync();
		Assert.Equal(money, Player.money);
		Assert.Equal(1, Player.FindAuraBook(20003).possess);
		Setup.Server(a => a.bid = 0);
	}

	static int Count(int unitId) { return Player.members.Values.Count(m => m.unitId == unitId); }

	static void UnitPage(string button)
	{
		Client.Tap("OnPressTab1");
		Client.Shows(TransitMode.Unit);
		Client.Tap(button);
	}

	// The plate on screen showing the unit of that number (the page's list entry at the plate's index), once the page has
	// slid in and built its plates; its tap sends OnClickUnit to HomeManager with the plate.
	static void TapUnit(int no)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
		object page = typeof(HomeManager).GetField("pageViewUnit", flags).GetValue(Client.Home);
		FieldInfo infos = page.GetType().GetField("unitInfos", flags);
		CUnit plate = null;
		Client.RunUntil(() => (plate = UnityEngine.Object.FindObjectsOfType(typeof(CUnit)).Cast<CUnit>().FirstOrDefault(p =>
		{
			var list = (List<SortUnit.UnitInfo>)infos.GetValue(page);
			return p.gameObject.activeInHierarchy && p.index >= 0 && p.index < list.Count && list[p.index].mi != null && list[p.index].mi.no == no;
		})) != null, 300);
		Assert.True(plate != null, "no plate of unit " + no + " at " + Client.Go.transitMode);
		Client.Tap(plate.gameObject, "OnClickUnit", Client.Home.gameObject);
	}

	// A mix page builds its icons, labels and state over several frames before it shows its buttons.
	static void Built(string page)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
		object p = typeof(HomeManager).GetField(page, flags).GetValue(Client.Home);
		FieldInfo building = p.GetType().GetField("m_update", flags);
		Assert.True(Client.RunUntil(() => building.GetValue(p) == null, 300), page + " is not built");
	}

	// The mix page: the base's plate, the add button, the material's plate, back to the mix page and its OK.
	static void Mix(string button, int baseNo, int material)
	{
		UnitPage(button);
		TapUnit(baseNo);
		Client.Shows(TransitMode.EditStrMix);
		Built("pageEditStrMix");
		Client.Tap("OnPressEditStrMixAdd");
		TapUnit(material);
		Client.Tap("OnPressBack");
		Client.Shows(TransitMode.EditStrMix);
		Built("pageEditStrMix");
		Client.Tap("OnPressEditStrMixOk");
	}

	[Fact]
	public void PowerUpRaisesTheBaseAndConsumesTheMaterial()
	{
		Client.Boot();
		var nos = Setup.Units(2, 2);
		Setup.Sync();
		MemberInfo before = Player.GetMember(nos[0]).Clone();

		Mix("OnPressStrMix", nos[0], nos[1]);
		Client.Shows(TransitMode.EventMix);
		Effects.Skip<SceneTraining>("TrainingEnd");
		Client.Shows(TransitMode.ResultStrMix);
		Client.Tap<PageResultTraining>("PressOk");
		Client.Shows(TransitMode.EditStrMix);

		Assert.True(Client.Logged("mix/powerup -> res 0"));
		Assert.True(Player.GetMember(nos[0]).exp > before.exp);
		Assert.True(Player.GetMember(nos[0]).mixCount > before.mixCount);
		Assert.Null(Player.GetMember(nos[1]));
	}

	[Fact]
	public void NenMixRaisesTheSkillLevel()
	{
		Client.Boot();
		// a "Fighter" (2) and a "Hatsu Stone" (6), the material of a Nen mix
		int[] nos = { Setup.Units(2, 1)[0], Setup.Units(6, 1)[0] };
		Setup.Sync();
		MemberInfo before = Player.GetMember(nos[0]).Clone();

		Mix("OnPressNenStrMix", nos[0], nos[1]);
		Client.Shows(TransitMode.Warning);
		Client.Tap("OnPressWarningOk");
		Client.Shows(TransitMode.GenericConfirmDialog);
		Client.Tap("OnPressGenericConfirmDialogYes");
		Client.Shows(TransitMode.EventMix);
		Effects.Skip<SceneTraining>("TrainingEnd");
		Client.Shows(TransitMode.ResultStrMix);
		Client.Tap<PageResultTraining>("PressOk");
		Client.Shows(TransitMode.EditStrMix);

		Assert.True(Client.Logged("mix/skillup -> res 0"));
		Assert.Equal(before.skillLevel + 1, Player.GetMember(nos[0]).skillLevel);
		Assert.Null(Player.GetMember(nos[1]));
	}

	[Fact]
	public void JobChangeEvolvesTheBaseWithItsMaterials()
	{
		Client.Boot();
		// a "Hunter" (1) evolves to "Master Hunter" (5) with a "Fighter" (2) and an "Archer" (3), all at their top level 30
		int baseNo = 0;
		Setup.Server(a => { baseNo = a.AddUnit(1, 30).no; a.AddUnit(2, 30); a.AddUnit(3, 30); a.ring = Math.Max(a.ring, 10000); });
		Setup.Sync();
		int fighters = Count(2), archers = Count(3);

		UnitPage("OnPressEvoMix");
		TapUnit(baseNo);
		Client.Shows(TransitMode.ConfirmUnit);
		Client.Tap("OnPressConfirmUnitSelect");
		Client.Shows(TransitMode.EditEvoMix);
		Built("pageEditEvoMix");
		Client.Tap("OnPressEditEvoMixOk");
		Client.Shows(TransitMode.EventEvo);
		Effects.Skip<SceneAwakening>("AwakeningEnd");
		Client.Shows(TransitMode.ResultEvoMix);
		Client.Tap("OnPressEvoMixEnd");
		Client.Shows(TransitMode.ViewUnit);

		Assert.True(Client.Logged("mix/jobchange -> res 0"));
		Assert.Equal(5, Player.GetMember(baseNo).unitId);
		Assert.Equal(fighters - 1, Count(2));
		Assert.Equal(archers - 1, Count(3));
	}

	[Fact]
	public void SellingUnitsRemovesThemAndPays()
	{
		Client.Boot();
		var nos = Setup.Units(4, 2);
		Setup.Sync();
		int money = Player.money;

		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartSellUnit(nos.ToArray())));
		Client.Go.ApplySellUnit(Client.Go.net.resSell);

		Assert.True(Client.Logged("mix/sell -> res 0"));
		Assert.True(Player.money > money);
		Assert.All(nos, no => Assert.Null(Player.GetMember(no)));
	}

	[Fact]
	public void SellingAUnitInTheDeckIsRefused()
	{
		Client.Boot();
		Setup.Sync();
		int leader = Player.deck[Player.teamIndex].deck[0];
		int money = Player.money;

		Assert.Equal(AppNet.Phase.Error, Client.Connect(() => Client.Go.net.StartSellUnit(new[] { leader })));
		Setup.Sync();

		Assert.True(Client.Logged("mix/sell -> res 1"));
		Assert.NotNull(Player.GetMember(leader));
		Assert.Equal(money, Player.money);
	}
}
