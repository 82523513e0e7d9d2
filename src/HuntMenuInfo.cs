/*
 * Serializable data types for hunter mission rewards: a reward item with currency and gem counts
 * and a fixed five-slot unit array, a base record tying ids and a map index to that item, map and
 * archive subclasses, and list containers for them. Clone methods chain downward, so a container
 * clone is deep: each list clones its entries, each entry clones its reward item, and each item
 * clones its unit slots. Editing a copy therefore never reaches the original. A static class also
 * holds fixed image scale factors.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
// 報酬情報アイテム
[Serializable]
public class HunterMissionRewardItem {
	/// <summary>
	/// Fills every slot with a default Unit, so rUnits holds no null after construction, which
	/// Clone depends on.
	/// </summary>
	public HunterMissionRewardItem () {
		for( int i = 0; i < MaxUnits; ++i ) rUnits[i] = new Unit();
	}
	/// <summary>
	/// MemberwiseClone copies the counts but shares the array reference, so a fresh array is built
	/// and each slot is cloned; this expects rUnits to hold MaxUnits non-null entries.
	/// </summary>
	public HunterMissionRewardItem Clone () {
		var clone = this.MemberwiseClone() as HunterMissionRewardItem;
		clone.rUnits = new Unit[MaxUnits];
		for( int i = 0; i < MaxUnits; ++i ) clone.rUnits[i] = this.rUnits[i].Clone();
		return clone;
	}
	public static readonly int MaxUnits = 5;

	public int jewel;
	public int jenny;
	public int fp;
	public int gemNormal;
	public int gemRare;
	public int gemSpecial;
	public int limitPoint;
	public Unit[] rUnits = new Unit[MaxUnits];

	[Serializable]
	public class Unit {
		/// <summary>
		/// A new slot starts with unitId -1, level and skill level 1, ability level 0 and count 1.
		/// </summary>
		public Unit () {
			unitId = -1;
			unitLv = 1;
			unitSLv = 1;
			unitAbLv = 0;
			count = 1;
		}
		/// <summary>
		/// Every field is an int, so the shallow copy is already independent.
		/// </summary>
		public Unit Clone () {
			return this.MemberwiseClone() as Unit;
		}

		public int unitId;
		public int unitLv;
		public int unitSLv;
		public int unitAbLv;
		public int count;
	}
}

// 報酬情報ユニットパーティ情報
public class HunterMissionRewardUnit {
	public HunterMissionRewardUnit () {}
	/// <summary>
	/// Same as the two-argument constructor with lv 1; the parameterless one leaves every field 0.
	/// </summary>
	public HunterMissionRewardUnit (int unitId) {
		uid = unitId;
		ulv = 1;
		uexp = 0;
		uslv = 1;
	}
	public HunterMissionRewardUnit (int unitId, int lv) {
		uid = unitId;
		ulv = lv;
		uexp = 0;
		uslv = 1;
	}

	public int uid;
	public int ulv;
	public int uexp;
	public int uslv;
}

[Serializable]
public class HunterMissionRewardBase {
	public enum HunterMissionRewardType {
		Map = 0,
		Achieve,
	};

	public string condInfo;
	public int id = 0;
	public int mapIndex = 0;
	public int drawIndex;
	public bool enabled = true;
	/// <summary>
	/// Initialized so that a new record never has a null reward, which the subclass Clone methods
	/// rely on.
	/// </summary>
	public HunterMissionRewardItem reward = new HunterMissionRewardItem();
}

[Serializable]
public class HunterMissionConditionalData {

	/// <summary>
	/// Copies category, target and targetId, then rebuilds cdatas from cloned entries so the copy
	/// owns its own conditions; every entry must be non-null.
	/// </summary>
	public HunterMissionConditionalData Clone () {
		var clone = this.MemberwiseClone() as HunterMissionConditionalData;
		var list = new List<ConditionalData>();
		foreach( var x in cdatas ) list.Add(x.Clone());
		clone.cdatas = list.ToArray();
		return clone;
	}

	/// <summary>
	/// Each new instance holds exactly one ConditionalData.
	/// </summary>
	private static readonly int MAX_CDATA_COUNT = 1;

	public int category = 0;
	public int target = 0;
	public int targetId = 0;
	public ConditionalData[] cdatas = new ConditionalData[MAX_CDATA_COUNT];

	public HunterMissionConditionalData () {
		cdatas = new ConditionalData[MAX_CDATA_COUNT];
		for( int i = 0; i < cdatas.Length; ++i ) cdatas[i] = new ConditionalData();
	}

	[System.Serializable]
	public class ConditionalData {
		public int condition = 0;
		public int sign = 0;
		public int value = 0;

		public ConditionalData () {
			condition = 0;
			sign = 0;
			value = 0;
		}

		public ConditionalData Clone () {
			return this.MemberwiseClone() as ConditionalData;
		}
	}
}
// 報酬データ容器　蓄積
[Serializable]
public class HunterMissionRewardArchiveList {
	public HunterMissionRewardArchiveList Clone () {
		return this.MemberwiseClone() as HunterMissionRewardArchiveList;
	}
}

[Serializable]
public class HunterMissionRewardArchive : HunterMissionRewardBase {
	public HunterMissionRewardArchive () { }

	/// <summary>
	/// Deep-copies reward and every conditional entry; conditionalList has no initializer, so it
	/// must be assigned before Clone runs.
	/// </summary>
	public HunterMissionRewardArchive Clone () {
		var clone = this.MemberwiseClone() as HunterMissionRewardArchive;
		clone.reward = this.reward.Clone();
		clone.conditionalList = new List<HunterMissionConditionalData>();
		foreach( var x in conditionalList ) clone.conditionalList.Add(x.Clone());
		return clone;
	}
	public List<HunterMissionConditionalData> conditionalList;
}

// 報酬データ容器　アチーブメント
[Serializable]
public class HunterMissionRewardAchieveList {
	public HunterMissionRewardAchieveList () {
		rewards = new List<HunterMissionRewardAchieve>();
	}
	/// <summary>
	/// Collects targetId from entries with category 1 and a nonzero target, dropping repeats and
	/// keeping first-seen order; targetIds 7, 7, 9 give [7, 9], and an empty list gives an empty
	/// array.
	/// </summary>
	public int[] GetTargetEnemyIds () {
		List<int> list = new List<int>();
		foreach( var data in rewards ) {
			if( data.conditionalList.category != 1 ) continue;
			if( data.conditionalList.target == 0 ) continue;
			if( !list.Contains(data.conditionalList.targetId) ) {
				list.Add(data.conditionalList.targetId);
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// The map list returns ids as stored, while here id 3 comes back as 103.
	/// </summary>
	public int[] GetIDList () {
		List<int> list = new List<int>();
		for( int i = 0; i < rewards.Count; ++i ) {
			list.Add(rewards[i].id + 100);	// IDが重なるので、100を足しておく
		}

		return list.ToArray();
	}

	/// <summary>
	/// Rebuilds rewards from cloned entries, so list edits on the copy do not touch the original.
	/// </summary>
	public HunterMissionRewardAchieveList Clone () {
		var clone = this.MemberwiseClone() as HunterMissionRewardAchieveList;
		clone.rewards = new List<HunterMissionRewardAchieve>();
		for( int i = 0; i < rewards.Count; ++i ) clone.rewards.Add(rewards[i].Clone());
		return clone;
	}

	public List<HunterMissionRewardAchieve> rewards = new List<HunterMissionRewardAchieve>();
}

[Serializable]
public class HunterMissionRewardMapList {
	public HunterMissionRewardMapList () {
		rewards = new List<HunterMissionRewardMap>();
	}
	public int[] GetIDList () {
		List<int> list = new List<int>();
		for( int i = 0; i < rewards.Count; ++i ) {
			list.Add(rewards[i].id);
		}

		return list.ToArray();
	}

	public HunterMissionRewardMapList Clone () {
		var clone = this.MemberwiseClone() as HunterMissionRewardMapList;
		clone.rewards = new List<HunterMissionRewardMap>();
		for( int i = 0; i < rewards.Count; ++i ) clone.rewards.Add(rewards[i].Clone());
		return clone;
	}

	public List<HunterMissionRewardMap> rewards = new List<HunterMissionRewardMap>();
}

[Serializable]
public class HunterMissionRewardMap : HunterMissionRewardBase {
	public HunterMissionRewardMap () { }

	/// <summary>
	/// Only reward needs a fresh copy; the other base fields are values or strings.
	/// </summary>
	public HunterMissionRewardMap Clone () {
		var clone = this.MemberwiseClone() as HunterMissionRewardMap;
		clone.reward = this.reward.Clone();
		return clone;
	}
}


public static class ImageScale {
	public static readonly float mapEffImageScale = 0.5f;	// 内部砦マップ演出
	public static readonly float mapObjImageScale = 0.5f;	// 内部砦マップオブジェクト
	public static readonly float cardImageScale = 0.75f;	// 魔塔入口カードイラストサイズ
	public static readonly float deformImageScale = 0.75f;	// 魔塔入口デフォルメサイズ
	public static readonly float effectImageScale = 1.0f;	// 魔塔入口演出サイズ
}
