/*
 * Shows the unit menu page. Start refreshes the mix-campaign banner, sets the unit list badge from
 * hm.newCounts.unit and reloads the unit menu. The banner widgets live in the DataPageUnit that
 * the HomeManager holds as dataUnit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Home
{
	[Serializable]
	public class DataPageUnit
	{
		public NoticeIcon unitListNoticeIcon;
		public UISprite unitStrMixEventInfoSprite;
		public UILabel unitStrMixEventDateLabel;
		public UnitMenuManager unitMenuManager;
		public NoticeIcon auraBookListNoticeIcon;
	}

	internal class PageUnit : PageBase
	{
		private const string SPRITE_SKILL_BONUS = "EventFont_3";
		private const string SPRITE_MIX_BONUS = "EventFont_2";
		private const string SPRITE_ABILITY_BONUS = "EventFont_4";
		private const string SPRITE_SP_MIX_BONUS = "EventFont_5";
		private const string SPRITE_LP_BONUS = "MissionFont_13";

		public PageUnit (HomeManager hm, Transform root) : base (hm, root)
		{
		}

		public override bool isOnTransitMode (TransitMode transitMode)
		{
			return transitMode == TransitMode.Unit;
		}

		public override string GetMessage ()
		{
			return go.homeStringList.GetString (HomeUnitMenuEnum.Telop);
		}

		public override void Start ()
		{
			base.Start ();

			UpdateCampaingString ();
			_DataPageUnit.unitListNoticeIcon.count = hm.newCounts.unit;
			_DataPageUnit.unitMenuManager.Reload ();
		}

		private void UpdateCampaingString() {
			// Campaigns are checked in a fixed priority order, and the first one returning a
			// non-negative remaining time wins. E.g. if skill level up returns -1 and bonus up
			// returns 3600, the bonus sprite is shown with the remaining-time text for 3600
			// seconds.
			int sec = go.GetCampaignMix(CampaignExtrasId.MixSkillLevelUp);
			if( sec >= 0 ){
				SetCampaing(SPRITE_SKILL_BONUS, sec);
				return;
			}

			sec = go.GetCampaignMix(CampaignExtrasId.MixBonusUp);
			if( sec >= 0 ){
				SetCampaing(SPRITE_MIX_BONUS, sec);
				return;
			}

			sec = go.GetCampaignMix(CampaignExtrasId.MixAbilityUp);
			if( sec >= 0 ){
				SetCampaing(SPRITE_ABILITY_BONUS, sec);
				return;
			}

			sec = go.GetCampaignMix (CampaignExtrasId.MixSpBonusUp);
			if (sec >= 0) {
				SetCampaing (SPRITE_SP_MIX_BONUS, sec);
				return;
			}

			List<CampaignExtrasId > extIds = new List<CampaignExtrasId >();
			extIds.Add(CampaignExtrasId.MixLimitPointUp);
			// The limit point campaign uses a separate lookup that takes a list of ids.
			sec = go.GetCampaignEndTimeLPMix(extIds);
			if( sec >= 0 ){
				SetCampaing(SPRITE_LP_BONUS, sec);
				return;
			}

			// With no campaign running, the sprite is hidden and the date label cleared, so stale
			// text from an earlier Start does not remain.
			ResetCampaing();
		}

		private void SetCampaing(string spriteName, int seconds) {
			_DataPageUnit.unitStrMixEventInfoSprite.enabled = true;
			_DataPageUnit.unitStrMixEventInfoSprite.spriteName = spriteName;
			_DataPageUnit.unitStrMixEventDateLabel.text = TimeUtil.GetRemainTimeString(seconds);
		}

		private void ResetCampaing() {
			_DataPageUnit.unitStrMixEventInfoSprite.enabled = false;
			_DataPageUnit.unitStrMixEventDateLabel.text = string.Empty;
		}

		public DataPageUnit _DataPageUnit {
			get {
				return hm.dataUnit;
			}
		}
	}
}
