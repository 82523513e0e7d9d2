/*
 * Stores a snapshot of an in-progress battle in PlayerPrefs, one per save slot, so it can be
 * restored. Save turns the object into JSON with LitJson, encodes it with EncodeToString and
 * stores it under a key derived from the slot. Load reverses these steps and accepts the result
 * only when IsValid holds. SaveHomeMilestone fills a new snapshot from GlobalObject and saves it,
 * and Use counts one use and saves again, which IsValidUsageCount checks against MaxUsageCount.
 * Save, Reset and Load catch their own exceptions instead of passing them to callers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using LitJson;
using UnityEngine;

public class BattleMilestone
{
	public enum SaveFrom
	{
		Home,
		Main,
		None,	// 保存元なし（int で保存されるので末尾に置く）
	}

	// battleType の値（BattleType）
	public static class Type
	{
		public const int TxH = (int)BattleType.Treasure, HxM = (int)BattleType.HxM;
	}

	public int version;
	public int date;
	public int usageCount;
	public SaveFrom saveFrom;
	public int storyEvent;
	public int tutorialId;
	public int dungeonTypeIndex;
	public int dungeonIndex;
	public int stageIndex;
	public int eggsSeed;
	public int mapIndex;
	public int getRing;
	public List<int> getUnitIds;
	public int bonusPlayFrame;
	public int playFrame;
	public List<int> enemySetIds;
	public List<ResDungeonDrop> dungeonDrops;
	public List<ResDungeonGemDrop> dungeonGemDrops;
	public int marutaiHP;
	public int waveIndex;
	public string hash = string.Empty;
	public int mapReward;
	public int useAuraBookCount;
	public int summonFriendPoint;

	public class DefenderParam
	{
		public int dx;
		public int sx;
		public int hp;
		public int sp;
		public List<SkillEffectParam> seps;
		public List<AbilitySkillParam> asps;
		public Vector2 mapPosition;
		public bool isOnMap;
		public float attackFrameRatio;
		public int stunHP;
		public int copySkillId;
		public int efdc;
		public DeckIcon.ChangeStatus cs;
	}
	public List<DefenderParam> dps;
	public DefenderParam vip;
	public List<UserInfo> summonFriends;
	public int enemySeed;
	public SortieMember decks = new SortieMember();
	public class SortieMember
	{
		public MemberInfo[] main;
		public MemberInfo[] sub;
		public MemberInfo[] dead;
	}

	public class TreasureParam
	{
		public int itemId;
		public int bonusId;
		public int num;

		public TreasureParam()
		{
		}

		public TreasureParam(int itemId, int bonusId, int num)
		{
			this.itemId = itemId;
			this.bonusId = bonusId;
			this.num = num;
		}
	}
	public TreasureParam treasureParam;

	public class ItemParam
	{
		public MapItem.MainType mainType;
		public MapItem.Type type;
		public MapItem.Item item;
		public int itemValue;
		public Vector2 position;
	}
	public List<ItemParam> items;

	#region Tutorials

	public class TutorialParam
	{
		public int tutorialId;
		public int currentTutorialIndex;
		public int delayFrame;
	}
	public List<TutorialParam> tutorials = new List<TutorialParam>();

	#endregion

	#region EggsParam
	public class GemParam
	{
		public int unitId;
		public int rarity;
	}
	public List<GemParam> gems;
	#endregion

	#region DestroyObject
	public class DestroyObjectParam
	{
		public int waveID;
		public int enterID;
		public int enterIndex;
		public int enterPositionX;
		public int enterPositionY;
		public bool isAlive;

		public bool Match( int waveID, int enterID, int enterIndex )
		{
			return this.waveID == waveID && this.enterID == enterID && this.enterIndex == enterIndex;
		}
	}
	public List<DestroyObjectParam> aliveDestroyObjects;
	#endregion

	public class WaveListDataParam
	{
		public int waveID;
		public Waves.WaveListData.WaveType waveType;
		public int loopParam;
	}
	public List<WaveListDataParam> loopList;

	/// <summary>
	/// Load rejects saved data whose version differs from this value, so changing it discards every
	/// existing save.
	/// </summary>
	public static int GetVersion()
	{
		return 12;
	}

	/// <summary>
	/// Searches dps in order on dx and returns null when no entry matches.
	/// </summary>
	public DefenderParam GetDefenderParam(int deckIndex)
	{
		foreach ( DefenderParam defenderParam in dps )
		{
			if (defenderParam.dx == deckIndex)
			{
				return defenderParam;
			}
		}

		return null;
	}

	public static int MaxUsageCount
	{
		get{ return 1; }
	}

	/// <summary>
	/// MaxUsageCount is 1, so this is true only while usageCount is 0, and a single Use makes the
	/// milestone unusable.
	/// </summary>
	public bool IsValidUsageCount()
	{
		return usageCount < MaxUsageCount;
	}

	/// <summary>
	/// All three checks must pass, and Load returns null for data that fails any of them.
	/// </summary>
	public bool IsValid()
	{
		if ( version != GetVersion() )
		{
			return false;
		}

		if( !TimeUtil.isValidTime(date) ) {
			return false;
		}

		if ( string.IsNullOrEmpty(hash) )
		{
			return false;
		}

		return true;
	}

	public void Use(int saveSlot)
	{
		++usageCount;
		Save(saveSlot);
	}

	/// <summary>
	/// Each step has its own catch, so a failed step leaves str as it was and the later steps still
	/// run.
	/// </summary>
	public void Save(int saveSlot)
	{
		string str = string.Empty;
		try
		{
			str = JsonMapper.ToJson(this);
		}
		catch
		{
		}

		try
		{
			str = ObfuscatedText.EncodeToString(str);
		}
		catch
		{
		}

		try
		{
			string key = ConvertSh256Hex(saveSlot);
			PlayerPrefs.SetString(key, str);
		}
		catch
		{
		}
	}

	/// <summary>
	/// Removes only the given slot's entry, and does nothing when that key is absent.
	/// </summary>
	public static void Reset(int saveSlot)
	{
		try
		{
			string key = ConvertSh256Hex(saveSlot);
			if ( PlayerPrefs.HasKey(key) ) {
				PlayerPrefs.DeleteKey(key);
			}
		}
		catch
		{
		}
	}

	public static BattleMilestone Load(int saveSlot)
	{
		string str = string.Empty;
		try
		{
			string key = ConvertSh256Hex(saveSlot);
			str = PlayerPrefs.GetString(key, string.Empty);
		}
		catch
		{
		}

		// No stored entry for this slot, so there is nothing to restore.
		if ( str == string.Empty )
		{
			return null;
		}

		// A decode or parse error falls through to the catch and ends in null, the same result as
		// data that fails IsValid.
		try
		{
			str = ObfuscatedText.DecodeToString(str);
			BattleMilestone data = JsonMapper.ToObject<BattleMilestone>(str);

			if ( !data.IsValid() )
			{
				return null;
			}

			return data;
		}
		catch
		{
		}

		return null;
	}

	/// <summary>
	/// Derives the PlayerPrefs key: HMAC-SHA256 keyed with the UTF-8 digits of saveSlot (slot 2
	/// uses the key bytes "2") over the fixed text "BattleMilestone". The hash is written as 64
	/// lowercase hex characters, so each slot gets its own stable key.
	/// </summary>
	private static string ConvertSh256Hex(int saveSlot)
	{
		byte[] pw = Encoding.UTF8.GetBytes(saveSlot.ToString());
		HMACSHA256 sha256 = new HMACSHA256(pw);

		byte[] text = Encoding.UTF8.GetBytes("BattleMilestone");
		byte[] result = sha256.ComputeHash(text);

		StringBuilder build = new StringBuilder();
		foreach ( var b in result ) {
			build.Append(b.ToString("x2")); //x2は16進数、2桁表示
		}

		return build.ToString();
	}

	/// <summary>
	/// Builds a milestone for a battle started from home out of GlobalObject's current dungeon,
	/// deck, treasure and friend data. It stores the milestone as globalObject.battleMilestone and
	/// saves it to the player's slot. When GlobalObject.instance is null it returns without saving.
	/// </summary>
	public static void SaveHomeMilestone(int story)
	{
		BattleMilestone milestone = new BattleMilestone();
		GlobalObject globalObject = GlobalObject.instance;
		if( globalObject == null ) {
			return;
		}

		milestone.version = BattleMilestone.GetVersion();
		milestone.date = TimeUtil.GetNowTime();
		milestone.saveFrom = BattleMilestone.SaveFrom.Home;
		milestone.storyEvent = story;
		milestone.decks = globalObject.CreateBattleMilestoneDeck();
		milestone.treasureParam = globalObject.dungeonTreasure;
		milestone.enemySeed = CreateEnemySeed();
		milestone.summonFriends = globalObject.CreateSummonFriendHelpers();
		milestone.summonFriendPoint = globalObject.GetDefaultSummonFriendPoint();
		milestone.dungeonTypeIndex = globalObject.dungeonTypeIndex;
		milestone.dungeonIndex = globalObject.dungeonIndex;
		milestone.stageIndex = globalObject.stageIndex;
		milestone.enemySetIds = globalObject.enemySetIds;
		milestone.dungeonDrops = globalObject.dungeonDrops;
		milestone.dungeonGemDrops = globalObject.dungeonGemDrops;
		milestone.hash = globalObject.net.hash;

		milestone.mapReward = globalObject.GetHxMSpRewardBits();

		globalObject.battleMilestone = milestone;
		milestone.Save(globalObject.playerInfo.saveSlot);
	}

	/// <summary>
	/// Takes its value from TimeUtil.GetNowTime, the same source used for date.
	/// </summary>
	public static int CreateEnemySeed()
	{
		return TimeUtil.GetNowTime();
	}
}
