/*
 * On submit, sends the input field to the named method on the target, and ignores a missing
 * receiver.
 */
using UnityEngine;

public class SearchUserId : MonoBehaviour
{
	[SerializeField]
	private UIInput m_Input;

	[SerializeField]
	private GameObject m_EventTarget;

	[SerializeField]
	private string m_FuncName;

	public void OnSubmit()
	{
		m_EventTarget.SendMessage(m_FuncName, m_Input, SendMessageOptions.DontRequireReceiver);
	}
}
