// Stand-in for the game's server: friends and helpers, dungeons, arena, hunter mission, treasure hunter, campaigns and the debug paths.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using LitJson;

namespace GameServer
{
	public partial class Api
	{
		// ---- friends ----

		void RouteFriend()
		{
			R("friend/Search", q =>
			{
				var f = st.ByUid(q.I("fid"));
				if (f == null || f == q.acc)
					return Res(2);
				var v = FriendView(q.acc, f, q.acc.friends.Contains(f.uid) ? 2 : 0);
				v.Remove("stat"); v.Remove("join");
				v["res"] = 0;
				return v;
			});
			R("friend/Request", q =>
			{
				var a = q.acc;
				var f = st.ByUid(q.I("fid"));
				if (f == null || f == a) return Res(1);
				if (a.friends.Contains(f.uid) || a.requestsOut.Contains(f.uid)) return Res(202);
				if (a.friends.Count >= a.fmax) return Res(201);
				if (f.friends.Count >= f.fmax) return Res(206);
				if (f.npc)
				{
					a.friends.Add(f.uid);
					f.friends.Add(a.uid);
				}
				else
				{
					a.requestsOut.Add(f.uid);
					f.requestsIn.Add(a.uid);
				}
				return Res(0, "hxr_clear_subj", 0);
			});
			R("friend/Accept", q =>
			{
				var a = q.acc;
				var f = st.ByUid(q.I("fid"));
				if (f == null || !a.requestsIn.Contains(f.uid)) return Res(1);
				if (a.friends.Count >= a.fmax) return Res(201);
				if (f.friends.Count >= f.fmax) return Res(206);
				a.requestsIn.Remove(f.uid); f.requestsOut.Remove(a.uid);
				a.friends.Add(f.uid); f.friends.Add(a.uid);
				return Res(0, "hxr_clear_subj", 0);
			});
			R("friend/Reject", q =>
			{
				var f = st.ByUid(q.I("fid"));
				if (f == null || !q.acc.requestsIn.Remove(f.uid)) return Res(1);
				f.requestsOut.Remove(q.acc.uid);
				return Res(0, "hxr_clear_subj", 0);
			});
			R("friend/Remove", q =>
			{
				var f = st.ByUid(q.I("fid"));
				if (f == null || !q.acc.friends.Remove(f.uid)) return Res(203);
				f.friends.Remove(q.acc.uid);
				return Res(0, "hxr_clear_subj", 0);
			});
			R("friend/request/getlist", q =>
			{
				var list = new List<object>();
				foreach (int uid in q.acc.requestsOut)
					if (st.ByUid(uid) != null)
						list.Add(FriendView(q.acc, st.ByUid(uid), 1));
				return Res(0, "friends", list);
			});
			R("friend/request/cancel", q =>
			{
				var f = st.ByUid(q.I("fid"));
				if (f == null || !q.acc.requestsOut.Remove(f.uid)) return Res(1);
				f.requestsIn.Remove(q.acc.uid);
				return Res(0, "num", q.acc.requestsOut.Count);
			});
			R("friend/reject/all", q =>
			{
				foreach (int uid in q.acc.requestsIn)
					if (st.ByUid(uid) != null)
						st.ByUid(uid).requestsOut.Remove(q.acc.uid);
				q.acc.requestsIn.Clear();
				return Res(0);
			});
			R("friend/helpers", q =>
			{
				var list = new List<object>();
				foreach (var f in st.accounts.Values)
					if (f != q.acc && f.units.Count > 0 && list.Count < m.Conf("helperCount", 10))
						list.Add(FriendView(q.acc, f, q.acc.friends.Contains(f.uid) ? 2 : 0));
				return Res(0, "helpers", list);
			});
		}

		// ---- dungeons ----

		// [dungeon index, stage index, cleared] of the furthest stage reached in a dungeon type
		Dictionary<string, object> DungeonProgress(Account a, int type)
		{
			if (type >= m.dungeons.Count || m.dungeons[type].Count == 0)
				return O("cur", new int[0], "next", new int[0]);
			int[] r;
			if (!a.reached.TryGetValue(type, out r))
				r = new[] { 0, 0 };
			int clear = a.cleared.Contains(type + "/" + r[0] + "/" + r[1]) ? 1 : 0;
			// The client reads the stage of the progress by its id in the dungeon's stage list. "next" is the stage the
			// list stops before (the one after the reached stage), or the reached stage itself when it is the last; a type
			// whose "next" is empty is closed (MissionInfo.IsOpen: the hard dungeons).
			int nd = r[0], ns = r[1] + 1;
			if (m.StageId(type, nd, ns) < 0) { nd++; ns = 0; }
			if (m.StageId(type, nd, ns) < 0) { nd = r[0]; ns = r[1]; }
			return O("cur", new[] { r[0], m.StageId(type, r[0], r[1]), clear }, "next", new[] { nd, m.StageId(type, nd, ns), 0 });
		}

		// [dungeon index, stage id, cleared, open time, close time] of each special stage open to the player: those cleared
		// and the first not cleared of each dungeon (the client shows the dungeon's later stages locked); 0 times: always.
		List<int[]> SpecialDungeons(Account a)
		{
			var list = new List<int[]>();
			if (m.dungeons.Count > 2)
				for (int d = 0; d < m.dungeons[2].Count; d++)
					for (int s = 0; s < m.dungeons[2][d].Length; s++)
					{
						bool cleared = a.cleared.Contains("2/" + d + "/" + s);
						list.Add(new[] { d, m.dungeons[2][d][s], cleared ? 1 : 0, 0, 0 });
						if (!cleared)
							break;
					}
			return list;
		}

		bool Unlocked(Account a, int type, int d, int s)
		{
			if (m.StageId(type, d, s) < 0)
				return false;
			if (type == 2 || (d == 0 && s == 0))
				return true;
			int[] r;
			if (!a.reached.TryGetValue(type, out r))
				return false;
			return d < r[0] || (d == r[0] && s <= r[1]);
		}

		void RouteDungeon()
		{
			R("dungeon/token/create", q => Token(q, "dungeon" + q.I("type")));
			R("dungeon/sneakdungeon", q => Sneak(q, 0));
			R("dungeon/specialdungeon", q => Sneak(q, 2));
			R("dungeon/harddungeon", q => Sneak(q, 3));
			R("dungeon/continue", q =>
			{
				var a = q.acc;
				if (!UseToken(a, "dungeon1", q.S("token"))) return Res(600);
				if (!Active(a, "dungeon", q.S("hash"))) return Res(1);
				int price = m.Conf("continueJewel", 1);
				if (a.jewel < price) return Res(1);
				a.jewel -= price;
				return Res(0, "jewel", a.jewel);
			});
			R("dungeon/giveupdungeon", q =>
			{
				if (!Active(q.acc, "dungeon", q.S("hash"))) return Res(1);
				q.acc.battle = null;
				return Res(0, "hxr_clear_subj", 0);
			});
			R("dungeon/cleardungeon", q =>
			{
				if (!UseToken(q.acc, "dungeon3", q.S("token"))) return Res(600);
				return DungeonClear(q);
			});
			R("dungeon/battlemilestone", q => Res(Active(q.acc, "dungeon", q.S("hash")) ? 0 : 603));
		}

		Dictionary<string, object> Token(Q q, string kind)
		{
			string token = NewKey(18);
			q.acc.tokens[kind] = token;
			return Res(0, "token", token);
		}

		bool UseToken(Account a, string kind, string token)
		{
			string t;
			if (!a.tokens.TryGetValue(kind, out t) || t != token)
				return false;
			a.tokens.Remove(kind);
			return true;
		}

		bool Active(Account a, string kind, string hash)
		{
			return a.battle != null && a.battle.kind == kind && !a.battle.ended && a.battle.hash == hash;
		}

		// offered once a sortie
		object Comeback(Account a)
		{
			Battle b = a == null ? null : a.battle;
			if (b == null || b.kind != "dungeon" || b.ended || b.offered)
				return null;
			b.offered = true;
			return O("type", b.type, "dungeon", b.dungeon, "stage", b.stage);
		}

		Dictionary<string, object> Sneak(Q q, int type)
		{
			var a = q.acc;
			if (!UseToken(a, "dungeon0", q.S("token")))
				return Res(600);
			int d = q.I("dungeon"), s = q.I("stage");
			if (!Unlocked(a, type, d, s))
				return Res(601);
			StageMaster sm;
			m.stages.TryGetValue(m.StageId(type, d, s), out sm);
			int stamina = sm == null ? 0 : sm.stamina;
			if (a.sta < stamina)
				return Res(602, "sta", a.sta, "sta_time", a.staTime);
			if (a.sta >= StaMax(a))
				a.staTime = Now();
			a.sta -= stamina;
			int fp = 0;
			if (q.Has("fid") && st.ByUid(q.I("fid")) != null)
			{
				fp = a.friends.Contains(q.I("fid")) ? m.Conf("fpFriend", 10) : m.Conf("fpOther", 5);
				a.fp = Math.Min(m.Conf("maxFp", 9999), a.fp + fp);
			}
			a.battle = new Battle { kind = "dungeon", type = type, dungeon = d, stage = s, hash = NewKey() };
			var sets = new List<int>();
			var drops = new List<object>();
			var gems = new List<object>();
			if (sm != null)
				for (int i = 0; i < sm.maps.Length; i++)
				{
					int set = sm.sets.Length > i ? sm.sets[i] : 0;
					sets.Add(set);
					drops.Add(O("mapId", sm.maps[i], "enemy", new int[0], "boss", new int[0]));
					gems.Add(DecideDrops(a.battle, sm.maps[i], set));
				}
			return Res(0, "sta", a.sta, "sta_time", a.staTime, "hash", a.battle.hash, "fp", a.fp, "units", new int[0], "boss", new int[0],
				"sets", sets, "drops", drops, "gems", gems, "hxr_clear_subj", 0);
		}

		// The drops of one map's enemy set, kept in the battle for its clear: an egg of each enemy with a drop rate (the
		// battle draws them by that rate), and the set's gems on enemies picked here, by their number in the map's order.
		Dictionary<string, object> DecideDrops(Battle b, int mapId, int set)
		{
			var enemy = new List<int>();
			var rarity = new List<int>();
			JsonData es;
			if (m.enemySets.TryGetValue(set, out es) && es.Keys.Contains("enemySet"))
			{
				int n = 0, drop;
				foreach (JsonData e in es["enemySet"])
				{
					int id = Master.Get(e, "id");
					if (Master.Get(e, "enabled", 1) == 0 || id < 0)
						continue;
					int count = Master.Get(e, "type") == 2 ? 1 : Master.Get(e, "count");
					if (Master.Get(e, "dropRate") > 0 && m.enemyDrops.TryGetValue(id, out drop) && drop >= 0)
						for (int k = 0; k < count; k++)
							b.units.Add(drop);
					n += count;
				}
				var free = new List<int>();
				for (int k = 0; k < n; k++)
					free.Add(k);
				string[] rates = { "gemDropNormal", "gemDropRare", "gemDropSpecial" };
				for (int r = 0; r < rates.Length; r++)
					for (int k = Master.Get(es, rates[r]); k > 0 && free.Count > 0; k--)
					{
						int pick = rnd.Next(free.Count);
						enemy.Add(free[pick]);
						rarity.Add(r + 1);
						b.gems.Add(r + 1);
						free.RemoveAt(pick);
					}
			}
			return O("mapId", mapId, "enemy", enemy, "rarity", rarity);
		}

		Dictionary<string, object> DungeonClear(Q q)
		{
			var a = q.acc;
			var b = a.battle;
			if (b == null || b.kind != "dungeon" || b.ended || b.hash != q.S("hash") || b.dungeon != q.I("dungeon") || b.stage != q.I("stage"))
				return Res(1);
			b.ended = true;
			a.battle = null;
			StageMaster sm;
			m.stages.TryGetValue(m.StageId(b.type, b.dungeon, b.stage), out sm);
			int gainexp = sm == null ? 0 : sm.exp;
			int rankup = GainExp(a, gainexp);
			int maxRing = sm == null ? 0 : Math.Max(sm.ring, 0);
			int ring = Math.Clamp(q.I("ring"), 0, maxRing);
			server.Log("[GameServer] dungeon/cleardungeon stage " + b.dungeon + "/" + b.stage + " ring=" + q.S("ring") + " units=" + q.S("units") + " gems=" + q.S("gems") + " -> ring +" + ring + ", exp +" + gainexp);
			a.ring = Math.Min(m.Conf("maxMoney", 99999999), a.ring + ring);
			var got = new List<Unit>();
			foreach (int id in q.Csv("units"))
				if (Um(id) != null && id < 5000 && b.units.Remove(id))
				{
					if (a.units.Count < a.umax)
						got.Add(a.AddUnit(id, 1));
					else
						a.AddMail("Dropped unit", "Your box was full.", "unit", id, 1, m.Conf("bonusIdUnit", 100));
				}
			// one rarity a gem picked up (1 normal, 2 rare, 3 special); the answer gives what was gained, added to the player's
			var gained = new int[4];
			foreach (int r in q.Csv("gems"))
				if (r >= 1 && r <= 3 && b.gems.Remove(r))
					gained[r]++;
			a.norGem += gained[1];
			a.rareGem += gained[2];
			a.spGem += gained[3];
			var books = new List<int>();
			foreach (int bid in q.Csv("books"))
			{
				int n;
				a.books.TryGetValue(bid, out n);
				a.books[bid] = n + 1;
				books.Add(bid);
			}
			int gainjewel = 0;
			string key = b.type + "/" + b.dungeon + "/" + b.stage;
			if (a.cleared.Add(key))
			{
				gainjewel = m.Conf("firstClearJewel", 1);
				a.jewel += gainjewel;
				// unlock the next stage (or the first stage of the next dungeon)
				int nd = b.dungeon, ns = b.stage + 1;
				if (m.StageId(b.type, nd, ns) < 0) { nd++; ns = 0; }
				if (m.StageId(b.type, nd, ns) >= 0)
				{
					int[] r;
					if (!a.reached.TryGetValue(b.type, out r) || nd > r[0] || (nd == r[0] && ns > r[1]))
						a.reached[b.type] = new[] { nd, ns };
				}
				else if (!a.reached.ContainsKey(b.type))
					a.reached[b.type] = new[] { b.dungeon, b.stage };
			}
			var deckUnits = new List<Unit>();
			foreach (int no in a.decks[a.curDeck])
			{
				var u = a.FindUnit(no);
				if (u == null) continue;
				u.uexp += sm == null ? 0 : sm.exp;
				var um = Um(u.uid);
				u.ulv = Math.Min(um == null ? 99 : um.maxLevel, 1 + u.uexp / m.Conf("unitExpPerLevel", 100));
				deckUnits.Add(u);
			}
			return Res(0, "rank", a.rank, "rankup", rankup, "exp", a.exp, "gainexp", gainexp, "ring", a.ring, "jewel", a.jewel, "gainjewel", gainjewel,
				"units", got, "deckunits", deckUnits, "timebonus", (q.I("bonus") & 2) != 0, "sta", a.sta, "staMax", StaMax(a), "staTime", a.staTime,
				"nor_gem", gained[1], "rare_gem", gained[2], "sp_gem", gained[3], "books", books, "hxr_clear_subj", 0);
		}

		// ---- arena ----

		int ArenaId() { return m.arenas.Count > 0 ? m.arenas[0] : 0; }

		List<Account> ArenaRanking()
		{
			var list = new List<Account>(st.accounts.Values);
			list.Sort((x, y) => y.apt != x.apt ? y.apt.CompareTo(x.apt) : x.uid.CompareTo(y.uid));
			for (int i = 0; i < list.Count; i++)
				list[i].arenaRank = i + 1;
			return list;
		}

		object RankView(Account a)
		{
			return O("arank", a.arenaRank, "name", a.name, "rank", a.rank, "uid", a.uid, "oid", a.uid, "apt", a.apt, "wnum", a.wnum, "lnum", a.lnum);
		}

		List<Unit> ArenaUnits(Account a)
		{
			var list = new List<Unit>();
			foreach (int no in a.arenaDecks[Math.Clamp(a.arenaCurDeck, 0, a.arenaDecks.Length - 1)])
				if (a.FindUnit(no) != null)
					list.Add(a.FindUnit(no));
			return list;
		}

		void RouteArena()
		{
			R("arena/list", q => Res(0));
			R("arena/info", q =>
			{
				var a = q.acc;
				ArenaRanking();
				return Res(0, "aid", ArenaId(), "arank", a.arenaRank, "floor", a.floor, "apt", a.apt, "wnum", a.wnum, "lnum", a.lnum, "bt", a.bt, "bt_time", a.btTime,
					"arena_decks", DeckView(a.arenaCurDeck, a.arenaDecks), "achievedbonus", new int[0]);
			});
			R("arena/ranking/record", q =>
			{
				var list = new List<object>();
				foreach (var r in q.acc.arenaRecord)
					list.Add(O("aid", r[0], "name", st.ByUid(r[1]) == null ? "" : st.ByUid(r[1]).name, "stat", 1));
				return Res(0, "record", list);
			});
			R("arena/ranking/all", q =>
			{
				var list = new List<object>();
				foreach (var a in ArenaRanking())
					if (list.Count < 100)
						list.Add(RankView(a));
				return Res(0, "arank", list);
			});
			R("arena/ranking/friend", q =>
			{
				var list = new List<object>();
				foreach (var a in ArenaRanking())
					if (a == q.acc || q.acc.friends.Contains(a.uid))
						list.Add(RankView(a));
				return Res(0, "frank", list);
			});
			R("arena/getdeck", q =>
			{
				var o = st.ByUid(q.I("oid"));
				if (o == null) return Res(2);
				return Res(0, "units", ArenaUnits(o));
			});
			R("arena/matching", q =>
			{
				var a = q.acc;
				var others = ArenaRanking().FindAll(x => x != a && ArenaUnits(x).Count > 0);
				if (others.Count == 0)
					return Res(1401, "opponents", new object[0]);
				var picked = new List<object>();
				var ids = new List<int>();
				while (others.Count > 0 && picked.Count < 3)
				{
					var o = others[rnd.Next(others.Count)];
					others.Remove(o);
					var units = new List<object>();
					foreach (var u in ArenaUnits(o))
						units.Add(O("uid", u.uid, "ulv", u.ulv, "uslv", u.uslv, "ualv", u.ablv, "lpt", u.lpt, "bst", u.bst));
					picked.Add(O("ouid", o.uid, "arank", o.arenaRank, "name", o.name, "rank", o.rank, "apt", o.apt, "wnum", o.wnum, "lnum", o.lnum, "units", units));
					ids.Add(o.uid);
				}
				a.matched = ids.ToArray();
				return Res(0, "opponents", picked);
			});
			R("arena/startbattle", q =>
			{
				var a = q.acc;
				if (a.bt <= 0) return Res(1400, "bt", a.bt, "bt_time", a.btTime);
				if (Array.IndexOf(a.matched, q.I("ouid")) < 0) return Res(1401);
				if (a.bt >= BtMax()) a.btTime = Now();
				a.bt--;
				// the client reads the hash as a hex int and answers with a check hash built from it (ArenaApi.CreateArenaHash)
				a.battle = new Battle { kind = "arena", dungeon = q.I("aid"), opponent = q.I("ouid"), hash = RandomNumberGenerator.GetInt32(int.MaxValue).ToString("X8") };
				a.matched = new int[0];
				return Res(0, "bt", a.bt, "bt_time", a.btTime, "hash", a.battle.hash, "hxr_clear_subj", 0);
			});
			R("arena/startexhibition", q => st.ByUid(q.I("oid")) == null ? Res(2) : Res(0));
			R("arena/endbattle", q =>
			{
				var a = q.acc;
				var b = a.battle;
				if (b == null || b.kind != "arena") return Res(1401);
				if (b.ended) return Res(1402);
				b.ended = true;
				// the check hash's digit sum has the battle hash's parity on a win, the other on a loss
				bool win = (DigitSum(Convert.ToInt32(b.hash, 16) % 65536) + DigitSum(Convert.ToInt32(q.S("hash"), 16))) % 2 == 0;
				var o = st.ByUid(b.opponent);
				if (win)
				{
					a.wnum++;
					a.apt += m.Conf("arenaWinPoint", 10);
					if (a.wnum % 3 == 0) a.floor++;
					if (o != null) o.lnum++;
				}
				else
				{
					a.lnum++;
					if (o != null) o.wnum++;
				}
				server.Log("[GameServer] arena/endbattle " + (win ? "win" : "loss") + " against " + b.opponent);
				a.arenaRecord.Insert(0, new[] { b.dungeon, b.opponent });
				return Res(0, "floor", a.floor, "apt", a.apt, "wnum", a.wnum, "lnum", a.lnum, "bt", a.bt, "bt_time", a.btTime, "new_mail", Unread(a),
					"bonus", O("point", a.apt, "nowbonus", new int[0], "newbonus", new int[0], "achievedbonus", new int[0]), "deckunits", ArenaUnits(a), "hxr_clear_subj", 0);
			});
		}

		static int DigitSum(int hex)
		{
			return (hex >> 12 & 0xF) + (hex >> 8 & 0xF) + (hex >> 4 & 0xF) + (hex & 0xF);
		}

		// ---- hunter mission ----

		List<int[]> HxmList(Account a, int type)
		{
			var list = new List<int[]>();
			if (type < m.hxmDungeons.Count)
				for (int d = 0; d < m.hxmDungeons[type].Count; d++)
					for (int s = 0; s < m.hxmDungeons[type][d].Length; s++)
					{
						int bits, prog;
						a.hxm.TryGetValue(type + "/" + d + "/" + s, out bits);
						a.hxm.TryGetValue(type + "/" + d + "/" + s + "/prog", out prog);
						// [dungeon, stage, maps cleared, reward bits, open time, close time] (GlobalObject.ApplyHxMListData): open
						// for thirty days from now, as the treasure tower
						list.Add(new[] { d, s, prog, bits, 0, Now() + 30 * 86400 });
					}
			return list;
		}

		void RouteHunterMission()
		{
			R("huntermission/info", q => Res(m.Conf("hunterMissionOpen", 1) != 0 && m.hxmDungeons.Count > 0 ? 0 : 601));
			R("huntermission/token/create", q => Token(q, "hxm" + q.I("type")));
			string[] kinds = { "subdue", "defense", "bodyguard", "limited" };
			for (int i = 0; i < kinds.Length; i++)
			{
				int type = i;
				R("huntermission/sneak/" + kinds[i], q =>
				{
					var a = q.acc;
					if (!UseToken(a, "hxm0", q.S("token"))) return Res(600);
					int d = q.I("dungeon"), s = q.I("stage");
					if (type >= m.hxmDungeons.Count || d < 0 || d >= m.hxmDungeons[type].Count || s < 0 || s >= m.hxmDungeons[type][d].Length)
						return Res(601);
					StageMaster sm;
					m.stages.TryGetValue(m.hxmDungeons[type][d][s], out sm);
					int stamina = sm == null ? 0 : sm.stamina;
					if (a.sta < stamina) return Res(602);
					a.sta -= stamina;
					a.battle = new Battle { kind = "hxm", type = type, dungeon = d, stage = s, hash = NewKey() };
					return Res(0, "sta", a.sta, "sta_time", a.staTime, "hash", a.battle.hash, "fp", a.fp, "coin", a.ring, "sets", sm == null ? new int[0] : sm.sets, "hxr_clear_subj", 0);
				});
			}
			R("huntermission/clear", q =>
			{
				var a = q.acc;
				// the clear's token (type 3, also made for a give up)
				if (!UseToken(a, "hxm3", q.S("token"))) return Res(600);
				var b = a.battle;
				if (b == null || b.kind != "hxm" || b.hash != q.S("hash")) return Res(1);
				a.battle = null;
				string key = b.type + "/" + b.dungeon + "/" + b.stage;
				int old;
				a.hxm.TryGetValue(key, out old);
				int achieve = old | q.I("achieve");
				a.hxm[key] = achieve;
				int oldProg;
				a.hxm.TryGetValue(key + "/prog", out oldProg);
				a.hxm[key + "/prog"] = Math.Max(oldProg, q.I("prog"));
				StageMaster sm;
				m.stages.TryGetValue(m.hxmDungeons[b.type][b.dungeon][b.stage], out sm);
				int gainexp = sm == null ? 0 : sm.exp;
				int rankup = GainExp(a, gainexp);
				a.ring += Math.Clamp(q.I("ring"), 0, sm == null ? 0 : sm.ring);
				return Res(0, "rank", a.rank, "rankup", rankup, "exp", a.exp, "gainexp", gainexp, "ring", a.ring, "jewel", a.jewel, "deckunits", new object[0],
					"sta", a.sta, "staMax", StaMax(a), "staTime", a.staTime, "prog", q.I("prog"), "achieve", achieve, "getAchieve", achieve & ~old,
					"new_mail", Unread(a), "books", new int[0], "hxr_clear_subj", 0);
			});
			R("huntermission/battlemilestone", q => Res(Active(q.acc, "hxm", q.S("hash")) ? 0 : 603));
		}

		// ---- treasure hunter ----

		int[] Treasure(Account a, int dungeon)
		{
			int[] t;
			if (!a.treasure.TryGetValue(dungeon, out t))
				a.treasure[dungeon] = t = new[] { 0, 0, 0 };
			return t;
		}

		List<object> TreasureData(Account a)
		{
			var list = new List<object>();
			foreach (var d in m.treasureDungeons)
			{
				var t = Treasure(a, d[0]);
				list.Add(O("dungeon", d[0], "next_time", t[0], "achieve", t[1]));
			}
			return list;
		}

		static int[] FloorSets(int[] dungeon, int floor)
		{
			return floor + 2 < dungeon.Length ? new[] { dungeon[floor + 2] } : new int[0];
		}

		void RouteTreasure()
		{
			string[] tokenKinds = { "sneak", "continue", "giveup", "clear" };
			foreach (string kind in tokenKinds)
			{
				string k = kind;
				R("treasurehunter/" + k + "/token", q => Token(q, "th" + k));
			}
			R("treasurehunter/info", q =>
			{
				var info = new List<object>();
				foreach (var d in m.treasureDungeons)
					info.Add(O("dungeon", d[0], "release", 1, "expire", Now() + 30 * 86400));
				return Res(0, "info", info, "campaign", new object[0], "data", TreasureData(q.acc));
			});
			R("shop/treasurehunter/recover", q =>
			{
				var a = q.acc;
				var d = m.treasureDungeons.Find(x => x[0] == q.I("dungeon"));
				if (d == null) return Res(1701);
				var t = Treasure(a, d[0]);
				if (t[0] <= Now()) return Res(1701, "jewel", a.jewel, "data", TreasureData(a));
				if (a.jewel < m.Conf("treasureUnlockJewel", 1)) return Res(1);
				a.jewel -= m.Conf("treasureUnlockJewel", 1);
				t[0] = 0;
				return Res(0, "jewel", a.jewel, "data", TreasureData(a));
			});
			R("treasurehunter/sneak", q =>
			{
				var a = q.acc;
				if (!UseToken(a, "thsneak", q.S("token"))) return Res(600);
				var d = m.treasureDungeons.Find(x => x[0] == q.I("dungeon"));
				if (d == null) return Res(601);
				var t = Treasure(a, d[0]);
				if (t[0] > Now()) return Res(601);
				// the client sends floors from 1 (GlobalObject.floorIndex = stageIndex + 1)
				int floor = q.I("floor") - 1;
				if (floor < 0 || floor >= d[1] || floor > t[2]) return Res(1700);
				a.battle = new Battle { kind = "treasure", dungeon = d[0], stage = floor, hash = NewKey() };
				return Res(0, "next_time", t[0], "hash", a.battle.hash, "sets", FloorSets(d, floor), "treasure", TreasureBox(), "hxr_clear_subj", 0);
			});
			R("treasurehunter/continue", q =>
			{
				var a = q.acc;
				if (!UseToken(a, "thcontinue", q.S("token"))) return Res(600);
				if (!Active(a, "treasure", q.S("hash")) || a.jewel < m.Conf("continueJewel", 1)) return Res(1);
				a.jewel -= m.Conf("continueJewel", 1);
				return Res(0, "jewel", a.jewel);
			});
			R("treasurehunter/giveup", q =>
			{
				var a = q.acc;
				if (!UseToken(a, "thgiveup", q.S("token"))) return Res(600);
				if (!Active(a, "treasure", q.S("hash"))) return Res(1);
				var t = Treasure(a, a.battle.dungeon);
				t[0] = Now() + m.Conf("treasureInterval", 3600);
				t[2] = 0;
				a.battle = null;
				return Res(0, "hxr_clear_subj", 0);
			});
			R("treasurehunter/clear", q =>
			{
				var a = q.acc;
				if (!UseToken(a, "thclear", q.S("token"))) return Res(600);
				if (!Active(a, "treasure", q.S("hash"))) return Res(1);
				var b = a.battle;
				var d = m.treasureDungeons.Find(x => x[0] == b.dungeon);
				var t = Treasure(a, b.dungeon);
				var books = new List<int>();
				foreach (int bid in q.Csv("books"))
				{
					int n;
					a.books.TryGetValue(bid, out n);
					a.books[bid] = n + 1;
					books.Add(bid);
				}
				int next = b.stage + 1;
				string hash = "";
				if (d != null && next < d[1])
				{
					t[2] = Math.Max(t[2], next);
					a.battle = new Battle { kind = "treasure", dungeon = b.dungeon, stage = next, hash = NewKey() };
					hash = a.battle.hash;
				}
				else
				{
					t[1] |= 1;
					t[2] = 0;
					t[0] = Now() + m.Conf("treasureInterval", 3600);
					a.battle = null;
					a.AddMail("Treasure", "", "ring", 0, m.Conf("treasureRing", 1000), m.Conf("bonusIdRing", 2));
				}
				return Res(0, "hash", hash, "new_mail", Unread(a), "books", books, "sets", d == null ? new int[0] : FloorSets(d, next), "treasure", TreasureBox(), "hxr_clear_subj", 0);
			});
			R("treasurehunter/battlemilestone", q => Res(Active(q.acc, "treasure", q.S("hash")) ? 0 : 603));
		}

		object TreasureBox()
		{
			int[] items = m.ConfInts("treasureItems");
			return O("itemId", items.Length == 0 ? 0 : items[rnd.Next(items.Length)], "num", 1);
		}

		// ---- campaigns: banners, invitations, serial codes ----

		void RouteCampaign()
		{
			R("campaign/banner/homebanner", q =>
			{
				var banners = new List<object>();
				JsonData list = m.ConfList("homeBanners");
				if (list != null)
					foreach (JsonData b in list)
						banners.Add(O("url", server.BaseUrl + "web/" + (string)b["image"], "page", (string)b["page"], "text", (string)b["text"],
							"info", "", "summary", "", "store", "", "open", 0, "close", int.MaxValue));
				return Res(0, "update", 0, "banners", banners);
			});
			R("campaign/invite/publish", q =>
			{
				var a = q.acc;
				if (a.inviteCode == 0)
				{
					int code;
					do code = rnd.Next(100000, 999999); while (Exists(x => x.inviteCode == code));
					a.inviteCode = code;
				}
				return Res(0, "code", a.inviteCode, "cnt", a.inviteCount, "bonus", "");
			});
			R("campaign/invite/ackentry", q =>
			{
				if (q.acc.invited) return Res(1101);
				q.acc.inviteToken = NewKey(18);
				return Res(0, "token", q.acc.inviteToken);
			});
			R("campaign/invite/entry", q =>
			{
				var a = q.acc;
				if (a.invited) return Res(1101);
				if (a.inviteToken.Length == 0 || a.inviteToken != q.S("token")) return Res(1102);
				int code = q.I("code");
				if (code == a.inviteCode) return Res(1103);
				Account inviter = null;
				foreach (var x in st.accounts.Values)
					if (x.inviteCode != 0 && x.inviteCode == code)
						inviter = x;
				if (inviter == null) return Res(1104);
				if (inviter.inviteCount >= m.Conf("inviteMax", 10)) return Res(1100);
				a.invited = true;
				a.inviteToken = "";
				inviter.inviteCount++;
				a.AddMail("Invitation", "", "jewel", 0, m.Conf("inviteJewel", 5), m.Conf("bonusIdJewel", 1), inviter.uid);
				inviter.AddMail("Invitation", "", "jewel", 0, m.Conf("inviteJewel", 5), m.Conf("bonusIdJewel", 1), a.uid);
				return Res(0);
			});
			R("campaign/privilege/getlist", q => Res(0, "code", q.acc.inviteCode, "cnt", q.acc.inviteCount, "bonus", "", "ibonus", "", "obonus", "", "links", Privilege()));
			R("campaign/serialcode/preentry", q =>
			{
				q.acc.serialToken = NewKey(18);
				return Res(0, "token", q.acc.serialToken);
			});
			R("campaign/serialcode/entry", q =>
			{
				var a = q.acc;
				if (a.serialToken.Length == 0 || a.serialToken != q.S("token")) return Res(1202);
				a.serialToken = "";
				string code = q.S("code").Trim().ToUpperInvariant();
				JsonData serials = m.ConfList("serials");
				JsonData found = null;
				if (serials != null)
					foreach (JsonData s in serials)
						if (((string)s["code"]).ToUpperInvariant() == code)
							found = s;
				if (found == null) return Res(1200);
				if (!a.usedSerials.Add(code)) return Res(1203);
				a.AddMail("Serial code", code, (string)found["kind"], Master.Get(found, "item"), Master.Get(found, "amount"), Master.Get(found, "bonusId"));
				return Res(0);
			});
		}

		// the links of the serial page: "@IMO" issues the invite code, "@IIO" takes one, "@SCO" takes a serial code
		List<object> Privilege()
		{
			var links = new List<object>();
			JsonData list = m.ConfList("privilege");
			if (list != null)
				foreach (JsonData l in list)
					links.Add(O("name", (string)l["name"], "url", (string)l["url"]));
			return links;
		}

		// ---- debug paths (plain form, plain JSON) ----

		Dictionary<string, object> Debug(Q q)
		{
			var a = q.acc;
			if (a == null)
				return Res(2);
			switch (q.path)
			{
				case "debug/user/deleteuser":
					st.accounts.Remove(a.uid);
					foreach (var x in st.accounts.Values)
					{
						x.friends.Remove(a.uid); x.requestsIn.Remove(a.uid); x.requestsOut.Remove(a.uid);
					}
					return Res(0);
				case "debug/addUnit":
					if (Um(q.I("unitId")) == null) return Res(1);
					a.AddUnit(q.I("unitId"), q.I("level", 1));
					break;
				case "debug/resetboost":
					foreach (var u in a.units) u.bst = null;
					break;
				case "debug/modunit/level":
				case "debug/modunit/skilllevel":
				case "debug/modunit/abilitylevel":
					var unit = a.FindUnit(q.I("no", q.I("unit")));
					if (unit == null) return Res(1);
					int v = q.I("level", 1);
					if (q.path.EndsWith("/level")) unit.ulv = v;
					else if (q.path.EndsWith("skilllevel")) unit.uslv = v;
					else unit.ablv = v;
					break;
				case "debug/addmail":
					a.AddMail("Present", "", q.S("kind"), q.I("item"), q.I("amount", 1), q.I("bonusId"));
					break;
				case "debug/friend/request":
					// another account (fid) asks the player to be friends; with out=1 the player's request to it waits instead
					var other = st.ByUid(q.I("fid"));
					if (other == null || other == a) return Res(1);
					if (q.I("out") == 1) { a.requestsOut.Add(other.uid); other.requestsIn.Add(a.uid); }
					else { other.requestsOut.Add(a.uid); a.requestsIn.Add(other.uid); }
					break;
				default:
					return Res(1);
			}
			return Res(0, "ring", a.ring, "rank", a.rank, "exp", a.exp, "dmax", a.decks.Length, "fmax", a.fmax, "fp", a.fp, "sta", a.sta, "sta_time", a.staTime,
				"umax", a.umax, "jewel", a.jewel, "units", a.units);
		}
	}
}
