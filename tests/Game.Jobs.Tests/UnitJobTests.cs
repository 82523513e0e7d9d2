using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Units: deck edit (quest and arena), aura books (equip, remove, sell), power-up and Nen mix, evolution, selling units.
// Each job starts as the user does, with the tap on its button: the button's message sent to HomeManager, the page's
// handler, HomeManager.StartConnecting, PageConnecting, the connect type's Finished and the page it opens.
//  deck        OnPressTab1 -> PageUnit; OnPressEditDeck -> PageEditDeck; a deck slot's press and click
//              (OnPressChangeEditDeckUnit, OnClickChangeEditDeckUnit) -> PageViewUnit(Select); OnClickUnit (a unit plate) ->
//              PageConfirmUnit; OnPressConfirmUnitSelect -> PageEditDeck; leaving it (OnPressBack) -> TransitTo sends
//              ConnectTypeSaveDeck -> Finished. Arena deck: the arena top's OnPressArenaEditDeck (HomeManagerArena), the
//              same, and leaving it -> ConnectTypeSaveArenaDeck. A leaderless deck is made only by dragging the leader's card
//              (DragDeckObject), and the list greys out the units past the cost limit, so the server's refusals (103, 102)
//              are not reached by a tap.
//  aura book   OnPressEditAuraBook -> PageEditAuraBook; OnPressSelectAuraBook -> PageViewAuraBook(Select); OnClickAuraBook
//              (AuraBookIcon) -> PageAuraBookDetail; OnPressAuraBookDetailDecide -> ConnectTypeSaveAuraBook -> Finished; the
//              list's first plate removes the book. Sell: OnPressSellAuraBook -> OnClickAuraBook -> PageAuraBookTradeSell;
//              OnPressDecideTradeAuraBookSell -> OnPressGenericConfirmDialogYes -> ConnectTypeSellAuraBook -> Finished ->
//              PageViewAuraBook. The lists hold only the books owned, and the sell panel offers no sale of the equipped
//              book's last copy.
//  power-up    OnPressStrMix -> PageViewUnit(StrMix); OnClickUnit (base) -> PageEditStrMix; OnPressEditStrMixAdd ->
//              OnClickUnit (material) -> OnPressEditStrMixOk -> ConnectTypePowerUp -> Finished -> PageEventMix (Training)
//              -> PageResultStrMix. Nen mix: OnPressNenStrMix, the same, OnPressEditStrMixOk -> PageWarning ->
//              OnPressWarningOk -> ConnectTypePowerUp(Skill).
//  evolution   OnPressEvoMix -> PageViewUnit(EvoMix); OnClickUnit (base) -> OnPressConfirmUnitSelect -> PageEditEvoMix;
//              OnPressEditEvoMixOk -> ConnectTypeJobChange -> Finished -> PageEventMix (Awakening) -> PageResultEvoMix.
//  sell        OnPressSellUnit -> PageViewUnit(Sell); OnClickUnit (each unit; the deck's units can't be picked), the
//              selection's OK (OnPressMultiSelectOk) -> PageWarning; OnPressWarningOk -> PageConfirmSell;
//              OnPressConfirmSellOK -> ConnectTypeSellUnit -> Finished -> PageViewUnit.
public class UnitJobTests
{
	static PlayerInfo Player { get { return Client.Go.playerInfo; } }

	// The unit page from the footer's tab, then the tap on one of its buttons.
	static void UnitPage(string button)
	{
		Client.Tap("OnPressTab1");
		Client.Shows(TransitMode.Unit);
		Client.Tap(button);
	}

	// The unit plate of the list on screen that shows a unit matching, once the list has slid in and shows it.
	static CUnit Plate(Func<MemberInfo, CUnit, bool> match)
	{
		var page = typeof(HomeManager).GetField("pageViewUnit", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Client.Home);
		var infos = page.GetType().GetField("unitInfos", BindingFlags.Instance | BindingFlags.NonPublic);
		CUnit found = null;
		Assert.True(Client.RunUntil(() =>
		{
			var shown = (List<SortUnit.UnitInfo>)infos.GetValue(page);
			found = UnityEngine.Object.FindObjectsOfType(typeof(EditDeckIcon)).Cast<CUnit>().FirstOrDefault(p => p.gameObject.activeInHierarchy
				&& p.index >= 0 && p.index < shown.Count && shown[p.index].mi != null && match(shown[p.index].mi, p));
			return found != null;
		}, 300), "no such unit plate");
		return found;
	}

	// The aura book plate of the list on screen that matches, once the list has slid in and shows it.
	static AuraBookIcon AuraBook(Func<AuraBookIcon, bool> match)
	{
		AuraBookIcon found = null;
		Assert.True(Client.RunUntil(() => (found = UnityEngine.Object.FindObjectsOfType(typeof(EditAuraBookIcon)).Cast<AuraBookIcon>()
			.FirstOrDefault(i => i.gameObject.activeInHierarchy && match(i))) != null, 300), "no such aura book plate");
		return found;
	}

	// A plate's button sends its message to HomeManager with the plate.
	static void TapPlate(Component plate, string message)
	{
		Client.Tap(plate.gameObject, message, Client.Home.gameObject);
	}

	// How many answers of that kind the server stand-in gave so far.
	static int Answers(string text)
	{
		lock (Client.ServerLog) return Client.ServerLog.Count(l => l.Contains(text));
	}

	// A deck slot's press arms it and its click opens the unit list for that slot; a unit plate there opens the
	// confirm page, whose OK puts the unit in the slot.
	static MemberInfo PutInSlot(int slot, int unitId)
	{
		GameObject view = Client.Home.dataPageEditDeck.editDeckWindow.units[slot].UnitView.gameObject;
		Client.Tap(view, "OnPressChangeEditDeckUnit", Client.Home.gameObject);
		Client.Tap(view, "OnClickChangeEditDeckUnit", Client.Home.gameObject);
		Client.Shows(TransitMode.ViewUnit);
		MemberInfo chosen = null;
		TapPlate(Plate((m, p) => m.unitId == unitId && p.isEnabled && (chosen = m) != null), "OnClickUnit");
		Client.Shows(TransitMode.ConfirmUnit);
		Client.Tap("OnPressConfirmUnitSelect");
		Client.Shows(TransitMode.EditDeck);
		return chosen;
	}

	[Fact]
	public void SavingTheDeckStoresTheChosenUnit()
	{
		Client.Boot();
		Setup.Units(3, 1);
		Setup.Sync();
		int saves = Answers("player/savedeck -> res 0");

		UnitPage("OnPressEditDeck");
		Client.Shows(TransitMode.EditDeck);
		MemberInfo chosen = PutInSlot(1, 3);
		Client.Tap("OnPressBack");
		Client.Shows(TransitMode.Unit);

		Assert.Equal(saves + 1, Answers("player/savedeck -> res 0"));
		Setup.Sync();
		Assert.Equal(chosen.no, Player.deck[Player.teamIndex].deck[1]);
	}

	[Fact]
	public void SavingTheArenaDeckStoresIt()
	{
		Client.Boot();
		Setup.Units(2, 1);
		Setup.Sync();
		int saves = Answers("player/savearenadeck -> res 0");

		Client.Tap("OnClickButtonArena");
		Client.Shows(TransitMode.ArenaTop);
		Client.Tap<HomeManagerArena>("OnPressArenaEditDeck");
		Client.Shows(TransitMode.EditDeck);
		MemberInfo chosen = PutInSlot(1, 2);
		Client.Tap("OnPressBack");
		Client.Shows(TransitMode.ArenaTop);

		Assert.Equal(saves + 1, Answers("player/savearenadeck -> res 0"));
		Setup.Sync();
		Assert.Equal(chosen.no, Player.arenaDeck[Player.arenaTeamIndex].deck[1]);
	}

	[Fact]
	public void EquippingAndRemovingAnAuraBook()
	{
		Client.Boot();
		Setup.Server(a => { a.books[20001] = Math.Max(1, a.books.GetValueOrDefault(20001)); a.bid = 0; });
		Setup.Sync();
		int saves = Answers("player/saveaurabook -> res 0");

		UnitPage("OnPressEditAuraBook");
		Client.Shows(TransitMode.EditAuraBook);
		Client.Tap("OnPressSelectAuraBook");
		Client.Shows(TransitMode.ViewAuraBook);
		TapPlate(AuraBook(i => i.Index >= 0 && i.AuraBookId == 20001), "OnClickAuraBook");
		Client.Shows(TransitMode.AuraBookDetail);
		Client.Tap("OnPressAuraBookDetailDecide");
		Client.Shows(TransitMode.EditAuraBook);
		Assert.Equal(saves + 1, Answers("player/saveaurabook -> res 0"));
		Assert.Equal(20001, Player.auraBookInfo.id);

		Client.Tap("OnPressSelectAuraBook");
		Client.Shows(TransitMode.ViewAuraBook);
		TapPlate(AuraBook(i => i.Index == -2), "OnClickAuraBook");
		Client.Shows(TransitMode.EditAuraBook);
		Assert.Equal(saves + 2, Answers("player/saveaurabook -> res 0"));
		Setup.Sync();
		Assert.Equal(-1, Player._auraBookInfo);
	}

	[Fact]
	public void SellingAnAuraBookPaysAndLowersTheCount()
	{
		Client.Boot();
		Setup.Server(a => { a.books[20002] = 2; if (a.bid == 20002) a.bid = 0; });
		Setup.Sync();
		int money = Player.money, sales = Answers("mix/aurabooksell -> res 0");

		UnitPage("OnPressEditAuraBook");
		Client.Shows(TransitMode.EditAuraBook);
		Client.Tap("OnPressSellAuraBook");
		Client.Shows(TransitMode.ViewAuraBook);
		TapPlate(AuraBook(i => i.Index >= 0 && i.AuraBookId == 20002), "OnClickAuraBook");
		Client.Shows(TransitMode.AuraBookTradeSell);
		Client.Tap("OnPressDecideTradeAuraBookSell");
		Client.Shows(TransitMode.GenericConfirmDialog);
		Client.Tap("OnPressGenericConfirmDialogYes");
		Client.Shows(TransitMode.ViewAuraBook);

		Assert.Equal(sales + 1, Answers("mix/aurabooksell -> res 0"));
		Assert.True(Player.money > money);
		Assert.Equal(1, Player.FindAuraBook(20002).possess);
	}

	[Fact]
	public void SellingUnitsRemovesThemAndPays()
	{
		Client.Boot();
		var nos = Setup.Units(4, 2);
		Setup.Sync();
		int money = Player.money, leader = Player.deck[Player.teamIndex].deck[0], sales = Answers("mix/sell -> res 0");

		UnitPage("OnPressSellUnit");
		Client.Shows(TransitMode.ViewUnit);
		// the deck's leader can't be picked for sale
		TapPlate(Plate((m, p) => m.no == leader), "OnClickUnit");
		foreach (int no in nos)
			TapPlate(Plate((m, p) => m.no == no), "OnClickUnit");
		Client.Tap("OnPressMultiSelectOk");
		Client.Shows(TransitMode.Warning);
		Client.Tap("OnPressWarningOk");
		Client.Shows(TransitMode.ConfirmSell);
		Client.Tap("OnPressConfirmSellOK");
		Client.Shows(TransitMode.ViewUnit);

		Assert.Equal(sales + 1, Answers("mix/sell -> res 0"));
		Assert.True(Player.money > money);
		Assert.All(nos, no => Assert.Null(Player.GetMember(no)));
		Assert.NotNull(Player.GetMember(leader));
	}

	[Fact]
	public void PowerUpRaisesTheBaseAndConsumesTheMaterial()
	{
		Client.Boot();
		var nos = Setup.Units(2, 2);
		Setup.Sync();
		MemberInfo before = Player.GetMember(nos[0]).Clone();

		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartPowerUp(nos[0], new[] { nos[1] })));
		Assert.Equal(0, Client.Go.net.resPowerUp.res);
		Client.Go.ApplyPowerUp(Client.Go.net.resPowerUp, before);

		Assert.True(Client.Logged("mix/powerup -> res 0"));
		Assert.True(Player.GetMember(nos[0]).exp > before.exp);
		Assert.True(Player.GetMember(nos[0]).mixCount > before.mixCount);
		Assert.Null(Player.GetMember(nos[1]));
	}

	[Fact]
	public void NenMixRaisesTheSkillLevel()
	{
		Client.Boot();
		var nos = Setup.Units(2, 2);
		Setup.Sync();
		MemberInfo before = Player.GetMember(nos[0]).Clone();

		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartSkillUp(nos[0], new[] { nos[1] })));
		Assert.Equal(0, Client.Go.net.resPowerUp.res);
		Client.Go.ApplyPowerUp(Client.Go.net.resPowerUp, before);

		Assert.True(Client.Logged("mix/skillup -> res 0"));
		Assert.Equal(before.skillLevel + 1, Player.GetMember(nos[0]).skillLevel);
		Assert.Null(Player.GetMember(nos[1]));
	}

	[Fact]
	public void NenMixOnAMaxedSkillAnswers1500AndKeepsTheMaterial()
	{
		Client.Boot();
		var nos = Setup.Units(2, 2);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartDebug("modunit/skilllevel",
			new Dictionary<string, string> { { "no", nos[0].ToString() }, { "level", "10" } })));
		Setup.Sync();

		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartSkillUp(nos[0], new[] { nos[1] })));
		Assert.Equal((int)AppNet.ReturnCode.AlreadySkillMax, Client.Go.net.resPowerUp.res);
		Setup.Sync();
		Assert.NotNull(Player.GetMember(nos[1]));
	}

	[Fact]
	public void JobChangeEvolvesTheBaseWithItsMaterials()
	{
		Client.Boot();
		// "Hunter" (1) evolves to "Master Hunter" (5) with a "Fighter" (2) and an "Archer" (3)
		int baseNo = Setup.Units(1, 1)[0], fighter = Setup.Units(2, 1)[0], archer = Setup.Units(3, 1)[0];
		Setup.Sync();

		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartJobChange(baseNo, new[] { fighter, archer })));
		Client.Go.ApplyJobChange(Client.Go.net.resJobChange);

		Assert.True(Client.Logged("mix/jobchange -> res 0"));
		Assert.Equal(5, Player.GetMember(baseNo).unitId);
		Assert.Null(Player.GetMember(fighter));
		Assert.Null(Player.GetMember(archer));
	}

	[Fact]
	public void JobChangeWithWrongMaterialsIsRefused()
	{
		Client.Boot();
		int baseNo = Setup.Units(1, 1)[0], healer = Setup.Units(4, 1)[0];
		Setup.Sync();

		Assert.Equal(AppNet.Phase.Error, Client.Connect(() => Client.Go.net.StartJobChange(baseNo, new[] { healer })));
		Assert.True(Client.Logged("mix/jobchange -> res 1502"));
		Setup.Sync();
		Assert.Equal(1, Player.GetMember(baseNo).unitId);
		Assert.NotNull(Player.GetMember(healer));
	}
}
