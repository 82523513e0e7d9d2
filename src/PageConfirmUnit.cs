using UnityEngine;
/*
このスクリプトはHomeManagerの部分クラスです。
非同期用のスクリプトも兼ねています。
*/
using ParameterIndex = System.Int32;

//-----------------------------------------------
public partial class HomeManager
{
	private partial class PageConfirmUnit : Home.PageBase
	{
		/// <summary>
		/// Edit mode shows the edit telop; every other type shows the general one.
		/// </summary>
		public Type type = Type.Edit;

		public PageConfirmUnit(HomeManager hm, Transform root) : base(hm, root)
		{
		}

		public override bool isOnTransitMode(TransitMode transitMode)
		{
			return transitMode == TransitMode.ConfirmUnit;
		}

		//表示するテロップ
		public override string GetMessage()
		{
			// Other types, such as EvoMix, share one telop.
			if (type == Type.Edit)
			{
				return go.homeStringList.GetString(HomeUnitConfirmEnum.Telop_Edit);
			}
			return go.homeStringList.GetString(HomeUnitConfirmEnum.Telop_Other);
		}

	}
}
