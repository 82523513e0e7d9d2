/*
 * Tab button for switching the sort table between its tabs. SetEvent records the tab as the
 * sequence id, labels the button from the home string list and routes clicks to the given method.
 * Select, UnSelect and SetCollider control its look and whether it can be clicked.
 */
using UnityEngine;
using CYSAREX;
using SortUnit;

/// <summary>
/// ソートフィルターのタブボタン
/// </summary>
public class HomeSortTabButton : DataObjectPool
{
	[SerializeField]
	private UILabel m_TabLabel;

	[SerializeField]
	private UIButtonMessage m_Event;

	[SerializeField]
	private UISprite m_Button;

	[SerializeField]
	private GameObject m_SRT;

	private void Start()
	{
	}

	public void SetEvent(SortArg.TabType tabType, GameObject target, string funcName)
	{
		m_SeqId = (int)tabType;
		// Tab strings start at 100: Sort (0) maps to 100, Filter (1) maps to 101, and anything
		// higher is clamped to 101.
		var id = (int)tabType + 100;

		var tableName = (HomeSortAlgEnum)Mathf.Clamp(id, 100, 101);
		SetText(GlobalObject.instance.homeStringList.GetString(tableName));

		SetFunc(target, funcName);
	}

	private void SetFunc(GameObject target, string funcName)
	{
		m_Event.target = target;
		m_Event.functionName = funcName;
	}

	public void SetPosition(float x, float y)
	{
		transform.localPosition = new Vector3(x, y, transform.localPosition.z);
	}

	private void SetText(string text)
	{
		m_TabLabel.text = text;
	}

	public void Select()
	{
		m_TabLabel.color = Color.white;
		m_Button.color = Color.white;
	}

	public void UnSelect()
	{
		m_TabLabel.color = Color.gray;
		m_Button.color = Color.gray;
	}

	public void SetCollider(bool isEnable)
	{
		GetComponent<Collider>().enabled = isEnable;
	}

}
