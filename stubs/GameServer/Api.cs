// Stand-in for the game's server: the API. Each path answers in the shape of the client's Res* class, computed from
// the request and the in-memory state; wrong requests get the error codes the client handles.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using LitJson;

namespace GameServer
{
	public class Q
	{
		public string path;
		public Dictionary<string, string> p;
		public Account acc;
		public string S(string name) { string v; return p.TryGetValue(name, out v) ? v ?? "" : ""; }
		public int I(string name, int def = 0) { int n; return int.TryParse(S(name).Trim(), out n) ? n : def; }
		public bool Has(string name) { return p.ContainsKey(name); }
		public int[] Csv(string name)
		{
			var list = new List<int>();
			foreach (string s in S(name).Split(','))
			{
				int n;
				if (int.TryParse(s.Trim(), out n))
					list.Add(n);
			}
			return list.ToArray();
		}
		public int[] JsonInts(string name)
		{
			try { return JsonMapper.ToObject<int[]>(S(name)) ?? new int[0]; }
			catch (Exception) { return new int[0]; }
		}
	}

	public partial class Api
	{
		delegate Dictionary<string, object> Handler(Q q);

		readonly Dictionary<string, Handler> routes = new Dictionary<string, Handler>();
		readonly Master m;
		readonly Server server;
		readonly State st = new State();
		readonly Random rnd = new Random();

		public static int Now() { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

		public static Dictionary<string, object> Res(int code, params object[] kv)
		{
			var d = new Dictionary<string, object> { { "res", code } };
			for (int i = 0; i + 1 < kv.Length; i += 2)
				d[(string)kv[i]] = kv[i + 1];
			return d;
		}

		static Dictionary<string, object> O(params object[] kv)
		{
			var d = new Dictionary<string, object>();
			for (int i = 0; i + 1 < kv.Length; i += 2)
				d[(string)kv[i]] = kv[i + 1];
			return d;
		}

		public Api(Master master, Server server)
		{
			m = master;
			this.server = server;
			RouteLogin();
			RoutePlayer();
			RouteMix();
			RouteShop();
			RouteFriend();
			RouteDungeon();
			RouteArena();
			RouteHunterMission();
			RouteTreasure();
			RouteCampaign();
			CreateNpcs();
		}

		void R(string path, Handler h) { routes[path] = h; }

		// "login/auth/android" -> "login/auth/{p}"; "login/auth/iosinherit" -> "login/auth/{p}inherit"
		static string Normalize(string path)
		{
			path = path.Trim('/');
			foreach (string os in new[] { "android", "ios", "googleplay", "appstore" })
			{
				if (path.EndsWith("/" + os))
					return path.Substring(0, path.Length - os.Length) + "{p}";
				if (path.EndsWith("/" + os + "inherit"))
					return path.Substring(0, path.Length - os.Length - 7) + "{p}inherit";
			}
			return path;
		}

		public Dictionary<string, object> Call(string rawPath, Dictionary<string, string> param)
		{
			var q = new Q { path = rawPath.Trim('/'), p = param };
			string path = Normalize(rawPath);
			Handler h;
			if (!routes.TryGetValue(path, out h))
			{
				if (path.StartsWith("debug/"))
					h = Debug;
				else
				{
					server.Log("[GameServer] unknown path " + rawPath);
					return Res(1);
				}
			}
			// the data choice comes before any login: there the device key (ckey, consume_key) stands for the akey
			if (param.ContainsKey("akey") && path != "inherit/resetselectdata" && path != "inherit/dataselect")
			{
				q.acc = st.ByUid(q.I("uid"));
				if (q.acc == null)
					return Res(2);
				if (q.acc.akey != q.S("akey"))
					return Res(3);
				Refresh(q.acc);
				q.acc.lastAccess = Now();
			}
			else if (param.ContainsKey("uid"))
				q.acc = st.ByUid(q.I("uid"));
			return h(q);
		}

		// ---- shared rules ----

		int StaMax(Account a) { return m.Conf("staBase", 20) + a.rank * m.Conf("staPerRank", 1); }
		int CostMax(Account a) { return m.Conf("costBase", 20) + a.rank * m.Conf("costPerRank", 2); }
		int BtMax() { return m.Conf("btMax", 5); }
		int ExpToNext(int rank) { return m.Conf("expPerRank", 100) * rank; }

		void Refresh(Account a)
		{
			int now = Now();
			int sec = Math.Max(1, m.Conf("secondPerStamina", 180));
			if (a.sta >= StaMax(a))
				a.staTime = now;
			else
			{
				int n = (now - a.staTime) / sec;
				a.sta = Math.Min(StaMax(a), a.sta + n);
				a.staTime = a.sta >= StaMax(a) ? now : a.staTime + n * sec;
			}
			int bsec = Math.Max(1, m.Conf("secondPerArenaTicket", 3600));
			if (a.bt >= BtMax())
				a.btTime = now;
			else
			{
				int n = (now - a.btTime) / bsec;
				a.bt = Math.Min(BtMax(), a.bt + n);
				a.btTime = a.bt >= BtMax() ? now : a.btTime + n * bsec;
			}
		}

		// returns 1 when the rank went up
		int GainExp(Account a, int exp)
		{
			int up = 0;
			a.exp += exp;
			while (a.rank < 999 && a.exp >= ExpToNext(a.rank))
			{
				a.exp -= ExpToNext(a.rank);
				a.rank++;
				up = 1;
			}
			if (up == 1)
				a.sta = Math.Max(a.sta, StaMax(a));
			return up;
		}

		string NewKey(int length = 32)
		{
			var b = new byte[length / 2];
			RandomNumberGenerator.Fill(b);
			return Convert.ToHexString(b);
		}

		string ValidName(string name)
		{
			name = (name ?? "").Trim();
			if (name.Length == 0 || name.Length > m.Conf("nameMax", 10))
				return null;
			JsonData ng = m.ConfList("ngWords");
			if (ng != null)
				foreach (JsonData w in ng)
					if (name.IndexOf((string)w, StringComparison.OrdinalIgnoreCase) >= 0)
						return null;
			return name;
		}

		Account NewAccount(string name, string ckey, bool npc)
		{
			var a = new Account { uid = st.nextUid++, name = name, ckey = ckey ?? "", npc = npc, akey = NewKey() };
			a.tutorial = npc ? 8 : Math.Clamp(EnvInt("GAME_SERVER_TUTORIAL", m.Conf("newTutorial", 8)), 0, 8);
			a.ring = m.Conf("newRing", 1000);
			a.jewel = m.Conf("newJewel", 5);
			a.fp = m.Conf("newFp", 0);
			a.umax = m.Conf("newUmax", 50);
			a.fmax = m.Conf("newFmax", 20);
			a.amax = m.Conf("newAmax", 20);
			a.bt = BtMax();
			a.staTime = a.btTime = a.lastAccess = Now();
			a.sta = StaMax(a);
			JsonData start = m.ConfList(npc ? "npcUnits" : "newUnits");
			int slot = 0;
			if (start != null)
				foreach (JsonData u in start)
				{
					var unit = a.AddUnit((int)u[0], (int)u[1]);
					if (slot < 5)
						a.decks[0][slot] = a.arenaDecks[0][slot] = unit.no;
					slot++;
				}
			st.accounts[a.uid] = a;
			return a;
		}

		static int EnvInt(string name, int def)
		{
			int n;
			return int.TryParse(Environment.GetEnvironmentVariable(name), out n) ? n : def;
		}

		void CreateNpcs()
		{
			JsonData npcs = m.ConfList("npcs");
			if (npcs == null)
				return;
			foreach (JsonData n in npcs)
			{
				var a = NewAccount((string)n, null, true);
				a.rank = 5 + a.uid % 10;
				a.apt = 100 * (a.uid % 7);
			}
		}

		int LeaderId(Account a)
		{
			var deck = a.decks[Math.Clamp(a.curDeck, 0, a.decks.Length - 1)];
			var u = a.FindUnit(deck[0]) ?? (a.units.Count > 0 ? a.units[0] : null);
			return u == null ? 0 : u.no;
		}

		Dictionary<string, object> FriendView(Account me, Account f, int stat)
		{
			var leader = f.FindUnit(LeaderId(f)) ?? new Unit();
			return O("stat", stat, "uid", f.uid, "elm", 0, "name", f.name, "rank", f.rank, "fnum", f.friends.Count, "fmax", f.fmax,
				"unit", leader.uid, "ulv", leader.ulv, "uslv", leader.uslv, "acctime", f.lastAccess, "join", me.friends.Contains(f.uid) ? 1 : 0,
				"ablv", leader.ablv, "lpt", leader.lpt, "bst", leader.bst);
		}

		static Dictionary<string, object> DeckView(int cur, int[][] decks)
		{
			var sets = new List<object>();
			foreach (var d in decks)
				sets.Add(O("deck", d));
			return O("curDeck", cur, "deck_set", sets);
		}

		int Unread(Account a)
		{
			int n = 0;
			foreach (var mail in a.mails)
				if (!mail.offered)
					n++;
			return n;
		}

		// ---- login ----

		void RouteLogin()
		{
			R("login/startup/{p}", q =>
			{
				var acc = st.ByCkey(q.S("consume_key"));
				return Res(0, "banner", "", "url", "", "info", BaseInfo(acc));
			});
			R("login/baseinfo/{p}", q => BaseInfo(st.ByCkey(q.S("consume_key"))));
			R("login/auth/{p}", q =>
			{
				string ckey = q.S("consume_key");
				if (q.Has("hkey"))
					server.Log("[GameServer] login/auth hkey=" + q.S("hkey"));
				var acc = st.ByCkey(ckey);
				if (acc == null)
				{
					if (string.IsNullOrEmpty(ckey))
						return Res(1);
					string token = NewKey(18);
					st.signupTokens[token] = ckey;
					return Res(9, "uid", 0, "akey", "", "token", token, "ckey", ckey);
				}
				if (q.I("reauth") == 1 || string.IsNullOrEmpty(acc.akey))
					acc.akey = NewKey();
				acc.lastAccess = Now();
				return Res(0, "uid", acc.uid, "akey", acc.akey, "token", NewKey(18), "ckey", acc.ckey);
			});
			R("login/signup/namecheck", q =>
			{
				string name = ValidName(q.S("name"));
				if (name == null || st.ByName(name) != null)
					return Res(101, "name", q.S("name"));
				return Res(0, "name", name);
			});
			R("login/signup/{p}", q =>
			{
				string ckey;
				if (!st.signupTokens.TryGetValue(q.S("token"), out ckey) || ckey != q.S("consume_key"))
					return Res(1);
				string name = ValidName(q.S("name"));
				if (name == null || st.ByName(name) != null)
					return Res(101);
				if (st.ByCkey(ckey) != null)
					return Res(1);
				st.signupTokens.Remove(q.S("token"));
				var a = NewAccount(name, ckey, false);
				a.platform = q.path.Substring(q.path.LastIndexOf('/') + 1);
				a.AddMail("Welcome", "Welcome, " + name + "!", "jewel", 0, m.Conf("welcomeJewel", 5), m.Conf("bonusIdJewel", 1));
				return Res(0);
			});
			R("login/auth/userbackupdata", q => Res(0, "info", q.acc.inheritInfo));
			R("login/pre/userdata", q => Res(st.ByUid(q.I("uid")) != null ? 0 : 2));
			R("login/pre/account", q => Res(st.ByCkey(q.S("ckey")) != null ? 0 : 6));
			R("login/pre/auth", q =>
			{
				var a = st.ByUid(q.I("uid"));
				if (a == null)
					return Res(8);
				return a.ckey == q.S("ckey") ? Res(0, "sim", 0) : Res(7);
			});
			// a sortie left without its clear or give up is offered again at the next start (the client's comeback), once
			R("login/campaign", q => Res(0, "mix", new object[0], "mission", new object[0], "gachas", GachaCampaigns(),
				"info", new object[0], "sns", new object[0], "comeback", Comeback(q.acc)));
			R("login/loginbonus", q =>
			{
				Login(q.acc);
				return Res(0, "cbonus", new object[0], "tbonus", new object[0], "ebonus", new object[0], "mbonus", O("cnt", q.acc.friends.Count, "as_friend", 0));
			});
			R("login/loginbonus/bonusinfo", q =>
			{
				bool first = Login(q.acc);
				object tbonus = null;
				if (first)
					tbonus = O("index", (q.acc.loginDays - 1) % 7, "bonus", LoginBonusList(), "text", O("subject", "", "body", ""));
				return Res(0, "tbonus", tbonus, "tlogincount", q.acc.loginDays,
					"mbonus", O("cnt", q.acc.friends.Count, "as_friend", 0, "max_fp", m.Conf("maxFp", 9999)));
			});
			R("login/loginbonus/info", q => Res(0, "tbonus", O("index", Math.Max(0, q.acc.loginDays - 1) % 7, "bonus", LoginBonusList(),
				"text", O("subject", "", "body", "")), "tlogincount", q.acc.loginDays));
			// the client reads the answer as whether the transfer is open (BootManager.CheckInheritSuccess)
			R("login/auth/checkinherit", q => Res(0, "inherit", m.Conf("openInherit", 1)));
			R("login/auth/{p}inherit", q =>
			{
				string code = q.S("secret_code");
				Account a = null;
				foreach (var x in st.accounts.Values)
					if (x.inheritCode.Length > 0 && x.inheritCode == code)
						a = x;
				if (a == null)
					return Res(9);
				// a code taken on the device that issued it: owner failure; the code stays
				var holder = st.ByCkey(q.S("consume_key"));
				if (holder == a)
					return Res(1003);
				// a code issued on the other platform (the account's own at the issue) and a transfer too soon after
				// the account's last one are refused too; the code stays
				string platform = q.path.Substring(q.path.LastIndexOf('/') + 1);
				platform = platform.Substring(0, platform.Length - "inherit".Length);
				if (a.inheritPlatform != platform)
					return Res(1002);
				if (a.inheritAt > 0 && Now() < a.inheritAt + m.Conf("inheritInterval", 86400))
					return Res(1001);
				if (holder != null)
					holder.ckey = "";
				a.inheritCode = "";
				a.platform = platform;
				a.inheritAt = Now();
				a.ckey = q.S("consume_key");
				a.akey = NewKey();
				return Res(0, "token", NewKey(18), "uid", a.uid, "akey", a.akey, "info", a.inheritInfo);
			});
			R("info/links/{p}", q =>
			{
				string web = server.BaseUrl + "web/";
				return Res(0, "rules", web + "rules", "settle", web + "settle", "commerce", web + "commerce", "credit", web + "credit",
					"copyright", web + "copyright", "info", web + "info", "ginfo", web + "ginfo", "support", web + "support", "store", "",
					"external", new[] { O("name", "News", "url", web + "news") }, "privilege", Privilege(), "gtbllinks", O("scout", "", "pre", "", "evn", ""));
			});
			R("info/assetlist/{p}", q => Res(0, "site", server.BaseUrl + "assets/" + q.path.Substring(q.path.LastIndexOf('/') + 1) + "/",
				"term", q.I("term"), "assets", new object[0]));
			R("info/assets", q => Res(0, "site", server.BaseUrl + "assets/" + (q.S("device") == "ios" ? "ios" : "android") + "/", "term", q.I("term"), "assets", new object[0]));
			R("info/attention/{p}", q => Res(0, "url", ""));
			R("tutorial", q => Res(0, "tutorial", TutorialView(q.acc)));
			for (int n = 1; n <= 8; n++)
			{
				int step = n;
				R("tutorial/progress/" + step, q => TutorialProgress(q, step));
			}
			R("inherit/updateparam", q =>
			{
				using (var hmac = new HMACSHA256(new byte[0]))
				{
					string hash = Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(q.S("info")))).ToLowerInvariant();
					if (hash != q.S("hash"))
						return Res(1);
				}
				q.acc.inheritInfo = q.S("info");
				return Res(0);
			});
			R("inherit/resetselectdata", q =>
			{
				if (q.acc == null)
					return Res(2);
				var bound = st.ByCkey(q.S("ckey"));
				return Res(0, "local", UserView(q.acc), "server", bound == null || bound == q.acc ? null : UserView(bound));
			});
			R("inherit/dataselect", q =>
			{
				// the device keeps the account it asked for (uid); the other one (tuid) lets go of the device key
				var keep = q.acc;
				if (keep == null)
					return Res(2);
				var other = st.ByUid(q.I("tuid"));
				if (other != null && other != keep && other.ckey == q.S("consume_key"))
					other.ckey = "";
				keep.ckey = q.S("consume_key");
				return Res(0, "token", NewKey(18), "uid", keep.uid, "akey", keep.akey, "info", keep.inheritInfo);
			});
			R("inherit/secretcode", q =>
			{
				q.acc.inheritInfo = q.S("info").Length > 0 ? q.S("info") : q.acc.inheritInfo;
				string code;
				// the client shows the code in four groups of four characters (HomeManager.SerialAndMix.cs TransferYesProxy)
				do code = NewKey(16); while (Exists(a => a.inheritCode == code));
				q.acc.inheritCode = code;
				q.acc.inheritPlatform = q.acc.platform;
				var until = DateTime.UtcNow.AddDays(m.Conf("inheritDays", 30));
				return Res(0, "code", code, "date", until.Year * 10000 + until.Month * 100 + until.Day);
			});
		}

		bool Exists(Predicate<Account> match)
		{
			foreach (var a in st.accounts.Values)
				if (match(a))
					return true;
			return false;
		}

		Dictionary<string, object> BaseInfo(Account acc)
		{
			string api = server.ApiUrl;
			return Res(0, "base", api.Substring(0, api.Length - 1), "rver", m.config["rver"].ToString(), "links", server.BaseUrl + "web/@PLATFORM/",
				"inherit", m.Conf("openInherit", 1));
		}

		object UserView(Account a)
		{
			var leader = a.FindUnit(LeaderId(a)) ?? new Unit();
			return O("uid", a.uid, "name", a.name, "rank", a.rank, "model", "", "unit", leader.uid, "ulv", leader.ulv, "uslv", leader.uslv);
		}

		// the first call of a day counts a login day and sends that day's bonus to the mail box
		bool Login(Account a)
		{
			int today = Now() / 86400;
			if (a.lastLogin == today)
				return false;
			a.lastLogin = today;
			a.loginDays++;
			JsonData list = m.ConfList("loginBonus");
			if (list != null && list.Count > 0)
			{
				JsonData b = list[(a.loginDays - 1) % list.Count];
				a.AddMail("Login bonus day " + a.loginDays, "", (string)b["kind"], Master.Get(b, "item"), Master.Get(b, "amount"), Master.Get(b, "bonusId"));
			}
			return true;
		}

		List<object> LoginBonusList()
		{
			var r = new List<object>();
			JsonData list = m.ConfList("loginBonus");
			if (list != null)
				for (int i = 0; i < list.Count; i++)
					r.Add(O("bonusId", Master.Get(list[i], "bonusId"), "amount", Master.Get(list[i], "amount"), "day", i + 1, "rare", "", "name", (string)list[i]["kind"]));
			return r;
		}

		Dictionary<string, object> TutorialView(Account a)
		{
			return O("prog", a.tutorial, "tflag", a.tutorial >= 8, "jewel", a.jewel);
		}

		Dictionary<string, object> TutorialProgress(Q q, int step)
		{
			var a = q.acc;
			if (step != a.tutorial + 1 && step != a.tutorial)
				return Res(1);
			var t = TutorialView(a);
			Dictionary<string, object> inner = null;
			switch (step)
			{
				case 2: case 5:
					// the tutorial battles have no sneak: the clear is taken from the posted stage
					a.battle = new Battle { kind = "dungeon", dungeon = q.I("dungeon"), stage = q.I("stage"), hash = q.S("hash") };
					StageMaster tsm;
					if (m.stages.TryGetValue(m.StageId(0, a.battle.dungeon, a.battle.stage), out tsm))
						for (int i = 0; i < tsm.maps.Length && i < tsm.sets.Length; i++)
							DecideDrops(a.battle, tsm.maps[i], tsm.sets[i]);
					inner = DungeonClear(q);
					t["clear"] = inner;
					break;
				case 3: case 7:
					inner = Gacha(q, step == 3 ? "normal" : "rare", step == 3 ? 10 : 1, true);
					t["gacha"] = inner;
					break;
				case 4:
					inner = SaveDeck(q, false);
					break;
				case 6:
					inner = Mix(q, "powerup");
					t["mix"] = inner;
					break;
			}
			int code = inner == null ? 0 : (int)inner["res"];
			if (code == 0)
				a.tutorial = step;
			t["prog"] = a.tutorial;
			t["tflag"] = a.tutorial >= 8;
			t["jewel"] = a.jewel;
			return Res(code, "tutorial", t);
		}
	}
}
