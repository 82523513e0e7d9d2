/*
 * Numbered tab from a pool that can be placed, given a sprite, wired to a message target and
 * highlighted.
 */
using UnityEngine;

public class MissionTokkouTab : CYSAREX.DataObjectPool {

	[SerializeField]
	UILabel		m_NoLabel;
	[SerializeField]
	UIButtonMessage m_Event;
	[SerializeField]
	UISprite m_Button;
	[SerializeField]
	GameObject m_SRT;

	void Start () {
		// Displays the pool slot as a number starting from one, so slot 0 reads 1.
		SetNo(m_SlotId + 1);
	}
	
	
	public void SetNo(int no)
	{
		m_NoLabel.text = no.ToString();
	}

	public void SetPosition(float x,float y)
	{
		// Keeps the current depth.
		transform.localPosition = new Vector3(x,y,transform.localPosition.z);
	}
	public void SetSpriteName(string spriteName)
	{
		m_Button.spriteName = spriteName;
	}

	public void SetEventTarget(GameObject target)
	{
		m_Event.target = target;
	}

	public void SetHilight(GameObject hilight)
	{
		CYSAREX.Utility.SetParentIdentity(m_SRT, hilight);
	}

	public void SetCollider(bool isEnable)
	{
		this.GetComponent<Collider>().enabled = isEnable;
	}
}
