/*
 * Two-phase friend-summon text. Create shows the start root. Close swaps to the end root, and
 * OnComplete hides it, after which IsAlive is false.
 */
using UnityEngine;

public class SummonFriendText : MonoBehaviour
{
	[SerializeField]
	GameObject m_StartRoot;
	[SerializeField]
	GameObject m_EndRoot;

	public static SummonFriendText Create (
		Transform root,
		GameObject prefab
		)
	{
		SummonFriendText component = prefab.Instantiate<SummonFriendText>(
			root,
			Vector3.zero
		);
		component.Open();
		return component;
	}


	public void Open()
	{
		m_StartRoot.SetActive(true);
		m_EndRoot.SetActive(false);
	}

	public void Close()
	{
		m_StartRoot.SetActive(false);
		m_EndRoot.SetActive(true);
	}

	public bool IsAlive()
	{
		return m_StartRoot.activeSelf
			|| m_EndRoot.activeSelf
			;
	}

	void OnComplete()
	{
		m_EndRoot.SetActive( false );
	}
}
