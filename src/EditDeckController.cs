/*
 * Gives the deck editor one interface over two sets of player teams. The mission subclass uses
 * PlayerInfo's teamIndex, deck and CreateEditDeck; the arena subclass uses arenaTeamIndex,
 * arenaDeck and CreateArenaEditDeck. Member arrays are built on demand through EditDeckFunc, so
 * CurrentDeck and DeckCost rebuild the deck on every read.
 */
using System;
using System.Collections.Generic;
using static HomeCRL;

public abstract class EditDeckController {
	public abstract int DeckCost { get; }

	public abstract int TeamIndex { get; set; }
	public abstract int TeamCount { get; }
	protected abstract string TeamName { get; }

	public abstract DeckType DeckType { get; }
	public abstract List<Deck> GetDeck { get; }
	protected abstract Func<int, MemberInfo[]> EditDeckFunc();
	
	public string GetTeamName(){
		// TeamIndex is zero-based, so index 0 is shown as the team name followed by 1.
		return String.Format("{0} {1}", TeamName, TeamIndex + 1);
	}
	
	public MemberInfo[] CreateEditDeck(int teamIndex){
		return EditDeckFunc()(teamIndex);
	}
	
	/// <summary>
	/// Checks teams from index 0 upward and stops at the first whose total cost exceeds the
	/// player's deck cost limit. It selects that team through the TeamIndex setter, which writes
	/// into PlayerInfo, and returns true. With no such team, or no teams, it returns false and
	/// leaves TeamIndex alone.
	/// </summary>
	public bool CheckTotalDeckCost() {
		int dCost = _PlayerInfo.GetDeckCost();
		List<Deck> decks = GetDeck;
		for (int i = 0; i < decks.Count; i++) {
			if (Go.GetTotalDeckCost(CreateEditDeck(i)) > dCost) {
				TeamIndex = i;
				return true;
			}
		}
		return false;
	}

	protected static GlobalObject Go {
		get {
			return GlobalObject.instance;
		}
	}

	protected HomeStringList _HomeString {
		get{
			return Go.homeStringList;
		}
	}
	
	protected PlayerInfo _PlayerInfo {
		get {
			return Go.playerInfo;
		}
	}

	public MemberInfo[] CurrentDeck {
		get{
			return EditDeckFunc()(TeamIndex);
		}
	}
}

public class EditMissionDeckController : EditDeckController {
	public override int DeckCost {
		get{
			return Go.GetTotalDeckCost(EditDeckFunc()(TeamIndex));
		}
	}

	public override int TeamIndex {
		get{
			return _PlayerInfo.teamIndex;
		}
		set{
			_PlayerInfo.teamIndex = value;	
		}
	}

	public override int TeamCount {
		get{
			return _PlayerInfo.deck.Count;
		}
	}

	protected override string TeamName {
		get{
			return _HomeString.GetString(HomeEditDeckEnum.Team);
		}
	}

	public override DeckType DeckType {
		get{
			return DeckType.Mission;
		}
	}

	public override List<Deck> GetDeck {
		get{
			return _PlayerInfo.deck;
		}
	}

	protected override Func<int, MemberInfo[]> EditDeckFunc(){
		return _PlayerInfo.CreateEditDeck;
	}
}

public class EditArenaDeckController : EditDeckController {
	public override int DeckCost {
		get{
			return Go.GetTotalDeckCost(EditDeckFunc()(TeamIndex));
		}
	}

	public override int TeamIndex {
		get{
			return _PlayerInfo.arenaTeamIndex;
		}
		set{
			_PlayerInfo.arenaTeamIndex = value;
		}
	}

	public override int TeamCount {
		get{
			return _PlayerInfo.arenaDeck.Count;
		}
	}

	protected override string TeamName {
		get{
			return _HomeString.GetString(HomeEditDeckEnum.ArenaTeam);
		}
	}

	public override DeckType DeckType {
		get{
			return DeckType.Arena;
		}
	}

	public override List<Deck> GetDeck {
		get{
			return _PlayerInfo.arenaDeck;
		}
	}

	protected override Func<int, MemberInfo[]> EditDeckFunc(){
		return _PlayerInfo.CreateArenaEditDeck;
	}
}
