/*
 * Base class for special-mission home pages: it passes the hm from the given
 * HomeManagerHunterMission to PageBase and keeps that manager in hhm.
 */
using UnityEngine;

namespace Home
{
	///////////////////////////////////////////////////
	// 特殊ミッションに関するページ処理を行います.
	///////////////////////////////////////////////////
	public class HunterMissionPageBase : PageBase
	{
		protected HomeManagerHunterMission	hhm;

		#region function
		public HunterMissionPageBase(HomeManagerHunterMission hhm, Transform root):base(hhm.hm, root)
		{
			this.hhm = hhm;
		}
		#endregion //function

	}
} //Home
