/*
このスクリプトはHomeManagerの部分クラスです。
非同期用のスクリプトも兼ねています。
*/
using ParameterIndex = System.Int32;
using UnityEngine;

//-----------------------------------------------
public partial class HomeManager
{
    private class PageUnitDetail : Home.PageBase
    {
        public PageUnitDetail(HomeManager hm, Transform root) : base(hm, root)
        {
        }

        public override bool isOnTransitMode(TransitMode transitMode)
        {
            // The page is active only for TransitMode.UnitDetail.
            return transitMode == TransitMode.UnitDetail;
        }

		//表示するテロップ
        public override string GetMessage()
        {
            return go.homeStringList.GetString(HomeUnitDetailEnum.Telop);
        }

        //-----------------------------------------------
        //開始
        public override void Start()
        {
            base.Start();

            //UIの設定
            hm.UpdateNew(hm.unitDetailMemberInfo);
            hm.unitDetail.InitChangeDoubleCharaButton(hm.unitDetailMemberInfo);
            hm.unitDetail.SetMember(hm.unitDetailMemberInfo, -1);
			hm.unitDetail.SetView(hm.previousTransitMode, hm.pageViewUnit.type);
        }
    }
}
