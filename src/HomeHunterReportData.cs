/*
 * Holds one hunter report mission for the home screen. The response constructor copies the open
 * and close times, id, progress and status. It then takes the subject from GlobalObject by mission
 * id and the category from the condition found through the subject's parentId. The title is the
 * subject's body text.
 */
using UnityEngine;

public class HomeHunterReportData {
	public int							missionCategory;
	public string						missionTitle;

	public int							open_time;
	public int							close_time;
	public int							mission_id;
	public int							progress;
	public int							states;

	public HunterReportSubjectData		subject = new HunterReportSubjectData();


	public HomeHunterReportData() {}


	public HomeHunterReportData(ResHunterReportMissionData res) {
		GlobalObject go						= GlobalObject.instance;
		open_time							= res.open;
		close_time							= res.close;
		mission_id							= res.id;
		progress							= res.progress;
		states								= res.status;

		subject								= go.GetHxRSubjectData(mission_id);
		missionCategory						= go.GetHxRConditionData(subject.parentId).category;
		missionTitle						= subject.body;
	}

	public int Category {
		get	{ return missionCategory; }
	}

	public string Title {
		get { return missionTitle; }
	}

	public int Progress {
		get { return progress; }
	}

	public int States {
		get { return states; }
	}

	public int Close {
		get { return close_time; }
	}

	/// <summary>
	/// True only while open_time &lt;= nowTime &lt; close_time: with open 100 and close 200, the
	/// times 100 and 199 pass and 200 fails.
	/// </summary>
	public bool IsValid(int nowTime) {
		return (nowTime < close_time) && (open_time <= nowTime && nowTime < close_time);
	}

	public HunterReportSubjectData Subject {
		get { return subject; }
	}
}
