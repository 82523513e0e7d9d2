/*
 * Holds an inspector list of positions and returns them by index, either wrapped together with
 * this object's transform or as a plain Vector3.
 */
using UnityEngine;
using System.Collections.Generic;

//セットする座標をTweenスクリプトに直接指定するデータ
//Tweenスクリプトからセットする座標が他のObjectのTransformを参照する際は
//Transform型変数へ　なければ座標データ返しながらTransformはthis.transformを参照する

namespace LorriRix.Gacha{
	public class GachaiTweenSetPositionListData : MonoBehaviour
	{
		[SerializeField]
		//立ち絵移動先指定子
		private List<Vector3> positionList = new List<Vector3>();
		
		//リストへのアクセスは禁止
		//指定先を取得
		public Vector3OrTransform GetMoveTo(int index)
		{
			// An index past the end returns an empty Vector3OrTransform; a negative index is not
			// caught here and throws from the list indexer.
			if (index >= positionList.Count)
				return new Vector3OrTransform();

			Vector3OrTransform v3_t = new Vector3OrTransform ();
			v3_t.vector = positionList [index];
			v3_t.transform = this.transform;
			
			return v3_t;
		}

		public Vector3 GetPosition(int index)
		{
			// There is no bounds check, so any out-of-range index throws.
			return positionList [index];
		}
	}
}
