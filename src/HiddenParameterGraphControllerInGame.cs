/*
 * Fills the in-game hidden-parameter panel: labels for Def, stun HP, stun attack, critical and
 * move speed, plus a radar graph. Each SetUnit works out a current value and a base value for
 * every stat and hands both to a per-stat setter. That setter writes the main label and, when
 * allowed, a signed difference label beside it. The Defender overload also asks the graph to draw
 * the altered-status overlay. The MemberInfo overload passes false, so the difference labels and
 * label positions stay as they were.
 */
using UnityEngine;
using CYSAREX;

public class HiddenParameterGraphControllerInGame : HiddenParameterGraphControllerBase
{
#pragma warning disable 0649
	[SerializeField] protected UILabel m_DefSub;
	[SerializeField] protected UILabel m_StunHpSub;
	[SerializeField] protected UILabel m_StunSub;
	[SerializeField] protected UILabel m_CriticalSub;
	[SerializeField] protected UILabel m_MoveSpeedSub;
	#pragma warning restore 0649

	/// <summary>
	/// Label position when a stat equals its base; UpPosition sits 11 units higher on y and is used
	/// while a difference label is shown.
	/// </summary>
	protected Vector3 NormalPosition = new Vector3( 170f, 7f, -20f);
	protected Vector3 UpPosition = new Vector3( 170f, 18f, -20f);

	public void SetUnit(Defender defender){
		Unit unit = defender.unit;
		int lv = defender.level;
		// The graph gets a MemberInfo built from only the unit id and level, so its base shape
		// ignores the defender's live values; SetAlterStatus then overlays those live values.
		m_ParamGraph.SetUnit( new MemberInfo(unit.id, lv), -1, false);
		(m_ParamGraph as HiddenParameterGraphInGame).SetAlterStatus(defender);
		
		MemberInfo memberInfo = new MemberInfo(defender);
		m_ParamGraph.SetEnable( true);
		SetDef( defender.Def, UnitBase.GetDef( unit, lv));
		SetStunHp( defender.maxStunHp, UnitBase.GetStunHp( unit));
		SetStun( defender.stunAtk, UnitBase.GetStunAtk( unit));
		// Critical is the only stat recomputed here rather than read from the defender: the
		// ability-adjusted value plus the boost carried by a MemberInfo built from the defender.
		SetCritical( UnitBase.GetCriticalWithAbility( unit, lv, defender.assistParam) + memberInfo.boost.Critical, UnitBase.GetCritical( unit));
		SetMoveSpeed( defender.Speed, UnitBase.GetMoveSpeed( unit));
	}

	public void SetUnit(MemberInfo member){
		Unit unit = GlobalObject.instance.GetDoubleCharacterUnit( member);
		Chara.AssistParam assistParam = UnitBase.GetAssistParam( member);
		int lv = member.level;
		m_ParamGraph.SetUnit( member, -1, false);
		// Passing false leaves the difference labels and label positions from the last call
		// untouched.
		SetDef( UnitBase.GetDefWithAbilityAndBoost( unit, lv, assistParam, member.boost.Def), UnitBase.GetDef( unit, lv), false);
		SetStunHp( UnitBase.GetStunHpWithAbilityAndBoost( unit, lv, assistParam, member.boost.StunHp), UnitBase.GetStunHp( unit), false);
		SetStun( UnitBase.GetStunAtkWithAbilityAndBoost( unit, lv, assistParam, member.boost.StunAtk), UnitBase.GetStunAtk( unit), false);
		SetCritical( UnitBase.GetCriticalWithAbilityAndBoost( unit, lv, assistParam, member.boost.Critical), UnitBase.GetCritical( unit), false);
		SetMoveSpeed( UnitBase.GetMoveSpeedWithAbilityAndBoost( unit, lv, assistParam, member.boost.Spd), UnitBase.GetMoveSpeed( unit), false);
	}


	protected string GetSubParamStr(int sub){
		// Gives the difference in brackets with its sign, e.g. 5 gives "(+5)" and -3 gives "(-3)";
		// zero would give "(-0)", but the setters never call it for zero.
		return string.Format( "{0}{1}{2}{3}", "(", 0 >= sub ? "-" : "+", Mathf.Abs( sub), ")");
	}


	protected void SetStunHp(int _current, int _base, bool supportParam = true){
		// A positive sub means the stat is above its base, a negative one below; any non-zero sub
		// counts as a change.
		int sub = _current - _base;
		if( 0 == sub){
			SetStunHp( _current);
		} else{
			// For a non-zero difference the text comes from UnitBase.StunHp, which is given both
			// the value and the difference.
			string stunHp = string.Format("{0}", UnitBase.StunHp( _current, sub));
			SetStunHp( stunHp);
		}

		// A zero difference clears the sub label and resets the position, so no stale value from
		// an earlier unit stays on screen.
		if(supportParam){
			if(0 == sub){
				m_StunHp.transform.localPosition = NormalPosition;
				m_StunHpSub.text = string.Empty;
			} else{
				m_StunHp.transform.localPosition = UpPosition;
				m_StunHpSub.text = GetSubParamStr(sub);
			}
		}
	}


	protected void SetDef(int _current, int _base, bool supportParam = true){
		int sub = _current - _base;
		if( 0 == sub){
			SetDef( _current);
		} else{
			string def = string.Format("{0}", UnitBase.Def( _current, sub));
			SetDef( def);
		}
		
		if(supportParam){
			if(0 == sub){
				m_Def.transform.localPosition = NormalPosition;
				m_DefSub.text = string.Empty;
			} else{
				m_Def.transform.localPosition = UpPosition;
				m_DefSub.text = GetSubParamStr(sub);
			}
		}
	}


	protected void SetMoveSpeed(int _current, int _base, bool supportParam = true){
		int sub = _current - _base;
		if( 0 == sub){
			SetMoveSpeed( _current);
		} else{
			string moveSpeed = string.Format("{0}", UnitBase.MoveSpeed( _current, sub));
			SetMoveSpeed( moveSpeed);
		}
		
		if(supportParam){
			if(0 == sub){
				m_MoveSpeed.transform.localPosition = NormalPosition;
				m_MoveSpeedSub.text = string.Empty;
			} else{
				m_MoveSpeed.transform.localPosition = UpPosition;
				m_MoveSpeedSub.text = GetSubParamStr(sub);
			}
		}
	}

	
	protected void SetCritical(int _current, int _base, bool supportParam = true){
		int sub = _current - _base;
		if( 0 == sub){
			SetCritical( _current);
		} else{
			string critical = string.Format("{0}", UnitBase.Critical( _current, sub));
			SetCritical( critical);
		}
		
		if(supportParam){
			if(0 == sub){
				m_Critical.transform.localPosition = NormalPosition;
				m_CriticalSub.text = string.Empty;
			} else{
				m_Critical.transform.localPosition = UpPosition;
				m_CriticalSub.text = GetSubParamStr(sub);
			}
		}
	}


	protected void SetStun(int _current, int _base, bool supportParam = true){
		int sub = _current - _base;
		if( 0 == sub){
			SetStunAtk( _current);
		} else{
			string stun = string.Format("{0}", UnitBase.Stun( _current, sub));
			SetStunAtk( stun);
		}
		
		if(supportParam){
			if(0 == sub){
				m_StunAtk.transform.localPosition = NormalPosition;
				m_StunSub.text = string.Empty;
			} else{
				m_StunAtk.transform.localPosition = UpPosition;
				m_StunSub.text = GetSubParamStr(sub);
			}
		}
	}

	/// <summary>
	/// Builds the same bracketed signed text as GetSubParamStr.
	/// </summary>
	private string GetAlterString(int sub)
	{
		string sign = 0 >= sub ? "-" :"+";
		return string.Format("({0}{1})", sign, Mathf.Abs(sub));
	}
}
