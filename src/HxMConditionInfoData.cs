/*
 * Holds one condition's display text, its current met/unmet state and a map condition type, which
 * defaults to AllClear. The unit-condition constructor maps that enum onto the map enum through
 * ConvertType, so all instances carry only a map type.
 */
using UnityEngine;

public class HxMConditionInfoData
{
	public string info;
	public bool judge;
	public HxMType.MapConditionType type;
	
	public HxMConditionInfoData()
	{
		info = string.Empty;
		judge = false;
		type = HxMType.MapConditionType.AllClear;
	}
	
	public HxMConditionInfoData( string text , bool nowState )
	{
		info = text;
		judge = nowState;
		type = HxMType.MapConditionType.AllClear;
	}
	
	public HxMConditionInfoData( string text , bool nowState , HxMType.MapConditionType type )
	{
		info = text;
		judge = nowState;
		this.type = type;
	}
	
	public HxMConditionInfoData( string text , bool nowState , HxMType.UnitConditionType uType )
	{
		info = text;
		judge = nowState;
		type = ConvertType( uType );
	}
	
	
	/// <summary>
	/// Maps BadState, Damage and UseSkillCount to the same-named map types; any other unit type
	/// falls through to the AllClear default set on the next line.
	/// </summary>
	private HxMType.MapConditionType ConvertType( HxMType.UnitConditionType type )
	{
		HxMType.MapConditionType result = HxMType.MapConditionType.AllClear;
		
		switch( type )
		{
		case HxMType.UnitConditionType.BadState:
			result = HxMType.MapConditionType.BadState;
			break;
		case HxMType.UnitConditionType.Damage:
			result = HxMType.MapConditionType.Damage;
			break;
		case HxMType.UnitConditionType.UseSkillCount:
			result = HxMType.MapConditionType.UseSkillCount;
			break;
		}
		
		return result;
	}
}
