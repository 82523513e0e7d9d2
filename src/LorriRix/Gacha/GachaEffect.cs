/*
 * Plays the rank stages of a gacha effect. SetRank picks an index into m_rankObjList, and
 * ParallelismPlay activates that object and plays its iTween events. RankNext steps one entry
 * further, enables the button and hides the previous object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LorriRix
{
	namespace Gacha
	{
		public class GachaEffect : EventEffectBase {
				
			[SerializeField]
			private UIButtonMessage button;
			[SerializeField]
			private bool m_isRank;
			[SerializeField]
			private int m_rankEffectLength = 1;
			[SerializeField]
			private List<GameObject> m_rankObjList;
			private int m_playRank;
			private bool m_isRankNext;
			
			protected override void OnAwake(){
				m_isRankNext = false;
			}
			
			public void SetRank (int rank) {
				if (!m_isRank) {
					return;
				}
				
				if (rank < 0) {
					return;
				}
				
				// Each rank owns m_rankEffectLength consecutive entries, so rank 2 with length 3
				// starts at index 6, which must fall inside m_rankObjList.
				m_playRank = rank * m_rankEffectLength;
			}
			
			private void RankNext () {
				// m_isRankNext is never cleared here, so only the first call advances.
				if ( !m_isRankNext ) {
					m_isRankNext = true;
					m_playRank++;
					OnButtonEnable();
					StartCoroutine(RankConnecter(m_rankObjList[m_playRank-1]));
				}
			}
			
			private IEnumerator RankConnecter(GameObject before){
				ParallelismPlay();
				// The previous object is hidden one frame after the next one starts activating.
				yield return null;
				
				if(before) before.SetActive(false);
			}

			override protected void Initialize()
			{
				if( button != null ) button.enabled = false;
			}
			
			private void OnButtonEnable(){
				button.enabled = true;
			}
			
			protected override void ParallelismPlay(){
				if (!m_isRank) {
					return;
				}
				
				if (m_rankObjList[m_playRank] == null) {
					return;
				}
				
				StartCoroutine(ActiveRank(m_rankObjList[m_playRank]));
			}
			
			private IEnumerator ActiveRank(GameObject target){
				// Waits for this effect's object and then the target to be active, and stops if
				// the target is destroyed, before playing the target's tweens.
				while(!gameObject.activeSelf){
					yield return null;
				}
				
				if(!target){
					yield break;
				}
				
				target.SetActive(true);
				while(!target.activeSelf){
					yield return null;
					
					if(!target){
						yield break;
					}
				}
				
				var evs = target.GetComponentsInChildren<iTweenEvent>();
				foreach(iTweenEvent ev in evs)
				{
					ev.Play();
				}
			}
		}
	}
}
