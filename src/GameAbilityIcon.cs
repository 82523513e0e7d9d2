/*
 * Adds a flash sprite to AbilityIcon that is shown when SetAbility gets isLearn true and hidden on
 * reset. A missing sprite is skipped.
 */
using UnityEngine;

public class GameAbilityIcon : AbilityIcon
{
	[SerializeField] UISprite m_FlashIcon;

	protected override void ResetAbility()
	{
		base.ResetAbility();
		SetFlashIcon(false);
	}

	private void SetFlashIcon(bool enable)
	{
		if (m_FlashIcon != null) {
			m_FlashIcon.enabled = enable;
		}
	}

	public override void SetAbility(AbilitySkill abilitySkill, bool isLearn, float alpha = 1)
	{
		base.SetAbility(abilitySkill, isLearn, alpha);
		SetFlashIcon(isLearn);
	}
}
