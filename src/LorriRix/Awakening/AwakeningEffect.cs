/*
 * Awakening effect that enables its child TweenPanels when played in parallel and, if rank effects
 * are configured, activates the one chosen by SetRank. Initialize must run before ParallelismPlay,
 * because the panel array is filled there.
 */
namespace LorriRix.Awakening
{
	using UnityEngine;
	using System.Collections.Generic;
	using LorriRix.Gacha;
	
	/// <summary>
	/// 覚醒演出のエフェクト.
	/// </summary>
	public class AwakeningEffect : EventEffectBase
	{
		/// <summary>
		/// ランク別のエフェクト.
		/// </summary>
		[SerializeField]
		private List<GameObject> m_rankEffectList;
		
		/// <summary>
		/// ランクエフェクトを存在有無.
		/// </summary>
		[SerializeField]
		private bool m_isRankEffect;
		
		/// <summary>
		/// 再生するランクエフェクトの番号.
		/// </summary>
		private int m_playRank;
		
		private TweenPanel[] m_tweenPanelList;
		
		[SerializeField]
		private UIButtonMessage m_tapButton;
		
		protected override void OnAwake()
		{
		}
		
		protected override void Initialize()
		{
			m_tweenPanelList = GetComponentsInChildren<TweenPanel>();
		}
		
		protected override void ParallelismPlay()
		{
			if(0 < m_tweenPanelList.Length)
			{
				foreach(var item in m_tweenPanelList)
				{
					item.enabled = true;
				}
			}

			if(!m_isRankEffect)
			{
				return;
			}

			m_rankEffectList[m_playRank].SetActive(true);
		}

		public void SetRank(int rank)
		{
			if(!m_isRankEffect || rank < 0)
			{
				return;
			}

			// Rank 1 maps to index 0 and ranks of 4 or more to index 3, so m_rankEffectList needs
			// four entries; rank 0 also gives index 0.
			m_playRank = Mathf.Clamp(rank - 1, 0, 3);
		}

		private void ButtonEnable()
		{
			m_tapButton.enabled = true;
		}
		private void ButtonDisable()
		{
			m_tapButton.enabled = false;
		}
	}
}
