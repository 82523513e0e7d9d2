/*
 * Decides whether a helper summon is available by comparing summonFriendPoint with the gauge cost.
 * When the summon effect ends, it gives every living non-VIP defender the summoned helpers'
 * abilities as support assists, refreshes the gauge UI and returns to Phase.Game.
 */
using UnityEngine;
using System.Collections.Generic;

/* 戦闘中の管理を行うクラス : 助っ人召喚の使用可否と、召喚後の効果 */
public partial class Manager : MonoBehaviour
{
	/// <summary>
	/// 助っ人を呼べるか。ゲージが1本分以上溜まっていて、呼べる助っ人が残っているとき。
	/// </summary>
	bool IsUseSummonFriend
	{
		get
		{
			if (this.summonFriendParameter == null)
				return false;
			if (this.summonFriends == null || this.summonFriends.Count == 0)
				return false;
			return this.summonFriendPoint >= this.summonFriendParameter.GaugePoint;
		}
	}

	/// <summary>
	/// 召喚演出の終わり。呼んだ助っ人のアビリティを、このマップの間だけ味方全員のサポートアビリティとして付け、
	/// ゲームに戻る。サポートアビリティはマップクリア時に ClearSupportAbility で外れる。
	/// </summary>
	void PlaySummonFriendEnd()
	{
		bool isApplied = false;
		foreach (Defender defender in this.defenders)
		{
			if (defender.isVip || !defender.isAlive)
				continue;
			foreach (UserInfo member in this.summonFriendController.summonMembers)
			{
				Unit unit = go.GetUnit(member.unitId);
				if (unit == null)
					continue;
				// 味方ごとに別のインスタンスを作る（条件判定の状態を共有しない）
				int abilityLevel = Mathf.Clamp(member.abilityLevel, 0, unit.abilityID.Length);
				List<AbilitySkillAssist> assists = AbilitySkillAssist.CreateAssists(unit.abilityID, abilityLevel);
				if (assists.Count == 0)
					continue;
				defender.supportAbilityAssists.AddRange(assists);
				isApplied = true;
				if (defender.deckIcon != null)
				{
					defender.deckIcon.gaugeEffect = true;
				}
			}
		}
		// SetDefenderAssist runs only if at least one defender received assists.
		if (isApplied)
		{
			this.SetDefenderAssist();
		}

		// 召喚ゲージの表示を更新
		this.summonFriendUIController.SetPoint(this.summonFriendPoint, this.IsUseSummonFriend);

		// Drops the controller before leaving the summon phase.
		this.summonFriendController = null;
		this.phaseFrame = 0;
		this.ChangePhase(Phase.Game);
	}
}
