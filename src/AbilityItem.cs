/*
 * Shows one ability slot made of sprites. SetAbilityDetail fills the icon, frame, condition and up
 * to two rarity sprites from an AbilitySkill, then tints them through SetColor.
 * DisableAbilityDetail hides every sprite except the label, which Start hides.
 */
using UnityEngine;

public class AbilityItem : MonoBehaviour
{
	public UISprite phaseBGSprite;
	public UILabel phaseLabel;
	public UISprite phaseRareSprite;
	public UISprite phaseRareSprite2;
	public UISprite frameSprite;
	public UISprite conditionSprite;

	void ResetTweenAlpha(Component component)
	{
		var ta = component.GetComponent<TweenAlpha>();
		ta.Reset();
	}

	void EnableTweenAlpha(Component component, bool enable)
	{
		var ta = component.GetComponent<TweenAlpha>();
		ta.enabled = enable;
	}

	public void SetAbilityDetail(AbilitySkill ability, bool isGlay, bool isUpdateAbility)
	{
		phaseBGSprite.spriteName = AbilitySkillAssist.GetIconSpriteMainName((AbilitySkillAssist.IconType)ability.iconType);
		phaseBGSprite.enabled = true;
		
		// SetColor sets this colour again later in the method, so this assignment does not decide
		// the final tint.
		frameSprite.color = AbilitySkillAssist.GetFrameColor(ability.frameType);
		frameSprite.enabled = true;
		frameSprite.spriteName = AbilitySkillAssist.GetFrameSpriteName(ability.frameType);
		
		// A condition of zero or less leaves the condition sprite hidden, though its sprite name
		// is still assigned.
		var enableCondition = ability.condition > 0;
		conditionSprite.spriteName = AbilitySkillAssist.GetConditionSpriteName(ability.condition);
		conditionSprite.enabled = enableCondition;
		
		// The alpha tweens are reset first, then run only when a condition is shown, so both
		// rarity sprites pulse together with the condition icon.
		if(isUpdateAbility)
		{
			ResetTweenAlpha(conditionSprite);
			ResetTweenAlpha(phaseRareSprite);
			ResetTweenAlpha(phaseRareSprite2);
		
			EnableTweenAlpha(conditionSprite, enableCondition);
			EnableTweenAlpha(phaseRareSprite, enableCondition);
			EnableTweenAlpha(phaseRareSprite2, enableCondition);
		}
		
		if(isGlay)
		{
			SetColor(Color.gray, isGlay, ability);
		}
		else
		{
			SetColor(Color.white, isGlay, ability);
		}
		
		// The two digits of iconLevel drive the two rarity sprites: 23 gives 3 on the first and 2
		// on the second, while 7 gives 7 on the first and hides the second.
		var moreLevelUp = (ability.iconLevel > 9);
		
		var rareSpriteName = AbilitySkillAssist.GetIconSpriteRareName(ability.iconLevel % 10, !moreLevelUp);
		// An empty or null name hides the first rarity sprite.
		if(!string.IsNullOrEmpty(rareSpriteName))
		{
			OnEnabledRareIcon(rareSpriteName);
		}
		else
		{
			OnDisabledRareIcon();
		}

		if(!moreLevelUp)
		{
			OnDisabledRare2Icon();
		}
		else
		{
			rareSpriteName = AbilitySkillAssist.GetIconSpriteRareName(ability.iconLevel / 10, true);
			OnEnabledRare2Icon( rareSpriteName );
		}
	}


	public void DisableAbilityDetail()
	{
		phaseBGSprite.enabled = false;
		phaseRareSprite.enabled = false;
		frameSprite.enabled = false;
		conditionSprite.enabled = false;
		phaseRareSprite2.enabled = false;
		
	}

	void Start()
	{
		phaseLabel.enabled = false;
	}

	void Update () {
	
	}

	void OnEnabledRareIcon(string spriteName)
	{
		phaseRareSprite.spriteName = spriteName;
		phaseRareSprite.enabled = true;
	}

	void OnDisabledRareIcon()
	{
		phaseRareSprite.enabled = false;
	}

	void OnEnabledRare2Icon(string spriteName)
	{
		phaseRareSprite2.spriteName = spriteName;
		phaseRareSprite2.enabled = true;
	}

	void OnDisabledRare2Icon()
	{
		phaseRareSprite2.enabled = false;
	}

	void SetColor(Color color, bool isGlay, AbilitySkill ability)
	{
		phaseBGSprite.color = color;
		phaseRareSprite.color = color;
		conditionSprite.color = color;

		if(isGlay)
		{
			
			// A grayed slot with a frame type keeps its frame colour at half alpha instead of
			// turning gray.
			if(!ability.HasFrameType)
			{
				frameSprite.color = color;
			}
			else
			{
				Color frameColor = AbilitySkillAssist.GetFrameColor(ability.frameType);
				frameColor.a = 0.5f;
				frameSprite.color = frameColor;
			}
		}
		else
		{
			frameSprite.color = AbilitySkillAssist.GetFrameColor(ability.frameType);
		}

		phaseRareSprite2.color = color;
	}
}
