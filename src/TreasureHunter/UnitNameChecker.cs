/*
 * Gives each unit a cached integer name id and compares units by their second name through plain
 * integer equality. The id holds an index into a first-name list in its upper 16 bits and an index
 * into a second-name list in its lower 16 bits. GetNameId checks a cache keyed by unit id and
 * calls Register on a miss. Register stores both names in their lists and caches the packed id, or
 * -1 for units that cannot battle. The lists only grow until Initialize clears all three
 * collections.
 */
using System.Collections.Generic;

namespace TreasureHunter
{
	public class UnitNameChecker
	{
		private const int INVALID_ID = -1;

		private List<string> m_FirstNameList = new List<string>();
		private List<string> m_SecondNameList = new List<string>();
		/// <summary>
		/// Maps a unit id to its packed name id. The ContainsKey checks before Register mean each
		/// unit is added once, so Add never meets a duplicate key.
		/// </summary>
		private Dictionary<int, int> m_NameIdList = new Dictionary<int, int>();

		public void Initialize()
		{
			m_FirstNameList.Clear();
			m_SecondNameList.Clear();
			m_NameIdList.Clear();
		}

		public bool CompareSecondName(MemberInfo m1, MemberInfo m2)
		{
			int nameId1 = GetNameId(m1.unitId);
			int nameId2 = GetNameId(m2.unitId);
			return CompareSecondName(nameId1, nameId2);
		}

		public bool CompareSecondName(int nameId1, int nameId2)
		{
			nameId1 = Create2ndNameId(nameId1);
			nameId2 = Create2ndNameId(nameId2);
			return (nameId1 == nameId2);
		}

		public int Get2ndNameId(MemberInfo memberInfo)
		{
			return Create2ndNameId(GetNameId(memberInfo));
		}

		public int GetNameId(MemberInfo memberInfo)
		{
			return GetNameId(memberInfo.unitId);
		}

		/// <summary>
		/// Returns INVALID_ID when there is no GlobalObject. Otherwise the cache is keyed by the
		/// resolved unit.id, not by the unitId argument.
		/// </summary>
		public int GetNameId(int unitId)
		{
			GlobalObject go = GlobalObject.instance;
			if (go == null)
			{
				return INVALID_ID;
			}

			Unit unit = go.GetUnit(unitId);
			if (m_NameIdList.ContainsKey(unit.id))
			{
				return m_NameIdList[unit.id];
			}
			else
			{
				return Register(unit);
			}
		}

		public int GetNameId(Unit unit)
		{
			if (m_NameIdList.ContainsKey(unit.id))
			{
				return m_NameIdList[unit.id];
			}
			else
			{
				return Register(unit);
			}
		}

		#region Private

		private int Register(Unit unit)
		{
			int nameId = INVALID_ID;
			if (unit.CanBattle)
			{
				int firstKey = Register1stName(unit.nameJP);
				int secondKey = Register2ndName(unit.name2);
				nameId = CreateNameId(firstKey, secondKey);
			}
			// Units that cannot battle are cached as -1 as well, so they are not checked again.
			// After masking, -1 becomes 65535, so any two such units compare as having the same
			// second name.
			m_NameIdList.Add(unit.id, nameId);
			return nameId;
		}

		private int Register1stName(string firstName)
		{
			return RegisterName(m_FirstNameList, firstName);
		}

		private int Register2ndName(string secondName)
		{
			return RegisterName(m_SecondNameList, secondName);
		}

		/// <summary>
		/// Returns the position of an existing name, or appends the name and returns the new last
		/// index. For example, with ["A"] in the list, "A" gives 0 and "B" gives 1.
		/// </summary>
		private int RegisterName(List<string> nameList, string name)
		{
			int index = nameList.IndexOf(name);
			if (index >= 0)
			{
				return index;
			}
			else
			{
				nameList.Add(name);
				return nameList.Count - 1;
			}
		}

		#endregion Private

		#region Static

		/// <summary>
		/// For example, firstKey 2 and secondKey 5 give 0x00020005. A secondKey above 0xFFFF would
		/// spill into the first-name bits.
		/// </summary>
		private static int CreateNameId(int firstKey, int secondKey)
		{
			return (firstKey << 16) | secondKey;
		}

		private static int Create1stNameId(int nameId)
		{
			// Keeps the first key in place without shifting it down, so 0x00020005 becomes
			// 0x00020000.
			return nameId & ~0x0000FFFF;
		}

		private static int Create2ndNameId(int nameId)
		{
			// Keeps only the second-name index, so 0x00020005 becomes 5.
			return nameId & 0x0000FFFF;
		}

		#endregion Static
	}
}
