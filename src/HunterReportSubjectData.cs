/*
 * One report subject: its level, parent condition id, body text, the border that the plate shows
 * beside progress, the next subject id, and its rewards. New instances start valid with empty
 * rewards, and Clone deep-copies the rewards.
 */
using System;

[System.Serializable]
public class HunterReportSubjectData {
	public int					id;
	public int					level;
	public int					parentId;
	public string				body;
	public int					border;
	public int					nextId;

	public bool					valid;

	public HunterReportRewardData	reward;

	public HunterReportSubjectData() {
		valid = true;
		reward = new HunterReportRewardData();
	}

	public HunterReportSubjectData Clone() {
		HunterReportSubjectData n = (HunterReportSubjectData)MemberwiseClone();
		n.reward = reward.Clone();
		return n;
	}
}
