// Stand-in for the game's master data tools: writes a tab-separated table (header row of column names) in the
// client's binary row layouts (UnitList.Import2, SkillList.Import, DoubleCharacterCursorList.Import, LimitedAuraAsset.Import).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GameServer
{
	public static class Tables
	{
		const int UnitMagic = 1970632053;
		// unit rows go up to version 8: abilities, the degeneracy recipe, limited auras, explosions, groups and boost caps
		const int UnitVersion = 8;
		// enemy rows go up to version 4, whose last column is the enemy's AI pattern id (aiid, an id of &IDList/AIID)
		const int EnemyVersion = 4;

		// column:type; types: u1 i1 i2 u2 i4 (little-endian), sN (fixed N bytes, zero filled), z (zero-terminated UTF-8)
		const string UnitCommon = "id:u2 imageId:i2 attr:u1 type:u1 type2:u1 maxLevel:u1 hp_s:i4 hp_e:i4 hp_p:i2 atk_s:i4 atk_e:i4 atk_p:i2 "
			+ "def_s:i4 def_e:i4 def_p:i2 asp_s:i4 asp_e:i4 asp_p:i2 rsp_s:i4 rsp_e:i4 rsp_p:i2 hit:u1 isAllAttack:u1 pushAwayRatio:u1 "
			+ "pushAwayPower:i2 speed:u1 minRange:u1 maxRange:u1 dropId:i2 skillId:i2 autoSkillId:i2 stunHp:i2 stunFrame:i2 stunAtk:i2";
		const string EnemyOnly = "isLaserAttack:u1 abilityID0:i2 abilityID1:i2 abilityID2:i2 abilityID3:i2 abilityID4:i2 healRatio:u1 isAllHeal:u1 aiid:i2";
		const string UnitOnly = "cardImageId:i2 iconImageId:i2 cutInImageId:i2 zukanId:i2 nameJP:s36 name2:s36 rare:u1 cost:u1 "
			+ "exp_s:i4 exp_e:i4 exp_p:i2 price:i4 mixExp:i4 leaderSkillId:i2 evoId:i2 sozaiId0:i2 sozaiId1:i2 sozaiId2:i2 sozaiId3:i2 sozaiId4:i2 "
			+ "evo2Id:i2 sozai2Id0:i2 sozai2Id1:i2 sozai2Id2:i2 sozai2Id3:i2 sozai2Id4:i2 "
			+ "isLaserAttack:u1 abilityStartLevel:u1 abilityID0:i2 abilityID1:i2 abilityID2:i2 abilityID3:i2 abilityID4:i2 abilityID5:i2 "
			+ "degId:i2 sozai3Id0:i2 sozai3Id1:i2 sozai3Id2:i2 sozai3Id3:i2 sozai3Id4:i2 isAllHeal:u1 limitedAuraIdBattle:i4 limitedAuraIdArena:i4 "
			+ "isExplosionArea:u1 isExplosionRate:i2 groupId0:u1 groupId1:u1 groupId2:u1 "
			+ "bst_hp:i2 bst_atk:i2 bst_def:i2 bst_rng:u1 bst_asp:u1 bst_rsp:u1 bst_spd:u1 bst_stunHp:i2 bst_stunAtk:i2 bst_cri:u1";
		const string Skill = "id:i2 maxLevel:u1 series:u1 nameJP:z execPoint:u1 type:u1 isSupporterEnabled:u1 range:u1 phase:i1 filter:z script:z "
			+ "secondScript:z explanationJP:z effectExplanationJP:z secondEffectExplanationJP:z maxCoop:u1 coopRate0:i2 coopRate1:i2 coopRate2:i2 "
			+ "coopRate3:i2 coopRate4:i2 secondCoopRate0:i2 secondCoopRate1:i2 secondCoopRate2:i2 secondCoopRate3:i2 secondCoopRate4:i2";
		const string Cursor = "unitId:i4 mainX:i4 mainY:i4 subX:i4 subY:i4";
		const string LimitedAura = "id:i4 nextId:i4 point:i4 series:u1 nameJP:z script:z explanationJP:z effectExplanationJP:z";

		public static byte[] ToBinary(string assetName, string tsv)
		{
			var rows = Read(tsv);
			var ms = new MemoryStream();
			var w = new BinaryWriter(ms);
			if (assetName.StartsWith("UnitList") || assetName.StartsWith("PairUnitList") || assetName.StartsWith("EnemyUnitList"))
			{
				bool enemy = assetName.StartsWith("EnemyUnitList");
				string unitSchema = UnitCommon + " " + UnitOnly;
				string enemySchema = UnitCommon + " " + EnemyOnly;
				w.Write(UnitMagic);
				w.Write(enemy ? EnemyVersion : UnitVersion);
				w.Write(Size(unitSchema));
				w.Write(Size(enemySchema));
				foreach (var row in rows)
					Write(w, enemy ? enemySchema : unitSchema, row);
			}
			else
			{
				string schema = assetName == "SkillList" ? Skill : assetName.StartsWith("DoubleCharacterCursorList") ? Cursor
					: assetName == "LimitedAuraList" ? LimitedAura : null;
				if (schema == null)
					throw new InvalidDataException("no binary layout for table " + assetName);
				foreach (var row in rows)
					Write(w, schema, row);
			}
			w.Flush();
			return ms.ToArray();
		}

		// rows of a tab-separated table keyed by the header's column names; lines starting with '#' are comments
		public static List<Dictionary<string, string>> Read(string tsv)
		{
			var rows = new List<Dictionary<string, string>>();
			string[] lines = tsv.Replace("\r", "").Split('\n');
			string[] head = null;
			foreach (string line in lines)
			{
				if (line.Trim().Length == 0 || line.StartsWith("#"))
					continue;
				string[] cells = line.Split('\t');
				if (head == null)
				{
					head = cells;
					continue;
				}
				var row = new Dictionary<string, string>();
				for (int i = 0; i < head.Length && i < cells.Length; i++)
					row[head[i].Trim()] = cells[i];
				rows.Add(row);
			}
			return rows;
		}

		static int Size(string schema)
		{
			int size = 0;
			foreach (string col in schema.Split(' '))
			{
				string type = col.Substring(col.IndexOf(':') + 1);
				size += type[0] == 's' ? int.Parse(type.Substring(1)) : type[1] - '0';
			}
			return size;
		}

		static void Write(BinaryWriter w, string schema, Dictionary<string, string> row)
		{
			foreach (string col in schema.Split(' '))
			{
				int colon = col.IndexOf(':');
				string name = col.Substring(0, colon);
				string type = col.Substring(colon + 1);
				string value;
				row.TryGetValue(name, out value);
				value = value ?? "";
				long n = 0;
				if (type[0] != 's' && type[0] != 'z')
					long.TryParse(value.Trim(), out n);
				switch (type)
				{
					case "u1": case "i1": w.Write((byte)n); break;
					case "u2": case "i2": w.Write((ushort)n); break;
					case "i4": w.Write((int)n); break;
					case "z": w.Write(Encoding.UTF8.GetBytes(value)); w.Write((byte)0); break;
					default:
						int len = int.Parse(type.Substring(1));
						byte[] b = Encoding.UTF8.GetBytes(value);
						var fixedBytes = new byte[len];
						Array.Copy(b, fixedBytes, Math.Min(b.Length, len - 1));
						w.Write(fixedBytes);
						break;
				}
			}
		}
	}
}
