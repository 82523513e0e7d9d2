/*
 * Marks the page active only in DeckCostOver mode and reuses the unit-over telop string as its
 * message.
 */
using UnityEngine;

namespace Home
{
	internal class PageDeckCostOver : PageBase
	{
		public PageDeckCostOver (HomeManager hm, Transform root) : base(hm, root)
		{
		}

		public override bool isOnTransitMode (TransitMode transitMode)
		{		
			return transitMode == TransitMode.DeckCostOver;
		}

		public override string GetMessage ()
		{
			return go.homeStringList.GetString (HomeUnitOverEnum.Telop);
		}
	}
}
