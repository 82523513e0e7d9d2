/*
 * Shows one boosted parameter as an icon with before and after value labels; each setter does
 * nothing when its widget is not assigned.
 */
using UnityEngine;

public class MixBoostBeforeAfter : MonoBehaviour 
{
	[SerializeField] private UISprite m_type = null;
	[SerializeField] private UILabel m_beforeValue = null;
	[SerializeField] private UILabel m_afterValue = null;

	/// <summary>
	/// Maps a ParameterBoostData.ParameterType value to its icon sprite name; any value without a
	/// case returns an empty string.
	/// </summary>
	private string GetParameterName( int paramType )
	{
		ParameterBoostData.ParameterType type = (ParameterBoostData.ParameterType)paramType;
		
		switch( type ) {
		case ParameterBoostData.ParameterType.HP:			return "status_icon_s_1";
		case ParameterBoostData.ParameterType.Power:		return "status_icon_s_2";
		case ParameterBoostData.ParameterType.Range:		return "status_icon_s_4";
		case ParameterBoostData.ParameterType.AttackSpeed:	return "status_icon_s_3";
		case ParameterBoostData.ParameterType.RecoverySpeed:	return "status_icon_s_5";
		case ParameterBoostData.ParameterType.StunHP:		return "status_icon_s_9";
		case ParameterBoostData.ParameterType.Defence:		return "status_icon_s_6";
		case ParameterBoostData.ParameterType.Critical:		return "status_icon_s_11";
		case ParameterBoostData.ParameterType.Speed:			return "status_icon_s_7";
		case ParameterBoostData.ParameterType.StunPower:		return "status_icon_s_10";
		}
		
		return string.Empty;
	}

	/// <summary>
	/// Takes the type as an int and casts it, so callers pass the enum's underlying value.
	/// </summary>
	public void SetParameterType( int paramType )
	{
		if ( m_type ) {
			m_type.spriteName = GetParameterName( paramType );
		}
	}

	public void SetBeforeValue( string value )
	{
		if ( m_beforeValue ) {
			m_beforeValue.text =value;
		}
	}

	public void SetAfterValue( string value )
	{
		if ( m_afterValue ) {
			m_afterValue.text = value;
		}
	}
}
