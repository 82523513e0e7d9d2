/*
 * Serializable record of an id, subject text and category; Clone returns a shallow memberwise
 * copy.
 */
using UnityEngine;

[System.Serializable]
public class HunterReportConditionData
{
	public int id;
	public string subject;
	public int category;
	
	public HunterReportConditionData(){
	}
	
	public HunterReportConditionData Clone(){
		return (HunterReportConditionData)base.MemberwiseClone();
	}
}
