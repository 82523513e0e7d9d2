/// <summary>
/// Stores a dungeon stage and a friend ahead of time and installs them later. ReserveEventDungeon
/// saves the choice and sets IsEnable. Apply writes the dungeon type, id and stage into
/// GlobalObject, sets a Mission battle and builds the friend member from the stored FriendInfo.
/// Clear only drops IsEnable and keeps the saved values. GetSequenceId packs type &lt;&lt; 24 | id
/// &lt;&lt; 8 | stage, so type 2, id 5, stage 3 gives 0x02000503.
/// </summary>
public class ReserveDungeonData
{
    public bool IsEnable { get; set; }

    public ReserveDungeonData()
    {
    }

    public void ReserveEventDungeon(int dungeonType, int dungeonId, int stageIndex, FriendInfo friend)
    {
        IsEnable = true;
        
        m_DungeonType = dungeonType;
        m_DungeonId = dungeonId;
        m_StageIndex = stageIndex;

        m_FriendInfo = friend;
    }

    public void Apply()
    {
        GlobalObject go = GlobalObject.instance;

        go.dungeonTypeIndex = m_DungeonType;
        go.dungeonIndex = m_DungeonId;
        go.stageIndex = m_StageIndex;

        go.playerInfo.SetBattleType(BattleType.Mission);

        go.playerInfo.friend = new MemberInfo(m_FriendInfo);
        go.playerInfo.friendInfo = m_FriendInfo;
    }

    public StageInfo GetStageInfo()
    {
        return GetStageInfo(m_DungeonType, m_DungeonId, m_StageIndex);
    }

    public static StageInfo GetStageInfo(int dungeonType, int dungeonId, int stageIndex)
    {
        GlobalObject go = GlobalObject.instance;
        return go.GetStageInfo(0, dungeonType, dungeonId, stageIndex);
    }

    public int GetSequenceId()
    {
        return GetSequenceId(m_DungeonType, m_DungeonId, m_StageIndex);
    }

    public static int GetSequenceId(int dungeonType, int dungeonId, int stageIndex)
    {
        return (dungeonType << 24) | (dungeonId << 8) | stageIndex;
    }

    public void Clear()
    {
        IsEnable = false;
    }

    private int m_DungeonType;
    private int m_DungeonId;
    private int m_StageIndex;
    
    private FriendInfo m_FriendInfo;
}
