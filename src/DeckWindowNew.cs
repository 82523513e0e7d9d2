/*
 * Lays out a six-entry deck in display slots and adds the partner half of double characters. It
 * also fills three support readouts and the double-character frames, and reports presses back by
 * deck position. The deck comes from the treasure-hunter selection or wait deck in those transit
 * modes, and from the team deck otherwise. Setting teamIndex or DungeonId reruns UpdateAll. The
 * static tables map deck index to display slot, slot to its pair slot, and deck index to a support
 * readout and its partner slot.
 */
using UnityEngine;

public class DeckWindowNew : MonoBehaviour
{
	public enum DeckType
	{
		DeckTypeGeneral,
		DeckTypeTreasureHunterReserve
	}

	public DeckType m_deckType;

	public MUnit[] memberUnits;

	public UILabel teamLabel;

	public DeckWindowSupport[] supportParams;

	public Tween tween;

	public UIPanel panel;

	public GameObject target;

	public GameObject[] doubleFrames;

	/// <summary>
	/// Deck index to display slot for the general layout: deck entry 1 goes to slot 2, and entry 2
	/// goes to slot 1.
	/// </summary>
	private static int[] _memberIndex = new int[6] { 0, 2, 1, 3, 4, 5 };

	private static int[] _pairIndex = new int[6] { 1, 0, 3, 2, 5, 4 };

	private static int[] _suppoterIndex = new int[6] { -1, -1, 0, 1, 2, -1 };

	private static int[] _supportTarget = new int[6] { -1, -1, 0, 2, 5, -1 };

	private int _teamIndex = -1;

	private int _dungeonId = -1;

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

	public int DungeonId
	{
		get
		{
			return _dungeonId;
		}
		set
		{
			_dungeonId = value;
			UpdateAll();
		}
	}

	private void Start()
	{
	}

	private void UpdateAll()
	{
		GlobalObject instance = GlobalObject.instance;
		MemberInfo[] members;
		bool isTeamDeck = false;
		if (instance.transitMode == TransitMode.TreasureHunterConfirm || instance.transitMode == TransitMode.TreasureHunterReserveConfirm)
		{
			if (m_deckType == DeckType.DeckTypeGeneral)
			{
				members = instance.playerInfo.CreateTreasureEditSelectionDeck(instance.dungeonIndex);
			}
			else
			{
				members = instance.playerInfo.CreateTreasureEditWaitDeck(instance.dungeonIndex);
			}
		}
		else
		{
			members = instance.playerInfo.CreateDeck(_teamIndex);
			isTeamDeck = true;
		}
		int numUnits = 0;
		bool[] isSet = new bool[members.Length];
		for (int i = 0; i < members.Length; i++)
		{
			isSet[i] = false;
		}
		for (int j = 0; j < members.Length; j++)
		{
			int deckIndex;
			// For a team deck the last two entries are visited in reverse. With six members, j 4
			// reads entry 5 and j 5 reads entry 4, so a double character in entry 5 claims its
			// pair slot 4 first.
			if (isTeamDeck && j >= members.Length - 2)
			{
				deckIndex = members.Length - 3 + (members.Length - j);
			}
			else
			{
				deckIndex = j;
			}
			bool isGeneral = m_deckType == DeckType.DeckTypeGeneral;
			int slot = ((!isGeneral) ? deckIndex : _memberIndex[deckIndex]);
			// A slot already filled by a double character's partner is skipped, so the partner
			// wins over the deck member meant for that slot.
			if (isSet[slot])
			{
				continue;
			}
			if (memberUnits[slot] == null)
			{
				continue;
			}
			memberUnits[slot].SetMember(members[deckIndex]);
			isSet[slot] = true;
			if (members[deckIndex] != null)
			{
				// numUnits counts every filled slot, partner halves included, and is later handed
				// to each support readout.
				numUnits++;
				if (isGeneral && members[deckIndex].IsDoubleCharacterMain())
				{
					MemberInfo memberInfo = instance.CreateDoubleCharacterSubMemberInfo(members[deckIndex], null);
					if (memberInfo != null)
					{
						memberUnits[_pairIndex[slot]].SetMember(memberInfo);
						isSet[_pairIndex[slot]] = true;
						numUnits++;
					}
				}
			}
		}
		if (m_deckType == DeckType.DeckTypeTreasureHunterReserve)
		{
			return;
		}
		// Readouts 0, 1 and 2 show the units in slots 1, 3 and 4, paired against the units in
		// slots 0, 2 and 5.
		for (int k = 0; k < members.Length; k++)
		{
			int memberSlot = _memberIndex[k];
			int supporterSlot = _suppoterIndex[k];
			if (members[k] != null)
			{
				if (supporterSlot < 0)
				{
					continue;
				}
				Unit unit = instance.GetUnit(memberUnits[memberSlot].charaType);
				Unit partner = instance.GetUnit(memberUnits[_supportTarget[k]].charaType);
				supportParams[supporterSlot].SetSupport(unit, partner, numUnits);
			}
			else
			{
				if (supporterSlot < 0)
				{
					continue;
				}
				// An empty deck entry can still hold a partner half placed there by pairing, and
				// its readout then uses that pair's two units.
				if (memberUnits[memberSlot].IsDoubleCharacterSub)
				{
					Unit pairUnit = instance.GetPairUnit(memberUnits[memberSlot].charaType);
					Unit unitFromPairId = instance.GetUnitFromPairId(memberUnits[memberSlot].charaType);
					supportParams[supporterSlot].SetSupport(pairUnit, unitFromPairId, numUnits);
				}
				else
				{
					supportParams[supporterSlot].ResetSupport();
				}
			}
		}
		foreach (GameObject gameObject in doubleFrames)
		{
			gameObject.SetActive(false);
		}
		// Frames 0, 1 and 2 belong to deck entries 0, 1 and 5.
		if (members[0] != null && members[0].IsDoubleCharacter())
		{
			doubleFrames[0].SetActive(true);
		}
		if (members[1] != null && members[1].IsDoubleCharacter())
		{
			doubleFrames[1].SetActive(true);
		}
		if (members[5] != null && members[5].IsDoubleCharacter())
		{
			doubleFrames[2].SetActive(true);
		}
	}

	private void OnPressUnit(GameObject obj)
	{
		GlobalObject instance = GlobalObject.instance;
		if (instance.transitMode == TransitMode.TreasureHunterConfirm || instance.transitMode == TransitMode.TreasureHunterReserveConfirm)
		{
			return;
		}
		int index = 0;
		MUnit component = obj.GetComponent<MUnit>();
		for (int i = 0; i < memberUnits.Length; i++)
		{
			// The press is reported by deck index rather than display slot.
			int num = ((m_deckType != DeckType.DeckTypeGeneral) ? i : _memberIndex[i]);
			if (component == memberUnits[num])
			{
				index = i;
			}
		}
		if (target != null)
		{
			target.SendMessage("OnPressConfirmDeckUnit", index);
		}
	}

	public void UpdateReserveMember()
	{
		GlobalObject instance = GlobalObject.instance;
		MemberInfo[] array = instance.playerInfo.CreateTreasureEditWaitDeck(instance.dungeonIndex);
		for (int i = 0; i < array.Length; i++)
		{
			if (memberUnits[i] == null)
			{
				continue;
			}
			if (array[i] != null)
			{
				memberUnits[i].SetMember(array[i]);
				continue;
			}
			memberUnits[i].ClearCharaType();
			memberUnits[i].level = -1;
		}
	}
}
