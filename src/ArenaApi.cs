/*
 * Answers arena questions for the home screens from the shared GlobalObject's current arena data:
 * open and close times, floor and point thresholds, and floor rewards and titles. The ranking and
 * record methods store what to do next in a field, start a HomeManager connection, and read that
 * field back when the matching On…Finished callback runs. The rest builds computer opponents with
 * UnityEngine.Random: a power value picks a band in fixed tables, the player's deck sets the
 * opponent's rank, team size and levels, and a short hex hash is produced whose parity encodes a
 * win or loss.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArenaApi
{
    private GlobalObject go;
    /// <summary>
    /// Set by the StartConnecting… methods and read by the matching On…Finished callback, so a
    /// start must come before its callback; a second start before the callback overwrites the first
    /// choice.
    /// </summary>
    private RecordFinishedType recordFinishedType;
    private RankingFinishedType rankingFinishedType;

public ArenaApi ( GlobalObject go )
{
    this.go = go;
}

	public static Color ToColorCode (uint colorCode)
	{
		float r = (float)(colorCode & 0xff0000) / 16777216f;
		float g = (float)(colorCode & 0xff00) / 65536f;
		float b = (float)(colorCode & 0xff) / 256f;

		return new Color (r, g, b);
	}
    /// <summary>
    /// Vector3 is a struct, so src is a copy: the caller's vector is unchanged and the modified
    /// copy is returned.
    /// </summary>
    public static Vector3 PosX(Vector3 src, float x)
    {
        src.x = x;
        return src;
    }
    public static Vector3 PosY(Vector3 src, float y)
    {
        src.y = y;
        return src;
    }
    public static Vector3 PosZ(Vector3 src, float z)
    {
        src.z = z;
        return src;
    }


    public System.DateTime GetArenaOpenTime()
	{
        return TimeUtil.GetDateTimeUTC (go.currentArenaData.universalOpenTime);
	}

	public System.DateTime GetArenaCloseTime()
	{
        return TimeUtil.GetDateTimeUTC (go.currentArenaData.universalCloseTime);
	}

    /// <summary>
    /// Bounds floor to [minFloors, maxFloors]; for example with a range of 1..10, 0 gives 1 and 12
    /// gives 10.
    /// </summary>
    private int GetClampedArenaFloor(int floor,int minFloors,int maxFloors)
    {
        return Mathf.Max(minFloors,Mathf.Min(floor, maxFloors));
    }
    private int GetClampedArenaFloor(int floor)
    {
        return GetClampedArenaFloor(floor,1,go.currentArenaData.floorMax);
    }

    public int GetCurrentArenaFloor()
    {
        return GetClampedArenaFloor(go.arenaFloor);
    }

    public int GetNextArenaFloor()
	{
        return GetClampedArenaFloor(go.arenaFloor + 1);
	}

    /// <summary>
    /// The top floor counts as cleared only when the player is on it and holds at least the point
    /// total listed for it.
    /// </summary>
    public int GetClearedArenaFloor()
    {
        if (go.arenaFloor >= go.currentArenaData.floorMax && go.arenaPoint >= this.GetArenaMaxPoint())
        {
            return go.currentArenaData.floorMax;
        }
        return GetClampedArenaFloor(go.arenaFloor);
    }

    public int GetMaxArenaFloor()
	{
		return go.currentArenaData.floorMax;
    }

    /// <summary>
    /// Returns the floor of the last list entry whose apt is at or below arenaPoint, so the list
    /// must be in ascending order; for example with entries (1,0),(2,100),(3,300), 150 points gives
    /// floor 2, and points below every entry give 1.
    /// </summary>
    public int GetArenaFloorFromPoint(int arenaPoint)
    {
        int current = 1;
        foreach (ArenaPoint arenaPt in go.currentArenaPoints)
        {
            if (arenaPoint >= arenaPt.apt)
            {
                current = arenaPt.floor;
            }
        }
        return current;
    }

    public ArenaReward GetArenaReward(int floor)
    {
        return go.currentArenaRewards.Find(x => x.floor == floor);
    }

    /// <summary>
    /// Walks rewards in list order, which must be ascending by floor, and keeps the last one at or
    /// below floor; a floor below every reward gives the empty reward from GetNoneReward.
    /// </summary>
    public ArenaReward GetClearedReward(int floor)
    {
        ArenaReward current = GetNoneReward();
        foreach (ArenaReward reward in go.currentArenaRewards)
        {
            if (floor < reward.floor)
            {
                break;
            }
            current = reward;
        }
        return current;
    }

    /// <summary>
    /// Empty reward used when no floor has been cleared: floor 0, empty texts, zero amounts and -1
    /// for each unit id.
    /// </summary>
    public ArenaReward GetNoneReward()
	{
        ArenaReward reward = new ArenaReward();
        reward.floor = 0;
        reward.name = string.Empty;
        reward.title = string.Empty;
        reward.jewel = 0;
        reward.ring = 0;
        reward.fp = 0;
        reward.gemNormal = 0;
        reward.gemRare = 0;
        reward.gemSpecial = 0;
        reward.unitId0 = -1;
        reward.unitId1 = -1;
        reward.unitId2 = -1;
        reward.unitId3 = -1;

        return reward;
	}

    public string GetArenaTitle(int floor)
    {
        ArenaReward reward = GetClearedReward(floor);
        return reward.title;
    }

    public string GetCurrentArenaTitle()
    {
        return GetArenaTitle(this.GetClearedArenaFloor());
    }


    public int GetArenaPoint(int floor)
    {
        return GetArenaPoint(go.currentArenaPoints, floor);
    }

    /// <summary>
    /// A floor missing from the list gives int.MaxValue, which no point total can reach.
    /// </summary>
    public int GetArenaPoint(List<ArenaPoint> arenaPointList, int floor)
    {
        ArenaPoint arenaPoint = arenaPointList.Find(x => x.floor == floor);
        if (arenaPoint != null)
        {
            return arenaPoint.apt;
        }
        return int.MaxValue;
    }

    /// <summary>
    /// Points needed for the floor above; on the top floor the clamp keeps it at the top floor's
    /// own total.
    /// </summary>
    public int GetNeedArenaPoint(int floor)
    {
        return GetArenaPoint(GetClampedArenaFloor(floor+1));
    }

    /// <summary>
    /// Remaining points, never below zero; for example needing 300 while holding 250 gives 50.
    /// </summary>
    public int GetNextArenaPoint(int floor,int arenaPoint)
    {
        int next = GetNeedArenaPoint(floor) - arenaPoint;
        return (next >= 0) ? next : 0; 
    }

    public int GetArenaMaxPoint()
    {
        return GetArenaPoint(GetMaxArenaFloor());
    }

    public void StartConnectingArenaRecord(RecordFinishedType type)
    {
        recordFinishedType = type;
        CYSAREX.Singleton<HomeManager>.Instance.StartConnecting(new HomeManager.ConnectTypeArenaRecord(),Home.DialogFlowData.ReadToBackPage);
    }

    public void OnArenaRecordFinished()
    {
        switch (recordFinishedType)
        {
        case RecordFinishedType.TransitTo:
            CYSAREX.Singleton<HomeManager>.Instance.TransitTo(TransitMode.ArenaRanking);
            break;
        case RecordFinishedType.ChangeFilterAllRecord:
            CYSAREX.Singleton<HomeManagerArena>.Instance.pageArenaRanking.SetScrollViewType(HomeManagerArena.PageArenaRanking.ScrollViewType.Record);
            break;
        }
    }


    /// <summary>
    /// The ranking methods record arenaId as the current ranking arena before connecting, so the
    /// finish handler and ranking page see that arena.
    /// </summary>
    public void StartConnectingArenaRankingAll(int arenaId,RankingFinishedType type)
    {
        go.arenaIdRankingCurrent = arenaId;
        rankingFinishedType = type;
        CYSAREX.Singleton<HomeManager>.Instance.StartConnecting(new HomeManager.ConnectTypeArenaRankingAll(arenaId),Home.DialogFlowData.ReadToBackPage);
    }
    public void StartConnectingArenaRankingFriend(int arenaId,RankingFinishedType type)
    {
        go.arenaIdRankingCurrent = arenaId;
        rankingFinishedType = type;
        CYSAREX.Singleton<HomeManager>.Instance.StartConnecting(new HomeManager.ConnectTypeArenaRankingFriend(arenaId),Home.DialogFlowData.ReadToBackPage);
    }

    /// <summary>
    /// Uses the same all-players connection as StartConnectingArenaRankingAll; only the stored type
    /// differs, and it selects the record view when the callback runs.
    /// </summary>
    public void StartConnectingArenaRankingAllRecord(int arenaId, RankingFinishedType type)
    {
        go.arenaIdRankingCurrent = arenaId;
        rankingFinishedType = type;
        CYSAREX.Singleton<HomeManager>.Instance.StartConnecting(new HomeManager.ConnectTypeArenaRankingAll(arenaId),Home.DialogFlowData.ReadToBackPage);
    }

    public void OnArenaRankingFinished()
    {
        switch (rankingFinishedType)
        {
        case RankingFinishedType.TransitTo:
            CYSAREX.Singleton<HomeManager>.Instance.TransitTo(TransitMode.ArenaRanking);
            break;
        case RankingFinishedType.ChangeFilterAll:
            CYSAREX.Singleton<HomeManagerArena>.Instance.pageArenaRanking.SetRankingFilter( HomeManagerArena.PageArenaRanking.RankingFilter.All );
            break;
        case RankingFinishedType.ChangeFilterFriend:
            CYSAREX.Singleton<HomeManagerArena>.Instance.pageArenaRanking.SetRankingFilter( HomeManagerArena.PageArenaRanking.RankingFilter.Friend );
            break;
        case RankingFinishedType.ChangeFilterAllRecord:
            CYSAREX.Singleton<HomeManagerArena>.Instance.pageArenaRanking.SetRankingFilter(HomeManagerArena.PageArenaRanking.RankingFilter.All, false, true);
            break;
        }
    }

    public enum RecordFinishedType{
        TransitTo,
        ChangeFilterAllRecord,
    }

    public enum RankingFinishedType{
        TransitTo,
        ChangeFilterAll,
        ChangeFilterFriend,
        ChangeFilterAllRecord,
    }

    /// <summary>
    /// Band count shared by the tables below: each table row belongs to a power band and each
    /// column to one of five slots.
    /// </summary>
    private static readonly int AUTO_NODE_MAX = 5;

    private static readonly float[] autoNode = new float[]{
        0.0f,
        0.25f,
        0.5f,
        0.75f,
        1.0f,
    };

    /// <summary>
    /// Each row holds cumulative probabilities for 1 to 5 members; the final 1.0 makes sure a roll
    /// lands in some column.
    /// </summary>
    private static readonly float[,] autoMembersRate = new float[,]{
        // 0           1           2           3           4
        {0.1f,  0.3f,   0.6f,   0.9f,   1.0f},   // 0
        {0.1f,  0.2f,   0.5f,   0.9f,   1.0f},   // 1
        {0.0f,  0.1f,   0.3f,   0.8f,   1.0f},   // 2
        {0.0f,  0.0f,   0.1f,   0.5f,   1.0f},   // 3
        {0.0f,  0.0f,   0.0f,   0.2f,   1.0f},   // 4
    };
    private static readonly float[,] autoRankCoeff = new float[,]{
        // 0            1            2            3            4
        {0.00f,  0.05f,   0.10f,   0.20f,   1.00f},  // 0
        {0.05f,  0.10f,   0.15f,   0.25f,   1.00f},  // 1
        {0.15f,  0.20f,   0.25f,   0.30f,   1.00f},  // 2
        {0.25f,  0.30f,   0.35f,   0.40f,   1.00f},  // 3
        {0.30f,  0.35f,   0.40f,   0.50f,   1.00f},  // 4
    };
    private static readonly int[,] autoLevelValue = new int[,]{
        // 0      1      2      3      4
        {  1,     5,     15,    30,    99},    // 0
        {  5,    15,     30,    45,    99},    // 1
        { 15,    30,     45,    70,    99},    // 2
        { 45,    60,     70,    80,    99},    // 3
        { 60,    70,     80,    90,    99},    // 4
    };

    /// <summary>
    /// Clamped power maps onto four intervals between the nodes; for example power 0.6 gives
    /// position 2.4, so st 2, ed 3 and t (0.6-0.5)/0.25 = 0.4, while power 0.5 lands exactly on
    /// node 2 and gives st = ed = 2 with t 0.
    /// </summary>
    public List<ResArenaOpponent> CreateArenaOpponent( float power )
    {
        List<ResArenaOpponent> opponent = new List<ResArenaOpponent>();
        int st = Mathf.FloorToInt(Mathf.Lerp(0, AUTO_NODE_MAX - 1, Mathf.Clamp01(power)));
        int ed = Mathf.CeilToInt(Mathf.Lerp(0, AUTO_NODE_MAX - 1, Mathf.Clamp01(power)));
        float t = (st < ed) ? (power - autoNode[st]) / (autoNode[ed] - autoNode[st]) : 0.0f;
        int members = CalculateMembers(st, ed, t);
        int cost = CalculateCost(st, ed, t);
        int avgLevel = CalculateLevel(st, ed, t);
        return opponent;
    }

    /// <summary>
    /// Blends rows st and ed by t and returns one more than the first column whose cumulative rate
    /// reaches the roll; with row 0 and a roll of 0.45 the rates 0.1, 0.3, 0.6 give column 2, so 3
    /// members.
    /// </summary>
    private int CalculateMembers(int st, int ed, float t)
    {    
        float[] rate = new float[AUTO_NODE_MAX];
        for(int i = 0; i < AUTO_NODE_MAX; ++i)
        {
            rate[i] = Mathf.Lerp(autoMembersRate[st, i], autoMembersRate[ed, i], t);
        }
        float rand = UnityEngine.Random.value;
        for(int i = 0; i < AUTO_NODE_MAX; ++i)
        {
            // Requiring a positive rate stops a roll of exactly 0 from matching a zero-probability
            // column.
            if (rand <= rate[i] && rate[i] > 0.0f)
            {
                return i + 1;
            }
        }
        return AUTO_NODE_MAX;
    }

    /// <summary>
    /// After blending the rank coefficients, one roll both chooses the pair of columns and weights
    /// between them; for example a roll of 0.6 gives position 2.4, columns 2 and 3, and weight 0.6.
    /// </summary>
    private int CalculateCost(int st, int ed, float t)
    {
        float[] rankCoeff = new float[AUTO_NODE_MAX];
        for(int i = 0; i < AUTO_NODE_MAX; ++i)
        {
            rankCoeff[i] = Mathf.Lerp(autoRankCoeff[st, i], autoRankCoeff[ed, i], t);
        }
        float rand = UnityEngine.Random.value;
        int st2 = Mathf.FloorToInt(Mathf.Lerp(0, AUTO_NODE_MAX - 1, Mathf.Clamp01(rand)));
        int ed2 = Mathf.CeilToInt(Mathf.Lerp(0, AUTO_NODE_MAX - 1, Mathf.Clamp01(rand)));
        float coeffCost = (float)(Mathf.Lerp(rankCoeff[st2], rankCoeff[ed2], rand));
        // The coefficient scales the player's maximum rank, and the deck cost allowed at that rank
        // is returned.
        int checkRank = Mathf.FloorToInt(coeffCost * go.playerParamInfo.maxRank);
        return PlayerInfo.GetDeckCost(checkRank);
    }
    
    /// <summary>
    /// Same blend-and-roll scheme as CalculateCost applied to the level table, with the result held
    /// to 1..99.
    /// </summary>
    private int CalculateLevel(int st, int ed, float t)
    {
        float[] level = new float[AUTO_NODE_MAX];
        for(int i = 0; i < AUTO_NODE_MAX; ++i)
        {
            level[i] = Mathf.Lerp(autoLevelValue[st, i], autoLevelValue[ed, i], t);
        }
        float rand = UnityEngine.Random.value;
        int st3 = Mathf.FloorToInt(Mathf.Lerp(0, AUTO_NODE_MAX - 1, Mathf.Clamp01(rand)));
        int ed3 = Mathf.CeilToInt(Mathf.Lerp(0, AUTO_NODE_MAX - 1, Mathf.Clamp01(rand)));
        int checkLevel = Mathf.Clamp(Mathf.FloorToInt(Mathf.Lerp(level[st3], level[ed3], rand)), 1, 99);
        return checkLevel;
    }

    /// <summary>
    /// Fills res.units only when it is empty, so a generated or server-supplied team is kept.
    /// </summary>
    public void GenerateOpponentUnits(ref ResArenaOpponent res)
    {
        if (res.units.Length > 0)
        {
            return;
        }
        // Random.Range with int arguments excludes the upper bound, so the rank lands between 80%
        // of the player's rank and the player's rank, and never below 1.
        res.rank = Mathf.Clamp(UnityEngine.Random.Range((int)(go.playerInfo.rank * 0.8f), go.playerInfo.rank + 1), 1, go.playerInfo.rank);
        MemberInfo[] deck = go.playerInfo.CreateDeck();
        int maxCost = PlayerInfo.GetDeckCost(res.rank);
        int totalLevel = 1;
        int totalMaxLevel = 1;
        float lvMin = 0.0f;
        float lvMax = 0.0f;
        int minRare = int.MinValue;
        int deckCount = 0;
        Dictionary<int, int> rareCount = new Dictionary<int, int>();
        Dictionary<int, List<MatchingUnit>> matchingUnit = new Dictionary<int, List<MatchingUnit>>();
        // Candidate pool: ids 1..3999 that are enabled with type 1..6, grouped by rarity for later
        // picks.
        foreach( int id in go.units.Keys)
        {
            if (id < 1 || 3999 < id)
            {
                continue;
            }
            Unit unit = go.units[id];
            if (!unit.enabled || unit.type < 1 || 6 < unit.type)
            {
                continue;
            }
            if (matchingUnit.ContainsKey(unit.rare))
            {
                matchingUnit[unit.rare].Add(new MatchingUnit(unit.id, unit.rare, unit.cost));
            }
            else
            {
                matchingUnit[unit.rare] = new List<MatchingUnit>();
                matchingUnit[unit.rare].Add(new MatchingUnit(unit.id, unit.rare, unit.cost));
            }

        }

        System.Random rand = new System.Random();
        for (int i = 0; i < deck.Length; ++i)
        {
            int r = rand.Next(deck.Length);
            MemberInfo temp = deck[r];
            deck[r] = deck[0];
            deck[0] = temp;
        }
        // Sums levels and max levels over the filled deck slots, counts each rarity, and keeps the
        // highest rarity in minRare.
        foreach (MemberInfo d in deck)
        {
            if (d != null)
            {
                Unit unit = go.GetUnit(d.unitId);
                totalLevel += d.level;
                totalMaxLevel += unit.maxLevel;
                if (rareCount.ContainsKey(unit.rare))
                {
                    rareCount[unit.rare]++;
                }
                else
                {
                    rareCount[unit.rare] = 1;
                }
                if (minRare < unit.rare)
                {
                    minRare = unit.rare;
                }
                deckCount++;
            }
        }
        // Adds extra slots up to five with falling chances, stopping at the first failed roll;
        // each extra slot takes a random rarity from 1 up to minRare.
        for (int i = deckCount; i < AUTO_NODE_MAX; ++i)
        {
            float[] rate = new float[]{1.0f, 0.9f, 0.8f, 0.5f, 0.2f};
            if (UnityEngine.Random.value <= rate[i])
            {
                int rare = UnityEngine.Random.Range(1, minRare + 1);
                if (rareCount.ContainsKey(rare))
                {
                    rareCount[rare]++;
                }
                else
                {
                    rareCount[rare] = 1;
                }
            }
            else
            {
                break;
            }
        }
        
        // Both sums start at 1; the deck's level fill ratio sets a window from 0.5 below to 0.2
        // above it, held within 0..1.
        float avg = (totalMaxLevel != 0) ? (float)totalLevel / (float)totalMaxLevel : 1.0f;
        lvMin = Mathf.Clamp01(avg - 0.5f);
        lvMax = Mathf.Clamp01(avg + 0.2f);
        
        List<ResArenaUnit> units = new List<ResArenaUnit>();
        int costCount = maxCost;        
        // Spends the rank's deck cost: for each counted slot it tries the slot's rarity and then
        // each lower one down to 0, takes the first affordable unit, and stops once the budget
        // reaches zero.
        foreach (int rare in rareCount.Keys)
        {
            for (int i = 0; i < rareCount[rare]; ++i)
            {
                for (int j = rare; j >= 0; --j)
                {
                    int id = matchingUnit.ContainsKey(j) ? GetRandomUnit(matchingUnit[j], costCount) : -1;
                    if (0 <= id)
                    {
                        ResArenaUnit unit = new ResArenaUnit();
                        Unit u = go.GetUnit(id);
                        unit.uid = id;
                        // Level comes from the window scaled by the unit's max level and is
                        // clamped to 1..maxLevel.
                        unit.ulv = Mathf.Clamp(UnityEngine.Random.Range((int)(u.maxLevel * lvMin), (int)(u.maxLevel * lvMax)), 1, u.maxLevel);
                        unit.uslv = 1;
                        units.Add(unit);
                        costCount -= u.cost;
                        break;
                    }
                }
                if (costCount <= 0)
                {
                    break;
                }
            }
            if (costCount <= 0)
            {
                break;
            }
        }

        res.units = units.ToArray();
        
    }

    /// <summary>
    /// Scans from a random start and wraps around, returning the first unit costing at most cost,
    /// or -1 when none fits or the list is empty.
    /// </summary>
    private int GetRandomUnit (List<MatchingUnit> matchingUnit, int cost)
    {
        int r = UnityEngine.Random.Range(0, matchingUnit.Count);
        for (int c = 0; c < matchingUnit.Count; ++c)
        {        
            int rr = (r + c) % matchingUnit.Count;
            MatchingUnit u = matchingUnit[rr];
            if (u.cost <= cost)
            {
                return u.id;
            }
        }
        return -1;
    }

    /// <summary>
    /// Pool entry holding a unit's id, rarity and cost for cost-bounded picking.
    /// </summary>
    private class MatchingUnit
    {
        public int id;
        public int rare;
        public int cost;
        public MatchingUnit()
        {
        }
        public MatchingUnit(int id, int rare, int cost)
        {
            this.id = id;
            this.rare = rare;
            this.cost = cost;
        }
    }

    /// <summary>
    /// Takes the low 16 bits of the hex hash and sums its four hex digits, then draws a random
    /// 16-bit value and flips its lowest bit when needed so the two digit sums share parity on a
    /// win and differ on a loss.
    /// </summary>
    public string CreateArenaHash(bool isWin, string hash)
    {
        string checkHash = string.Empty;
        do
        {
            int src = System.Convert.ToInt32(hash, 16) % 65536;
            int srcNum = ((src / 0x1000) & 0xF) 
                       + ((src / 0x0100) & 0xF) 
                       + ((src / 0x0010) & 0xF) 
                       + ((src / 0x0001) & 0xF);
            int dest = UnityEngine.Random.Range(0, 65536);
            int destNum = ((dest / 0x1000) & 0xF) 
                        + ((dest / 0x0100) & 0xF) 
                        + ((dest / 0x0010) & 0xF) 
                        + ((dest / 0x0001) & 0xF);
            if (((srcNum ^ destNum) & 1) == (isWin ? 1 : 0))
            {
                // Flipping bit 0 moves the last hex digit by one, which flips the parity of
                // destNum.
                dest ^= 1;
            }
            checkHash = dest.ToString("X4");
        } while(hash.CompareTo(checkHash) == 0);
        return checkHash;
    }
}
