/*
 * Shows a warning page when aura books exceed their slots. Start builds the body from the overflow
 * count and a reason chosen by the page the player came from. SetTransit must run before Start,
 * because fromTransit drives both GetBody's reason text and OnBack's return target. The text is
 * written to the label held in the HomeManager's dataAuraBookOver.
 */
using System;
using UnityEngine;

namespace Home
{
	[Serializable]
	public class DataPageAuraBookOver
	{
		public UILabel auraBookOverBodyLabel;
	}

	internal class PageAuraBookOver : PageBase
	{
		private TransitMode fromTransit;

		public PageAuraBookOver (HomeManager hm, Transform root) : base(hm, root)
		{
		}

		public override bool isOnTransitMode (TransitMode transitMode)
		{
			switch (transitMode) {
			case TransitMode.AuraBookOver:
				return true;
			default:
				return false;
			}
		}

		public override string GetMessage ()
		{
			return go.homeStringList.GetString(HomeWarningEnum.Telop_OverAuraBook);
		}

		public override void Start ()
		{
			base.Start ();

			string bodyFormat = go.homeStringList.GetString (HomeAuraBookOverEnum.Msg_Body);
			// Overflow is go.AuraBookSlotCount minus playerInfo.auraBookSlotCount; e.g. 52 and 50
			// give 2, which Msg_Over formats. Any nonzero value, negative included, takes that
			// branch, and only 0 uses Msg_Just.
			int overNum = go.AuraBookSlotCount - go.playerInfo.auraBookSlotCount;
			string overString;
			if (overNum != 0) {
				overString = string.Format (go.homeStringList.GetString (HomeAuraBookOverEnum.Msg_Over), overNum);
			} else {
				overString = go.homeStringList.GetString (HomeAuraBookOverEnum.Msg_Just);
			}
			_DataPageAuraBookOver.auraBookOverBodyLabel.text = string.Format (bodyFormat, overString, GetBody ());
		}

		public new TransitMode OnBack() {
			// Only BiscuitGemShopTrade leads back to BiscuitGemShop; every other origin returns
			// Home.
			TransitMode trans = fromTransit;
			switch( trans ){
			case TransitMode.BiscuitGemShopTrade:
				return TransitMode.BiscuitGemShop;
			default:
				break;
			}
			return TransitMode.Home;
		}

		public string GetBody() {
			switch (fromTransit) {
			case TransitMode.BiscuitGemShopTrade:
				return go.homeStringList.GetString (HomeAuraBookOverEnum.Msg_Over_Shop);
			case TransitMode.Dungeon:
				return go.homeStringList.GetString (HomeAuraBookOverEnum.Msg_Over_Mission);
			case TransitMode.HunterMissionTop:
				return go.homeStringList.GetString (HomeAuraBookOverEnum.Msg_Over_HxM);
			default:
				break;
			}
			return string.Empty;
		}

		public void SetTransit(TransitMode fromTransit) {
			this.fromTransit = fromTransit;
		}

		public DataPageAuraBookOver _DataPageAuraBookOver {
			get {
				return hm.dataAuraBookOver;
			}
		}
	}
}
