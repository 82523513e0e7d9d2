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
//              OnClickUnit (material) -> OnPressBack -> PageEditStrMix; OnPressEditStrMixOk -> ConnectTypePowerUp ->
//              Finished -> PageEventMix (Training scene; its skip TrainingEnd) -> PageResultStrMix; PressOk. Nen mix:
//              OnPressNenStrMix, a "Hatsu Stone" as the material, OnPressEditStrMixOk -> PageWarning -> OnPressWarningOk
//              -> OnPressGenericConfirmDialogYes -> ConnectTypePowerUp(Skill). A unit whose skill is at its top shows
//              no selectable plate, so the server's refusal (1500) is not reached from the page.
//  evolution   OnPressEvoMix -> PageViewUnit(EvoMix); OnClickUnit (base) -> OnPressConfirmUnitSelect -> PageEditEvoMix
//              (it picks the materials itself, so wrong ones cannot be sent); OnPressEditEvoMixOk ->
//              ConnectTypeJobChange -> Finished -> PageEventMix (Awakening scene; its skip AwakeningEnd) ->
//              PageResultEvoMix; OnPressEvoMixEnd.
//  Nen kinds   the Nen mix's list changed by OnPressChangeNenRen / OnPressChangeNenTen -> PageViewUnit(NenRenMix / NenTenMix),
//              then as the Nen mix -> ConnectTypePowerUp(Ability / Param) -> Finished. Job kinds: the evolution's list
//              changed by OnPressChangeDeg / OnPressChangeEvoLimited -> PageViewUnit(DegMix / EvoLimitedMix), then as the
//              evolution (a degeneracy through PageWarning and its dialog) -> ConnectTypeJobChange(Degeneracy / Ultimate).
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

	// The plate of the unit list that shows a unit matching, once the list page is on and shows it, scrolled to. Only the
	// list's own plates count: the arena scene, which stays loaded once opened, holds unit icons of its own; and Home takes
	// no plate's tap before the page's Update has turned the list on.
	static CUnit Plate(Func<MemberInfo, CUnit, bool> match)
	{
		var page = (HomeManager.PageViewUnit)typeof(HomeManager).GetField("pageViewUnit", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Client.Home);
		var infos = page.GetType().GetField("unitInfos", BindingFlags.Instance | BindingFlags.NonPublic);
		CUnit found = null;
		Assert.True(Client.RunUntil(() =>
		{
			var shown = (List<SortUnit.UnitInfo>)infos.GetValue(page);
			found = (page.isOn && page.viewUnits != null ? page.viewUnits : new EditDeckIcon[0]).FirstOrDefault(p => p.gameObject.activeInHierarchy
				&& p.index >= 0 && p.index < shown.Count && shown[p.index].mi != null && match(shown[p.index].mi, p));
			// The list's 35 plates show a window of it: the user drags the list a row further each frame, back to its top
			// after its end, until the plate shows.
			ScrollView scroll = Client.Home.scrollView;
			if (found == null && page.isOn && scroll != null)
				scroll.y = scroll.y >= scroll.height ? 0 : scroll.y + scroll.loopHeight;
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

	// A deck opened from the quest page returns there on Back; one opened afterwards from Home's deck button returns to
	// the Unit page, as a deck opened outside a quest does.
	[Fact]
	public void BackFromTheDeckOpenedOnHomeAfterTheQuestPagesReturnsToTheUnitPage()
	{
		Client.Boot();
		QuestJobTests.QuestPage();
		Client.Tap("OnPressEditDeck");
		Client.Shows(TransitMode.EditDeck);
		Client.Tap("OnPressBack");
		Client.Shows(TransitMode.Dungeon);

		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
		Client.Tap("OnPressEditDeck");
		Client.Shows(TransitMode.EditDeck);
		Client.Tap("OnPressBack");
		Client.Shows(TransitMode.Unit);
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

	static int Count(int unitId) { return Player.members.Values.Count(m => m.unitId == unitId); }

	// The plate of the unit of that number; its tap sends OnClickUnit to HomeManager with the plate.
	static void TapUnit(int no)
	{
		TapPlate(Plate((m, p) => m.no == no), "OnClickUnit");
	}

	// A mix page builds its icons, labels and state over several frames before it shows its buttons.
	internal static void Built(string page)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
		object p = typeof(HomeManager).GetField(page, flags).GetValue(Client.Home);
		FieldInfo building = p.GetType().GetField("m_update", flags);
		Assert.True(Client.RunUntil(() => building.GetValue(p) == null, 300), page + " is not built");
	}

	// The mix page: the base's plate (in the list the change button picks), the add button, the material's plate, back to
	// the mix page and its OK.
	static void Mix(string button, int baseNo, int material, string change = null)
	{
		UnitPage(button);
		Client.Shows(TransitMode.ViewUnit);
		if (change != null)
			Client.Tap(change);
		TapUnit(baseNo);
		Client.Shows(TransitMode.EditStrMix);
		Built("pageEditStrMix");
		Client.Tap("OnPressEditStrMixAdd");
		Client.Shows(TransitMode.ViewUnit);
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
		Client.Shows(TransitMode.ViewUnit);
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

	// The Nen mix's other two kinds, picked on its list: Ren opens the base's next ability with a "Ren Stone" (7), Ten
	// raises the base's boost with a "Ten Stone" (8), up to the Hunter's cap (20 HP).
	[Fact]
	public void RenAndTenMixesRaiseTheAbilityAndTheBoost()
	{
		Client.Boot();
		int baseNo = Setup.Units(1, 1)[0], ren = Setup.Units(7, 1)[0], ten = Setup.Units(8, 1)[0];
		Setup.Sync();

		foreach (var mix in new[] { new { change = "OnPressChangeNenRen", material = ren }, new { change = "OnPressChangeNenTen", material = ten } })
		{
			Mix("OnPressNenStrMix", baseNo, mix.material, mix.change);
			Client.Shows(TransitMode.Warning);
			Client.Tap("OnPressWarningOk");
			Client.Shows(TransitMode.GenericConfirmDialog);
			Client.Tap("OnPressGenericConfirmDialogYes");
			Client.Shows(TransitMode.EventMix);
			Effects.Skip<SceneTraining>("TrainingEnd");
			Client.Shows(TransitMode.ResultStrMix);
			Client.Tap<PageResultTraining>("PressOk");
			Client.Shows(TransitMode.EditStrMix);
			Assert.Null(Player.GetMember(mix.material));
		}

		Assert.True(Client.Logged("mix/abilityup -> res 0"));
		Assert.True(Client.Logged("mix/boost -> res 0"));
		Assert.Equal(1, Player.GetMember(baseNo).abilityLevel);
		Assert.Equal(10, Player.GetMember(baseNo).boost.Hp);
		Setup.Server(a => { Assert.Equal(1, a.FindUnit(baseNo).ablv); Assert.Equal(10, a.FindUnit(baseNo).bst[0]); Assert.Null(a.FindUnit(ren)); });
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
	}

	// The evolution list's other two kinds: a degeneracy turns a "Hunter" (1) into a "Master Hunter" (5) at its top level
	// with a "Crystal" (9), and an ultimate evolution, which takes a base at its top level, turns that into a "Star
	// Hunter" (10) with another.
	[Fact]
	public void DegeneracyAndUltimateChangeTheJob()
	{
		Client.Boot();
		int baseNo = Setup.Units(1, 1)[0];
		var crystals = Setup.Units(9, 2);
		Setup.Server(a => a.ring = Math.Max(a.ring, 10000));
		Setup.Sync();

		foreach (var job in new[] { new { change = "OnPressChangeDeg", api = "mix/degjobchenge", unit = 5 }, new { change = "OnPressChangeEvoLimited", api = "mix/exjobchange", unit = 10 } })
		{
			UnitPage("OnPressEvoMix");
			Client.Shows(TransitMode.ViewUnit);
			Client.Tap(job.change);
			TapUnit(baseNo);
			Client.Shows(TransitMode.ConfirmUnit);
			Client.Tap("OnPressConfirmUnitSelect");
			Client.Shows(TransitMode.EditEvoMix);
			Built("pageEditEvoMix");
			Client.Tap("OnPressEditEvoMixOk");
			if (job.unit == 5)
			{
				// a degeneracy is confirmed on the warning page and its dialog first
				Client.Shows(TransitMode.Warning);
				Client.Tap("OnPressWarningOk");
				Client.Shows(TransitMode.GenericConfirmDialog);
				Client.Tap("OnPressGenericConfirmDialogYes");
			}
			Client.Shows(TransitMode.EventEvo);
			Effects.Skip<SceneAwakening>("AwakeningEnd");
			Client.Shows(TransitMode.ResultEvoMix);
			Client.Tap("OnPressEvoMixEnd");
			Client.Shows(TransitMode.ViewUnit);
			Assert.True(Client.Logged(job.api + " -> res 0"));
			Assert.Equal(job.unit, Player.GetMember(baseNo).unitId);
		}

		Assert.Equal(1, Player.GetMember(baseNo).level);
		Assert.All(crystals, no => Assert.Null(Player.GetMember(no)));
		Setup.Server(a => Assert.Equal(10, a.FindUnit(baseNo).uid));
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
	}
}
