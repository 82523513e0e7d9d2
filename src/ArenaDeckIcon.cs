/*
 * Marks a panel's object tree static so its widgets are treated as unchanging.
 */
using UnityEngine;

public class ArenaDeckIcon : MonoBehaviour 
{
	public GameObject staticPanel;
	public GameObject nonStaticPanel;
	
	public void CombineStaticPanel()
	{
		CombineStaticPanel(staticPanel);
		
		var panel = staticPanel.GetComponent<UIPanel >();
		if(panel != null)
		{
			panel.widgetsAreStatic = true;
			panel.isSort = false;
		}
	}
	
	/// <summary>
	/// Recurses depth-first, so every descendant becomes static.
	/// </summary>
	void CombineStaticPanel(GameObject me)
	{
		var tr = me.transform;
		for( int i = 0, max = tr.childCount; i < max; ++i )
		{
			CombineStaticPanel(tr.GetChild(i).gameObject);
		}
		me.isStatic = true;
	}
}
