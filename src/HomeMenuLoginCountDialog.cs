/*
 * Fills a login-bonus calendar dialog. SetData writes the total login day count and then walks ten
 * icon slots, showing one slot per entry from the bonus info with its day, icon and amount. It
 * checks every slot up to the index that the bonus info reports. Icon names and amount labels come
 * from the static helpers, and localized format strings come from the shared GlobalObject, which
 * is fetched lazily through GlobalObjectInstance.
 */
using System.Collections.Generic;
using UnityEngine;

public class HomeMenuLoginCountDialog : MonoBehaviour
{
    [SerializeField]
    private UILabel m_totalDayLabel;
    [SerializeField]
    private List<BonusIcon> m_icons;
    private GlobalObject m_globalObject;
    /// <summary>
    /// Number of icon slots that SetData walks; m_icons needs at least this many entries, or
    /// indexing it throws.
    /// </summary>
    private static readonly int MAX_BONUS_COUNT = 10;
    public void SetData(LoginBonusInfo info, int totalLoginCount)
    {
        int index = 0;
        // GetBonusList returns the entries and also writes index through the ref argument; that
        // value marks the last slot that gets a check.
        var bonusList = info.GetBonusList(ref index);

        m_totalDayLabel.text = string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_MenuLoginCountDialog_TotalLoginDayValueFormat), totalLoginCount);
        int completeIdx = index;
        for (int iconIdx = 0; iconIdx < MAX_BONUS_COUNT; iconIdx++)
        {
            BonusIcon icon = m_icons[iconIdx];
            // Slots past the end of the list are hidden, so seven entries leave slots 7 to 9
            // inactive.
            if (bonusList.Count <= iconIdx)
            {
                icon.gameObject.SetActive(false);
            }
            else
            {
                LoginBonusInfo.BonusList bInfo = bonusList[iconIdx];
                icon.gameObject.SetActive(true);
                icon.DayLabelShadowColor = Color.black;
                icon.Day = string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_DayValueFormat),bInfo.day);
                // Each pass overwrites the icon's name and value, so the last item processed
                // decides what is shown; if a later item resolves to MultipleItems, the loop stops
                // and the earlier item stays.
                for(int itemCnt = 0; itemCnt < bInfo.item.Count; itemCnt++)
                {
                    HomeCRL.BonusId type = LoginBonusDialog.GetBonusTypeAtTheTimeOfMultipleItem(bInfo.item[itemCnt].bonusId, bInfo.item.Count);
                    if (type == HomeCRL.BonusId.MultipleItems && 0 < itemCnt)
                    {
                        break;
                    }
                    icon.IconName = GetIconName(type);
                    icon.Value = GetLabelTextForMultipleItems(type, bInfo.item[itemCnt].amount, bInfo.item.Count);
                }
                // Slots at or before completeIdx get a check, so an index of 2 checks slots 0, 1
                // and 2 and clears the rest.
                if (completeIdx >= iconIdx)
                {
                    icon.SetCheckIcon(true);

                }
                else
                {
                    icon.SetCheckIcon(false);
                }
            }
        }
    }

    /// <summary>
    /// Turns a raw bonus id into a BonusId by removing a 10000 offset, so 10003 becomes (BonusId)3;
    /// any id below 10000 is None.
    /// </summary>
    HomeCRL.BonusId GetIDType(int bonusId)
    {
        int prefixValue = 10000;

        if (bonusId < prefixValue)
        {
            return HomeCRL.BonusId.None;
        }

        return (HomeCRL.BonusId)(bonusId - prefixValue);
    }

    string GetIconName(HomeCRL.BonusId type)
    {
        return HomeCRL.GetBonusSpriteName((int)type);
    }

    /// <summary>
    /// Jenny and Fp show the bare amount, the four gem types show it after ×, and every other type
    /// gets an empty label.
    /// </summary>
    string GetLabelText(HomeCRL.BonusId type, int amount)
    {
        switch (type)
        {
            case HomeCRL.BonusId.Jenny:
            case HomeCRL.BonusId.Fp:
                return string.Format("{0}", amount);

            case HomeCRL.BonusId.Jewel:
            case HomeCRL.BonusId.NorGem:
            case HomeCRL.BonusId.RareGem:
            case HomeCRL.BonusId.SpGem:
                return string.Format("×{0}", amount);
        }
        return string.Empty;
    }
    /// <summary>
    /// ラベルテキストを取得する
    /// (複数アイテムが複数件指定された場合、空文字とする)
    /// </summary>
    public static string GetLabelTextForMultipleItems(HomeCRL.BonusId type, int amount, int itemListCount = 1)
    {
        // With more than one item the slot shows no count, so (Jewel, 5, 2) gives an empty string
        // while (Jewel, 5, 1) gives ×5.
        bool isOverLimit = 1 < itemListCount;
        if (isOverLimit)
        {
            return string.Empty;
        }

        switch (type)
        {
            case HomeCRL.BonusId.Jenny:
            case HomeCRL.BonusId.Fp:
                return string.Format("{0}", amount);

            case HomeCRL.BonusId.Jewel:
            case HomeCRL.BonusId.NorGem:
            case HomeCRL.BonusId.RareGem:
            case HomeCRL.BonusId.SpGem:
            case HomeCRL.BonusId.Unit:
            case HomeCRL.BonusId.AuraBook: // オーラブック
            case HomeCRL.BonusId.MultipleItems: // 複数件セット
                return string.Format("×{0}", amount);
        }
        return string.Empty;
    }

    /// <summary>
    /// Caches GlobalObject.instance on first use and fetches it again whenever the cached field
    /// compares equal to null.
    /// </summary>
    GlobalObject GlobalObjectInstance
    {
        get
        {
            if (null == m_globalObject)
            {
                m_globalObject = GlobalObject.instance;
            }
            return m_globalObject;
        }
    }
}
