// Stand-in for the game's server: the master data the server itself reads (the same files the bundles are built
// from) and its own settings in Data/server.json.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace GameServer
{
	public class UnitMaster
	{
		public int id, rare, cost, price, mixExp, maxLevel, skillId, evoId, evo2Id, degId;
		public int[] sozai = new int[5], sozai2 = new int[5], sozai3 = new int[5];
		// the abilities a Ren mix opens one by one, and the boost caps in the order of the client's bst
		public int abilities;
		public int[] boost = new int[10];
		public string name = "";
	}

	public class StageMaster
	{
		public int id, stamina, exp, ring;
		public int[] maps = new int[0];
		public int[] sets = new int[0];
	}

	public class Master
	{
		public readonly JsonData config;
		public readonly Dictionary<int, UnitMaster> units = new Dictionary<int, UnitMaster>();
		// dungeon type (0 normal, 1 heroic, 2 events, 3 hard) -> dungeon index -> stage ids
		public readonly List<List<int[]>> dungeons = new List<List<int[]>>();
		public readonly List<List<int[]>> hxmDungeons = new List<List<int[]>>();
		public readonly Dictionary<int, StageMaster> stages = new Dictionary<int, StageMaster>();
		public readonly List<int[]> treasureDungeons = new List<int[]>();   // [id, floors, set of each floor]
		public readonly List<int> arenas = new List<int>();
		public readonly Dictionary<int, JsonData> enemySets = new Dictionary<int, JsonData>();
		public readonly Dictionary<int, int> enemyDrops = new Dictionary<int, int>();   // enemy unit id -> unit its egg holds

		public Master(string dataDir)
		{
			string assets = Path.Combine(dataDir, "assets");
			config = JsonMapper.ToObject(File.ReadAllText(Path.Combine(dataDir, "server.json")));
			foreach (var row in Tables.Read(File.ReadAllText(Path.Combine(assets, "&UnitDataBin", "UnitList9.table.tsv"))))
			{
				var u = new UnitMaster();
				u.id = Int(row, "id"); u.rare = Int(row, "rare"); u.cost = Int(row, "cost"); u.price = Int(row, "price");
				u.mixExp = Int(row, "mixExp"); u.maxLevel = Math.Max(1, Int(row, "maxLevel")); u.skillId = Int(row, "skillId");
				u.evoId = Int(row, "evoId"); u.evo2Id = Int(row, "evo2Id"); u.degId = Int(row, "degId");
				for (int i = 0; i < 5; i++)
				{
					u.sozai[i] = Int(row, "sozaiId" + i);
					u.sozai2[i] = Int(row, "sozai2Id" + i);
					u.sozai3[i] = Int(row, "sozai3Id" + i);
				}
				while (u.abilities < 6 && Int(row, "abilityID" + u.abilities) != 0)
					u.abilities++;
				string[] boost = { "hp", "atk", "def", "rng", "asp", "rsp", "spd", "stunHp", "stunAtk", "cri" };
				for (int i = 0; i < boost.Length; i++)
					u.boost[i] = Int(row, "bst_" + boost[i]);
				string name;
				row.TryGetValue("nameJP", out name);
				u.name = name ?? "";
				units[u.id] = u;
			}
			foreach (var row in Tables.Read(File.ReadAllText(Path.Combine(assets, "&UnitDataBin", "EnemyUnitList9.table.tsv"))))
				enemyDrops[Int(row, "id")] = Int(row, "dropId");
			string setDir = Path.Combine(assets, "&EnemySetDataBin");
			if (Directory.Exists(setDir))
				foreach (string file in Directory.GetFiles(setDir, "EnemySet_*.json"))
					enemySets[int.Parse(Path.GetFileNameWithoutExtension(file).Substring(9))] = JsonMapper.ToObject(File.ReadAllText(file));
			ReadDungeons(Path.Combine(assets, "DungeonDataBin", "Dungeons.json"), dungeons);
			ReadDungeons(Path.Combine(assets, "HunterMissionDataBin", "Dungeons.json"), hxmDungeons);
			string stageDir = Path.Combine(assets, "&StageDataBin");
			if (Directory.Exists(stageDir))
			{
				foreach (string file in Directory.GetFiles(stageDir, "Stage_*.json"))
				{
					var j = JsonMapper.ToObject(File.ReadAllText(file));
					var s = new StageMaster();
					s.id = int.Parse(Path.GetFileNameWithoutExtension(file).Substring(6));
					s.stamina = Get(j, "stamina");
					s.exp = Get(j, "exp");
					s.ring = Get(j, "ring");
					s.maps = Ints(j, "mapList");
					s.sets = Ints(j, "enemySetList");
					stages[s.id] = s;
				}
			}
			var th = JsonMapper.ToObject(File.ReadAllText(Path.Combine(assets, "TreasureHunterDataBin", "Dungeons.json")));
			if (th.Keys.Contains("m_DungeonList"))
				foreach (JsonData d in th["m_DungeonList"])
				{
					// then the enemy set of each floor's map, as the sneak and the clear hand them on
					var t = new List<int> { Get(d, "id"), Get(d, "m_NumLayer", 20) };
					if (d.Keys.Contains("m_FloorList"))
						foreach (JsonData f in d["m_FloorList"]["m_LayerTable"])
							t.Add(MapSet(assets, Get(f["m_BossFloor"], "m_MapId")));
					treasureDungeons.Add(t.ToArray());
				}
			var arenaList = JsonMapper.ToObject(File.ReadAllText(Path.Combine(assets, "ArenaDataBin", "ArenaList.json")));
			foreach (JsonData a in arenaList["arenaLists"])
				arenas.Add(Get(a["arenaData"], "arenaId"));
		}

		static int MapSet(string assets, int mapId)
		{
			var map = JsonMapper.ToObject(File.ReadAllText(Path.Combine(assets, "&MapDataBin", "Map_" + mapId + ".json")));
			return Get(map["enemySetList"][0], "enemySetId");
		}

		static void ReadDungeons(string file, List<List<int[]>> into)
		{
			if (!File.Exists(file))
				return;
			var j = JsonMapper.ToObject(File.ReadAllText(file));
			foreach (JsonData list in j["dungeons"])
			{
				var l = new List<int[]>();
				foreach (JsonData d in list["dungeonList"])
					l.Add(Ints(d, "stageList"));
				into.Add(l);
			}
		}

		public static int Get(JsonData j, string name, int def = 0)
		{
			if (j == null || !j.IsObject || !j.Keys.Contains(name) || j[name] == null)
				return def;
			JsonData v = j[name];
			if (v.IsInt) return (int)v;
			if (v.IsLong) return (int)(long)v;
			if (v.IsDouble) return (int)(double)v;
			if (v.IsBoolean) return (bool)v ? 1 : 0;
			return def;
		}

		public static int[] Ints(JsonData j, string name)
		{
			if (j == null || !j.Keys.Contains(name) || j[name] == null || !j[name].IsArray)
				return new int[0];
			var r = new int[j[name].Count];
			for (int i = 0; i < r.Length; i++)
				r[i] = (int)j[name][i];
			return r;
		}

		static int Int(Dictionary<string, string> row, string name)
		{
			string v;
			int n;
			return row.TryGetValue(name, out v) && int.TryParse(v.Trim(), out n) ? n : 0;
		}

		public int Conf(string name, int def = 0)
		{
			return Get(config, name, def);
		}

		public int[] ConfInts(string name)
		{
			return Ints(config, name);
		}

		public JsonData ConfList(string name)
		{
			return config.Keys.Contains(name) ? config[name] : null;
		}

		public int StageId(int type, int dungeon, int stage)
		{
			if (type < 0 || type >= dungeons.Count || dungeon < 0 || dungeon >= dungeons[type].Count)
				return -1;
			int[] list = dungeons[type][dungeon];
			return stage >= 0 && stage < list.Length ? list[stage] : -1;
		}
	}
}
