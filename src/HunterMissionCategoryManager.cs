/*
 * Keeps the hunter mission category buttons, works out which of them are enabled, and feeds that
 * subset into a flick view and a rolling controller. Create adds the four buttons in Page order,
 * wires each one, stores the views and runs a first reload. Reloading refreshes every button's
 * IsEnable through CheckValid. When the enabled set changes, OnReloading rebuilds activeButton and
 * the rolling controller's item list in the same order, so page i, activeButton[i] and ItemList[i]
 * are the same button. Update then forwards the view's index and dispIndex each frame while any
 * button is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class HunterMissionCategoryManager
{
	#region Enume
	/// <summary>
	/// Order must match the order the buttons are added in Create. A page index counts only the
	/// enabled buttons.
	/// </summary>
	private enum Page
	{
		Limited,
		Subdue,
		Defense,
		BodyGuard,
	}
	#endregion

	#region Field
	YFlickView yFlickView;
	RollingItemControllerSimple rollingController;
	
	Transform buttonRoot;
	/// <summary>
	/// Every button in Page order, so a button's index here equals its Page value.
	/// </summary>
	List<HunterMissionCategoryButtonBase> categoryButton = new List<HunterMissionCategoryButtonBase>();
	/// <summary>
	/// Enabled buttons from the last OnReloading, in Page order; IsReload also treats this list as
	/// the previous enabled set.
	/// </summary>
	List<HunterMissionCategoryButtonBase> activeButton = new List<HunterMissionCategoryButtonBase>();
	
	float[] buttonSelect;
	#endregion

	#region Constructor
	
	public static HunterMissionCategoryManager Create(
		GameObject eventTarget, YFlickView yFlickView,
		RollingItemControllerSimple rollingController, Transform cacheRoot,
		Transform buttonRoot, GameObject buttonPrefab,
		GameObject effectRoot)
	{
		var manager = new HunterMissionCategoryManager();
		//ボタンタイプを増やす場合はenumも要編集
		manager.AddButton(new CategoryLimited(cacheRoot));
		manager.AddButton(new CategorySubdue(cacheRoot));
		manager.AddButton(new CategoryDefense(cacheRoot));
		manager.AddButton(new CategoryBodyGuard(cacheRoot));
		
		for (int i = 0; i < manager.GetButtonCount(); ++i)
		{
			manager[i].SetButton(eventTarget, buttonPrefab, effectRoot);
		}
		manager.yFlickView = yFlickView;
		manager.buttonRoot = buttonRoot;
		
		manager.rollingController = rollingController;
		// activeButton is still empty here, so this first reload runs whenever the enabled
		// buttons' Id values OR to a nonzero value.
		manager.Reloading();
		
		return manager;
	}
	#endregion

	#region Property
	private int DefaultIndex
	{
		get
		{
			// Defense, the page selected after a default reload, comes after the enabled buttons added before it.
			int index = 0;
			// Example: with Limited disabled and Subdue enabled, the loop counts one and the
			// default page is 1.
			for (int i = 0; i < (int)Page.Defense; ++i)
			{
				if (categoryButton[i].IsEnable) { ++index; }
			}
			return index;
		}
	}
	#endregion
	
	#region Method
	public void ResetPage(int pageIndex)
	{
		// An index past the last page lands on the last page; index and dispIndex are set
		// together, so Update passes matching values.
		yFlickView.dispIndex = yFlickView.index 
			= Mathf.Clamp(pageIndex, 0, yFlickView.count-1);
	}
	
	public void Update()
	{
		if (!IsRollingActive())
		{
			return;
		}
		int rollingIndex = yFlickView.index;
		rollingController.OnEmulate(rollingIndex, yFlickView.dispIndex);
	}
	/// <summary>
	/// 既定ページと同じページの指定ではリセット処理を行わない
	/// </summary>
	public void Reloading(int pageIndex)
	{
		if (!IsReload(pageIndex))
		{
			return;
		}
		
		OnReloading(pageIndex);
	}
	public void Reloading()
	{
		if (!IsReload())
		{
			return;
		}
		
		// IsReload has just refreshed IsEnable, so DefaultIndex counts the current flags.
		OnReloading(DefaultIndex);
	}
	void OnReloading(int pageIndex)
	{
		activeButton.Clear();
		rollingController.ItemList.Clear();
		
		// Walking all buttons in Page order keeps activeButton and ItemList parallel; disabled
		// buttons get Disable instead.
		for (int i = 0; i < categoryButton.Count; ++i)
		{
			if (categoryButton[i].IsEnable)
			{
				activeButton.Add(categoryButton[i]);
				rollingController.ItemList.Add(categoryButton[i].Button.gameObject);
				categoryButton[i].Enable(buttonRoot);
				continue;
			}
			
			categoryButton[i].Disable();
		}
		
		yFlickView.Renew(activeButton.Count);
		// Must follow Renew because ResetPage clamps to yFlickView.count.
		ResetPage(pageIndex);
		if (IsRollingActive())
		{
			rollingController.ReloadItemList();
		}
	}
	
	/// <summary>
	/// Compares the OR of the active buttons' Id values with the OR of the buttons valid now. As a
	/// side effect it writes IsEnable on every button, even when it returns false; two sets with
	/// the same OR count as unchanged.
	/// </summary>
	bool IsReload()
	{
		int currentBit = 0;
		for(int i = 0; i < activeButton.Count; ++i)
		{
			currentBit |= activeButton[i].Id;
		}
		
		int newBit = 0;
		for(int i = 0; i < categoryButton.Count; ++i)
		{
			categoryButton[i].IsEnable = categoryButton[i].CheckValid();
			if (categoryButton[i].IsEnable)
			{
				newBit |= categoryButton[i].Id;
			}
		}
		return !(currentBit == newBit);
	}
	
	/// <summary>
	/// Does not refresh IsEnable; it only checks whether pageIndex differs from the default page.
	/// </summary>
	bool IsReload(int pageIndex)
	{
		return !(DefaultIndex == pageIndex);
	}
	
	private void AddButton(HunterMissionCategoryButtonBase button)
	{
		categoryButton.Add(button);
	}
	
	bool IsRollingActive()
	{
		return activeButton.Count > 0;
	}
	
	public int GetActiveButtonCount()
	{
		return activeButton.Count;
	}
	public HunterMissionDungeonCategoryButton GetCategoryButton(int index)
	{
		var categoryButton = GetActiveButton(index);
		if (categoryButton == null)
		{
			return null;
		}
		
		return GetActiveButton(index).Button;
	}
	public HunterMissionCategoryButtonBase GetActiveButton(int index)
	{
		// Returns null for an index outside the active range instead of throwing.
		if (activeButton.Count <= index || index < 0)
		{
			return null;
		}
		return activeButton[index];
	}
	public int GetButtonCount()
	{
		return categoryButton.Count;
	}
	#endregion
	
	#region Operator
	/// <summary>
	/// Indexes all buttons, enabled or not, in Page order; unlike GetActiveButton, an out-of-range
	/// index throws.
	/// </summary>
	public HunterMissionCategoryButtonBase this[int index]
	{
		get
		{
			return categoryButton[index];
		}
		set
		{
			categoryButton[index] = value;
		}
	}
	#endregion
}
