/*
 * Two-phase friend-summon frame. Create instantiates it, fills both phases with the same friend
 * and shows the start phase. Close swaps to the end phase, and OnComplete hides that, after which
 * IsAlive reports false.
 */
using UnityEngine;

public class SummonFriendFrame : MonoBehaviour
{
	[SerializeField]
	SummonFriendFrameInOut m_StartFrame;
	[SerializeField]
	SummonFriendFrameInOut m_EndFrame;

	public static SummonFriendFrame Create (
		Transform root,
		GameObject prefab,
		UserInfo friendInfo,
		int number
		)
	{
		var component = prefab.Instantiate<SummonFriendFrame>(
			root,
			Vector3.zero
		);
		component.SetUser( friendInfo, number );
		component.Open();

		return component;
	}

	void SetUser( UserInfo friendInfo, int number )
	{
		m_StartFrame.SetMember( friendInfo, number );
		m_EndFrame.SetMember( friendInfo, number );
	}

	public void Open()
	{
		m_StartFrame.gameObject.SetActive(true);
		m_EndFrame.gameObject.SetActive(false);
	}
	public void Close()
	{
		m_StartFrame.gameObject.SetActive(false);
		m_EndFrame.gameObject.SetActive(true);
	}

	/// <summary>
	/// True while either phase is still active, so it turns false only once OnComplete has hidden
	/// the end frame after Close.
	/// </summary>
	public bool IsAlive()
	{
		return m_StartFrame.gameObject.activeSelf
			|| m_EndFrame.gameObject.activeSelf
			;
	}

	void OnComplete()
	{
		m_EndFrame.gameObject.SetActive( false );
	}

}
