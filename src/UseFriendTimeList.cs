/*
 * ScriptableObject loaded from Resources whose entries map a rank difference to a time value, one
 * for being above and one for being below. GetUtc returns AlwaysUsing (60 × 60 × 24 = 86400) for a
 * difference of 0. Otherwise it takes the first entry whose RankDifference is at least the
 * difference's absolute value, using OverValue for positive and UnderValue for negative
 * differences; past the last entry it uses the last one. With entries at 10 and 20, 15 picks the
 * second entry's OverValue and -25 the last entry's UnderValue. Entries must be in ascending
 * order, and an empty list throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UseFriendTimeList : ScriptableObject
{
    public enum Range
    {
        _1To10 = 0,
        _11To20,
        _21To30,
        _31To40,
        _41To50,
        _51To60,
        _61To70,
        _71To80,
        _81To90,
        _91To100,

        Max
    }

    public const string PATH_USEFRIENDTIME_LIST = "UnitData/UserFriendTime";
    public const int COUNT_RANGE = (int)Range.Max;
    
    [SerializeField]
    public DataContents m_DataContents = new DataContents();

    [Serializable]
    public class DataContents
    {
        public List<DataUseFriendTimeList> m_UseFriendTimeList = new List<DataUseFriendTimeList>();
    }

    public static UseFriendTimeList Load()
    {
        // null if no asset at that path or if it is not this type.
        UseFriendTimeList list = Resources.Load(PATH_USEFRIENDTIME_LIST, typeof(UseFriendTimeList)) as UseFriendTimeList;
        return list;
    }

    public int AlwaysUsing
    {
        get
        {
            return 60 * 60 * 24; // 永続.
        }
    }

    public int GetUtc(int rankDif)
    {
        if (rankDif == 0)
        {
            return AlwaysUsing;
        }
        else if (rankDif > 0)
        {
            for (int i = 0; i < m_DataContents.m_UseFriendTimeList.Count; i++)
            {
                if (rankDif <= m_DataContents.m_UseFriendTimeList[i].RankDifference)
                {
                    return m_DataContents.m_UseFriendTimeList[i].OverValue;
                }
            }
            return m_DataContents.m_UseFriendTimeList[m_DataContents.m_UseFriendTimeList.Count - 1].OverValue;
        }
        else
        {
            // From here on the absolute value is matched the same way as a positive difference.
            rankDif *= -1;
            for (int i = 0; i < m_DataContents.m_UseFriendTimeList.Count; i++)
            {
                if (rankDif <= m_DataContents.m_UseFriendTimeList[i].RankDifference)
                {
                    return m_DataContents.m_UseFriendTimeList[i].UnderValue;
                }
            }
            return m_DataContents.m_UseFriendTimeList[m_DataContents.m_UseFriendTimeList.Count - 1].UnderValue;
        }
    }
}
