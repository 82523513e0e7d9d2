/*
 * Fills one buff or debuff indicator row, made of a status icon, an up/down arrow sprite and a
 * time label, from either a limited aura parameter or an active skill effect. SetSkillInfomation
 * writes the remaining time text. A switch on the effect's status type then picks the icon sprite,
 * the arrow direction, the label color and which of the three widgets are enabled.
 * SetLimitedAuraInfomation does the same for aura parameters but hides the label. The private
 * GetUpDown helpers turn a signed value or a bool into the arrow sprite name and one of two label
 * colors, so the branches share one up look and one down look.
 */
using System;
using UnityEngine;

public class SkillEffectRestTime : MonoBehaviour
{
	[SerializeField]
	private UILabel label;

	[SerializeField]
	private UISprite statusIcon;

	[SerializeField]
	private UISprite upDownIcon;

	/// <summary>
	/// Shows or hides the whole row by toggling its GameObject. The enabled flags, sprites and
	/// colors set below stay as they are while it is hidden.
	/// </summary>
	public void SetActive(bool onoff)
	{
		base.gameObject.SetActive(onoff);
	}

	/// <summary>
	/// Zero counts as up. With th 0, a param of 0 or 5 gives UpIcon and a param of -3 gives
	/// DownIcon.
	/// </summary>
	private string GetUpDownString(int param, int th = 0)
	{
		return this.GetUpDownString(param >= th);
	}

	private string GetUpDownString(bool up)
	{
		return (!up) ? "DownIcon" : "UpIcon";
	}

	/// <summary>
	/// Uses the same threshold rule as GetUpDownString, so for integer deltas the arrow and the
	/// label color always agree.
	/// </summary>
	private Color GetUpDownColor(int param, int th = 0)
	{
		return this.GetUpDownColor(param >= th);
	}

	/// <summary>
	/// Returns the up color for true and the down color for false. GetUpDownColorF repeats these
	/// same two colors.
	/// </summary>
	private Color GetUpDownColor(bool up)
	{
		if (up)
		{
			return new Color(0.972549f, 0.7411765f, 0.047058824f);
		}
		return new Color(0.4627451f, 0.8352941f, 0.91764706f);
	}

	/// <summary>
	/// Float version for multiplier rates. Callers pass th 1, so a rate of 1.0 or more picks the up
	/// color and a rate of 0.8 picks the down color.
	/// </summary>
	private Color GetUpDownColorF(float param, float th = 0f)
	{
		if (param >= th)
		{
			return new Color(0.972549f, 0.7411765f, 0.047058824f);
		}
		return new Color(0.4627451f, 0.8352941f, 0.91764706f);
	}

	/// <summary>
	/// Always shows the status and arrow icons and hides the label. The label color set in each
	/// case is kept on the widget but is not seen while the label stays disabled.
	/// </summary>
	public void SetLimitedAuraInfomation(LimitedAuraBase.Param param, int paramValue = 0)
	{
		this.statusIcon.enabled = true;
		this.upDownIcon.enabled = true;
		this.label.enabled = false;
		// The arrow tint depends only on the sign of paramValue: 0 or more tints it red, and a
		// negative value leaves it white.
		if (paramValue >= 0)
		{
			this.upDownIcon.color = Color.red;
		}
		else
		{
			this.upDownIcon.color = Color.white;
		}
		// Each listed aura parameter maps to a status sprite, and the arrow and label color come
		// from paramValue compared against 0. A parameter that is not listed leaves the previous
		// sprite names in place.
		switch (param)
		{
		case LimitedAuraBase.Param.Atk:
			this.statusIcon.spriteName = "status_icon_2";
			this.upDownIcon.spriteName = this.GetUpDownString(paramValue, 0);
			this.label.color = this.GetUpDownColor(paramValue, 0);
			break;
		case LimitedAuraBase.Param.Def:
			this.statusIcon.spriteName = "status_icon_6";
			this.upDownIcon.spriteName = this.GetUpDownString(paramValue, 0);
			this.label.color = this.GetUpDownColor(paramValue, 0);
			break;
		case LimitedAuraBase.Param.Asp:
			this.statusIcon.spriteName = "status_icon_3";
			this.upDownIcon.spriteName = this.GetUpDownString(paramValue, 0);
			this.label.color = this.GetUpDownColor(paramValue, 0);
			break;
		case LimitedAuraBase.Param.Rsp:
			this.statusIcon.spriteName = "status_icon_5";
			this.upDownIcon.spriteName = this.GetUpDownString(paramValue, 0);
			this.label.color = this.GetUpDownColor(paramValue, 0);
			break;
		case LimitedAuraBase.Param.Range:
			this.statusIcon.spriteName = "status_icon_4";
			this.upDownIcon.spriteName = this.GetUpDownString(paramValue, 0);
			this.label.color = this.GetUpDownColor(paramValue, 0);
			break;
		case LimitedAuraBase.Param.Speed:
			this.statusIcon.spriteName = "status_icon_3";
			this.upDownIcon.spriteName = this.GetUpDownString(paramValue, 0);
			this.label.color = this.GetUpDownColor(paramValue, 0);
			break;
		case LimitedAuraBase.Param.Hp:
			this.statusIcon.spriteName = "status_icon_1";
			this.upDownIcon.spriteName = this.GetUpDownString(paramValue, 0);
			this.label.color = this.GetUpDownColor(paramValue, 0);
			break;
		case LimitedAuraBase.Param.Msp:
			this.statusIcon.spriteName = "status_icon_9";
			this.upDownIcon.spriteName = this.GetUpDownString(paramValue, 0);
			this.label.color = this.GetUpDownColor(paramValue, 0);
			break;
		}
	}

	public void SetSkillInfomation(Chara chara, SkillEffect skillEffect, int frame)
	{
		// Infinite effects show no time. Otherwise the frame count is turned into seconds with one
		// decimal, treating 60 frames as one second, so 150 frames gives 2.5.
		if (skillEffect.isInfinity)
		{
			this.label.text = string.Empty;
		}
		else
		{
			this.label.text = string.Format("{0:F1}", (float)frame / 60f);
		}
		// Clears any red arrow tint left by SetLimitedAuraInfomation on this same component.
		this.upDownIcon.color = Color.white;
		SkillEffect.StatusType skillStatusType = skillEffect.SkillStatusType;
		// Each case sets its sprite names and then enables the widgets it uses. Cases that hide a
		// widget leave that widget's sprite name unchanged.
		switch (skillStatusType)
		{
		// Curse and status loss show only the time label, in their own color, with both icons
		// hidden.
		case SkillEffect.StatusType.Curse:
			this.statusIcon.enabled = false;
			this.upDownIcon.enabled = false;
			this.label.enabled = true;
			this.label.color = new Color(0.6431373f, 0.36078432f, 1f);
			break;
		case SkillEffect.StatusType.StatusLoss:
			this.statusIcon.enabled = false;
			this.upDownIcon.enabled = false;
			this.label.enabled = true;
			this.label.color = new Color(0.6431373f, 0.36078432f, 1f);
			break;
		// Damage return and no damage always read as an upward effect, and use the same status
		// sprite as Def.
		case SkillEffect.StatusType.DamageReturn:
			this.statusIcon.spriteName = "status_icon_6";
			this.upDownIcon.spriteName = "UpIcon";
			this.statusIcon.enabled = true;
			this.upDownIcon.enabled = true;
			this.label.enabled = true;
			this.label.color = this.GetUpDownColor(1, 0);
			break;
		case SkillEffect.StatusType.NoDamage:
			this.statusIcon.spriteName = "status_icon_6";
			this.upDownIcon.spriteName = "UpIcon";
			this.statusIcon.enabled = true;
			this.upDownIcon.enabled = true;
			this.label.enabled = true;
			this.label.color = this.GetUpDownColor(1, 0);
			break;
		// In the integer-delta cases the status type is taken to identify the concrete effect
		// subclass, and the sign of its delta sets the arrow and the color. For example, a delta
		// of -2 gives DownIcon and the down color.
		case SkillEffect.StatusType.Spd:
		{
			this.statusIcon.spriteName = "status_icon_3";
			int delta = (skillEffect as SkillEffectSpdUp).delta;
			this.upDownIcon.spriteName = this.GetUpDownString(delta, 0);
			this.label.enabled = true;
			this.label.color = this.GetUpDownColor(delta, 0);
			this.statusIcon.enabled = true;
			this.upDownIcon.enabled = true;
			break;
		}
		case SkillEffect.StatusType.Rng:
		{
			this.statusIcon.spriteName = "status_icon_4";
			int delta = (skillEffect as SkillEffectRngUp).delta;
			this.upDownIcon.spriteName = this.GetUpDownString(delta, 0);
			this.label.enabled = true;
			this.label.color = this.GetUpDownColor(delta, 0);
			this.statusIcon.enabled = true;
			this.upDownIcon.enabled = true;
			break;
		}
		case SkillEffect.StatusType.Rsp:
		{
			this.statusIcon.spriteName = "status_icon_5";
			int delta = (skillEffect as SkillEffectRspUp).delta;
			this.upDownIcon.spriteName = this.GetUpDownString(delta, 0);
			this.label.enabled = true;
			this.label.color = this.GetUpDownColor(delta, 0);
			this.statusIcon.enabled = true;
			this.upDownIcon.enabled = true;
			break;
		}
		case SkillEffect.StatusType.Asp:
		{
			this.statusIcon.spriteName = "status_icon_3";
			int delta = (skillEffect as SkillEffectAspUp).delta;
			this.upDownIcon.spriteName = this.GetUpDownString(delta, 0);
			this.label.enabled = true;
			this.label.color = this.GetUpDownColor(delta, 0);
			this.statusIcon.enabled = true;
			this.upDownIcon.enabled = true;
			break;
		}
		// Def reads no delta here. IsLoss decides the direction, so a loss shows DownIcon and the
		// down color.
		case SkillEffect.StatusType.Def:
		{
			this.statusIcon.spriteName = "status_icon_6";
			bool flag = !skillEffect.IsLoss();
			this.upDownIcon.spriteName = this.GetUpDownString(flag);
			this.label.color = this.GetUpDownColor(flag);
			this.label.enabled = true;
			this.statusIcon.enabled = true;
			this.upDownIcon.enabled = true;
			break;
		}
		// Atk and HP use a multiplier rate around 1. A rate of 1.2 gives UpIcon and the up color,
		// and a rate of 0.8 gives DownIcon and the down color.
		case SkillEffect.StatusType.Atk:
		{
			this.statusIcon.spriteName = "status_icon_2";
			float delta = (skillEffect as SkillEffectAtkUp).rate;
			this.upDownIcon.spriteName = ((delta > 1f) ? "UpIcon" : "DownIcon");
			this.label.color = this.GetUpDownColorF(delta, 1f);
			this.statusIcon.enabled = true;
			this.upDownIcon.enabled = true;
			this.label.enabled = true;
			break;
		}
		case SkillEffect.StatusType.HP:
		{
			this.statusIcon.spriteName = "status_icon_1";
			float delta = (skillEffect as SkillEffectHPUp).rate;
			this.upDownIcon.spriteName = ((delta > 1f) ? "UpIcon" : "DownIcon");
			this.label.color = this.GetUpDownColorF(delta, 1f);
			this.statusIcon.enabled = true;
			this.upDownIcon.enabled = true;
			this.label.enabled = true;
			break;
		}
		case SkillEffect.StatusType.MSP:
		{
			this.statusIcon.spriteName = "status_icon_9";
			int delta = (skillEffect as SkillEffectMSPUp).delta;
			this.upDownIcon.spriteName = this.GetUpDownString(delta, 0);
			this.label.enabled = true;
			this.label.color = this.GetUpDownColor(delta, 0);
			this.statusIcon.enabled = true;
			this.upDownIcon.enabled = true;
			this.label.enabled = true;
			break;
		}
		// Hate shows no arrow, and GetUpDownColorF(1, 1) always yields the up color.
		case SkillEffect.StatusType.Hate:
			this.statusIcon.spriteName = "status_icon_10";
			this.label.color = this.GetUpDownColorF(1f, 1f);
			this.statusIcon.enabled = true;
			this.upDownIcon.enabled = false;
			this.label.enabled = true;
			break;
		case SkillEffect.StatusType.Reflect:
		{
			// The reflect effect supplies its own status sprite name instead of a fixed one.
			SkillEffectReflect skillEffectReflect = skillEffect as SkillEffectReflect;
			this.statusIcon.spriteName = skillEffectReflect.GetStatusIconName();
			this.label.color = this.GetUpDownColor(1, 0);
			this.statusIcon.enabled = true;
			this.upDownIcon.enabled = false;
			this.label.enabled = true;
			break;
		}
		case SkillEffect.StatusType.ReflectNormal:
			this.statusIcon.spriteName = "status_icon_8";
			this.label.color = this.GetUpDownColor(1, 0);
			this.statusIcon.enabled = true;
			this.upDownIcon.enabled = false;
			this.label.enabled = true;
			break;
		// Unlike the nearby Reflect, RangeAttack and Absorb cases, Regenerate also shows a fixed
		// UpIcon arrow.
		case SkillEffect.StatusType.Regenerate:
			this.statusIcon.spriteName = "status_icon_1";
			this.label.color = this.GetUpDownColor(1, 0);
			this.statusIcon.enabled = true;
			this.upDownIcon.spriteName = "UpIcon";
			this.upDownIcon.enabled = true;
			this.label.enabled = true;
			break;
		case SkillEffect.StatusType.RangeAttack:
			this.statusIcon.spriteName = "status_icon_11";
			this.label.color = this.GetUpDownColor(1, 0);
			this.statusIcon.enabled = true;
			this.upDownIcon.enabled = false;
			this.label.enabled = true;
			break;
		case SkillEffect.StatusType.Absorb:
			this.statusIcon.spriteName = "status_icon_1";
			this.label.color = this.GetUpDownColor(1, 0);
			this.statusIcon.enabled = true;
			this.upDownIcon.enabled = false;
			this.label.enabled = true;
			break;
		// Status types not listed above hide all three widgets, leaving the row blank.
		default:
			this.statusIcon.enabled = false;
			this.upDownIcon.enabled = false;
			this.label.enabled = false;
			break;
		}
	}
}
