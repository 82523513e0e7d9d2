/*
 * Shows a sub-deck change badge. SetChange makes the badge visible, records in CanChange whether
 * the swap is allowed, and puts the matching OK or NG text on the label.
 */
using UnityEngine;

public class SubDeckChangeIcon : MonoBehaviour
{
	[SerializeField]
	private UILabel m_InfoLabel;

	public bool CanChange { get; private set; }

	public void SetChange(bool ok)
	{
		if (ok)
		{
			this.SetChangeOK();
		}
		else
		{
			this.SetChangeNG();
		}
	}

	private void SetChangeOK()
	{
		this.Active = true;
		this.CanChange = true;
		this.m_InfoLabel.text = "交 代 O K";
	}

	private void SetChangeNG()
	{
		this.Active = true;
		this.CanChange = false;
		this.m_InfoLabel.text = "交 代 N G";
	}

	public bool Active
	{
		get
		{
			return base.gameObject.activeSelf;
		}
		set
		{
			base.gameObject.SetActive(value);
		}
	}
}
