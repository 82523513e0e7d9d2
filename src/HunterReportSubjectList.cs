/*
 * Serializable list of report subjects whose Clone deep-copies every subject, so edits to a copy
 * leave the source untouched.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class HunterReportSubjectList {
	public List<HunterReportSubjectData>	subjectList = new List<HunterReportSubjectData>();

	public HunterReportSubjectList Clone()
	{
		HunterReportSubjectList n = (HunterReportSubjectList)MemberwiseClone();
		n.subjectList = new List<HunterReportSubjectData>();
		foreach (HunterReportSubjectData data in this.subjectList) {
			n.subjectList.Add(data.Clone());
		}
		return n;
	}

	/// <summary>
	/// Returns the first subject with a matching id, or null if none matches.
	/// </summary>
	public HunterReportSubjectData Find(int id) {
		return subjectList.Find(
			delegate(HunterReportSubjectData subject) {
				return (subject.id == id);
			}
		);
	}
}
