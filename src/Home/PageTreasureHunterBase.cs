/*
 * Base for pages driven by a HomeManagerTreasureHunter, kept in _hth, whose hm goes to PageBase.
 */
using UnityEngine;

namespace Home
{
	public class PageTreasureHunterBase : PageBase
	{
		protected HomeManagerTreasureHunter _hth;

		public PageTreasureHunterBase (HomeManagerTreasureHunter hth, Transform root): base(hth.hm, root)
		{
			_hth = hth;
		}
	}
}
