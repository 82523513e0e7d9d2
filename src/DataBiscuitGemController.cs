/*
 * Holds the shop items and, per filter, the subset each filter selects; Set rebuilds both from
 * scratch, building the filter lists once per Set in FilterBiscuitGemOrder order.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataBiscuitGemController {

    private List<DataBiscuitGemItem> m_DataItemList = new List<DataBiscuitGemItem>();
    private Dictionary<Filter.BiscuitGemFilter,List<DataBiscuitGemItem>> m_FilterList = new Dictionary<Filter.BiscuitGemFilter, List<DataBiscuitGemItem>>();
    #region private method
    void Clear(){
        // Both must be cleared before rebuilding, since Dictionary.Add throws on a key already
        // present.
        m_DataItemList.Clear( );
        m_FilterList.Clear( );
    }
    private void CreateFilter() {
        foreach( Filter.BiscuitGemFilter filter in Filter.FilterArg.FilterBiscuitGemOrder ) {
            m_FilterList.Add( filter,Filter.FilterArg.FilterGemShop( m_DataItemList,filter ) );
        }
    }
    #endregion
    #region interface
    /// <summary>
    /// Rebuilds the list from the shop info: one item per listing, each given the trend entry with
    /// the same exchange no, then the filter lists.
    /// </summary>
    public void Set( DataGemShop[] infos, DataGemShopAttent[] trend ) {
        Clear( );
        // A null listing array leaves the list empty but the filter lists are still built, so All
        // still exists.
        if( infos != null ) {
            foreach( DataGemShop info in infos ) {
                DataBiscuitGemItem item = new DataBiscuitGemItem( info );
                if( trend != null ) {
                    // Array.Find returns the first notice with the same no, or null if none,
                    // leaving the item without a notice.
                    item.DataAttent = System.Array.Find( trend, x => x.no == info.no );
                }
                m_DataItemList.Add( item );
            }
        }
        CreateFilter( );
    }
    /// <summary>
    /// The filters that have items, in the FilterBiscuitGemOrder order; All is always included.
    /// </summary>
    public Filter.BiscuitGemFilter[] CreateFilterList() {
        List<Filter.BiscuitGemFilter> list = new List<Filter.BiscuitGemFilter>();
        foreach( Filter.BiscuitGemFilter filter in Filter.FilterArg.FilterBiscuitGemOrder ) {
            if( FindFilter( filter ) ) {
                list.Add( filter );
            }
        }
        return list.ToArray();
    }
    public bool FindFilter( Filter.BiscuitGemFilter filter ) {
        // All counts as present even with no items; other filters need at least one.
        if( filter == Filter.BiscuitGemFilter.All ) {
            return m_FilterList.ContainsKey( filter );
        }
        return m_FilterList.ContainsKey( filter ) && m_FilterList[ filter ].Count > 0;
    }
    public List<DataBiscuitGemItem> GetItem( Filter.BiscuitGemFilter filter ) {
        // Throws KeyNotFoundException for a filter not built by the last Set.
        return m_FilterList[ filter ];
    }
    public int Count() {
        return m_DataItemList.Count;
    }
    public DataBiscuitGemItem this[ int indexer ] {
        get {
            return m_DataItemList[ indexer ];
        }
    }
    public List<DataBiscuitGemItem> Items {
        get {
            // Returns the live list, not a copy.
            return m_DataItemList;
        }
    }
    #endregion
}
