/*
 * Shows a gacha character, plus its pair partner when it has one, and plays the iTween events
 * found under it. Awake collects the child EffectReseter and iTweenEvent components, then calls
 * Reset, which disables both characters and reinitialises the effects. SetChara sets up the
 * characters, and after that Play and SetAnimFrame drive the animation.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace LorriRix
{
	namespace Gacha
	{
		public class GachaCharactor : MonoBehaviour {

			[SerializeField]
			private Attacker	m_deformChara;
			[SerializeField]
			private Attacker	m_deformSubChara;
			[SerializeField]
			private UISprite	m_backCircle;
			private EffectReseter[] m_reseterList;
			private iTweenEvent[] m_eventList;

			private bool m_set;
							
			void Awake(){
				m_reseterList = GetComponentsInChildren<EffectReseter>();
				m_eventList = GetComponentsInChildren<iTweenEvent>();
				m_set = false;
				Reset();
			}
			
			/// <summary>
			/// Both characters must be assigned. Once m_set is true, the call returns without
			/// running callback, and Reset does not clear m_set.
			/// </summary>
			public void SetChara(int id, Action callback){
				if (m_deformChara == null || m_set) {
					return;
				}
				if (m_deformSubChara == null || m_set) {
					return;
				}
				
				m_deformChara.enabled = true;
				m_deformChara.charaType = id;
				m_deformChara.dir = Dir16.Down;
				m_deformChara.SetIdleAnim(0);
				
				// A double character shows the sub character as its pair unit, with the two placed
				// 40 units either side of centre; otherwise the sub is disabled and the main sits
				// at the origin.
				if (m_deformChara.isDoubleCharacterMain) {
					m_deformSubChara.enabled = true;
					m_deformSubChara.SetCharaType(true, m_deformChara.unit.pairUnitId);
				}
				
				m_deformSubChara.dir = Dir16.Down;
				m_deformSubChara.SetIdleAnim(0);
				
				if ( !m_deformChara.isDoubleCharacterMain ){
					m_deformSubChara.enabled = false;
					m_deformChara.transform.localPosition = new Vector3 (0f, 0f, 0f);
				} else {
					m_deformChara.transform.localPosition = new Vector3 (-40f, 0f, 0f);
					m_deformSubChara.transform.localPosition = new Vector3 (40f, 0f, 0f);
				}
				
				m_set = true;
				
				if (callback != null) {
					callback();
				}
			}

			public void SetAnimFrame (int frame) {
				if (m_deformChara == null) {
					return;
				}
				if (m_deformSubChara == null) {
					return;
				}
			
				m_deformChara.SetIdleAnim(frame);
				m_deformSubChara.SetIdleAnim(frame);
			}
			
			public void CharaEnable(bool active){
				m_deformChara.enabled = active;
				// Both characters become fully transparent, whatever value active has.
				m_deformChara.chara.color = new Color (1f, 1f, 1f, 0f);
				m_deformSubChara.enabled = active;
				m_deformSubChara.chara.color = new Color (1f, 1f, 1f, 0f);
			}
			
			public void Play (){
				foreach (iTweenEvent ev in m_eventList) {
					ev.Play();
				}
			}

			public void Play (string playName, int maxDraw) {
				foreach (iTweenEvent ev in m_eventList) {
					if (ev.tweenName != playName) {
						continue;
					}
					
					// For the GetPos tween, the position for maxDraw is written into the event's
					// values before it plays, replacing any earlier one.
					if (playName == "GetPos") {
						Dictionary<string, System.Object> dic = ev.Values;
						Vector3 pos = ev.GetComponent<GachaiTweenSetPositionListData>().GetPosition(maxDraw);
						if (dic.ContainsKey("position")) {
							dic["position"] = pos;
						} else {
							dic.Add("position", pos);
						}
						ev.Values = dic;
					}
					
					ev.Play();
				}
			}
			
			public void Reset(){
				// Does nothing unless the reseter list and both characters are present.
				if (m_reseterList == null || m_deformChara == null) {
					return;
				}
				
				if (m_reseterList == null || m_deformSubChara == null) {
					return;
				}
				
				m_deformChara.enabled = false;
				m_deformSubChara.enabled = false;
				foreach (EffectReseter reset in m_reseterList) {
					reset.Initialize();
				}
			}
		}
	}
}
