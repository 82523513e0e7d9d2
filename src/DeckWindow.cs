/*
 * Shows one team's members, the leader skill of its first slot and the friend skill of its last
 * slot. Setting teamIndex rebuilds the whole window through UpdateAll. Pressing a unit forwards
 * that unit's position to target as a message.
 */
using UnityEngine;

public class DeckWindow : MonoBehaviour
{
	public MUnit[] memberUnits;

	public UILabel leaderSkillLabel;

	public UILabel friendSkillLabel;

	public UILabel teamLabel;

	public Tween tween;

	public UIPanel panel;

	public GameObject target;

	private int _teamIndex = -1;

	public int teamIndex
	{
		get
		{
			return _teamIndex;
		}
		set
		{
			_teamIndex = value;
			UpdateAll();
		}
	}

	private void Start()
	{
	}

	private void UpdateAll()
	{
		GlobalObject instance = GlobalObject.instance;
		MemberInfo[] memberInfos = GlobalObject.instance.playerInfo.CreateDeck(_teamIndex);
		if (teamLabel != null)
		{
			// The team number is shown one-based, so _teamIndex 0 appears as 1.
			teamLabel.text = string.Format(instance.homeStringList.GetString(HomeEditDeckEnum.DeckWindow_Team), _teamIndex + 1);
		}
		// memberUnits needs at least as many entries as the deck returned. An empty deck entry
		// clears its unit and sets level to -1.
		for (int i = 0; i < memberInfos.Length; i++)
		{
			if (memberInfos[i] != null)
			{
				memberUnits[i].SetCharaType(false, memberInfos[i].unitId);
				memberUnits[i].level = memberInfos[i].level;
			}
			else
			{
				memberUnits[i].ClearCharaType();
				memberUnits[i].level = -1;
			}
		}
		// When the slot is empty, the skill name and explanation are formatted as empty strings.
		string empty = string.Empty;
		string empty2 = string.Empty;
		if (memberInfos[0] != null)
		{
			Unit unit = instance.GetUnit(memberInfos[0].unitId);
			LeaderSkill leaderSkill = instance.GetLeaderSkill(unit.leaderSkillId);
			empty = leaderSkill.nameJP;
			empty2 = leaderSkill.explanation;
		}
		leaderSkillLabel.text = string.Format(instance.homeStringList.GetString(HomeEditDeckEnum.DeckWindow_LeaderSkill), empty, empty2);
		string empty3 = string.Empty;
		string empty4 = string.Empty;
		if (memberInfos[memberInfos.Length - 1] != null)
		{
			Unit unit2 = instance.GetUnit(memberInfos[memberInfos.Length - 1].unitId);
			LeaderSkill leaderSkill2 = instance.GetLeaderSkill(unit2.leaderSkillId);
			empty3 = leaderSkill2.nameJP;
			empty4 = leaderSkill2.explanation;
		}
		friendSkillLabel.text = string.Format(instance.homeStringList.GetString(HomeEditDeckEnum.DeckWindow_FriendSkill), empty3, empty4);
	}

	private void OnPressUnit(GameObject obj)
	{
		// index stays 0 when the pressed object matches no member unit.
		int index = 0;
		MUnit component = obj.GetComponent<MUnit>();
		for (int i = 0; i < memberUnits.Length; i++)
		{
			if (component == memberUnits[i])
			{
				index = i;
			}
		}
		if (target != null)
		{
			target.SendMessage("OnPressConfirmDeckUnit", index);
		}
	}
}
