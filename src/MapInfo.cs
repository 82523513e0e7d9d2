/*
 * Describes one battle map: the clear condition, the goal or protected target (marutai), the VIP
 * settings, the 11×11 chip grid, deployment directions, enemy sets, item drops, titles,
 * damage-per-turn values, map skills and the enemy HP and level ratios. Enum choices are stored as
 * ints so they serialize plainly, and static name arrays list display labels in the same order as
 * the enum values. GetMaxMoney and GetWaveString summarise the item and enemy lists. Clone gives a
 * copy with its own grid, arrays and lists, and static helpers build the asset and binary names
 * from a map ID.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MapInfo
{
	/// <summary>背景グループID</summary>
	public int mapBgId = 0;
	
	// *****************************************
	// *************** クリア条件 ***************
	// *****************************************
	
	/// <summary>クリア条件</summary>
	public enum ClearCond
	{
		/// <summary>
		/// The labels in GetClearCondNames follow this order, so clearCond indexes them directly.
		/// </summary>
		DestroyAll,		// 全滅
		DestroyBoss,	// ボス討伐
	}
	
	/// <summary>クリア条件名の取得</summary>
	public static string[] GetClearCondNames(){ return new string[]{ "全滅", "ボス討伐" }; }
	
	/// <summary>クリア条件</summary>
	public int clearCond = (int)ClearCond.DestroyAll;
	
	// *****************************************
	// *************** 丸タイ  ***************
	// *****************************************
	
	/// <summary>丸タイ</summary>
	public enum Marutai
	{
		/// <summary>
		/// marutai stores these values as an int. GetMarutaiType casts without a range check, so an
		/// out-of-range int gives an enum value with no name.
		/// </summary>
		Goal,			// 出口
		Leader,			// リーダー
		Vip,			// ＶＩＰ
		None,			// なし
	}
	
	/// <summary>丸タイ名の取得</summary>
	public static string[] GetMarutaiNames(){ return new string[]{ "出口", "リーダー", "ＶＩＰ", "なし" }; }
	
	/// <summary>丸タイ</summary>
	public int marutai = (int)Marutai.Goal;

	/// <summary>丸タイの種類の取得</summary>
	public Marutai GetMarutaiType(){ return (Marutai)marutai; }
	
	// *****************************************
	// *************** VIP要素  ***************
	// *****************************************
	
	/// <summary>VIPユニットID</summary>
	public int vipUnitId = 0;
	
	/// <summary>VIPを攻撃可能か</summary>
	public bool isPossibleAttackVip = false;
	
	// *****************************************
	// *************** マップチップ ***************
	// *****************************************

	/// <summary>マップ</summary>
	public MapArray map = new MapArray();
	
	// *****************************************
	// *************** ユニット配置位置 ***************
	// *****************************************
	
	public enum Direction
	{
		// テンキー表記用
		LeftDown	= 1,
		/// <summary>
		/// The values follow a numeric keypad, with 8 up, 2 down and 5 the centre. The compass
		/// names reuse the same numbers, so, for example, North and Upeer are the same value.
		/// </summary>
		Down		= 2,
		RightDown	= 3,
		Left		= 4,
		Neutral		= 5,
		Right		= 6,
		LeftUp		= 7,
		Upeer		= 8,
		RightUp		= 9,

		SouthWest = 1,
		South = 2,
		SouthEast = 3,
		West = 4,
		Central = 5,
		East = 6,
		NorthWest = 7,
		North = 8,
		NorthEast = 9,
		
	}
	
	/// <summary>ユニット配置位置</summary>
	public int[] deployWays = new int[6];
	
	/// <summary>VIPの配置位置</summary>
	public int vipWay = (int)Direction.Neutral;
	
	// *****************************************
	// *************** 敵出現情報 ***************
	// *****************************************

	/// <summary>敵グループ配置情報リスト</summary>
	public List< EnemySet > enemySetList = new List<EnemySet>();
	
	/// <summary>アイテムリスト</summary>
	public List< MapItemInfo > mapItemList = new List<MapItemInfo>();

	/// <summary>称号</summary>
	public string title = string.Empty;

	/// <summary>サブ称号</summary>
	public string subTitle = string.Empty;
	
	/// <summary>初期死毒ダメージ</summary>
	public int poisonDamage = 10;
	
	/// <summary>死毒ダメージ（発動ターンが５の倍数のときのダメージ）</summary>
	public int poisonDamage2 = 50;

	/// <summary>毎ターン毎に減少するＨＰの量（ＳＰバリアが適用される）</summary>
	public int spDamage = 5;

	/// <summary>バトル中に取得できるMapで設定されたスキル</summary>
	public List< int > mapSkill = new List<int>();
	
	// *****************************************
	// *************** 出現させる敵のＨＰとLvの比率 ***************
	// *****************************************

	/// <summary>出現させる敵のＨＰとLvの比率</summary>
	public int hp = 1;
	
	/// <summary>
	/// 出現させる敵のＬｖの比率
	/// </summary>
	public int lv = 1;


#region ドロップデータ
	
	/// <summary>ドロップ最大数取得</summary>
	public int GetMaxMoney(){
		// Only Money entries count, and their money amounts are added up; with no such items the
		// result is 0.
		int money = 0;
		foreach( var item in mapItemList ){
			if( item.item == MapItem.Item.Money ){
				money += item.money;
			}
		}
		return money;
	}
	
#endregion

#region ウェーブ敵set取得
	
	/// <summary>ウェーブ敵set文字列取得</summary>
	public string GetWaveString(){
		List<string> waveList = new List<string>();
		foreach( var enemySet in enemySetList ){
			// A rate of 1000 is written as the ID alone. Sets (12, 1000) and (15, 500) give
			// "12/15@500", and an empty list gives an empty string.
			if( enemySet.rate == 1000 ){
				waveList.Add( string.Format("{0}", enemySet.enemySetId) );
			}
			else{
				waveList.Add( string.Format("{0}@{1}", enemySet.enemySetId, enemySet.rate) );
			}
		}
		return string.Join("/", waveList.ToArray());
	}
	
#endregion

	public MapInfo Clone(){
		// The memberwise copy covers the ints and the strings, which are immutable. The grid,
		// arrays and lists are then rebuilt so that none of them is shared with the original.
		MapInfo mapInfo = (MapInfo)MemberwiseClone();
		mapInfo.map = map.Clone();

		mapInfo.mapItemList = new List<MapItemInfo>();
		foreach( var obj in mapItemList ){
			mapInfo.mapItemList.Add( obj.Clone() );
		}

		// The copy gets its own array, so editing one map's deployment does not affect the other.
		mapInfo.deployWays = new int[6];
		for( int i = 0; i < deployWays.Length; i++ ){
			mapInfo.deployWays[i] = deployWays[i];
		}

		mapInfo.enemySetList = new List<EnemySet>();
		foreach( var obj in enemySetList ){
			mapInfo.enemySetList.Add( obj.Clone() );
		}

		mapInfo.mapSkill = new List<int>();
		// The skill IDs are ints, so adding them copies their values.
		foreach( var obj in mapSkill ){
			mapInfo.mapSkill.Add( obj );
		}

		return mapInfo;
	}

	/// <summary>最適化</summary>
	public bool Optimize(){
		bool isUpdate = false;
		foreach( MapItemInfo item in mapItemList ){
			// |= is used instead of ||, so every item's Optimize still runs after one has reported
			// a change.
			isUpdate |= item.Optimize();
		}
		return isUpdate;
	}
	
#region アセット名の取得
	
	public static string GetAssetDir()
	{
		return "Assets/SourceResources/MapData/";
	}
	
	public static string GetAssetBinDir()
	{
		return "Assets/ImportAssets/&MapDataBin/";
	}
	
	/// <summary>プレフィクス取得</summary>
	public static string GetPrefix()
	{
		return "Map_";
	}
	
	public static string GetAssetName( int mapId )
	{
		// ID 7 gives "Map_7", which makes the asset path
		// "Assets/SourceResources/MapData/Map_7.prefab" and the binary name "&MapDataBin/Map_7".
		return GetPrefix() + mapId;
	}
	
	public static string GetAssetPath( int mapId )
	{
		return GetAssetPath( GetAssetName( mapId ) );
	}
	
	public static string GetAssetPath( string name )
	{
		return GetAssetDir() + name + ".prefab";
	}
	
	public static string GetBinName( int mapId )
	{
		return "&MapDataBin/" + GetAssetName( mapId );
	}
	
#endregion
}
