/*
 * Wraps a lazily created HomeHelpData2 asset: the first SetHelpData2 call or HelpData2 read
 * creates it. SetHelpData2 stores the given wrapper by reference, not as a copy.
 */
using UnityEngine;
using LorriRix.Home;


[System.Serializable]
public class HomeHelpDataWrapper
{
    HomeHelpData2 m_helpData2;


    public HomeHelpDataWrapper()
    {
    }

    private void CreateInstance2()
    {
        m_helpData2 = ScriptableObject.CreateInstance<HomeHelpData2>();
    }
           


    public void SetHelpData2(HelpDirectoryWrapper2 data)
    {
        if (m_helpData2 == null) CreateInstance2();
        m_helpData2.m_wrapperData = data;
    }

    public HomeHelpData2 HelpData2
    {
        get
        {
            if (m_helpData2 == null) CreateInstance2();
            return m_helpData2;
        }
    }
}
