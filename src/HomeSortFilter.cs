/*
 * Base and concrete buttons for the sort table. Each button keeps one integer id in m_Id, which
 * subclasses read as a sort type, a biscuit gem filter or an ascending/descending order. Clicks
 * are forwarded through a UIButtonMessage to a target object and method name. Select and UnSelect
 * only recolor the button, and CheckType compares a value against the stored id.
 */
using UnityEngine;
using SortUnit;

/// <summary>
/// ソートテーブルフィルターボタン
/// </summary>
public abstract class HomeSortFilter : MonoBehaviour
{
	protected int m_Id;

	[SerializeField]
	protected UISprite m_Bg;

	[SerializeField]
	protected UILabel m_ButtonText;

	[SerializeField]
	protected UIButtonMessage m_ButtonMessage;

	public abstract void Select();
	public abstract void UnSelect();

	/// <summary>
	/// This overload has no target argument and sends clicks to the HomeManager singleton's
	/// GameObject.
	/// </summary>
	protected void SetFunc(string funcName) { SetFunc(CYSAREX.Singleton<HomeManager>.Instance.gameObject, funcName); }
	protected void SetFunc(GameObject target, string funcName)
	{
		m_ButtonMessage.target = target;
		m_ButtonMessage.functionName = funcName;
	}

	protected void SetText(string text)
	{
		if (m_ButtonText == null) return;
		m_ButtonText.text = text;
	}

	/// <summary>
	/// ソートボタンを有効化する
	/// </summary>
	/// <param name="isEnable">有効にするか</param>
	public void SetEnable(bool isEnable)
	{
		gameObject.SetActive(isEnable);
	}

	public bool CheckType(int type) { return m_Id == type; }
}

/// <summary>
/// ソートテーブルソートボタン
/// </summary>
public class HomeSortButton : HomeSortFilter
{
	/// <summary>
	/// Both properties read and write the same m_Id, so only the one set by the SetEvent overload
	/// that was used is meaningful.
	/// </summary>
	public SortArg.SortType SortType{get{return (SortArg.SortType)m_Id;}private set{m_Id = (int)value;}}
	public Filter.BiscuitGemFilter BiscuitGemFilter{get{return (Filter.BiscuitGemFilter)m_Id;}private set{m_Id = (int)value;}}

	public void SetEvent(SortArg.SortType sortType, GameObject target, string funcName)
	{
		SortType = sortType;
		SetFunc(target, funcName);

		// Clamping keeps the string lookup within 0 to Max-1, so a value of Max itself gets
		// RegistOrder's label.
		var homeSortAlg = (HomeSortAlgEnum)Mathf.Clamp((int)sortType, 0, (int)SortArg.SortType.Max - 1);
		SetText(GlobalObject.instance.homeStringList.GetString(homeSortAlg));

		// Every newly wired button starts in the unselected color.
		UnSelect();
		SetEnable(true);
	}

	public void SetEvent(Filter.BiscuitGemFilter filterType, GameObject target, string funcName)
	{
		BiscuitGemFilter = filterType;
		SetFunc(target, funcName);

		var homeFilterAlg = (HomeFilterAlgEnum)Mathf.Clamp((int)BiscuitGemFilter, 0, 12);
		SetText(GlobalObject.instance.homeStringList.GetString(homeFilterAlg));

		UnSelect();
		SetEnable(true);
	}

	public bool CheckType(SortArg.SortType sortType) { return SortType == sortType; }
	public bool CheckType(Filter.BiscuitGemFilter filterType) { return BiscuitGemFilter == filterType; }

	public override void Select()
	{
		m_ButtonText.color = Color.yellow;
	}

	public override void UnSelect()
	{
		m_ButtonText.color = Color.white;
	}
}

/// <summary>
/// ソートテーブル昇順降順ボタン
/// </summary>
public class HomeSortOrderButton : HomeSortFilter
{
	public enum Order
	{
		Ascending,
		Descending,
	}

	private Color m_CacheColor;

	public void SetId(Order order)
	{
		m_Id = (int)order;
		// The label's current color is cached once here. Select restores it and UnSelect halves
		// its RGB, so SetId must run before either of them.
		m_CacheColor = m_ButtonText.color;
	}

	public bool IsReverse() { return CheckType((int)Order.Descending); }

	public override void Select()
	{
		m_Bg.color = Color.white;
		m_ButtonText.color = m_CacheColor;
	}

	public override void UnSelect()
	{
		m_Bg.color = Color.gray;
		// For example, a cached (1, 0.8, 0.2) becomes (0.5, 0.4, 0.1) at full alpha.
		m_ButtonText.color = new Color(m_CacheColor.r * 0.5f, m_CacheColor.g *0.5f, m_CacheColor.b *0.5f, 1f);
	}
}
