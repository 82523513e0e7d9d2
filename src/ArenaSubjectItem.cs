/*
 * Base view for one subject entry: it writes the entry's explanation text and works out whether
 * the reward checkmark should show. SetReward takes the checkmark as the inverse of IsClear and
 * passes it to the two-argument overload. It also returns the checkmark, so callers can toggle
 * their own clear icon from it.
 */
using System;using System.Collections.Generic;using System.Linq;using UnityEngine;public partial class ArenaSubjectItem:MonoBehaviour{
[SerializeField]protected UILabel m_ExplanationLabel;
// 科目クリアで受け取れる報酬
// Rewards that can be received by clearing the subject
[SerializeField]protected List<ArenaRewardIcon> m_RewardIconList = new List<ArenaRewardIcon>();
// ポイントランク・専門ランクのアイテムデータをセット
public void SetExplanation(ArenaSubjectItemData arenaSubject){SetExplanation(arenaSubject.GetExplanation());}public void SetExplanation(string explanation){m_ExplanationLabel.text = explanation;}public bool SetReward(ArenaSubjectItemData arenaSubject){var visibleCheckmark = !arenaSubject.IsClear();SetReward(arenaSubject,visibleCheckmark);return visibleCheckmark;}void ResetRewards(){foreach(var item in m_RewardIconList){item.Hide();}}protected ArenaRewardIcon this[int indexer]{get{return m_RewardIconList[indexer];}}}
