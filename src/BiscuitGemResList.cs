/*
 * Builds text for shop listings from the home string list: a title per category that scales the
 * listing amount by the trade count, and the max-trade caption. Card and aura book titles look up
 * a name by the listing id; the currency titles pass only the amount.
 */
using UnityEngine;

public static class BiscuitGemResList {
    public static string CreateMaxTradeNum (int maxTrade) {
        return string.Format (Go.homeStringList.GetString (HomeBiscuitGemShopEnum.MaxTrade), maxTrade);
    }
    public static string CreateTitle (DataGemShop dataGemShop, int numTrade = 1) {
        HomeCRL.BiscuitGemCategory category = (HomeCRL.BiscuitGemCategory)dataGemShop.category;
        switch (category) {
        case HomeCRL.BiscuitGemCategory.Card:
            return CreateCardTitle (dataGemShop, numTrade);
        case HomeCRL.BiscuitGemCategory.Fp:
            return CreateFpTitle (dataGemShop, numTrade);
        case HomeCRL.BiscuitGemCategory.Jenny:
            return CreateJennyTitle (dataGemShop, numTrade);
        case HomeCRL.BiscuitGemCategory.Jewel:
            return CreateJewelTitle (dataGemShop, numTrade);
        case HomeCRL.BiscuitGemCategory.AuraBook:
            return CreateAuraBookTitle (dataGemShop, numTrade);
        }
        // Categories outside the five handled ones yield an empty title.
        return string.Empty;
    }
    #region private title method
    static string CreateCardTitle (DataGemShop dataGemShop, int numTrade) {
        Unit unit = Go.GetUnit (dataGemShop.id);
        // A missing unit gives an empty title rather than a format with no name.
        if (unit == null)
            return string.Empty;
        // The name goes in as the first format argument and the total as the second; an amount of
        // 5 traded 3 times shows 15.
        return CreateTitle (dataGemShop.category, unit.GetName (), (dataGemShop.amount * numTrade).ToString ());
    }
    static string CreateFpTitle (DataGemShop dataGemShop, int numTrade) {
        return CreateTitle (dataGemShop.category, dataGemShop.amount * numTrade);
    }
    static string CreateJennyTitle (DataGemShop dataGemShop, int numTrade) {
        return CreateTitle (dataGemShop.category, dataGemShop.amount * numTrade);
    }
    static string CreateJewelTitle (DataGemShop dataGemShop, int numTrade) {
        return CreateTitle (dataGemShop.category, dataGemShop.amount * numTrade);
    }
    static string CreateAuraBookTitle (DataGemShop dataGemShop, int numTrade) {
        AuraBook.IAuraBookData data = Go.GetAuraBook (dataGemShop.id);
        // As for cards, a missing aura book yields an empty title.
        if (data == null)
            return string.Empty;
        return CreateTitle (dataGemShop.category, data.GetName (), (dataGemShop.amount * numTrade).ToString ());
    }
    static string CreateTitle (int category, int amount) {
        // The string key is Category_Start offset by the category number, so the string list must
        // keep one title entry per category in the same order as the category values.
        string title = Go.homeStringList.GetString ((HomeBiscuitGemShopEnum)(HomeBiscuitGemShopEnum.Category_Start + category));
        return string.Format (title, amount);
    }
    /// <summary>
    /// String overload for titles with a name; the int overload passes one number as the only
    /// argument.
    /// </summary>
    static string CreateTitle (int category, params string[] args) {
        string title = Go.homeStringList.GetString ((HomeBiscuitGemShopEnum)(HomeBiscuitGemShopEnum.Category_Start + category));
        return string.Format (title, args);
    }
    #endregion
    static GlobalObject Go { get { return GlobalObject.instance; } }
}
