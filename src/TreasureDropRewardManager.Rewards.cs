/*
 * Splits the drop reward id list by id range into character rewards and aura-book rewards, keeping
 * the list's order.
 */
using System.Collections.Generic;

public partial class TreasureDropRewardManager
{
	/// <summary>
	/// ドロップ報酬IDの区分 : 10000 未満はキャラ（ユニットID）、10000〜19999 はその他のアイテム、20000 以上は瘴気の書。
	/// </summary>
	private const int OtherRewardIdMin = 10000;
	private const int AuraBookRewardIdMin = 20000;

	/// <summary>
	/// キャラの報酬（ユニットID）だけを並び順のまま取り出す。
	/// </summary>
	private List<int> CreateCharaReward(List<int> rewards)
	{
		// Zero and negative ids drop out here. For example, [5, 0, 12000, 20001] gives [5], and
		// the aura-book filter gives [20001].
		return rewards.FindAll((int _reward) => _reward > 0 && _reward < OtherRewardIdMin);
	}

	/// <summary>
	/// 瘴気の書の報酬だけを並び順のまま取り出す。
	/// </summary>
	private List<int> CreateAuraBookReward(List<int> rewards)
	{
		return rewards.FindAll((int _reward) => _reward >= AuraBookRewardIdMin);
	}
}
