/*
 * Turns bonus-character entries into tab items. Entries whose unit cannot be found are skipped.
 * Grouping is greedy in list order, and the number of tabs is capped at MAX_ITEM.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public partial class MissionTokkouWindow : MonoBehaviour
{
	/// <summary>
	/// 特攻キャラの一覧からタブごとの表示文を作る。名前とスキルが同じものは1つのタブにまとめ、
	/// レアリティを並べる。二人娘は相方の名前と相方のスキルも続けて出す。最初のタブを選んだ状態にする
	/// </summary>
	public void SetInfo(List<TokkouInfo> tokkouList)
	{
		m_TokkoItem.Clear();

		List<Contents> contents = new List<Contents>();
		if (tokkouList != null)
		{
			foreach (TokkouInfo info in tokkouList)
			{
				// Entries whose unit Go.GetUnit cannot find are dropped before grouping.
				if (info == null || Go.GetUnit(info.charaID) == null) { continue; }
				contents.Add(new Contents(info));
			}
		}

		// Entries that match by name and skills share a tab; the first one gives the card.
		List<bool> isUsed = new List<bool>(new bool[contents.Count]);
		// Stops at MAX_ITEM tabs, and any remaining entries are not shown.
		for (int i = 0; i < contents.Count && m_TokkoItem.Count < MAX_ITEM; i++)
		{
			if (isUsed[i]) { continue; }
			Contents select = contents[i];
			List<Contents> same = new List<Contents>();
			// Starts at i so that select itself is the first member of its group.
			for (int j = i; j < contents.Count; j++)
			{
				if (!isUsed[j] && select.Compare(contents[j]))
				{
					isUsed[j] = true;
					same.Add(contents[j]);
				}
			}

			StringBuilder sb = new StringBuilder();
			ParseName(sb, select, same);
			ParseSkill(sb, select);
			if (select._TokkoUnit.pairUnitId > 0)
			{
				// The second constructor argument builds the entry for the partner.
				Contents pair = new Contents(select._TokkoInfo, true);
				ParseName(sb, pair, new Contents[] { pair });
				ParseSkill(sb, select._TokkoInfo.pairReplaceSkillID, select._TokkoInfo.pairAutoSkillID, select._TokkoInfo.pairReplaceCoopSkillID);
			}
			m_TokkoItem.Add(new TokkoItem(sb.ToString(), select.Id));
		}

		OnTokkouTab();
		m_SelectIndex = 0;
		if (m_TokkoItem.Count > 0)
		{
			SetSelectItem(m_TokkoItem[0]);
			// A tab is selected only when there is more than one item.
			if (m_TokkoItem.Count > 1) { SetSelectTab(0); }
			SetInfo(m_SelectTokko.Info);
		}
		else
		{
			// An empty list clears the selection and shows empty text.
			m_SelectTokko = null;
			SetInfo(string.Empty);
		}
	}
}
