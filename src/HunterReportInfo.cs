/*
 * Holds the hunter report master data as a condition list and a subject list. Each is looked up by
 * id with a linear search that returns null when nothing matches. The static helpers return the
 * fixed asset folders and file paths for the source asset and its binary form.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class HunterReportConditionList {
	public List<HunterReportConditionData> conditionList = new List<HunterReportConditionData>();

	public HunterReportConditionList Clone()
	{
		// MemberwiseClone alone would share the list, so a new list is built from each condition's
		// own Clone.
		HunterReportConditionList n = (HunterReportConditionList)MemberwiseClone();
		n.conditionList = new List<HunterReportConditionData>();
		foreach (HunterReportConditionData data in this.conditionList) {
			n.conditionList.Add(data.Clone());
		}
		return n;
	}

	public HunterReportConditionData Find(int id) {
		return conditionList.Find(
			delegate(HunterReportConditionData condition) {
				return (condition.id == id);
			}
		);
	}
}


public class HunterReportInfo {
	public HunterReportConditionList		condition;
	public HunterReportSubjectList			subject;

	public HunterReportInfo() {
		condition = new HunterReportConditionList();
		subject = new HunterReportSubjectList();
	}

	public HunterReportConditionData GetCondition(int conditionId) {
		return condition.Find(conditionId);
	}

	public HunterReportSubjectData GetSubject(int subjectId) {
		return subject.Find(subjectId);
	}



	/// <summary>
	/// Source asset paths end in .asset and binary paths end in .bytes; GetBinName gives the binary
	/// name without the ImportAssets folder or the extension.
	/// </summary>
	public static string GetAssetDir()
	{
		return "Assets/SourceResources/HunterReportData/";
	}

	public static string GetAssetBinDir()
	{
		return "Assets/ImportAssets/HunterReportDataBin/";
	}

	public static string GetAssetPath()
	{
		return (GetAssetDir() + "ReportList.asset");
	}

	public static string GetAssetBinPath()
	{
		return (GetAssetBinDir() + "ReportList.bytes");
	}

	public static string GetBinName()
	{
		return "HunterReportDataBin/ReportList";
	}
}
