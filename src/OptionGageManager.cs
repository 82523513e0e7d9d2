/*
 * Drives the volume gauge for one option type. SetValue scales the bar and sends the value to the
 * option dialog. After OnActive, Update enables the cursor colliders while any cursor is tapped;
 * once none is tapped it turns them off and goes inactive.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionGageManager : MonoBehaviour
{
	[SerializeField]
	private UISprite m_gageBar;
	[SerializeField]
	private OptionDialog m_optionDialog;
	[SerializeField]
	private OptionType m_type;
	[SerializeField]
	private List<ValueCursol> m_cursolList;
	
	private Vector3 m_cacheBarScale;

	public OptionType Type { get { return m_type; } }

	private bool m_isActive;
	void Update()
	{
		if (!m_isActive)
			return;
		
		var tmp = false;
		foreach (var cursol in m_cursolList)
		{
			if (!cursol.isTap)
				continue;
			tmp = true;
			break;
		}
		m_isActive = tmp;
		
		foreach (var cursol in m_cursolList)
		{
			cursol.gameObject.GetComponent<BoxCollider>().enabled = tmp;
		}
	}

	/// <summary>
	/// The option type picks the message: BGM sends SetBGMVolume and SE sends SetSEVolume, each
	/// with the same value.
	/// </summary>
	public void SetValue(float value)
	{
		SetGage(value);
		var funcName = string.Empty ;
		switch (m_type)
		{
		case OptionType.BGM:
			funcName = "SetBGMVolume";
			break;
		case OptionType.SE:
			funcName = "SetSEVolume";
			break;
		}
		
		m_optionDialog.SendMessage(funcName, value);
	}

	public void SetGage(float value)
	{
		// The bar's original scale is cached on the first call; a zero vector counts as not yet
		// cached.
		if (m_cacheBarScale == Vector3.zero)
			m_cacheBarScale = m_gageBar.transform.localScale;
		var nScale = new Vector3 (m_cacheBarScale.x * value, m_cacheBarScale.y, m_cacheBarScale.z);
		// Example: value 0.005 with a cached x of 1 gives 0.005, which is below 0.01, so the
		// sprite is hidden instead of drawn as a sliver.
		m_gageBar.enabled = (nScale.x > 0.01f);
		m_gageBar.transform.localScale = nScale;
	}

	public void OnActive()
	{
		m_isActive = true;
	}

	public enum OptionType : int
	{
		BGM,
		SE
	}
}
