namespace LorriRix.Awakening
{
	using UnityEngine;
	using LorriRix.Gacha;
	using System.Collections.Generic;
	
	/// <summary>
	/// 覚醒演出のキャラクターマネジメントクラス.
	/// </summary>
	public class AwakeningCharacterManager : EffectCharacterManagerBase
	{
		/// <summary>
		/// エフェクト初期化処理.
		/// </summary>
		protected override void OnInitialize()
		{
		}
		
		/// <summary>
		/// 毎フレーム呼ばれる.
		/// </summary>
		protected override void OnUpdate()
		{
		}

		/// <summary>
		/// キャラクター画像の設定.
		/// </summary>
		public void SetIcon(List<int> setIDList)
		{
		}
	}
}
