/*
 * Filter-screen icon buttons that show an attribute, type, double type or rarity chosen by an
 * integer id. They turn white when selected and gray when not. SetEvent stores the id and wires
 * the click message. It then lets the subclass pick its sprite or label from that id, and finally
 * shows the button.
 */
using UnityEngine;
using SortUnit;

/// <summary>
/// フィルター画面で使用するアイコン（属性＆タイプ）
/// </summary>
public abstract class HomeFilterIcon : HomeSortFilter
{
	[SerializeField]
	private UISprite m_IconSprite;

	public void SetEvent(int id, GameObject target, string funcName)
	{
		m_Id = id;
		SetFunc(target, funcName);
		// Must run after m_Id is assigned, because each subclass reads m_Id here to choose its
		// sprite or text.
		OnInialize();
		SetEnable(true);
	}

	protected void SetSpriteName(string spriteName) { m_IconSprite.spriteName = spriteName; }

	protected abstract void OnInialize();

	public override void Select()
	{
		// m_Bg is optional for icons, but m_IconSprite must be set.
		if (m_Bg != null) m_Bg.color = Color.white;
		m_IconSprite.color = Color.white;
	}
	public override void UnSelect()
	{
		if (m_Bg != null) m_Bg.color = Color.gray;
		m_IconSprite.color = Color.gray;
	}
}

/// <summary>
/// フィルター画面で使用する属性アイコン
/// </summary>
public class HomeFilterAttrIcon : HomeFilterIcon
{
	public int Attr { get {return m_Id;} set {m_Id = value;} }

	protected override void OnInialize()
	{
		SetSpriteName(HomeCRL.GetNenSpriteName(m_Id));
	}
}

/// <summary>
/// フィルター画面で使用するタイプアイコン
/// </summary>
public class HomeFilterTypeIcon : HomeFilterIcon
{
	public int Type { get {return m_Id;} set {m_Id = value;} }

	protected override void OnInialize()
	{
		SetSpriteName(HomeCRL.GetTypeSpriteName(Type));
	}
}

/// <summary>
/// フィルター画面で使用するダブルタイプアイコン
/// </summary>
public class HomeFilterDoubleIcon : HomeFilterIcon
{
	public int DoubleType { get {return m_Id;} set {m_Id = value;} }

	protected override void OnInialize()
	{
		SetSpriteName(HomeCRL.GetDoubleTypeSpriteName(DoubleType));
	}
}

/// <summary>
/// フィルター画面で使用するレアリティアイコン
/// </summary>
public class HomeFilterRareIcon : HomeFilterIcon
{
	public int Rare { get {return m_Id;} set {m_Id = value;} }

	protected override void OnInialize()
	{
		// The label is one less than the stored rarity, so Rare 5 shows "4".
		SetText((Rare - 1).ToString());
	}

	public override void Select()
	{
		base.Select();
		m_ButtonText.color = Color.white;
	}

	public override void UnSelect()
	{
		base.UnSelect();
		m_ButtonText.color = Color.gray;
	}
}
