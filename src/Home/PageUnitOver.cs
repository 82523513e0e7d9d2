/*
 * Shows a warning page when the player holds more units than member slots, with a reason chosen by
 * the page the player came from. The origin is stored in the HomeManager's shared DataPageUnitOver
 * rather than on this object. SetTransit therefore writes a value that outlives this page and must
 * run before Start.
 */
using System;
using UnityEngine;

namespace Home
{
	[Serializable]
	public class DataPageUnitOver
	{
		public UILabel unitOverBodyLabel;
		public TransitMode fromTransit;
	}

	internal class PageUnitOver : PageBase
	{		
		public PageUnitOver (HomeManager hm, Transform root) : base(hm, root)
		{
		}

		public override bool isOnTransitMode (TransitMode transitMode)
		{		
			return transitMode == TransitMode.UnitOver;
		}

		public override string GetMessage ()
		{
			return go.homeStringList.GetString (HomeUnitOverEnum.Telop);
		}

		public override void Start ()
		{
			string bodyFormat = go.homeStringList.GetString (HomeUnitOverEnum.Format_Body);
			string justString = go.homeStringList.GetString (HomeUnitOverEnum.Format_Just);
			string overFormat = go.homeStringList.GetString (HomeUnitOverEnum.Format_Over);
			
			base.Start ();
			
			// Overflow is the member count minus memberSlotCount; e.g. 105 members and 100 slots
			// give 5 for Format_Over, while exactly 0 uses Format_Just.
			int over = go.playerInfo.members.Count - go.playerInfo.memberSlotCount;
			string overString = over != 0 ? string.Format (overFormat, over) : justString;
			
			_DataPageUnitOver.unitOverBodyLabel.text = string.Format (bodyFormat, overString, GetBody ());
		}

		public new TransitMode OnBack() {
			// Only BiscuitGemShopTrade leads back to BiscuitGemShop; every other origin, including
			// one never set, returns Home.
			TransitMode trans = _DataPageUnitOver.fromTransit;
			switch( trans ){
			case TransitMode.BiscuitGemShopTrade:
				return TransitMode.BiscuitGemShop;
			default:
				break;
			}
			return TransitMode.Home;
		}

		public void SetTransit(TransitMode fromTransit) {
			_DataPageUnitOver.fromTransit = fromTransit;
		}

		public string GetBody() {
			switch (_DataPageUnitOver.fromTransit) {
			case TransitMode.BiscuitGemShopTrade:
				return go.homeStringList.GetString (HomeUnitOverEnum.Msg_BiscuitTrade);
			case TransitMode.Gacha:
				return go.homeStringList.GetString (HomeUnitOverEnum.Msg_Gacha);
			case TransitMode.Dungeon:
				return go.homeStringList.GetString (HomeUnitOverEnum.Msg_Mission);
			case TransitMode.HunterMissionTop:
				return go.homeStringList.GetString (HomeUnitOverEnum.Msg_HxM);
			default:
				break;
			}
			return string.Empty;
		}

		public DataPageUnitOver _DataPageUnitOver {
			get {
				return hm.dataUnitOver;
			}
		}
	}
}
