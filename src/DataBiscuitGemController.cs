using UnityEngine;
using System.Collections.Generic;

public class DataBiscuitGemController {

    private List<DataBiscuitGemItem> m_DataItemList = new List<DataBiscuitGemItem>();
    private Dictionary<Filter.BiscuitGemFilter,List<DataBiscuitGemItem>> m_FilterList = new Dictionary<Filter.BiscuitGemFilter, List<DataBiscuitGemItem>>();
    #region private method
    void Clear(){
        m_DataItemList.Clear( );
        m_FilterList.Clear( );
    }
    /// <summary>
    /// Builds one list per filter in the FilterBiscuitGemOrder order; calling it twice without
    /// Clear throws on the duplicate keys.
    /// </summary>
    private void CreateFilter() {
        foreach( Filter.BiscuitGemFilter filter in Filter.FilterArg.FilterBiscuitGemOrder ) {
            m_FilterList.Add( filter,Filter.FilterArg.FilterGemShop( m_DataItemList,filter ) );
        }
    }
    #endregion
    #region interface
    /// <summary>
    /// Throws KeyNotFoundException for a filter that CreateFilter has not built.
    /// </summary>
    public List<DataBiscuitGemItem> GetItem( Filter.BiscuitGemFilter filter ) {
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
    /// <summary>
    /// Returns the list itself, so changes made by callers affect this controller.
    /// </summary>
    public List<DataBiscuitGemItem> Items {
        get {
            return m_DataItemList;
        }
    }
    #endregion
}
