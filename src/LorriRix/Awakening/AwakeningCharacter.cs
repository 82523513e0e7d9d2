/*
 * Awakening-scene character that caches its child TweenPanels on awake and enables all of them
 * when played. Setting a character shows its extra effect objects for a positive ID and hides them
 * otherwise. Destroying it empties and drops that effect list.
 */
namespace LorriRix.Awakening
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using LorriRix.Gacha;
	
	/// <summary>
	/// 覚醒演出のキャラクター.
	/// </summary>
	public class AwakeningCharacter : EffectCharacterBase
	{
		[SerializeField]
		private List<GameObject> m_charaEffect;
		
		private TweenPanel[] m_tweenPanelList;
		
		protected override void OnAwake()
		{
			m_tweenPanelList = GetComponentsInChildren<TweenPanel>();
		}
		
		private void Start()
		{
		}
		
		/// <summary>
		/// キャラクター削除時.
		/// </summary>
		protected override void OthreDestroy()
		{
			m_charaEffect.Clear();
			// Nulling the list makes later otherSetChar calls skip the loop through its null
			// check.
			m_charaEffect = null;
		}
		
		/// <summary>
		/// キャラクターが決まった時の処理.
		/// 有効なIDの場合のみキャラエフェクトを表示する.
		/// </summary>
		/// <param name="id">キャラクターID.</param>
		protected override void otherSetChar(int id)
		{
			if(m_charaEffect != null)
			{
				foreach(GameObject effect in m_charaEffect)
				{
					effect.SetActive(0 < id);
				}
			}
		}
		
		/// <summary>
		/// エフェクト初期化処理.最初に一回だけ実行される.
		/// </summary>
		protected override void OnInitialize()
		{
		}
		
		/// <summary>
		/// 再生処理.子のTweenPanelを有効にする.
		/// </summary>
		protected override void OtherPlay(bool isAll, string[] playName, bool isCharaSet)
		{
			if(m_tweenPanelList == null)
			{
				return;
			}
			
			if(m_tweenPanelList.Length < 1)
			{
				return;
			}
			
			foreach(TweenPanel panel in m_tweenPanelList)
			{
				panel.enabled = true;
			}
		}
		
		/// <summary>
		/// 遅延再生処理.
		/// </summary>
		/// <param name="ev">再生するイベント.</param>
		private IEnumerator DelayPlay(iTweenEvent ev)
		{
			// Waits one frame unless m_isResetWait is set, and the !ev test stops before playing
			// when the event is missing or destroyed.
			if(!m_isResetWait)
			{
				yield return null;
			}
			
			if(!ev)
			{
				yield break;
			}
			
			ev.Play();
		}
	}
}
