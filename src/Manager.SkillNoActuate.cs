/*
 * Drives the skill confirm screen. StartSkillConfirm with a character opens the menu for that
 * character's skill and sets the shared state _skillChara, _skill, _isDoubleSkill and
 * skillCoopCharas. It switches straight to the combined skill when both partners qualify. The
 * parameterless overload does the same for an aura book and leaves _skillChara null.
 * SkillButtonRegister greys the OK and Cancel buttons from the current target and tutorial locks.
 * OnPressSelectConfirmOk then routes by IsSkillNoActuate to either the character confirm or the
 * aura book confirm.
 */
using UnityEngine;

public partial class Manager : MonoBehaviour
{
	// 行動可能なキャラクター選択時にスキルメニューを出す処理
	private void StartSkillConfirm(Chara skillChara)
	{
		skillConfirmTitle.SetActive(true);
		coopSkillConfirmTitle.SetActive(false);
		auraBookConfirmTitle.SetActive(false);

		skillSwitchButton.SetActive(skillChara.isDoubleCharacter);

		if (skillChara.isDoubleCharacter)
		{
			Defender skillDefender = null;

			if (isArena)
			{
				skillDefender = GetPartnerDefenderInArena((Defender)skillChara);
			}
			else
			{
				skillDefender = GetPartnerDefender((Defender)skillChara);
			}

			if (skillDefender != null && skillDefender.isAlive)
			{
				skillSwitchButton.SetActive(true);
			}
			else
			{
				skillSwitchButton.SetActive(false);
			}
		}

		// The slot under the press point, offset by deckY, is checked against tutorial locks as a
		// bit flag; for example, slot 2 becomes 1 << 2 = 4. A locked slot returns with the titles
		// already set but no skill state changed.
		int slotIndex = DeckIcon.GetSlotIndex((Vector2)startMousePosition - new Vector2(0, deckY), isArena, GetDefenderExistSlotIndices());
		if (isDisableDeckSkillStat((BattleTutorial.DisableDeckSkillStat)(1 << slotIndex)))
		{
			return;
		}

		if (skillChara.isDefender)
		{
			((Defender)skillChara).isCreateLimitedAuraEffect = false;
		}
		LimitedAuraExecute.SetCommandSkillParam();

		_skillChara = skillChara;
		_isDoubleSkill = false;

		skillCoopCharas.Clear();
		skillCoopCharas.Add(_skillChara);

		// With the debug switch on, any character casts the skill at debugSkillId instead of its
		// own.
		_skill = debugSkillIdEnabled ? go.GetSkill(debugSkillId) : _skillChara.skill;
		// Caster count starts at one, matching the single entry just put in skillCoopCharas.
		_skillCoop = 1;

		confirmSkillCharaNameLabel.text = skillChara.nameJP;
		confirmSkillCharaNameLabel.color = Color.white;

		if (skillChara.isDefender)
		{
			Defender defender = (Defender)skillChara;

			// 合体キャラは名前の色をかえる
			if (defender.isDoubleCharacter)
			{
				confirmSkillCharaNameLabel.color = Color.yellow;
			}
		}

		// Placement runs after _skill is set, so the preview targets the skill chosen above.
		SetSkillPosition(Map.ToPosition(new IVector2(5, 5)), _skillChara, _skill);

		ChangePhase(skillChara.isAttacker ? Phase.ConfirmSkill : Phase.ConfirmSkill);

		// 合体キャラとパートナーがどちらもスキル発動可能なら合体スキルに切り替える
		if (_skillChara.isDefender)
		{
			Defender defender = (Defender)_skillChara;

			if (defender.isDoubleCharacter)
			{
				// Auto-switching needs the caster and its partner both to be double characters
				// that are alive and have isExecSkill set. _isDoubleSkill was reset to false
				// above, so the toggle in OnPressSwitchSkill opens the menu on the combined skill.
				if (defender.isExecSkill)
				{
					if (defender.isAlive)
					{
					
						Defender partner = null;

						if (isArena)
						{
							partner = GetPartnerDefenderInArena(defender);
						}
						else
						{
							partner = GetPartnerDefender(defender);
						}
						if (partner != null)
						{
							if (partner.isDoubleCharacter)
							{
								if (partner.isExecSkill)
								{
									if (partner.isAlive)
									{
										OnPressSwitchSkill();
									}									
								}
							}
						}
					}
				}
			}
		}
	}

	// オーラブック発動時にスキルメニューを出す処理
	private void StartSkillConfirm()
	{
		skillConfirmTitle.SetActive(false);
		coopSkillConfirmTitle.SetActive(false);
		skillSwitchButton.SetActive(false);
		auraBookConfirmTitle.SetActive(true);

		// A missing aura book, or a skill ID that go does not know, leaves only the aura book
		// title shown, with no change to skill state or phase.
		if (auraBookData == null)
		{
			return;
		}
		if (!go.IsExistSkill(auraBookData.GetSkillID()))
		{
			return;
		}

		_skillChara = null;
		_isDoubleSkill = false;

		skillCoopCharas.Clear();

		_skill = go.GetSkill(auraBookData.GetSkillID());
		_skillCoop = 1;
		
		confirmSkillCharaNameLabel.text = auraBookData.GetName();

		SetSkillPositionNoActuate(Map.ToPosition(new IVector2(5, 5)), _skill, SkillNoActuate.AuraBook);

		ChangePhase(Phase.ConfirmSkill);
	}

	// 合体スキルの発動条件を満たさなければターゲットを外す
	private void CheckSkillButtonRegister(bool isDoubleSkill, Chara skillChara, ref SkillTarget skillTarget)
	{
		// Only combined skills on defenders are checked, and any single failure clears the target.
		// Failures are a missing or dead partner, either side sealed, or either side below its
		// skillLimit. For example, a partner with skillPoint 80 and skillLimit 100 nulls the
		// target, which greys out OK.
		if (isDoubleSkill && skillChara.isDefender)
		{
			Defender defender = (Defender)skillChara;
			Defender partner = null;

			if (isArena)
			{
				partner = GetPartnerDefenderInArena(defender);
			}
			else
			{
				partner = GetPartnerDefender(defender);
			}

			if (defender != null && partner != null)
			{
				if (!defender.isAlive || !partner.isAlive)
				{
					skillTarget = null;
				}
				if (defender.isSkillSeal || partner.isSkillSeal)
				{
					skillTarget = null;
				}
				if (defender.skillPoint < defender.skillLimit || partner.skillPoint < partner.skillLimit)
				{
					skillTarget = null;
				}
			}
			else
			{
				skillTarget = null;
			}
		}
	}

	// スキル確認画面のボタンの有効・無効を設定する
	private void SkillButtonRegister()
	{
		// The combined-skill check runs first because it may null skillTarget, and skillTarget
		// decides the OK button state below.
		CheckSkillButtonRegister(_isDoubleSkill, _skillChara, ref skillTarget);

		// OK is enabled only when there is a target and the tutorial has not locked Fire. The
		// collider is toggled together with the colours because the press handlers read the
		// collider's enabled flag.
		if (skillTarget != null && !isDisableSkillPanelStat(BattleTutorial.DisableSkillPanelStat.Fire))
		{
			selectConfirmOkButton.GetComponent<BoxCollider>().enabled = true;
			selectConfirmOkButtonSprite.color = selectConfirmOkButtonColor;
			selectConfirmOkButtonLabel.color = Color.white;
		}
		else
		{
			selectConfirmOkButton.GetComponent<BoxCollider>().enabled = false;
			selectConfirmOkButtonSprite.color = new Color(0.3f, 0.3f, 0.3f);
			selectConfirmOkButtonLabel.color = new Color(0.3f, 0.3f, 0.3f);
		}

		if (isDisableSkillPanelStat(BattleTutorial.DisableSkillPanelStat.Cancel))
		{
			selectConfirmCancelButton.GetComponent<BoxCollider>().enabled = false;
			selectConfirmCancelButtonSprite.color = new Color(0.3f, 0.3f, 0.3f);
			selectConfirmCancelButtonLabel.color = new Color(0.3f, 0.3f, 0.3f);
		}
		else
		{
			selectConfirmCancelButton.GetComponent<BoxCollider>().enabled = true;
			selectConfirmCancelButtonSprite.color = Color.white;
			selectConfirmCancelButtonLabel.color = Color.white;
		}
	}

	private void OnPressSelectConfirmCancel()
	{
		// The collider flag doubles as the button's enabled state, so presses on a greyed-out
		// Cancel do nothing.
		if (!selectConfirmCancelButton.GetComponent<BoxCollider>().enabled)
		{
			return;
		}

		ChangePhase(Phase.Game);
		go.PlaySe("button_cancel");

		// Both colliders are turned off on leaving, so both buttons stay inactive until something
		// re-enables them, as SkillButtonRegister does.
		selectConfirmOkButton.GetComponent<BoxCollider>().enabled = false;
		selectConfirmCancelButton.GetComponent<BoxCollider>().enabled = false;

		if (isArena)
		{
			mapScrollManager.StartScroll(new Vector2(320f, 320f), 1f, 5, true);
		}
	}

	private void OnPressSwitchSkill()
	{
		// 基本スキルと合体スキルを切り替え
		if (_skillChara.isDoubleCharacter)
		{
			// Each press toggles between the basic and the combined skill, then swaps the title
			// and re-runs targeting for the newly chosen skill.
			_isDoubleSkill = !_isDoubleSkill;

			if (_isDoubleSkill)
			{
				_skill = _skillChara.coopSkill;
			}
			else
			{
				_skill = _skillChara.skill;
			}

			skillConfirmTitle.SetActive(!_isDoubleSkill);
			coopSkillConfirmTitle.SetActive(_isDoubleSkill);

			SetSkillPosition(Map.ToPosition(new IVector2(5, 5)), _skillChara, _skill);
		}
	}

	private void OnPressSelectConfirmOk()
	{
		// With no casting character the aura book path is taken; otherwise the character path is
		// taken.
		if (IsSkillNoActuate)
		{
			OnSelectConfirmSkillNoActuate();
		}
		else
		{
			OnSelectConfirmSkill();
		}
	}

	// キャラによらないスキルの発動を確定する
	private void OnSelectConfirmSkillNoActuate()
	{
		// Nothing happens without a target. Otherwise the cut-in shows only the skill name with no
		// character, and the effect phase starts. An aura book use is then counted, and the
		// button's enabled state is refreshed from the new count.
		if (skillTarget == null)
		{
			return;
		}

		cutIn2.isOn = true;
		cutIn2.frame = -1;
		cutInFrame = 0;
		cutInSkillCombo = null;
		go.PlaySe("special_cutin");
		cutIn2.isShortCut = true;
		cutIn2.isDispAllWords = false;
		cutIn2.SetChara(_skill.nameJP, null, _isDoubleSkill);

		StartPhaseEffect();
		ChangePhase(Phase.Effect);

		if (_skillNoActuate == SkillNoActuate.AuraBook)
		{
			useAuraBookCount++;
			auraBookButton.UpdateEnable(useAuraBookCount);
		}
	}
}
