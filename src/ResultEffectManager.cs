using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リザルト演出管理. Holds one effect object per PlayType and shows the one that is played, in the
/// way TrainingEffectManager shows the object of the mix result: only the object whose index
/// equals the type stays active, and a type past the list hides them all.
/// </summary>
public class ResultEffectManager : MonoBehaviour
{
	/// <summary>
	/// Result effect kinds; each value is an index into m_EffectList. The callers name no member.
	/// </summary>
	public enum PlayType
	{
	}

	[SerializeField]
	private List<GameObject> m_EffectList = new List<GameObject>();

	public void PlayEffect(PlayType type)
	{
		int index = (int)type;
		for (int i = 0; i < m_EffectList.Count; i++)
		{
			if (m_EffectList[i] != null)
			{
				m_EffectList[i].SetActive(i == index);
			}
		}
	}
}
