/*
 * Walks material slots in order, summing their additions until a parameter's needed amount is
 * reached, and disables the icons of later slots that would still add more.
 */
using UnityEngine;
using CYSAREX;

public partial class HomeManager : Singleton<HomeManager>
{
    /// <summary>
    /// 上限に収まるように素材を選別する.
    /// スロット順に加算値を積み、必要な数値に届いた後に加算値を持つ素材は不要としてアイコンを無効にする.
    /// </summary>
    /// <param name="perSlotAdd">スロットごとの加算値.</param>
    /// <param name="necessary">上限までに必要な数値.</param>
    /// <param name="units">素材アイコン (スロットと同じ並び).</param>
    /// <returns>true で不要な素材が無い.</returns>
    private bool SelectParamList(int[] perSlotAdd, int necessary, MixMaterialIcon[] units)
    {
        bool isAllNecessary = true;
        int sum = 0;
        for (int i = 0; i < perSlotAdd.Length; i++)
        {
            // Slots that add nothing are never disabled and never make the result false.
            if (perSlotAdd[i] <= 0)
            {
                continue;
            }
            // Example: adds {0, 30, 40, 20} with necessary 50: slot 0 is skipped, 30 and 40 bring
            // the sum to 70, then slot 3 is disabled and false is returned.
            if (sum < necessary)
            {
                sum += perSlotAdd[i];
                continue;
            }
            // 既に必要な数値に届いているので、この素材は不要.
            isAllNecessary = false;
            if (units != null && i < units.Length && units[i] != null)
            {
                units[i].IconEnable = false;
            }
        }
        return isAllNecessary;
    }
}
