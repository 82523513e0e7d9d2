/*
 * Answers arena rank, gacha campaign and deck queries against the data GlobalObject holds, and
 * shapes the home unit filter and the opponent deck. Campaign lookups read the current time once
 * and take the first entry whose id matches and that is valid at that time. The filter update
 * starts with everything selected and narrows only the categories the mission limits. The opponent
 * deck is built slot by slot from the selected opponent's units, and the first two slots then
 * place their pair partners two slots later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class GlobalObject : MonoBehaviour
{
	/// <summary>
	/// 現在のアリーナ以外での自分の順位。ランキング(全体)から自分のIDを探す。見つからなければ0
	/// </summary>
	public int GetArenaYourRank(int arenaId)
	{
		// Takes the first entry with the player's id; no entry gives 0.
		ArenaRank rank = GetArenaRankingAll(arenaId).Find(x => x.uid == playerInfo.userId);
		return rank != null ? rank.arank : 0;
	}

	/// <summary>
	/// 無料ガチャキャンペーンを取得する。開催中のものが無ければnull
	/// </summary>
	/// <param name="extrasId">キャンペーンID</param>
	public CampaignGachaFree GetCampaignFree(int extrasId)
	{
		int now = TimeUtil.GetNowTime();
		// Both the id and the validity must hold, so an expired campaign with this id gives null.
		return campaignGachaFree.Find(x => (int)x.extrasId == extrasId && x.IsValid(now));
	}

	/// <summary>
	/// ガチャボーナスキャンペーンを取得する。開催中のものが無ければnull
	/// </summary>
	/// <param name="extrasId">キャンペーンID</param>
	public CampaignGachaOmake GetCampaignGachaOmake(int extrasId)
	{
		int now = TimeUtil.GetNowTime();
		return campaignGachaOmake.Find(x => (int)x.extrasId == extrasId && x.IsValid(now));
	}

	/// <summary>
	/// 無料回数の残っている開催中の無料ガチャキャンペーンがあるか
	/// </summary>
	public bool AnyCampaignFree()
	{
		int now = TimeUtil.GetNowTime();
		// A valid campaign with no free uses left does not count.
		return campaignGachaFree.Exists(x => x.IsValid(now) && x.count > 0);
	}

	/// <summary>
	/// 通常/アリーナ/シーフDのいずれかのデッキにユニットが含まれるか
	/// </summary>
	/// <param name="no">ユニットNo</param>
	public bool IsInAnyDeck(int no)
	{
		return playerInfo.IsInAnyDeck(no);
	}

	/// <summary>
	/// 制限付きミッションの編成で、ユニット一覧の絞り込みを制限に合わせる。
	/// タイプ/属性はビットの立っているもの、レアは条件を満たすものだけを選ぶ。コストとダブルキャラは絞り込みに無いので対象外
	/// </summary>
	public void UpdateHomeSortFilter(DungeonLimitedList limitedData)
	{
		if( limitedData == null || !limitedData.IsLimited() )
			return;

		// Categories the list does not name stay fully selected.
		homeSortfilter.SelectAll();
		foreach( DungeonLimitedData data in limitedData.dataList ) {
			switch( (DungeonLimitedCategory)data.category ) {
			case DungeonLimitedCategory.Type:
				// A later entry of the same category clears these bits and replaces them.
				homeSortfilter.ClearBitType();
				for( int i = 1; i <= HomeSortPanel.MAX_TYPE; i++ ) {
					// Shift binds tighter than &, so this tests bit i and bit 0 is never read;
					// e.g. data 6 (binary 110) selects types 1 and 2.
					if( (data.data & 1 << i) > 0 )
						homeSortfilter.SetBitType(i);
				}
				break;
			case DungeonLimitedCategory.Attr:
				homeSortfilter.ClearBitAttr();
				for( int i = 1; i <= HomeSortPanel.MAX_ATTR; i++ ) {
					if( (data.data & 1 << i) > 0 )
						homeSortfilter.SetBitAttr(i);
				}
				break;
			case DungeonLimitedCategory.Rare:
				homeSortfilter.ClearBitRare();
				for( int i = 1; i <= HomeSortPanel.MAX_RARE; i++ ) {
					bool ok = true;
					// AndLess keeps rarities 1 to data and AndOver keeps data up to MAX_RARE; e.g.
					// data 3 with AndOver keeps rarity 3 and above. Any other sign leaves ok true
					// and keeps every rarity.
					switch( (DungeonLimitedSign)data.sign ) {
					case DungeonLimitedSign.Equal:		ok = (data.data == i);	break;
					case DungeonLimitedSign.AndLess:	ok = (data.data >= i);	break;
					case DungeonLimitedSign.AndOver:	ok = (data.data <= i);	break;
					}
					if( ok )
						homeSortfilter.SetBitRare(i);
				}
				break;
			}
		}
	}

	/// <summary>
	/// 選んでいる対戦相手のデッキ。自分のアリーナデッキ (CreateArenaDeckEx) と同じ並びで、
	/// 先頭2枠の二人娘は相方を2つ後ろの枠に入れる。相手がいなければ空のデッキ
	/// </summary>
	public MemberInfo[] CreateOpponentDeck()
	{
		// Slots stay null where the opponent has no unit.
		MemberInfo[] memberInfos = new MemberInfo[PlayerInfo.MAX_EDIT_MEMBER];
		ResArenaOpponent opponent = GetSelectedOpponent();
		if( opponent == null || opponent.units == null )
			return memberInfos;

		// Units beyond MAX_EDIT_MEMBER are dropped, and a null unit or a uid of 0 or below leaves
		// its slot empty.
		for( int i = 0; i < memberInfos.Length && i < opponent.units.Length; i++ ) {
			ResArenaUnit unit = opponent.units[i];
			if( unit == null || unit.uid <= 0 )
				continue;

			MemberInfo memberInfo = new MemberInfo(unit.uid, unit.ulv);
			memberInfo.skillLevel = unit.uslv;
			memberInfo.abilityLevel = unit.ualv;
			memberInfo.lpt = unit.lpt;
			memberInfo.boost = new ParameterBoostData(unit.bst);
			memberInfos[i] = memberInfo;
		}

		for( int i = 0; i < 2; i++ ) {
			if( memberInfos[i] == null )
				continue;
			MemberInfo pairInfo = memberInfos[i].CreateSub();
			// The partner from slot 0 goes to slot 2 and the one from slot 1 to slot 3, replacing
			// what the opponent had there; a null from CreateSub leaves that slot as it was.
			if( pairInfo != null )
				memberInfos[i + 2] = pairInfo;
		}

		return memberInfos;
	}
}
