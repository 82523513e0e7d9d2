/*
 * A ScriptableObject asset, loaded from Resources, that holds a list of parameter rank tables.
 * Find looks a table up by the integer value of a RankType. The two enums use the same names in
 * different orders. In both, StunHp takes the value of Max, so the five values below Max are the
 * graph's shown parameters and the rest are hidden ones.
 */
using System.Collections.Generic;
using UnityEngine;

// パラメータランク
[System.Serializable]
public class ParamRankList : ScriptableObject
{
    public const string PATH_PARAMRANK_LIST = "UnitData/ParamRank";

    // パラメータ
    public enum RankType
    {
        Hp = 0,
        Atk,
        AtkRange,
        AtkSpeed,
        Recovery,
        Max,
        /// <summary>
        /// StunHp shares the value 5 with Max, so the hidden parameters continue numbering straight
        /// after the five shown ones.
        /// </summary>
        StunHp = Max,
        Def,
        Critical,
        MoveSpeed,
        StunAtk,

    }

    //  パラメータの順番
    public enum RankOrderType
    {
        Hp = 0,
        Atk,
        AtkSpeed,
        Recovery,
        AtkRange,
        Max,
        StunHp = Max,
        Def,
        MoveSpeed,
        StunAtk,
        Critical,

    }

    // パラメータの上限値: 戦闘画面グラフ表示用
    public const int MAX_RANK_TYPE = (int)RankType.Max;
    /// <summary>
    /// StunAtk is 9, so this is 10: the five shown parameters plus the five hidden ones.
    /// </summary>
    public const int MAX_RANK_TYPE_PLUS_HIDDEN = (int)RankType.StunAtk+1;

    [SerializeField]
    public DataContents m_DataContents = new DataContents();

    public static ParamRankList Load()
    {
        // The as cast yields null when the asset is missing or is not a ParamRankList, so callers
        // must check the result.
        return Resources.Load(PATH_PARAMRANK_LIST, typeof(ParamRankList)) as ParamRankList;
    }

    // タイプから該当パラメータランク表取得
    public DataParamRankList Find(ParamRankList.RankType type)
    {
        int typeAsInt = (int)type;
        // Linear scan that returns the first table whose Id equals the enum's integer value; with
        // duplicate Ids the later ones are never reached, and with no match the result is null.
        foreach (DataParamRankList data in m_DataContents.m_ParamRankList)
        {
            if (data.Id == typeAsInt)
            {
                return data;
            }
        }
        return null;
    }

    [System.Serializable]
    public class DataContents
    {
        public List<DataParamRankList> m_ParamRankList = new List<DataParamRankList>();
    }
}
