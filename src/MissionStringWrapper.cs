/*
 * Turns a TEXT_ID into display text, mostly by looking up a matching HomeMissionEnum entry in
 * GlobalObject.instance.homeStringList. Some IDs share one entry, the two reward IDs return a
 * fixed literal, and any ID without a case falls through to the test entry. The enum order
 * matters: the world page IDs are reached by adding a type value to WorldPage0.
 */
using UnityEngine;

// 新表記
public class MissionStringWrapper : MonoBehaviour 
{
    public enum TEXT_ID
    {
        WorldName_Normal = 0,       // 通常クエスト
        WorldName_Event,            // 特設クエスト
        WorldName_Special,          // スペシャルへの挑戦

        /// <summary>
        /// The three world names take 0 to 2, so this is 3; Mission_GetExpCampaign aliases it, so
        /// its case in GetString also covers this member, and Mission_GetCampaign_2 continues at 4.
        /// </summary>
        Mission_Campain_Start,      // MissionBaseクラス内列挙体0を考慮した値.
        Mission_GetExpCampaign = Mission_Campain_Start,     // GetExp用
        Mission_GetCampaign_2,      // 倍キャンペーン 使用？
        Mission_GetCampaign_3,      // 倍キャンペーン 使用？

        Mission_Campaign_AuraDown,      // 確率低下OFF.
        Mission_Campaign_ExpUp,         // Expボーナス.
        Mission_Campaign_MoneyUp,       // Moneyボーナス.
        Mission_Campaign_DropUp,        // アイテムドロップ率UP.
        Mission_Campaign_GemDropHalfUp,                  // Gem入手量UP.
        Mission_Campaign_GemDropUp,
        Mission_Campaign_LimitPHalfUp,                  // Util入手量UP.
        Mission_Campaign_LimitPUp,
        Mission_Campaign_Plural,                    // 複数

        Reward_Campaign_ExpUp,                            //初心者ボーナス(経験値)
        Reward_Campaign_MoneyUp,                          //初心者ボーナス(資金)

        /// <summary>
        /// Numbered 17, after Reward_Campaign_MoneyUp at 16; GetString has no case for it, so it
        /// returns the test entry.
        /// </summary>
        Mission_Campain_End,                // MissionBaseクラス内列挙体の最大値を考慮した値.

        Mission_Campaign_Nothing,

        /// <summary>
        /// ワールドのページ名。WorldPage0 + DungeonInfo.Type で引くので、その順 (Normal, Heroic, Events, Hard) に並べる.
        /// </summary>
        WorldPage0,                 // 通常
        /// <summary>
        /// WorldPage0 is 19, so a type of 1 gives 20, this member; a type of 4 gives 23, which
        /// matches no member and reaches the test fallback in GetString.
        /// </summary>
        WorldPage1,                 // ヒロイック (特設)
        WorldPage2,                 // イベント (スペシャル)
        WorldPage3,                 // ハード (スペシャル)
    }

    public static string GetString(TEXT_ID id)
    {
        // Read once; every path except the two reward literals dereferences it.
        GlobalObject globalObject = GlobalObject.instance;

        switch (id)
        {
            //通常クエスト
            case TEXT_ID.WorldName_Normal:
                return globalObject.homeStringList.GetString(HomeMissionEnum.StringWrapper_Normal);

            //特設クエスト
            case TEXT_ID.WorldName_Event:
                return globalObject.homeStringList.GetString(HomeMissionEnum.StringWrapper_Event);

            //スペシャルへの挑戦
            case TEXT_ID.WorldName_Special:
                return globalObject.homeStringList.GetString(HomeMissionEnum.StringWrapper_Special);

            //初心者ボーナス.
            case TEXT_ID.Mission_GetExpCampaign:
                return globalObject.homeStringList.GetString(HomeMissionEnum.StringWrapper_GetExpCampaign);

            //nn倍キャンペーン.
            case TEXT_ID.Mission_GetCampaign_2:
                return globalObject.homeStringList.GetString(HomeMissionEnum.StringWrapper_GetCampaign_2);

            //nn倍キャンペーン.
            case TEXT_ID.Mission_GetCampaign_3:
                return globalObject.homeStringList.GetString(HomeMissionEnum.StringWrapper_GetCampaign_3);

            //オーラ確率低下キャンセル
            case TEXT_ID.Mission_Campaign_AuraDown:
                return globalObject.homeStringList.GetString(HomeMissionEnum.StringWrapper_Campaign_AuraDown);

            //Expボーナス
            case TEXT_ID.Mission_Campaign_ExpUp:
                return globalObject.homeStringList.GetString(HomeMissionEnum.StringWrapper_Campaign_ExpUp);

            //Moneyボーナス
            case TEXT_ID.Mission_Campaign_MoneyUp:
                return globalObject.homeStringList.GetString(HomeMissionEnum.StringWrapper_Campaign_MoneyUp);

            //アイテムドロップ率UP.
            case TEXT_ID.Mission_Campaign_DropUp:
                return globalObject.homeStringList.GetString(HomeMissionEnum.StringWrapper_Campaign_DropUp);

            //Gem入手量UP.
            case TEXT_ID.Mission_Campaign_GemDropHalfUp:
                return globalObject.homeStringList.GetString(HomeMissionEnum.StringWrapper_Campaign_GemDropHalfUp);

            //Gem入手量UP.
            case TEXT_ID.Mission_Campaign_GemDropUp:
                return globalObject.homeStringList.GetString(HomeMissionEnum.StringWrapper_Campaign_GemDropUp);

            //util入手量UP.
            case TEXT_ID.Mission_Campaign_LimitPHalfUp:
            // Both LimitP IDs share the LimitPUp entry, while the two Gem IDs each have their own.
            case TEXT_ID.Mission_Campaign_LimitPUp:
                return globalObject.homeStringList.GetString(HomeMissionEnum.StringWrapper_Campaign_LimitPUp);

            //複数のキャンペーンがあり
            case TEXT_ID.Mission_Campaign_Plural:
                return globalObject.homeStringList.GetString(HomeMissionEnum.StringWrapper_Campaign_Plural);

            //初心者ボーナス(経験値)
            case TEXT_ID.Reward_Campaign_ExpUp:
                // Not taken from homeStringList; both reward IDs return this same fixed text.
                return "20%UP!";

            //初心者ボーナス(資金)
            case TEXT_ID.Reward_Campaign_MoneyUp:
                return "20%UP!";

            //ワールドのページ名 (DungeonInfo.Type の順)
            case TEXT_ID.WorldPage0:
                // The page IDs reuse the world name entries: page 0 uses Normal, page 1 uses
                // Event, pages 2 and 3 use Special.
                return globalObject.homeStringList.GetString(HomeMissionEnum.StringWrapper_Normal);
            case TEXT_ID.WorldPage1:
                return globalObject.homeStringList.GetString(HomeMissionEnum.StringWrapper_Event);
            case TEXT_ID.WorldPage2:
            // Hard has no page name of its own and shares the special one.
            case TEXT_ID.WorldPage3:
                return globalObject.homeStringList.GetString(HomeMissionEnum.StringWrapper_Special);

            //キャンペーンなし.
            case TEXT_ID.Mission_Campaign_Nothing:
                return globalObject.homeStringList.GetString(HomeMissionEnum.StringWrapper_Campaign_Nothing);
        }


        // Reached by Mission_Campain_End and by any value with no matching member.
        return globalObject.homeStringList.GetString(HomeMissionEnum.StringWrapper_Test);
    }

}
