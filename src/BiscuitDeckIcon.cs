/*
 * Picks the deck icon for a shop listing from its category: cards and aura books are drawn from
 * the listing id, the other currencies get a sprite by category, and unknown categories leave the
 * icon unchanged.
 */
using UnityEngine;

public class BiscuitDeckIcon : SelectableDeckIcon {
    public void SetInfo (DataGemShop dataGemShop) {
        HomeCRL.BiscuitGemCategory biscuitCategory = (HomeCRL.BiscuitGemCategory)dataGemShop.category;
        switch (biscuitCategory) {
        case HomeCRL.BiscuitGemCategory.Card:
            SetCard (dataGemShop.id);
            break;
        case HomeCRL.BiscuitGemCategory.Fp:
        case HomeCRL.BiscuitGemCategory.Jenny:
        case HomeCRL.BiscuitGemCategory.Jewel:
            SetItemIcon (HomeCRL.GetBiscuitCategorySpriteName (biscuitCategory));
            break;
        case HomeCRL.BiscuitGemCategory.AuraBook:
            SetAuraBook (dataGemShop.id);
            break;
        }
    }
}
