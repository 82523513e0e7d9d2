/*
 * Builds the text for a window of dungeon restrictions. SetInfo groups limitedData.dataList by
 * category and, for each non-empty group in a fixed order, appends a heading followed by its
 * contents. The finished string goes to the SetInfo(string) overload. Type and attribute rules go
 * through SetBitNames, while rarity, cost and double-character rules use their own helpers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class MissionLimitedWindow : MonoBehaviour
{
    // 制限情報から表示文を作る (タイプ、属性、レアリティ、コスト、二人娘の順)
    public void SetInfo(DungeonLimitedList limitedData)
    {
        StringBuilder sb = new StringBuilder();
        // Captured once for the name lambdas below.
        PlayerParamInfo param = Go.playerParamInfo;

        // Entries whose category matches none of these five are ignored.
        List<DungeonLimitedData> types = limitedData.dataList.FindAll(x => x.category == (int)DungeonLimitedCategory.Type);
        List<DungeonLimitedData> attrs = limitedData.dataList.FindAll(x => x.category == (int)DungeonLimitedCategory.Attr);
        List<DungeonLimitedData> rares = limitedData.dataList.FindAll(x => x.category == (int)DungeonLimitedCategory.Rare);
        List<DungeonLimitedData> costs = limitedData.dataList.FindAll(x => x.category == (int)DungeonLimitedCategory.Cost);
        List<DungeonLimitedData> doubles = limitedData.dataList.FindAll(x => x.category == (int)DungeonLimitedCategory.DoubleCharacter);

        // Type and attribute rules are bit masks: bit n allows type (or attribute) n, as in
        // HomeManager.CheckSneakLimitedBit.
        if (types.Count > 0)
        {
            sb.AppendLine(Go.homeStringList.GetString(HomeMissionEnum.Limited_Type));
            SetBitNames(sb, types, HomeSortPanel.MAX_TYPE, i => param.GetTypeName(i));
        }
        if (attrs.Count > 0)
        {
            sb.AppendLine(Go.homeStringList.GetString(HomeMissionEnum.Limited_Attr));
            SetBitNames(sb, attrs, HomeSortPanel.MAX_ATTR, i => param.GetAttrNameJP(i));
        }
        if (rares.Count > 0)
        {
            sb.AppendLine(Go.homeStringList.GetString(HomeMissionEnum.Limited_Rare));
            SetRare(sb, rares);
        }
        if (costs.Count > 0)
        {
            sb.AppendLine(Go.homeStringList.GetString(HomeMissionEnum.Limited_Cost));
            SetCost(sb, costs);
        }
        // The last DoubleCharacter rule decides, as in CheckUnitSneakMission; data 1 allows them.
        if (doubles.Count > 0)
        {
            // For example, rules with data 1 and then 0 pass false.
            SetUsableDoubleCharacter(sb, doubles[doubles.Count - 1].data == 1);
        }

        SetInfo(sb.ToString());
    }

    // ビットの立っている名前を区切り文字でつなぐ
    void SetBitNames(StringBuilder sb, List<DungeonLimitedData> limitedData, int max, Func<int, string> nameOf)
    {
        string separator = Go.homeStringList.GetString(HomeMissionEnum.Limited_Chara_Separator);
        List<string> names = new List<string>();
        // The bound is inclusive, so bits 0 to max are checked, which is max + 1 names.
        for (int i = 0; i <= max; i++)
        {
            // A bit set in any rule is enough, so the rules are combined. For example, data 5 and
            // data 2 list names 0, 1 and 2.
            if (limitedData.Exists(x => (x.data & 1 << i) > 0))
            {
                names.Add(nameOf(i));
            }
        }
        sb.Append(string.Join(separator, names.ToArray()));
        // AppendLine("\n") writes the newline plus a line terminator, leaving a blank line after
        // each list.
        sb.AppendLine("\n");
    }
}
