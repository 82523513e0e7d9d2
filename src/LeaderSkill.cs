/*
 * Serializable leader skill record whose explanation text holds segments separated by '/'. Split
 * breaks the text into those segments. The default explanation builder produces the same form by
 * joining the Japanese text of each assist built from the script and condition data.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LeaderSkill
{
	public int		id;
	public int		series;
	public int		condition;
	public int		conditionParam;
	public int		conditionParam2;
	public int		limited;
	public string	nameJP = string.Empty;
	public string	nameUS = string.Empty;
	public string	script = string.Empty;
	public string	explanation = string.Empty;

	/// <summary>
	/// All fields are ints or strings, so the shallow copy is independent.
	/// </summary>
	public LeaderSkill Clone()
	{
		var clone = this.MemberwiseClone() as LeaderSkill;
		return clone;
	}

	public string[] Split()
	{
		return Split( explanation );
	}
	/// <summary>
	/// An empty explanation gives one empty element.
	/// </summary>
	public static string[] Split( string _explanation )
	{
		return _explanation.Split( '/' );
	}

	/// <summary>
	/// Casts the raw ints to the condition and limited enums and hands off to the overload below.
	/// </summary>
	public static string GetLeaderSkillDefaultExplanation( string script, int conditionType, int param1, int param2, int limitedType, PlayerParamInfo playerParamInfo, Dictionary< int, Unit > units )
	{
		return GetLeaderSkillDefaultExplanation( script, ( LeaderSkillAssist.Condition )conditionType, param1, param2,( LeaderSkillAssist.Limited )limitedType, playerParamInfo, units );
	}

	public static string GetLeaderSkillDefaultExplanation( string script, LeaderSkillAssist.Condition conditionType, int param1, int param2, LeaderSkillAssist.Limited limitedType, PlayerParamInfo playerParamInfo, Dictionary< int, Unit > units )
	{
		var assists = LeaderSkillAssist.CreateAssists( script, conditionType, param1, param2, limitedType );

		var strs = new System.Collections.Generic.List< string >();
		foreach( var x in assists ) {
			strs.Add( x.GetLeaderSkillExplanationJP( playerParamInfo, units ) );
		}

		return string.Join( "/", strs.ToArray() );
	}
}
