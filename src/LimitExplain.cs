/*
 * Plate variant that fills the name and explanation labels whenever the base class reports new
 * aura info. The condition label is toggled on its own through ShowCondition.
 */
using UnityEngine;

[System.Serializable]
public class LimitExplain : LimitPlateBase
{
	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UILabel m_ExplanationLabel;
	[SerializeField]
	UILabel m_ConditionLabel;

	protected override void OnSetInfo(LimitedAura la, int level, int lpt, int before)
	{
		m_NameLabel.text = la.nameJP;

		m_ExplanationLabel.text = la.explanationJP;
	}

	public void ShowCondition(bool enable)
	{
		m_ConditionLabel.enabled = enable;
	}
}
