/*
 * Builds the home screen's mission list and cleared-id list from one list response. Each mission
 * becomes a HomeHunterReportData, and each cleared subject id is kept once. The getters clamp an
 * out-of-range index instead of failing, and return null or -1 when their list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeHunterReportManager {
	public List<HomeHunterReportData>		missions				= new List<HomeHunterReportData>();
	public List<int>						clearMissionId			= new List<int>();


	public HomeHunterReportManager() {}


	public HomeHunterReportManager(ResHunterReportGetList res) {
		int length								= res.missions.Length;
		int clearLength							= res.clearIds.Length;

		missions.Clear();
		clearMissionId.Clear();

		if (length > 0) {
			for (int i = 0; i < length; ++i) {
				missions.Add(new HomeHunterReportData(res.missions[i]));
			}
		}

		if (clearLength > 0) {
			for (int i = 0; i < clearLength; ++i) {
				// Duplicate ids are skipped, so [4, 4, 9] is stored as [4, 9].
				if (clearMissionId.Contains(res.clearIds[i])) {
					continue;
				}

				clearMissionId.Add(res.clearIds[i]);
			}
		}
	}

	public HomeHunterReportData GetData(int index) {
		if (missions.Count > 0) {
			// With 3 missions, index 7 gives the last mission and -1 gives the first.
			index = Mathf.Clamp(index, 0, missions.Count-1);
			return missions[index];
		}
		return null;
	}

	public int GetClearSubjectId(int index) {
		if (clearMissionId.Count > 0) {
			index = Mathf.Clamp(index, 0, clearMissionId.Count-1);
			return clearMissionId[index];
		}

		return -1;
	}

	public int MissionCount {
		get { return missions.Count; }
	}

	public int ClearMissionCount {
		get { return clearMissionId.Count; }
	}
}
