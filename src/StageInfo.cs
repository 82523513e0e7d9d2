using System.Collections.Generic;

/// <summary>
/// One stage: its maps in play order and what it costs and gives. Read from the stage JSON
/// (GlobalObject.LoadStageInfo), or built from a treasure hunter dungeon layer. Event ids below 0
/// mean no event.
/// </summary>
[System.Serializable]
public class StageInfo
{
	public string title = string.Empty;
	public List<int> mapList = new List<int>();
	public int stamina;
	public int fee;
	public int exp;
	public int charaExp;
	// 全マップで配るジェニー
	public int ring;

	public int prologueEventId = -1;
	public int epilogueEventId = -1;
	public int talkEventId = -1;

	public int bossCutinImageId = -1;
	public string bossCutinName = string.Empty;

	public bool keepHP;
	public bool disableResurrect;
	public bool disableHpRecover;
	public int numItemBring;

	// ランダムドロップ
	public int dropRate;
	public MapItem.MainType dropMainType;
	public MapItem.Type dropSubType;
	public MapItem.Item dropItem;
	public int dropValue;

	// 特攻キャラ
	public List<TokkouInfo> tokkouList = new List<TokkouInfo>();

	public int mapCount
	{
		get { return mapList.Count; }
	}

	public StageInfo()
	{
	}

	/// <summary>
	/// A treasure hunter layer: its random maps, then the boss map, whose cut-in the stage shows.
	/// </summary>
	public StageInfo(TreasureHunter.DungeonData dungeonData, int layer)
	{
		title = dungeonData.title;
		var floorLayer = dungeonData.GetFloor(layer);
		for (int i = 0; i < dungeonData.GetNumRandomMap(); i++)
		{
			mapList.Add(floorLayer.m_RandomFloor.m_MapId);
		}
		mapList.Add(floorLayer.m_BossFloor.m_MapId);
		bossCutinImageId = floorLayer.m_BossFloor.m_BossCutinId;
		bossCutinName = floorLayer.m_BossFloor.m_BossCutinName;
		tokkouList = dungeonData.GetTokkouList();
	}

	/// <summary>
	/// The tokkou entry of the unit, or null when it has none in this stage.
	/// </summary>
	public TokkouInfo GetTokkouInfo(int unitId)
	{
		foreach (var info in tokkouList)
		{
			if (info.charaID == unitId)
			{
				return info;
			}
		}
		return null;
	}

	/// <summary>
	/// Splits ring over the maps; the remainder goes one each to the first maps. Example: 10 over
	/// 3 maps gives 4, 3, 3.
	/// </summary>
	public int[] DistributeMapRings()
	{
		var rings = new int[mapCount];
		for (int i = 0; i < rings.Length; i++)
		{
			rings[i] = ring / rings.Length + ((i < ring % rings.Length) ? 1 : 0);
		}
		return rings;
	}
}
