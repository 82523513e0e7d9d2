/*
 * Keeps a list of Unit records on a component and turns packed unit and enemy binaries into Unit
 * objects. Static helpers give the editor asset paths and the binary names, which end with
 * MyVersion. Import2 reads the current format: a four-int header followed by fixed-stride rows
 * whose fields depend on the header's version and on whether the file holds enemies. Import reads
 * the older headerless format, whose bytes are stored column by column and are first regrouped
 * into rows.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class UnitList : MonoBehaviour {

    public const int EnemyStartId = 5000;
    public const int VIPStartId = 4000;
    public const int MAX_PAIR_UNIT_ID = 8000;

    public List<Unit> units = new List<Unit>();

    public static string GetAssetPathUnit() { return "Assets/SourceResources/UnitData/UnitList.prefab"; }
    public static string GetAssetPathEnemy() { return "Assets/SourceResources/UnitData/EnemyUnitList.prefab"; }
    public static string GetAssetPathPairUnit() { return "Assets/SourceResources/UnitData/PairUnitList.prefab"; }

    // バイナリ名を返す
    public static string GetBinNameUnit() { return "&UnitDataBin/UnitList" + MyVersion; }
    public static string GetBinNameEnemy() { return "&UnitDataBin/EnemyUnitList" + MyVersion; }
    public static string GetBinNamePairUnit() { return "&UnitDataBin/PairUnitList" + MyVersion; }

    /// <summary>
    /// The current data version: GetBinSize defaults to it, and the binary names end with it, for
    /// example "&amp;UnitDataBin/UnitList9".
    /// </summary>
    public const int MyVersion = 9;
	public const int Magic = 1970632053;

	/// <summary>
	/// Four ints at the start of an Import2 file, read in this order. Both line sizes are present,
	/// so one header layout serves both unit and enemy files.
	/// </summary>
	class BinaryHeader
	{
		public int magic;
		public int version;
		public int normalLineSize;
		public int enemyLineSize;
	};

	public static List<Unit> Import2(byte[] trans, bool isEnemy){
		BinDataImport bd = new BinDataImport(trans);
		var header = new BinaryHeader();
		header.magic = bd.GetInt();
		header.version = bd.GetInt();
		header.normalLineSize = bd.GetInt();
		header.enemyLineSize = bd.GetInt();
		// Rows begin right after the 16 header bytes, and trailing bytes shorter than a row are
		// ignored: 16 + 3*268 + 10 bytes gives 3 rows. A lineSize of zero throws here, before the
		// try is reached.
		int lineSize = isEnemy ? header.enemyLineSize : header.normalLineSize;
		int headerSize = sizeof(int) * 4;
		int lineNum = (trans.Length - headerSize) / lineSize;
		
		var ul = new List<Unit>();
		try{
			for(int i=0; i<lineNum; ++i){
				Unit chara = new Unit();
				// Start offset of the row, used at the end to step to the next row by lineSize,
				// however many bytes this version's reads consumed.
				int tmpP = bd.p;
				chara.id = bd.GetUShort();
				chara.imageId = bd.GetShort();
				chara.attr = bd.GetByte();
				chara.type = bd.GetByte();
				chara.type2 = bd.GetByte();
				chara.maxLevel = bd.GetByte();
				chara.hp.s = bd.GetInt();
				chara.hp.e = bd.GetInt();
				chara.hp.p = bd.GetShort();
				chara.atk.s = bd.GetInt();
				chara.atk.e = bd.GetInt();
				chara.atk.p = bd.GetShort();
				chara.def.s = bd.GetInt();
				chara.def.e = bd.GetInt();
				chara.def.p = bd.GetShort();
				chara.asp.s = bd.GetInt();
				chara.asp.e = bd.GetInt();
				chara.asp.p = bd.GetShort();
				chara.rsp.s = bd.GetInt();
				chara.rsp.e = bd.GetInt();
				chara.rsp.p = bd.GetShort();
				chara.hit = bd.GetByte();
				chara.isAllAttack = bd.GetByte() == 0 ? false : true;
				chara.pushAwayRatio = bd.GetByte();
				chara.pushAwayPower = bd.GetShort();
				chara.speed = bd.GetByte();
				chara.minRange = bd.GetByte();
				chara.maxRange = bd.GetByte();
				chara.dropId = bd.GetShort();
				chara.skillId = bd.GetShort();
				chara.autoSkillId = bd.GetShort();
				chara.stunHp = bd.GetShort();
				chara.stunFrame = bd.GetShort();
				chara.stunAtk = bd.GetShort();
				// Player-only fields; enemy rows go straight from stunAtk to the versioned fields.
				if(!isEnemy){
					chara.cardImageId = bd.GetShort();
					chara.iconImageId = bd.GetShort();
					chara.cutInImageId = bd.GetShort();
					chara.zukanId = bd.GetShort();
					chara.nameJP = bd.GetLenString(Unit.MaxBytesNameJP);
					chara.name2 = bd.GetLenString(Unit.MaxBytesName2);
					chara.rare = bd.GetByte();
					chara.cost = bd.GetByte();
					chara.exp.s = bd.GetInt();
					chara.exp.e = bd.GetInt();
					chara.exp.p = bd.GetShort();
					chara.price = bd.GetInt();
					chara.mixExp = bd.GetInt();
					chara.leaderSkillId = bd.GetShort();
					chara.evoId = bd.GetShort();
					chara.sozaiId0 = bd.GetShort();
					chara.sozaiId1 = bd.GetShort();
					chara.sozaiId2 = bd.GetShort();
					chara.sozaiId3 = bd.GetShort();
					chara.sozaiId4 = bd.GetShort();
					chara.evo2Id = bd.GetShort();
					chara.sozai2Id0 = bd.GetShort();
					chara.sozai2Id1 = bd.GetShort();
					chara.sozai2Id2 = bd.GetShort();
					chara.sozai2Id3 = bd.GetShort();
					chara.sozai2Id4 = bd.GetShort();
				}
				// These checks use the file's own header version, not MyVersion, so older files
				// still load. The read order must follow the byte order that the GetBinSize totals
				// describe.
				if(header.version >= 2){
					chara.isLaserAttack = bd.GetByte();
					if(!isEnemy){
						chara.abilityStartLevel = bd.GetByte();
						chara.abilityID[0] = bd.GetShort();
						chara.abilityID[1] = bd.GetShort();
						chara.abilityID[2] = bd.GetShort();
						chara.abilityID[3] = bd.GetShort();
						chara.abilityID[4] = bd.GetShort();

						// The sixth ability slot exists only from version 6 on, adding 2 bytes to
						// both layouts.
						if(header.version >= 6)
							chara.abilityID[5] = bd.GetShort();
						
					}
				}
				
				// Enemies gained their abilities one version later, so for enemies they sit after
				// isLaserAttack at this point in the row.
				if(header.version >= 3){
					if(isEnemy){
						chara.abilityID[0] = bd.GetShort();
						chara.abilityID[1] = bd.GetShort();
						chara.abilityID[2] = bd.GetShort();
						chara.abilityID[3] = bd.GetShort();
						chara.abilityID[4] = bd.GetShort();
						if(header.version >= 6)
							chara.abilityID[5] = bd.GetShort();
					}
				}
				if(header.version >= 4){
					if(!isEnemy){
						chara.degId = bd.GetShort();
						chara.sozai3Id0 = bd.GetShort();
						chara.sozai3Id1 = bd.GetShort();
						chara.sozai3Id2 = bd.GetShort();
						chara.sozai3Id3 = bd.GetShort();
						chara.sozai3Id4 = bd.GetShort();
					}
					
					if(isEnemy){
						chara.healRatio = bd.GetByte();
					}
					// Read for both kinds, between the enemy-only healRatio and aiid.
					chara.isAllHeal = bd.GetByte() == 0 ? false : true;
					if(isEnemy){
						chara.aiid = bd.GetShort();
					}
				}
				if(header.version >= 5){
					
					if(isEnemy){
						chara.dropUnitLevelMin = bd.GetByte();
						chara.dropUnitLevelMax = bd.GetByte();
						chara.dropSkillLevel = bd.GetByte();
						chara.dropAbilityLevel = bd.GetByte();
					}
				}
				if(header.version >= 6){
					if(!isEnemy){
						chara.limitedAuraIdBattle = bd.GetInt();
						chara.limitedAuraIdArena = bd.GetInt();
					}
				}

				if(header.version >= 7){
					chara.isExplosionArea = bd.GetByte();
					chara.isExplosionRate = bd.GetShort();
					chara.groupId0 = bd.GetByte();
					chara.groupId1 = bd.GetByte();
					chara.groupId2 = bd.GetByte();
				}
				
				if(header.version >= 8){
					if(!isEnemy){
						chara.boost.hp			= bd.GetShort();
						chara.boost.atk		= bd.GetShort();
						chara.boost.def		= bd.GetShort();
						chara.boost.rng		= bd.GetByte();
						chara.boost.asp		= bd.GetByte();
						chara.boost.rsp		= bd.GetByte();
						chara.boost.spd		= bd.GetByte();
						chara.boost.stunHp		= bd.GetShort();
						chara.boost.stunAtk	= bd.GetShort();
						chara.boost.cri		= bd.GetByte();
					}
				}
				if(header.version >= 9){
					if(!isEnemy){
						chara.pairUnitId = bd.GetShort();
						chara.coopSkillId = bd.GetShort();
						chara.doubleEvoTreeId = bd.GetUShort();
						chara.pairSpHealRate = bd.GetShort();
					}
				}
				
				// Moves to the next row start; if lineSize is larger than what this version reads,
				// the extra bytes are skipped.
				tmpP = bd.p - tmpP;
				bd.p += lineSize - tmpP;
				ul.Add(chara);
			}
		}catch{
		}
		// If any read throws, the loop stops and the rows finished so far are returned.
		return ul;
	}

	public static List<Unit> Import(byte[] trans, bool isEnemy){
		// Legacy files have no header: the row size is fixed at 204 for units and 78 for enemies,
		// and the row count is Length / lineSize.
		int lineSize = Unit.GetBinSizeLegacy(isEnemy);
		int lineNum = trans.Length / lineSize;
		
		byte[] trans2 = new byte[trans.Length];

		for(int i=0;i<lineNum;++i){
			for(int j=0;j<lineSize;++j){
				// The source stores byte j of every row together, so byte j of row i sits at j *
				// lineNum + i. With 3 rows, byte 1 of row 2 is at 1*3 + 2 = 5 and moves to
				// 2*lineSize + 1.
				trans2[i * lineSize + j] = trans[j * lineNum + i];
			}
		}
	
		BinDataImport bd = new BinDataImport(trans2);
		var ul = new List<Unit>();
		// Reads only the version-0 fields; later fields keep their Unit defaults, such as -1 for
		// degId and the sozai3 slots and 0 for abilities.
		for(int i=0; i<lineNum; ++i){
			Unit chara = new Unit();
			chara.id = bd.GetUShort();
			chara.imageId = bd.GetShort();
			chara.attr = bd.GetByte();
			chara.type = bd.GetByte();
			chara.type2 = bd.GetByte();
			chara.maxLevel = bd.GetByte();
			chara.hp.s = bd.GetInt();
			chara.hp.e = bd.GetInt();
			chara.hp.p = bd.GetShort();
			chara.atk.s = bd.GetInt();
			chara.atk.e = bd.GetInt();
			chara.atk.p = bd.GetShort();
			chara.def.s = bd.GetInt();
			chara.def.e = bd.GetInt();
			chara.def.p = bd.GetShort();
			chara.asp.s = bd.GetInt();
			chara.asp.e = bd.GetInt();
			chara.asp.p = bd.GetShort();
			chara.rsp.s = bd.GetInt();
			chara.rsp.e = bd.GetInt();
			chara.rsp.p = bd.GetShort();
			chara.hit = bd.GetByte();
			chara.isAllAttack = bd.GetByte() == 0 ? false : true;
			chara.pushAwayRatio = bd.GetByte();
			chara.pushAwayPower = bd.GetShort();
			chara.speed = bd.GetByte();
			chara.minRange = bd.GetByte();
			chara.maxRange = bd.GetByte();
			chara.dropId = bd.GetShort();
			chara.skillId = bd.GetShort();
			chara.autoSkillId = bd.GetShort();
			chara.stunHp = bd.GetShort();
			chara.stunFrame = bd.GetShort();
			chara.stunAtk = bd.GetShort();
			if(!isEnemy){
				chara.cardImageId = bd.GetShort();
				chara.iconImageId = bd.GetShort();
				chara.cutInImageId = bd.GetShort();
				chara.zukanId = bd.GetShort();
				chara.nameJP = bd.GetLenString(Unit.MaxBytesNameJP);
				chara.name2 = bd.GetLenString(Unit.MaxBytesName2);
				chara.rare = bd.GetByte();
				chara.cost = bd.GetByte();
				chara.exp.s = bd.GetInt();
				chara.exp.e = bd.GetInt();
				chara.exp.p = bd.GetShort();
				chara.price = bd.GetInt();
				chara.mixExp = bd.GetInt();
				chara.leaderSkillId = bd.GetShort();
				chara.evoId = bd.GetShort();
				chara.sozaiId0 = bd.GetShort();
				chara.sozaiId1 = bd.GetShort();
				chara.sozaiId2 = bd.GetShort();
				chara.sozaiId3 = bd.GetShort();
				chara.sozaiId4 = bd.GetShort();
				chara.evo2Id = bd.GetShort();
				chara.sozai2Id0 = bd.GetShort();
				chara.sozai2Id1 = bd.GetShort();
				chara.sozai2Id2 = bd.GetShort();
				chara.sozai2Id3 = bd.GetShort();
				chara.sozai2Id4 = bd.GetShort();
			}
			ul.Add(chara);
		}
		return ul;
	}
}
