/*
 * Models dungeon master data as a three-level table: dungeon type (Normal, Heroic, Events, Hard),
 * then dungeon, then an ordered list of stage IDs. MonoBehaviour asset classes hold the editable
 * data. The DungeonInfo and DungeonList constructors turn them into plain objects, cloning each
 * DungeonData so runtime changes do not reach the assets. GetStageId and GetDungeonData clamp
 * out-of-range indices to the nearest valid one, while the indexers and GetDungeonLimited index
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DungeonDataAsset : MonoBehaviour
{
    public DungeonData data;
}

[System.Serializable]
public class DungeonInfoAsset : MonoBehaviour
{
    public List<DungeonListAsset> dungeons = new List<DungeonListAsset>();
}

[System.Serializable]
public class DungeonInfo
{
    public List<DungeonList> dungeons = new List<DungeonList>();

    public DungeonInfo() { }
    public DungeonInfo(DungeonInfoAsset dungeonInfo)
    {
        foreach (DungeonListAsset list in dungeonInfo.dungeons)
        {
            dungeons.Add(new DungeonList(list));
        }
    }

    public DungeonList this[int type]
    {
        get
        {
            return dungeons[type];
        }
    }

    /// <summary>
    /// Length counts the enum types (4), not the loaded lists; IsOpen is the check for whether a
    /// type actually has a list.
    /// </summary>
    public int Length { get { return (int)Type.Count; } }

    public bool IsOpen(Type type)
    {
        // A type is open when a list exists at its index; for example with two lists, Heroic (1)
        // is open and Events (2) is not.
        if (dungeons.Count <= (int)type) return false;
        return true;
    }

    public StageInfo GetStageInfo(int type, int dungeonIndex, int stageIndex)
    {
        int stageId = GetStageId(type, dungeonIndex, stageIndex);
        // The stage ID comes from the clamped lookup below and is then loaded through
        // GlobalObject.
        return GlobalObject.instance.LoadStageInfo(stageId);
    }

    public int GetStageId(int type, int dungeonIndex, int stageIndex)
    {
        // Each index is clamped in turn; for example type 7 becomes 3, and a stage index of 10 in
        // a three-stage list becomes 2.
        type = Mathf.Clamp(type, 0, this.Length - 1);
        dungeonIndex = Mathf.Clamp(dungeonIndex, 0, this[type].Length - 1);
        stageIndex = Mathf.Clamp(stageIndex, 0, this[type][dungeonIndex].stageList.Count - 1);

        return this[type][dungeonIndex].stageList[stageIndex];
    }

    public DungeonLimitedList GetDungeonLimited(int type, int dungeonIndex)
    {
        // Indices are not clamped here, unlike GetStageId; a null limitedData yields a fresh empty
        // list that is not stored back.
        DungeonLimitedList data = this[type][dungeonIndex].limitedData;
        if (data == null) data = new DungeonLimitedList();

        return data;
    }

    public DungeonData GetDungeonData(int type, int dungeonIndex)
    {
        type = Mathf.Clamp(type, 0, this.Length - 1);
        dungeonIndex = Mathf.Clamp(dungeonIndex, 0, this[type].Length - 1);

        return this[type][dungeonIndex];
    }

    public bool IsOnlyOnce(int type, int dungeonIndex)
    {
        
        DungeonData data = GetDungeonData(type, dungeonIndex);

        return (data != null) ? data.onlyOnce : false;
    }

    public enum Type : int
    {
        Normal = 0,
        Heroic = 1,
        Events = 2,
        Hard   = 3,
        /// <summary>
        /// Count is one past the last real type and serves as the number of types.
        /// </summary>
        Count,
    }

    static public string GetAssetDir() { return "Assets/SourceResources/DungeonData/"; }
    static public string GetAssetBinDir() { return "Assets/ImportAssets/DungeonDataBin/"; }

    static public string GetAssetPath() { return GetAssetDir() + "Dungeons.prefab"; }
    static public string GetBinName() { return "DungeonDataBin/Dungeons"; }
}

[System.Serializable]
public class DungeonList
{
    public List<DungeonData> dungeonList = new List<DungeonData>();
    public DungeonList() { }
    public DungeonList(DungeonListAsset dungeonList)
    {
        foreach (DungeonDataAsset data in dungeonList.dungeonList)
        {
            // Each asset's data is cloned, so editing the runtime list leaves the assets
            // unchanged.
            this.dungeonList.Add(data.data.Clone());
        }
    }

    public DungeonData this[int index]
    {
        get
        {
            return dungeonList[index];
        }
    }

    public int Length { get { return dungeonList.Count; } }
}

[System.Serializable]
public class DungeonUVData
{
    public int x;
    public int y;
    public DungeonUVData() { }    
    public DungeonUVData(int _x, int _y)
    {
        x = _x;
        y = _y;
    }
}

[System.Serializable]
public class DungeonUnitData
{
    public int cardId = -1;
    public Rect rect = new Rect( 0, 0, 192, 256 );
    public int scale = 100;
    public DungeonUnitData() { }
    public DungeonUnitData( int _cardId, Rect _rect, int _scale )
    {
        cardId = _cardId;
        rect = _rect;
        scale = _scale;
    }
}

[System.Serializable]
public class DungeonLimitedData
{
    public int category;
    public int data;
    public int sign;

    static public DungeonLimitedData CreateEmpty()
    {
        return new DungeonLimitedData();
    }

    public DungeonLimitedData Clone()
    {
        return (DungeonLimitedData) MemberwiseClone();
    }
}

[System.Serializable]
public class DungeonLimitedList
{
    public string name = string.Empty;
    public List<DungeonLimitedData> dataList = new List<DungeonLimitedData>();

    public DungeonLimitedList() { }

    public DungeonLimitedList Clone()
    {
        DungeonLimitedList data = (DungeonLimitedList)MemberwiseClone();
        data.name = name.Clone() as string;

        // The entry list is rebuilt with cloned entries, so the copy shares no DungeonLimitedData
        // with the original.
        data.dataList = new List<DungeonLimitedData>();
        foreach( DungeonLimitedData d in dataList )
        {
            data.dataList.Add(d.Clone());
        }

        return data;
    }

    /// <summary>
    /// 編成制限があるか
    /// </summary>
    public bool IsLimited()
    {
        // Any entry counts as a limit, and an empty list means the dungeon has no composition
        // limit.
        return dataList.Count > 0;
    }
}



[System.Serializable]
public class DungeonDataBase
{
    public List<int> stageList;
    public int id;
    public bool enabled = true;
    public string title = string.Empty;
}

[System.Serializable]
public class DungeonData : DungeonDataBase
{
    [HideInInspector]
    public int ev_sub;
    
    public DungeonUnitData unitData;
    public DungeonUVData uvData;
    [HideInInspector]
    public DungeonLimitedList limitedData;
    
    [HideInInspector]
    public bool onlyOnce;

    [HideInInspector]
    public int ev_main = -1;
    /// <summary>
    /// Packs ev_main and ev_sub as main*100 + sub; setting 1203 gives main 12 and sub 3, and with
    /// the defaults (main -1, sub 0) it reads -100.
    /// </summary>
    public int EventId
    {
        get { return ev_main*100 + ev_sub; } 
        set 
        {
            ev_main = value / 100;
            ev_sub = value - ev_main * 100;
        }
        
    }

    [HideInInspector]
    public int iconType = -1;
    [HideInInspector]
    public int rewardJewel = 1;

    public DungeonData Clone()
    {
        // MemberwiseClone copies the value fields, and then each reference field gets its own
        // copy; stageList, uvData and unitData must be non-null here or Clone throws.
        DungeonData data = (DungeonData)MemberwiseClone();

        data.stageList = new List<int>(stageList);
        data.uvData = new DungeonUVData(uvData.x, uvData.y);
        data.ev_main = ev_main;
        data.unitData = new DungeonUnitData(unitData.cardId, unitData.rect, unitData.scale);

        // A null limitedData is filled in on the source itself before cloning, so in that case
        // Clone also changes the original.
        if(limitedData == null) limitedData = new DungeonLimitedList();

        data.limitedData = limitedData.Clone();
        data.rewardJewel = rewardJewel;
        data.onlyOnce = onlyOnce;

        return data;
    }
}

[System.Serializable]
public class DungeonListAsset : MonoBehaviour
{
    public List<DungeonDataAsset> dungeonList = new List<DungeonDataAsset>();
}
