/*
 * Pairs one shop listing with its notice entry, if any; items can only be built from a listing,
 * and DataAttent is null until set.
 */
using UnityEngine;

public class DataBiscuitGemItem {
    private DataGemShop m_DataItem;
    private DataGemShopAttent m_Attent;
    private DataBiscuitGemItem () {
    }
    public DataBiscuitGemItem (DataGemShop dataItem) {
        m_DataItem = dataItem;
    }

    public DataGemShop DataItem {
        get {
            return m_DataItem;
        }
    }
    public DataGemShopAttent DataAttent {
        get {
            return m_Attent;
        }
        set {
            m_Attent = value;
        }
    }
}
