// Stand-in for the game's server: the in-memory state (accounts with their units, decks, aura books, mails, friends,
// stamina, gems, dungeon progress, arena, hunter mission and treasure hunter progress).
using System;
using System.Collections.Generic;

namespace GameServer
{
	// one owned unit, in the shape of the client's ResUnit
	public class Unit
	{
		public int no;
		public int uid;
		public int ulv = 1;
		public int uexp;
		public int uslv = 1;
		public int mcnt;
		public int fav;
		public int ablv;
		public int lpt;
		public int[] bst;
	}

	public class Mail
	{
		public int id;
		public int from;
		public int date;
		public string sub = "";
		public string body = "";
		public bool offered;
		// what the mail gives: kind "jewel", "ring", "fp", "unit", "book", "nor_gem", "rare_gem", "sp_gem"
		public string kind = "";
		public int item;
		public int amount;
		// the client's bonus id for the mail's item (shown as an icon)
		public int bonusId;
	}

	public class Battle
	{
		public string kind;   // "dungeon", "hxm", "treasure", "arena"
		public int type;
		public int dungeon;
		public int stage;
		public string hash;
		public int opponent;
		public bool ended;
		public bool offered;
		public List<int> units = new List<int>(), gems = new List<int>();   // drops the stage allows: unit ids, gem rarities
	}

	public class Account
	{
		public int uid;
		public string akey = "";
		public string ckey = "";
		public string name = "";
		public bool npc;
		public int rank = 1;
		public int exp;
		public int sta;
		public int staTime;
		public int bt;
		public int btTime;
		public int ring;
		public int umax = 50;
		public int fmax = 20;
		public int amax = 20;
		public int fp;
		public int jewel;
		public int norGem;
		public int rareGem;
		public int spGem;
		public int bid;
		public int birth;
		public int tutorial;
		public int lastLogin;
		public int loginDays;
		public int lastAccess;
		public string inheritInfo = "";
		public string inheritCode = "";
		// the platform the account signed up or was last taken over on, the one its code was issued on, and when it was last taken over
		public string platform = "";
		public string inheritPlatform = "";
		public int inheritAt;
		public int inviteCode;
		public int inviteCount;
		public bool invited;
		public string serialToken = "";
		public string inviteToken = "";
		public int nextUnitNo = 1;
		public int nextMailId = 1;
		public List<Unit> units = new List<Unit>();
		public int curDeck;
		public int[][] decks = { new int[5], new int[5], new int[5] };
		public int arenaCurDeck;
		public int[][] arenaDecks = { new int[5], new int[5], new int[5] };
		public Dictionary<int, int> books = new Dictionary<int, int>();
		public List<Mail> mails = new List<Mail>();
		public HashSet<int> friends = new HashSet<int>();
		public HashSet<int> requestsIn = new HashSet<int>();
		public HashSet<int> requestsOut = new HashSet<int>();
		public HashSet<string> usedSerials = new HashSet<string>();
		// dungeon type -> highest unlocked [dungeon index, stage index], and cleared stages "type/dungeon/stage"
		public Dictionary<int, int[]> reached = new Dictionary<int, int[]>();
		public HashSet<string> cleared = new HashSet<string>();
		public Dictionary<string, string> tokens = new Dictionary<string, string>();
		public Battle battle;
		public int[] matched = new int[0];
		// arena
		public int arenaRank;
		public int floor = 1;
		public int apt;
		public int wnum;
		public int lnum;
		public List<int[]> arenaRecord = new List<int[]>();
		// hunter mission: mission key "type/dungeon/stage" -> achieved bits
		public Dictionary<string, int> hxm = new Dictionary<string, int>();
		// treasure hunter: dungeon -> [next_time, achieve, floor reached]
		public Dictionary<int, int[]> treasure = new Dictionary<int, int[]>();
		public Dictionary<int, int> gemTrades = new Dictionary<int, int>();

		public Unit FindUnit(int no)
		{
			return units.Find(u => u.no == no);
		}

		public Unit AddUnit(int unitId, int level)
		{
			var u = new Unit { no = nextUnitNo++, uid = unitId, ulv = Math.Max(1, level) };
			units.Add(u);
			return u;
		}

		public bool InDeck(int no)
		{
			foreach (var d in decks)
				if (Array.IndexOf(d, no) >= 0)
					return true;
			foreach (var d in arenaDecks)
				if (Array.IndexOf(d, no) >= 0)
					return true;
			return false;
		}

		public Mail AddMail(string sub, string body, string kind, int item, int amount, int bonusId, int from = 0)
		{
			var m = new Mail { id = nextMailId++, from = from, date = Api.Now(), sub = sub, body = body, kind = kind, item = item, amount = amount, bonusId = bonusId };
			mails.Add(m);
			return m;
		}
	}

	public class State
	{
		public readonly Dictionary<int, Account> accounts = new Dictionary<int, Account>();
		// sign-up tokens handed out by login/auth: token -> device consume key
		public readonly Dictionary<string, string> signupTokens = new Dictionary<string, string>();
		public int nextUid = 100000001;

		public Account ByCkey(string ckey)
		{
			if (string.IsNullOrEmpty(ckey))
				return null;
			foreach (var a in accounts.Values)
				if (a.ckey == ckey)
					return a;
			return null;
		}

		public Account ByUid(int uid)
		{
			Account a;
			return accounts.TryGetValue(uid, out a) ? a : null;
		}

		public Account ByName(string name)
		{
			foreach (var a in accounts.Values)
				if (a.name == name)
					return a;
			return null;
		}
	}
}
