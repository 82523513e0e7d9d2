/// <summary>
/// 特攻キャラ: a unit that gets other skills in a mission, arena or treasure dungeon. Each skill id
/// replaces the unit's own (or its pair's, for the pair* ids).
/// </summary>
[System.Serializable]
public class TokkouInfo
{
	public int charaID;
	public int autoSkillID;
	public int replaceSkillID;
	public int replaceCoopSkillID;
	public int pairAutoSkillID;
	public int pairReplaceSkillID;
	public int pairReplaceCoopSkillID;
}
