/*
 * Filters a sub-deck list down to its occupied slots in their original order, for callers that
 * only want members with a positive unitId.
 */
using System.Collections.Generic;

public partial class SubDeckDialog
{
	/// <summary>
	/// 控えデッキのうち、実際にメンバーがいる枠だけを並び順のまま取り出す。
	/// 空き枠（null やユニットの無い枠）は除く。
	/// </summary>
	public static List<MemberInfo> ExtractValidMembers(List<MemberInfo> subDecks)
	{
		List<MemberInfo> validMembers = new List<MemberInfo>();
		// A null list gives an empty list rather than null, so callers can iterate the result
		// without checking.
		if (subDecks == null)
		{
			return validMembers;
		}
		foreach (MemberInfo member in subDecks)
		{
			if (member == null || member.unitId <= 0)
			{
				continue;
			}
			validMembers.Add(member);
		}
		return validMembers;
	}
}
