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
		MemberInfo[] array;
		bool flag = false;
		if (instance.transitMode == TransitMode.TreasureHunterConfirm || instance.transitMode == TransitMode.TreasureHunterReserveConfirm)
		{
			if (m_deckType == DeckType.DeckTypeGeneral)
			{
				array = instance.playerInfo.CreateTreasureEditSelectionDeck(instance.dungeonIndex);
			}
			else
			{
				array = instance.playerInfo.CreateTreasureEditWaitDeck(instance.dungeonIndex);
			}
		}
		else
		{
			array = instance.playerInfo.CreateDeck(_teamIndex);
			flag = true;
		}
		int num = 0;
		bool[] array2 = new bool[array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			array2[i] = false;
		}
		for (int j = 0; j < array.Length; j++)
		{
			int num2;
			if (flag && j >= array.Length - 2)
			{
				num2 = array.Length - 3 + (array.Length - j);
			}
			else
			{
				num2 = j;
			}
			bool flag2 = m_deckType == DeckType.DeckTypeGeneral;
			int num3 = ((!flag2) ? num2 : _memberIndex[num2]);
			if (array2[num3])
			{
				continue;
			}
			if (memberUnits[num3] == null)
			{
				continue;
			}
			memberUnits[num3].SetMember(array[num2]);
			array2[num3] = true;
			if (array[num2] != null)
			{
				num++;
				if (flag2 && array[num2].IsDoubleCharacterMain())
				{
					MemberInfo memberInfo = instance.CreateDoubleCharacterSubMemberInfo(array[num2], null);
					if (memberInfo != null)
					{
						memberUnits[_pairIndex[num3]].SetMember(memberInfo);
						array2[_pairIndex[num3]] = true;
						num++;
					}
				}
			}
		}
		if (m_deckType == DeckType.DeckTypeTreasureHunterReserve)
		{
			return;
		}
		for (int k = 0; k < array.Length; k++)
		{
			int num4 = _memberIndex[k];
			int num5 = _suppoterIndex[k];
			if (array[k] != null)
			{
				if (num5 < 0)
				{
					continue;
				}
				Unit unit = instance.GetUnit(memberUnits[num4].charaType);
				Unit unit2 = instance.GetUnit(memberUnits[_supportTarget[k]].charaType);
				supportParams[num5].SetSupport(unit, unit2, num);
			}
			else
			{
				if (num5 < 0)
				{
					continue;
				}
				if (memberUnits[num4].IsDoubleCharacterSub)
				{
					Unit pairUnit = instance.GetPairUnit(memberUnits[num4].charaType);
					Unit unitFromPairId = instance.GetUnitFromPairId(memberUnits[num4].charaType);
					supportParams[num5].SetSupport(pairUnit, unitFromPairId, num);
				}
				else
				{
					supportParams[num5].ResetSupport();
				}
			}
		}
		GameObject[] array3 = doubleFrames;
		foreach (GameObject gameObject in array3)
		{
			gameObject.SetActive(false);
		}
		if (array[0] != null && array[0].IsDoubleCharacter())
		{
			doubleFrames[0].SetActive(true);
		}
		if (array[1] != null && array[1].IsDoubleCharacter())
		{
			doubleFrames[1].SetActive(true);
		}
		if (array[5] != null && array[5].IsDoubleCharacter())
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
