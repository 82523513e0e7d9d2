/*
 * Fills one deck slot's skill panel from a member and drives the panel's slide tween. The
 * three-argument SetUnit stores the deck type and then calls the override. The override combines
 * that stored type with the slot index to pick the panel sprite, and to choose between showing the
 * active skills and showing the leader skill. Calling the override on its own reuses whichever
 * deck type was stored last.
 */
using UnityEngine;

public class DeckUnitSkill : DeckUnitBase
{
	private HomeCRL.DeckType m_DeckType;

	[SerializeField]
	private HomeSkillView m_SkillView;

	[SerializeField]
	private Tween m_Tween;

	public void SetUnit(MemberInfo member, int deckIndexId, HomeCRL.DeckType deckType)
	{
		m_DeckType = deckType;
		SetUnit(member, deckIndexId);
	}

	public override void SetUnit(MemberInfo member, int deckIndexId, bool isParamBoost = false)
	{
		bool flag = UnitBase.IsAttacker(deckIndexId, m_DeckType);
		// The sprite is picked before the null check, so an empty slot still shows the panel for
		// its role.
		m_SkillView.SetSkillTypeSprite((!flag) ? "CharaSkillPanel_2" : "CharaSkillPanel_3");
		if (member == null)
		{
			ResetSkill();
			return;
		}
		Unit doubleCharacterUnit = GlobalObject.instance.GetDoubleCharacterUnit(member);
		if (flag)
		{
			// Only the main half of a double character adds a coop skill; otherwise skill id 0 is
			// passed as the second skill.
			int skillId = ((!member.IsDoubleCharacterMain()) ? 0 : doubleCharacterUnit.coopSkillId);
			SetActiveSkill(UnitBase.ActiveSkill(doubleCharacterUnit.skillId), UnitBase.ActiveSkill(skillId));
		}
		else
		{
			SetLeaderSkill(UnitBase.LeaderSkill(doubleCharacterUnit.leaderSkillId));
		}
	}

	public void ResetCollider()
	{
		m_SkillView.SetCollider(false);
	}

	public void SetTouchEnable(bool isEnable)
	{
		m_SkillView.SetTouchEnable(isEnable);
		// Changing touch state also returns the panel to index 0.
		m_SkillView.SetIndex(0);
	}

	public void Copy(DeckUnitSkill skill)
	{
		m_SkillView.SetIndex(skill.m_SkillView.Index);
	}

	private void ResetSkill()
	{
		m_SkillView.ResetSkill();
	}

	private void SetLeaderSkill(LeaderSkill skill)
	{
		m_SkillView.SetSupportSkill(skill);
	}

	private void SetActiveSkill(Skill skill, Skill doubleSkill)
	{
		m_SkillView.SetSkill(skill, doubleSkill);
	}

	public void TweenImmediate(bool isOn)
	{
		m_Tween.SetOn(isOn);
	}

	public void InTween(System.Action callback)
	{
		m_Tween.SetStartIn(Tween.Type.Right);
		m_Tween.callWhenTweenIn = callback;
	}

	public void OutTween(System.Action callback)
	{
		m_Tween.SetStartOut(Tween.Type.Right);
		m_Tween.callWhenTweenOut = callback;
	}
}
