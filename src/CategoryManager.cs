/*
 * Builds four category buttons, keeps only those whose validity check passes, and feeds them as
 * pages to a flick view and as items to a rolling controller. Create calls SetButton on each
 * button, stores the views and roots, then calls Reloading, which rebuilds when the bitwise OR of
 * the enabled button Ids differs from that of the shown ones. Update has to run every frame to
 * pass the flick view's index and display index to the rolling controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class CategoryManager
{
	private FlickView m_FlickView;
	private RollingItemControllerSimple m_RollingController;
	
	private Transform m_ButtonRoot;
	private Transform m_MarkerRoot;
	private float[] m_ButtonSelect;

	private List<CategoryButtonBase> m_ButtonList = new List<CategoryButtonBase>();
	private List<CategoryButtonBase> m_ActiveButtonList = new List<CategoryButtonBase>();
	
    //--------------------------画面(章)
	public enum Page
	{
		Menu,
        Event,
        Quest,
        HxM,
        Arena,
        Treasure,
	}

	public CategoryManager()
	{
	}

	public static CategoryManager Create(GameObject eventTarget, FlickView flickView, RollingItemControllerSimple rollingController, Transform cacheRoot, Transform buttonRoot, Transform markerRoot, GameObject buttonPrefab, GameObject markerPrefab)
	{
		CategoryManager manager = new CategoryManager();

		manager.AddButton(new CategoryMenu(cacheRoot));
		manager.AddButton(new CategorySpecial(cacheRoot));
		manager.AddButton(new CategoryMission(cacheRoot));
		manager.AddButton(new CategoryArena(cacheRoot));

		for(int i=0; i < manager.m_ButtonList.Count; i++)
		{
			manager[i].SetButton(eventTarget, buttonPrefab);
		}

		manager.m_FlickView = flickView;

		manager.m_ButtonRoot = buttonRoot;
		manager.m_MarkerRoot = markerRoot;

		manager.m_RollingController = rollingController;

		manager.Reloading();

		return manager;
	}

	private int DefaultIndex
	{
		get{ return GlobalObject.instance.categoryTypeIndex; }
	}
	
	public void ResetPage(int pageIndex)
	{
		// Both indices get the same clamped value: page 7 with a count of 4 becomes 3.
		m_FlickView.dispIndex = m_FlickView.index = Mathf.Clamp(pageIndex, 0, m_FlickView.count-1);
	}
	
	public void Update()
	{
		int index = m_FlickView.index;

		m_RollingController.OnEmulate(index, m_FlickView.dispIndex);
	}
	
	public void Reloading(int pageIndex)
	{
		// Goes straight to OnReloading without re-running CheckValid, so it uses the IsEnable
		// flags from the last IsReload() call.
		if( IsReload(pageIndex) == false ) return;
		OnReloading(pageIndex);
	}
	
	public void Reloading()
	{
		if( IsReload() == false ) return;
		
		// The enabled set changed, so the view rebuilds and lands on the globally stored category
		// index.
		OnReloading(DefaultIndex);
	}
	
    /// <summary>
    /// リセット
    /// </summary>
    /// <param name="pageIndex"></param>
	private void OnReloading(int pageIndex)
	{
		// Both lists are cleared and refilled in the same loop, so index i in the flick view, the
		// rolling items and m_ActiveButtonList all refer to the same button.
		m_ActiveButtonList.Clear();
		m_RollingController.ItemList.Clear();

		for( int i=0; i < m_ButtonList.Count; i++ )
		{
			if( m_ButtonList[i].IsEnable )
			{
				m_ActiveButtonList.Add(m_ButtonList[i]);
				m_RollingController.ItemList.Add(m_ButtonList[i].ButtonMessage.gameObject);
				m_ButtonList[i].Enable(m_ButtonRoot, m_MarkerRoot);
			}
			else
			{
				m_ButtonList[i].Disable();
			}
		}

		// The page count has to be renewed before ResetPage, because ResetPage clamps against
		// m_FlickView.count.
		m_FlickView.Renew(m_ActiveButtonList.Count);

		ResetPage(pageIndex);
		
		m_RollingController.ReloadItemList();
	}
	
    /// <summary>
    /// リセット
    /// </summary>
    /// <returns></returns>
	private bool IsReload()
	{
		// Each Id is OR-ed into a mask. Shown Ids {1,2} give 3 and newly valid Ids {1,2,4} give 7,
		// so the result is true and a reload follows.
		int bit = 0;
		for(int i=0; i < m_ActiveButtonList.Count; i++)
		{
			bit |= m_ActiveButtonList[i].Id;
		}

		int b = 0;
		for(int i=0; i < m_ButtonList.Count; i++)
		{
			// Side effect: every button's IsEnable is refreshed here, and OnReloading depends on
			// that.
			m_ButtonList[i].IsEnable = m_ButtonList[i].CheckValid();
			if(m_ButtonList[i].IsEnable)
			{
				b |= m_ButtonList[i].Id;
			}
		}

		return ( bit != b )? true : false;
	}

	private bool IsReload(int pageIndex)
	{
		return !(DefaultIndex == pageIndex);
	}

	
	private void AddButton(CategoryButtonBase button)
	{
		m_ButtonList.Add(button);
	}

	public CategoryButtonBase this[int index]
	{
		get
		{
			// Indexes all buttons, enabled or not, so index i here need not match page i of the
			// flick view.
			return m_ButtonList[index];
		}
		set{ m_ButtonList[index] = value; }
	}
}
