/*
 * Queues the arena subject rewards won in this battle, then the achievement-count rewards, and
 * hands them out one at a time: CreateSubjectReward fills both lists, CheckSubjectReward reports
 * whether any remain, and SetNextSubjectReward removes and wraps the next one.
 */
using System.Collections.Generic;
using Arena;

public partial class HomeManagerArena
{
    public partial class PageArenaResult : Home.PageArenaBase
    {
        /// <summary>
        /// 今回新しく達成した「戦わずして勝つ」の報酬と、達成数の報酬を表示待ちに積む
        /// </summary>
        private void CreateSubjectReward()
        {
            // Both queues are emptied first, so nothing from an earlier result carries over even
            // when the early return is taken.
            this.subjectRewards.Clear();
            this.subjectAchieves.Clear();

            int[] newBonus = go.GetArenaSubjectReward();
            if (newBonus == null || newBonus.Length == 0)
            {
                return;
            }

            foreach (int subjectId in newBonus)
            {
                Arena.SubjectReward reward = go.FindArenaSubjectReward(subjectId);
                // Subject ids with no reward data are dropped.
                if (reward != null)
                {
                    this.subjectRewards.Add(reward);
                }
            }

            // The achieved list already holds this turn's new subjects, so the count before the
            // battle is the achieved count less the new ones.
            int[] achieved = go.GetClearArenaSubject();
            int newAchieve = achieved != null ? achieved.Length : 0;
            // Example: 7 achieved with 2 new gives the range 5 to 7; Max keeps the start at 0 or
            // more.
            int currentAchieve = UnityEngine.Mathf.Max(0, newAchieve - newBonus.Length);
            List<Arena.SubjectAchieve> achieves = go.FindArenaSubjectAchieve(currentAchieve, newAchieve);
            if (achieves != null)
            {
                this.subjectAchieves.AddRange(achieves);
                // Achievement rewards are then shown in CompareNumClear order.
                this.subjectAchieves.Sort(CompareNumClear);
            }
        }

        /// <summary>
        /// 表示待ちの報酬が残っているか
        /// </summary>
        private bool CheckSubjectReward()
        {
            return this.subjectRewards.Count > 0 || this.subjectAchieves.Count > 0;
        }

        /// <summary>
        /// 次に表示する報酬を取り出す。科目の報酬が先、達成数の報酬が後。無ければnull
        /// </summary>
        private ArenaSubjectItemData SetNextSubjectReward()
        {
            // Subject rewards drain completely before any achievement reward, each taken from the
            // front in list order.
            if (this.subjectRewards.Count > 0)
            {
                Arena.SubjectReward reward = this.subjectRewards[0];
                this.subjectRewards.RemoveAt(0);
                return new ArenaSubjectItemDataBonus(reward);
            }

            if (this.subjectAchieves.Count > 0)
            {
                Arena.SubjectAchieve achieve = this.subjectAchieves[0];
                this.subjectAchieves.RemoveAt(0);
                return new ArenaSubjectItemDataAchieve(achieve);
            }

            return null;
        }
    }
}
