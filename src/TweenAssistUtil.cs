/*
 * Restarts TweenAlpha components found either by Unity tag or by scene path. ResetParam maps an
 * object name to one of the tag enum values through a lazily built dictionary and resets every
 * object with that tag; unknown or null names do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public static class TweenAssistUtil {
	public enum TagList
	{
		UnitDetailParam,
		ResultEvoMixParam,
		DoubleParameterGraph
	}
	
	/// <summary>
	/// Indexes by the enum's ordinal, so the string array must stay in the same order as TagList.
	/// </summary>
	private static string GetTagName( this TweenAssistUtil.TagList tagList )
	{
		string[] tagName = { "UnitDetailParam", "ResultEvoMixParam", "DoubleParameterGraph" };
		return tagName[ (int)tagList ];
	}
	
	public enum SwitcherObjectList
	{
		UnitDetail,
		DetailPanel
	}
	
	private static Dictionary<string, int> dictionary;
	private static string GetSwitcherObjectName( this TweenAssistUtil.SwitcherObjectList switcherObjectList )
	{
		string[] switcherObjectListName = { "34 UnitDetail", "DetailPanel" };
		return switcherObjectListName[ (int)switcherObjectList ];
	}

	public static void ResetParam( string objectName )
	{
		if (objectName == null ) return;
		// Built once on the first call with a non-null name; the numbers select the case below.
		if ( TweenAssistUtil.dictionary == null ) TweenAssistUtil.dictionary = new Dictionary<string, int>(3) { {"34 UnitDetail", 0 }, {"DetailPanel", 1 }, {"DoubleParameterGraph",2} }; 
		int frag = 0;
		if ( TweenAssistUtil.dictionary.TryGetValue( objectName, out frag ) )	//resultは存在したかしなかったか
		{
			switch ( frag )
			{
				case 0:
					TweenAssistUtil.ResetTweenAlphaByTag( TweenAssistUtil.TagList.UnitDetailParam );
					break;
				case 1:
					TweenAssistUtil.ResetTweenAlphaByTag( TweenAssistUtil.TagList.ResultEvoMixParam );
					break;
				case 2:
					TweenAssistUtil.ResetTweenAlphaByTag( TweenAssistUtil.TagList.DoubleParameterGraph );
					break;
				default:
					break;
			}
		}
	}
	
	public static void ResetTweenAlphaByTag(TweenAssistUtil.TagList tag)
	{
		GameObject[] gameObject =  GameObject.FindGameObjectsWithTag( tag.GetTagName() );
		
		foreach( GameObject obj in gameObject )
		{
			// Unity's bool conversion skips entries that are null or destroyed.
			if( obj == true )
			{
				TweenAssistUtil.ReSetTweenAlpha( obj.GetComponent<TweenAlpha>() );
			}
		}
	}
	
	public static void ResetTweenAlphaByPathSpecification(string path)
	{
		GameObject gameObject = GameObject.Find( path );
		if( gameObject == true )
		{
			TweenAssistUtil.ReSetTweenAlpha( gameObject.GetComponent<TweenAlpha>() );
		}
	}
	
	public static void ReSetTweenAlpha( TweenAlpha tweenObject )
	{
		// Guards against a missing component, since callers pass GetComponent results unchecked.
		if( tweenObject == true )
		{
			tweenObject.ResetStart();
			tweenObject.Reset();
			tweenObject.Play( true );
		}
	}
}
