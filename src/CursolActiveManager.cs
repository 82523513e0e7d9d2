/*
 * Coordinates a group of ValueCursol sliders. OnActive turns every cursor's BoxCollider off, and
 * Update keeps them off while any cursor reports a tap. Once no cursor is tapped, Update
 * re-enables the colliders and clears the active flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class CursolActiveManager : MonoBehaviour
{
	[SerializeField]
	private List<ValueCursol> m_cursolList;
	private bool m_isActive;

	void Start()
	{
		m_isActive = false;
	}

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
			cursol.GetComponent<BoxCollider>().enabled = !tmp;
		}
	}

	public void OnActive()
	{
		m_isActive = true;
		foreach (var cursol in m_cursolList)
		{
			cursol.GetComponent<BoxCollider>().enabled = false;
		}
	}

	public bool isActive { get { return m_isActive; } }
}
