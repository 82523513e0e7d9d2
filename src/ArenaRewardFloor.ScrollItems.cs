/*
 * Fills a fixed set of reward rows from the floor rewards, starting at the scroll view's repeat
 * count, and hides rows that fall past either end of the list. Each shown row gets its floor,
 * arena points, name, title and clear mark, plus one icon picked by a fixed priority among the
 * reward kinds. Afterwards every scroll panel is moved to the main reward panel's position and has
 * its clip range set from the scroll view.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class ArenaRewardFloor : ArenaRewardBase
{
    // ScrollViewに項目をセットする
    public override void SetViewableScrollItems()
    {
        // リスト外補正
        int fastIndex = _ScrollView.repeatCount;
        // With no rewards this is -1, so every row is hidden.
        int lastIndex = Rewards.Count - 1;

        // 表示更新
        for (int i = 0; i < RewardItems.Length; ++i)
        {
            var item = RewardItems[i];
            // Row i shows reward i + repeatCount; e.g. with repeatCount 4 and 10 rewards, row 0
            // shows reward 4, row 5 shows reward 9, and rows 6 onward are hidden.
            int index = i + fastIndex;
            if (index >= 0 && index <= lastIndex)
            {
                SetRewardItem(item, Rewards[index]);
                item.transform.localScale = Vector3.one;
            }
            else
            {
                item.arenaRewardIcon.Hide();
                // 非表示 (ArenaRewardRanking と同じく縮小反転で隠す)
                item.transform.localScale = new Vector3(-0.01f, 0.01f, 0.01f);
            }
        }

        // Each panel takes this one position, so they all move together.
        var pos = Hm.arenaRewardScrollPanel.panel.transform.localPosition;
        foreach (ScrollPanel scrollPanel in _ScrollPanel)
        {
            scrollPanel.panel.transform.localPosition = pos;
            scrollPanel.SetClipRange(_ScrollView);
        }
    }

    // 1フロア分の表示。アイコンは1つなので、ユニット、ジュエル、ジェニー、友情ポイント、ジェムの順で最初の報酬を出す
    private void SetRewardItem(ArenaRewardItem item, ArenaReward reward)
    {
        // Points may be null or lack this floor; the label then shows 0.
        ArenaPoint point = Points != null ? Points.Find(p => p.floor == reward.floor) : null;
        item.SetFloorNumber(reward.floor);
        item.SetArenaLabel(point != null ? point.apt : 0);
        item.SetRewardNameLabel(reward.name);
        item.SetTitleLabel(reward.title);
        // Floors up to and including ClearedFloor are marked cleared.
        item.SetClear(reward.floor <= ClearedFloor);

        ArenaRewardIcon icon = item.arenaRewardIcon;
        ArenaRewardUnit[] units = reward.GetUnits();
        // Only the first kind present is shown; e.g. a floor with jewel 5 and fp 100 shows the
        // jewel, and a floor with none of these kinds hides the icon.
        if (units.Length > 0) { item.rewardType = ArenaRewardItem.RewardType.Unit; icon.SetCardIcon(units[0]); }
        else if (reward.jewel > 0) { item.rewardType = ArenaRewardItem.RewardType.Jewel; icon.SetJewelIcon(reward.jewel); }
        else if (reward.ring > 0) { item.rewardType = ArenaRewardItem.RewardType.Ring; icon.SetJennyIcon(reward.ring); }
        else if (reward.fp > 0) { item.rewardType = ArenaRewardItem.RewardType.FriendPoint; icon.SetFpIcon(reward.fp); }
        else if (reward.gemNormal > 0) { item.rewardType = ArenaRewardItem.RewardType.GemNormal; icon.SetNormalGemIcon(reward.gemNormal); }
        else if (reward.gemRare > 0) { item.rewardType = ArenaRewardItem.RewardType.GemRare; icon.SetRareGemIcon(reward.gemRare); }
        else if (reward.gemSpecial > 0) { item.rewardType = ArenaRewardItem.RewardType.GemSpecial; icon.SetSpecialGemIcon(reward.gemSpecial); }
        else { item.rewardType = ArenaRewardItem.RewardType.None; icon.Hide(); }
    }
}
