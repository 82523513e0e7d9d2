/*
 * Drives the awakening effect flow: it passes character IDs to the character manager, forwards the
 * rank to the rank effect, and plays the start and result sounds. When an effect plays,
 * OnPlayAction starts the character animations linked to it and turns on skipping, which OnUpdate
 * applies every frame.
 */
namespace LorriRix.Awakening
{
	using UnityEngine;
	using System.Collections.Generic;
	using LorriRix.Gacha;

	using Gacha = LorriRix.Gacha;

	public class AwakeningEffectManager : PartialEffect
	{
		[SerializeField]
		private AwakeningCharacterManager m_charaManager;
		
		[SerializeField]
		private List<Gacha.ConnectionPlayEffectToCharaAnimation> m_connectionList;
		
		[SerializeField]
		private AwakeningEffect m_rankEffect;

		[SerializeField]
		private string m_startSEName;

		[SerializeField]
		private string m_resultStartSEName;

		[SerializeField]
		private List<string> m_resultSENameList;
		
		private int m_rank;
		
		private bool m_isSkip;
		
		protected override void OnStart()
		{
			m_isSkip = false;
		}

		protected override void OnUpdate()
		{
			SkipActive(m_isSkip);
		}

		public void SetMixData(int baseID, int[] materialsID, int resultID)
		{
			// IDs are ordered base, materials, result; base 10 with materials {20, 21} and result
			// 30 gives [10, 20, 21, 30].
			List<int> idList = new List<int>();

			idList.Add(baseID);

			foreach(int id in materialsID)
			{
				idList.Add(id);
			}

			idList.Add(resultID);
			m_charaManager.SetCharactor(idList.ToArray());
		}
		
		protected override void OnPlayAction(EventEffectBase playTarget)
		{
			m_isSkip = true;
			foreach(ConnectionPlayEffectToCharaAnimation connect in m_connectionList)
			{
				// Every connection whose trigger matches is played, so several entries for one
				// effect each set and play their own effect.
				if(connect.TriggerTarget == playTarget)
				{
					m_charaManager.SetEffect(connect.CallEffect);
					m_charaManager.Play();
				}
			}
		}
		
		public void SetRank(int rank)
		{
			m_rank = rank;
			m_rankEffect.SetRank(rank);
		}

		public void PlayStartSE()
		{
			GlobalObject.instance.PlaySE(m_startSEName, "Awakening", 1.0f);
		}

		public void PlayResultStartSE()
		{
			GlobalObject.instance.PlaySE(m_resultStartSEName, "Awakening", 1.0f);
		}

		public void PlayResultSE()
		{
			// Rank 2 plays list entry 1; a rank of 0 or below, or one past the end of the list,
			// falls back to "evolvedresults".
			if(0 < m_rank)
			{
				int resultIndex = m_rank - 1;
				if(resultIndex < m_resultSENameList.Count)
				{
					GlobalObject.instance.PlaySE(m_resultSENameList[resultIndex], "Awakening", 1.0f);
				}
				else
				{
					GlobalObject.instance.PlaySE("evolvedresults", "Awakening", 1.0f);
				}
			}
			else
			{
				GlobalObject.instance.PlaySE("evolvedresults", "Awakening", 1.0f);
			}
		}
	}
}
