// Stand-in for the game's server: player data, decks, aura books, mails, birthday, name, unit mixing, gacha and the gem shop.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
	public partial class Api
	{
		void RoutePlayer()
		{
			R("player/getdata", q => PlayerData(q.acc));
			R("player/savedeck", q => SaveDeck(q, false));
			R("player/savearenadeck", q => SaveDeck(q, true));
			R("player/saveaurabook", q =>
			{
				if (!q.Has("bid"))
				{
					q.acc.bid = 0;
					return Res(0);
				}
				int bid = q.I("bid");
				int have;
				if (!q.acc.books.TryGetValue(bid, out have) || have <= 0)
					return Res(1600);
				q.acc.bid = bid;
				return Res(0);
			});
			R("player/mails/list", q =>
			{
				var list = new List<object>();
				foreach (var mail in q.acc.mails)
					list.Add(O("id", mail.id, "bonusId", mail.bonusId, "offered", mail.offered ? 1 : 0, "from", mail.from, "date", mail.date, "sub", mail.sub));
				return Res(0, "mails", list);
			});
			R("player/mails/view", q =>
			{
				var mail = q.acc.mails.Find(x => x.id == q.I("mailid"));
				if (mail == null)
					return Res(1);
				var got = new List<Unit>();
				var books = new List<int>();
				if (!mail.offered)
				{
					if (mail.kind == "unit" && q.acc.units.Count >= q.acc.umax)
						return MailAnswer(q.acc, 110, mail, got, books);
					Receive(q.acc, mail, got, books);
				}
				return MailAnswer(q.acc, 0, mail, got, books);
			});
			R("player/mails/getallmail", q =>
			{
				var got = new List<Unit>();
				var books = new List<int>();
				int limit = q.Has("getmailnum") ? q.I("getmailnum") : int.MaxValue;
				int num = 0;
				foreach (var mail in q.acc.mails)
				{
					if (mail.offered || num >= limit)
						continue;
					if (mail.kind == "unit" && q.acc.units.Count >= q.acc.umax)
						continue;
					Receive(q.acc, mail, got, books);
					num++;
				}
				var a = q.acc;
				return Res(0, "jewel", a.jewel, "ring", a.ring, "fp", a.fp, "units", got, "books", BookList(a), "nor_gem", a.norGem, "rare_gem", a.rareGem,
					"sp_gem", a.spGem, "num", num, "hxr_clear_subj", 0);
			});
			R("player/setbirth/check", q => Res(q.acc.birth != 0 ? 0 : 122, "birth", q.acc.birth, "agelimits", new int[][] { new[] { -1, 15, 5000 }, new[] { 16, 19, 10000 }, new[] { 20, -1, -1 } }));
			R("player/setbirth", q =>
			{
				if (q.acc.birth != 0)
					return Res(121, "birth", q.acc.birth);
				DateTime d;
				if (!DateTime.TryParseExact(q.S("birth"), new[] { "yyyyMMdd", "yyyyMM", "yyyy/MM/dd", "yyyy-MM-dd" }, null, System.Globalization.DateTimeStyles.None, out d)
					|| d > DateTime.UtcNow || d.Year < 1900)
					return Res(120, "birth", 0);
				q.acc.birth = d.Year * 10000 + d.Month * 100 + d.Day;
				return Res(0, "birth", q.acc.birth);
			});
			R("player/namechange", q =>
			{
				string name = ValidName(q.S("name"));
				var other = name == null ? null : st.ByName(name);
				if (name == null || (other != null && other != q.acc))
					return Res(101, "name", q.acc.name);
				q.acc.name = name;
				return Res(0, "name", name);
			});
			R("player/dungeonlist", q => Res(0, "ndun", DungeonProgress(q.acc, 0), "sdun", SpecialDungeons(q.acc), "hdun", DungeonProgress(q.acc, 3)));
			R("player/dungeonlist/normal", q => Res(0, "ndun", DungeonProgress(q.acc, 0)));
			R("player/dungeonlist/special", q => Res(0, "sdun", SpecialDungeons(q.acc)));
			R("player/huntermissionlist", q => Res(0, "smission", HxmList(q.acc, 0), "bmission", HxmList(q.acc, 1), "dmission", HxmList(q.acc, 2), "lmission", HxmList(q.acc, 3)));
			R("player/subject/getlist", q => Res(0, "missions", new object[0], "clearIds", new int[0], "new_mail", Unread(q.acc), "hxr_clear_subj", 0));
			R("player/purchasehistory", q => Res(0, "paid", 0, "free", q.acc.jewel));
			R("gacha/normal", q => Gacha(q, "normal", q.I("mode") == 2 ? 10 : 1, false));
			R("gacha/rare", q => Gacha(q, "rare", q.I("mode") == 2 ? 10 : 1, false));
			R("gacha/event", q => EventGachaOpen() ? Gacha(q, "event", 1, false) : Res(1300));
		}

		Dictionary<string, object> PlayerData(Account a)
		{
			var friends = new List<object>();
			foreach (int f in a.friends)
				if (st.ByUid(f) != null)
					friends.Add(FriendView(a, st.ByUid(f), 2));
			foreach (int f in a.requestsIn)
				if (st.ByUid(f) != null)
					friends.Add(FriendView(a, st.ByUid(f), 1));
			return Res(0, "name", a.name, "elm", 0, "rank", a.rank, "exp", a.exp, "sta", a.sta, "sta_time", a.staTime, "bt", a.bt, "bt_time", a.btTime,
				"ring", a.ring, "umax", a.umax, "dmax", a.decks.Length, "fmax", a.fmax, "fp", a.fp, "mails", a.mails.Count, "new_mail", Unread(a),
				"units", a.units, "friends", friends, "nor_decks", DeckView(a.curDeck, a.decks), "arena_decks", DeckView(a.arenaCurDeck, a.arenaDecks),
				"fnum", a.friends.Count, "jewel", a.jewel, "nor_gem", a.norGem, "rare_gem", a.rareGem, "sp_gem", a.spGem, "amax", a.amax, "bid", a.bid,
				"books", BookList(a), "hxr_clear_subj", 0);
		}

		List<object> BookList(Account a)
		{
			var list = new List<object>();
			foreach (var b in a.books)
				if (b.Value > 0)
					list.Add(O("bid", b.Key, "amount", b.Value));
			return list;
		}

		Dictionary<string, object> SaveDeck(Q q, bool arena)
		{
			int[][] decks;
			try { decks = JsonMapper.ToObject<int[][]>(q.S("decks")); }
			catch (Exception) { return Res(1); }
			int cur = q.I("curdeck");
			if (decks == null || decks.Length == 0 || cur < 0 || cur >= decks.Length)
				return Res(1);
			var a = q.acc;
			for (int i = 0; i < decks.Length; i++)
			{
				if (decks[i] == null || decks[i].Length > 5)
					return Res(1);
				var seen = new HashSet<int>();
				int cost = 0, members = 0;
				foreach (int no in decks[i])
				{
					if (no == 0)
						continue;
					var u = a.FindUnit(no);
					if (u == null || !seen.Add(no))
						return Res(1);
					UnitMaster um;
					cost += m.units.TryGetValue(u.uid, out um) ? um.cost : 0;
					members++;
				}
				if (members > 0 && decks[i][0] == 0)
					return Res(103);
				if (cost > CostMax(a))
					return Res(102);
			}
			if (decks[cur].Length == 0 || decks[cur][0] == 0)
				return Res(103);
			var stored = new int[decks.Length][];
			for (int i = 0; i < decks.Length; i++)
			{
				stored[i] = new int[5];
				Array.Copy(decks[i], stored[i], decks[i].Length);
			}
			if (arena) { a.arenaDecks = stored; a.arenaCurDeck = cur; }
			else { a.decks = stored; a.curDeck = cur; }
			return Res(0);
		}

		void Receive(Account a, Mail mail, List<Unit> got, List<int> books)
		{
			mail.offered = true;
			switch (mail.kind)
			{
				case "jewel": a.jewel += mail.amount; break;
				case "ring": a.ring += mail.amount; break;
				case "fp": a.fp = Math.Min(m.Conf("maxFp", 9999), a.fp + mail.amount); break;
				case "nor_gem": a.norGem += mail.amount; break;
				case "rare_gem": a.rareGem += mail.amount; break;
				case "sp_gem": a.spGem += mail.amount; break;
				case "unit":
					for (int i = 0; i < Math.Max(1, mail.amount); i++)
						got.Add(a.AddUnit(mail.item, 1));
					break;
				case "book":
					int n;
					a.books.TryGetValue(mail.item, out n);
					a.books[mail.item] = n + Math.Max(1, mail.amount);
					books.Add(mail.item);
					break;
			}
		}

		Dictionary<string, object> MailAnswer(Account a, int code, Mail mail, List<Unit> got, List<int> books)
		{
			return Res(code, "mail", O("id", mail.id, "offered", mail.offered ? 1 : 0, "from", mail.from, "date", mail.date, "sub", mail.sub, "body", mail.body),
				"jewel", a.jewel, "ring", a.ring, "fp", a.fp, "units", got, "books", BookList(a), "nor_gem", a.norGem, "rare_gem", a.rareGem,
				"sp_gem", a.spGem, "hxr_clear_subj", 0);
		}

		// ---- mixing ----

		void RouteMix()
		{
			R("mix/sell", q =>
			{
				var a = q.acc;
				int[] nos = q.Csv("units");
				if (nos.Length == 0)
					return Res(1);
				foreach (int no in nos)
					if (a.FindUnit(no) == null || a.InDeck(no))
						return Res(1);
				foreach (int no in nos)
				{
					var u = a.FindUnit(no);
					UnitMaster um;
					a.ring = Math.Min(m.Conf("maxMoney", 99999999), a.ring + (m.units.TryGetValue(u.uid, out um) ? um.price : 0) * Math.Max(1, u.ulv));
					a.units.Remove(u);
				}
				return Res(0, "ring", a.ring, "units", a.units, "hxr_clear_subj", 0);
			});
			R("mix/aurabooksell", q =>
			{
				var a = q.acc;
				int bid = q.I("bid"), amount = q.I("amount"), have;
				if (amount <= 0 || !a.books.TryGetValue(bid, out have) || have < amount)
					return Res(1600);
				if (a.bid == bid && have == amount)
					return Res(1601);
				a.books[bid] = have - amount;
				a.ring += amount * m.Conf("bookPrice", 100);
				return Res(0, "ring", a.ring, "books", BookList(a), "hxr_clear_subj", 0);
			});
			R("mix/powerup", q => Mix(q, "powerup"));
			R("mix/skillup", q => Mix(q, "skillup"));
			R("mix/abilityup", q => Mix(q, "abilityup"));
			R("mix/boost", q => Mix(q, "boost"));
			R("mix/jobchange", q => JobChange(q, 0));
			R("mix/exjobchange", q => JobChange(q, 1));
			R("mix/degjobchenge", q => JobChange(q, 2));
		}

		// checks base and materials; on success removes the materials and takes the ring cost
		int TakeMaterials(Account a, Unit baseUnit, int[] adds, int cost)
		{
			if (baseUnit == null || adds.Length == 0)
				return 1;
			var seen = new HashSet<int>();
			foreach (int no in adds)
				if (no == baseUnit.no || a.FindUnit(no) == null || a.InDeck(no) || !seen.Add(no))
					return 1;
			if (a.ring < cost)
				return 1;
			a.ring -= cost;
			foreach (int no in adds)
				a.units.Remove(a.FindUnit(no));
			return 0;
		}

		Dictionary<string, object> Mix(Q q, string kind)
		{
			var a = q.acc;
			var b = a.FindUnit(q.I("base"));
			int[] adds = q.Csv("add");
			UnitMaster bm = b == null ? null : Um(b.uid);
			if (b == null || bm == null)
				return Res(1);
			int cap = kind == "skillup" ? m.Conf("maxSkillLevel", 10) : kind == "abilityup" ? Math.Min(m.Conf("maxAbilityLevel", 5), bm.abilities) : m.Conf("maxBoost", 10);
			if (kind == "skillup" && b.uslv >= cap) return Res(1500);
			if (kind == "abilityup" && b.ablv >= cap) return Res(1501);
			// a boost raises each parameter up to the base's cap
			if (kind == "boost" && Array.TrueForAll(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, i => (b.bst == null ? 0 : b.bst[i]) >= bm.boost[i])) return Res(1503);
			var mats = new List<Unit>();
			foreach (int no in adds)
				if (a.FindUnit(no) != null)
					mats.Add(a.FindUnit(no));
			if ((kind == "skillup" || kind == "abilityup") && mats.Exists(x => x.uid != b.uid && (Um(x.uid) == null || Um(x.uid).skillId != bm.skillId)))
				return Res(1502);
			int code = TakeMaterials(a, b, adds, m.Conf("mixRingPerMaterial", 100) * b.ulv * adds.Length);
			if (code != 0)
				return Res(code);
			int gain = 0, slvup = 0, ablvup = 0;
			foreach (var x in mats)
			{
				var xm = Um(x.uid);
				gain += (xm == null ? 100 : Math.Max(1, xm.mixExp)) * x.ulv;
			}
			b.mcnt += mats.Count;
			switch (kind)
			{
				case "powerup":
					b.uexp += gain;
					b.ulv = Math.Min(bm.maxLevel, 1 + b.uexp / m.Conf("unitExpPerLevel", 100));
					break;
				case "skillup":
					slvup = Math.Min(cap - b.uslv, mats.Count);
					b.uslv += slvup;
					break;
				case "abilityup":
					ablvup = Math.Min(cap - b.ablv, mats.Count);
					b.ablv += ablvup;
					break;
				case "boost":
					if (b.bst == null)
						b.bst = new int[10];
					foreach (var x in mats)
					{
						var xm = Um(x.uid);
						for (int i = 0; i < 10 && xm != null; i++)
							b.bst[i] = Math.Max(b.bst[i], Math.Min(bm.boost[i], b.bst[i] + xm.boost[i]));
					}
					break;
			}
			return Res(0, "ring", a.ring, "gainexp", gain, "slvup", slvup, "ablvup", ablvup, "bonus", 0, "units", a.units, "hxr_clear_subj", 0);
		}

		UnitMaster Um(int id)
		{
			UnitMaster um;
			return m.units.TryGetValue(id, out um) ? um : null;
		}

		// type 0 evolution (evoId, sozaiId*), 1 ultimate (evo2Id, sozai2Id*), 2 degeneracy (degId, sozai3Id*)
		Dictionary<string, object> JobChange(Q q, int type)
		{
			var a = q.acc;
			var b = a.FindUnit(q.I("base"));
			var bm = b == null ? null : Um(b.uid);
			if (bm == null)
				return Res(1);
			int target = type == 0 ? bm.evoId : type == 1 ? bm.evo2Id : bm.degId;
			int[] need = type == 0 ? bm.sozai : type == 1 ? bm.sozai2 : bm.sozai3;
			if (target <= 0 || Um(target) == null)
				return Res(1502);
			int[] mats = q.Csv("materials");
			var wanted = new List<int>();
			foreach (int id in need)
				if (id > 0)
					wanted.Add(id);
			var given = new List<int>();
			foreach (int no in mats)
				if (a.FindUnit(no) != null)
					given.Add(a.FindUnit(no).uid);
			wanted.Sort();
			given.Sort();
			if (string.Join(",", wanted) != string.Join(",", given))
				return Res(1502);
			if (mats.Length > 0)
			{
				int code = TakeMaterials(a, b, mats, m.Conf("evoRing", 1000));
				if (code != 0)
					return Res(code);
			}
			else if (a.ring < m.Conf("evoRing", 1000))
				return Res(1);
			else
				a.ring -= m.Conf("evoRing", 1000);
			b.uid = target;
			// a degeneracy's result starts at its top level, with the abilities it has
			b.ulv = type == 2 ? Um(target).maxLevel : 1;
			b.uexp = (b.ulv - 1) * m.Conf("unitExpPerLevel", 100);
			if (type == 2)
				b.ablv = Math.Min(b.ablv, Um(target).abilities);
			return Res(0, "ring", a.ring, "units", a.units, "hxr_clear_subj", 0);
		}

		// ---- gacha ----

		Dictionary<string, object> Gacha(Q q, string pool, int count, bool tutorial)
		{
			var a = q.acc;
			int[] ids = m.ConfInts("gacha_" + pool);
			if (ids.Length == 0)
				return Res(1300);
			if (!tutorial)
			{
				if (pool == "normal")
				{
					int cost = m.Conf("gachaFp", 200) * count;
					if (a.fp < cost)
						return Res(1);
					a.fp -= cost;
				}
				else
				{
					int cost = count == 10 ? m.Conf("gachaJewel10", 50) : m.Conf("gachaJewel", 5);
					if (a.jewel < cost)
						return Res(1);
					a.jewel -= cost;
				}
			}
			var got = new List<Unit>();
			for (int i = 0; i < count; i++)
			{
				int id = ids[rnd.Next(ids.Length)];
				if (a.units.Count < a.umax)
					got.Add(a.AddUnit(id, 1));
				else
					a.AddMail("Scout", "Your box was full.", "unit", id, 1, m.Conf("bonusIdUnit", 100));
			}
			return Res(0, "jewel", a.jewel, "fp", a.fp, "prob", 0, "units", got, "hxr_clear_subj", 0);
		}

		// The event draw is open while its pool holds units and gachaEventDays is set; it is served as one campaign of the
		// client's event category (3), from the start of the day for gachaEventDays days, with no banner image.
		bool EventGachaOpen()
		{
			return m.ConfInts("gacha_event").Length > 0 && m.Conf("gachaEventDays", 0) > 0;
		}

		Dictionary<string, object> GachaCampaigns()
		{
			var campaigns = new List<object>();
			if (EventGachaOpen())
			{
				int open = Now() / 86400 * 86400;
				campaigns.Add(O("category", 3, "events", new[] { O("id", m.Conf("gachaEventId", 1), "open_date", open, "end_date", open + m.Conf("gachaEventDays", 0) * 86400) }));
			}
			return Res(0, "campaigns", campaigns, "banners", new object[0]);
		}

		// ---- shop (gems spent in game) and billing (always unpaid) ----

		void RouteShop()
		{
			R("shop/Recover", q => Shop(q.acc, "sta"));
			R("shop/ExtendUnitList", q => Shop(q.acc, "umax"));
			R("shop/ExtendFriendList", q => Shop(q.acc, "fmax"));
			R("shop/recoverBattleTicket", q => Shop(q.acc, "bt"));
			R("shop/ExtendAuraBookList", q => Shop(q.acc, "amax"));
			R("shop/purchaseitemlist/{p}", q =>
			{
				var items = new List<object>();
				JsonData products = m.ConfList("products");
				if (products != null)
					foreach (JsonData p in products)
						items.Add(O("product", (string)p["product"], "name", (string)p["name"], "price", Master.Get(p, "price"), "strprice", (string)p["strprice"],
							"quantity", Master.Get(p, "quantity"), "buyable", 1, "currencycode", "JPY"));
				return Res(0, "items", items, "mtable", new object[0], "jewel", q.acc.jewel, "blist", null);
			});
			// billing stays in force: the payment pre-check never answers "go" and no receipt is ever accepted
			R("shop/paymentinfo/getstatus", q => Res(50005));
			R("shop/purchase/{p}", q => Res(1, "jewel", q.acc.jewel, "num", 0, "add", 0));
			R("gem/exchange/getlist", q =>
			{
				var infos = new List<object>();
				JsonData list = m.ConfList("gemExchange");
				if (list != null)
					foreach (JsonData e in list)
						infos.Add(O("no", Master.Get(e, "no"), "category", Master.Get(e, "category"), "id", Master.Get(e, "id"), "amount", Master.Get(e, "amount"),
							"nor_gem", Master.Get(e, "nor_gem"), "rare_gem", Master.Get(e, "rare_gem"), "sp_gem", Master.Get(e, "sp_gem"), "max_trade", Master.Get(e, "max_trade", 1)));
				return Res(0, "infos", infos, "trend", new object[0], "str", "");
			});
			R("gem/exchange", q =>
			{
				var a = q.acc;
				JsonData list = m.ConfList("gemExchange");
				JsonData e = null;
				if (list != null)
					foreach (JsonData x in list)
						if (Master.Get(x, "no") == q.I("no"))
							e = x;
				int num = q.I("num");
				if (e == null || num <= 0)
					return Res(802);
				int done;
				a.gemTrades.TryGetValue(q.I("no"), out done);
				if (done + num > Master.Get(e, "max_trade", 1))
					return Res(805);
				int nor = Master.Get(e, "nor_gem") * num, rare = Master.Get(e, "rare_gem") * num, sp = Master.Get(e, "sp_gem") * num;
				if (a.norGem < nor || a.rareGem < rare || a.spGem < sp)
					return Res(801);
				int category = Master.Get(e, "category");
				if (category == 2 && a.units.Count + num > a.umax)
					return Res(804);
				a.norGem -= nor; a.rareGem -= rare; a.spGem -= sp;
				a.gemTrades[q.I("no")] = done + num;
				string kind = category == 2 ? "unit" : category == 3 ? "book" : "ring";
				a.AddMail("Gem exchange", "", kind, Master.Get(e, "id"), Master.Get(e, "amount") * num, Master.Get(e, "bonusId"));
				return Res(0, "nor_gem", a.norGem, "rare_gem", a.rareGem, "sp_gem", a.spGem, "new_mail", 1, "hxr_clear_subj", 0);
			});
		}

		Dictionary<string, object> Shop(Account a, string what)
		{
			int price = m.Conf("shopJewel", 1);
			bool max = what == "sta" ? a.sta >= StaMax(a) : what == "bt" ? a.bt >= BtMax()
				: what == "umax" ? a.umax >= m.Conf("maxMemberSlot", 300) : what == "fmax" ? a.fmax >= m.Conf("maxFriendSlot", 100) : a.amax >= m.Conf("maxAuraBookCount", 200);
			if (max)
				return ShopAnswer(a, 800);
			if (a.jewel < price)
				return ShopAnswer(a, 801);
			a.jewel -= price;
			switch (what)
			{
				case "sta": a.sta = StaMax(a); a.staTime = Now(); break;
				case "bt": a.bt = BtMax(); a.btTime = Now(); break;
				case "umax": a.umax += 5; break;
				case "fmax": a.fmax += 5; break;
				case "amax": a.amax += 5; break;
			}
			return ShopAnswer(a, 0);
		}

		Dictionary<string, object> ShopAnswer(Account a, int code)
		{
			return Res(code, "sta", a.sta, "sta_time", a.staTime, "umax", a.umax, "fmax", a.fmax, "amax", a.amax, "jewel", a.jewel, "bt", a.bt, "bt_time", a.btTime);
		}
	}
}
