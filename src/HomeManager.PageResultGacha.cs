/*
 * Runs the gacha result screen as a frame-driven state machine. Start resets the state unless the
 * page is coming back from a unit detail view; it records which drawn units are new and sets the
 * title and balance labels for the draw type. Update clears old icons, builds a face-down card and
 * unit per drawn member, and then reveals them one at a time. Each reveal waits on flash tweens
 * and on a new-unit effect before the next draw. A new unit opens the unit detail page
 * mid-sequence and the reveal carries on after returning. At the end the OK button replaces skip,
 * and a long press on an icon opens its details.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class HomeManager : CYSAREX.Singleton<HomeManager>
{
	partial class PageResultGacha : Home.PageBase
	{
		/// <summary>フェイズ用ラベル</summary>
		public enum Phase
		{
			DrawWait,
			Draw,
			DrawAfterWait,
			DrawEnd,
		}

		/// <summary>Initialize</summary>
		public override void Start()
		{
			base.Start();
			hm.isTabEnabled = false;

			if (!m_isDetail)
			{
				m_isSkip = false;
				ChangePhase( Phase.DrawWait );

                //ここでNewかどうかを判定しておく(ボタンのシーク時にはヘルパー関数化して重ねられるかも)
                if (newStates == null)
                {
                    newStates = new List<bool>();
                }
                newStates.Clear();
				// New flags are taken once here, before the icons exist, so the reveal and the NEW
				// badges use the same values throughout.
				for(int ii = 0; ii < hm.gachaMemberInfos.Count; ++ii )
				{
                    var new_flag = HomeGachaResultIsNewChecker.Instance.GetIsNew(hm.gachaMemberInfos[ii].unitId);
                    newStates.Add(new_flag);
				}

				// Saves the root's position and moves it to ICON_SET_ROOT_POS while the icons are
				// built; CreateIcon moves it back. OK stays disabled and skip enabled until
				// DrawEnd.
				cacheRootPos = hm.gachaResultData.UnitRoot.localPosition;
				hm.gachaResultData.UnitRoot.localPosition = ICON_SET_ROOT_POS;
				hm.gachaResultData.okButtonCollider.SetActive( false );
				hm.gachaResultData.skipButtonCollider.SetActive( true );
			}
			m_isDetail = false;

			switch( hm.gachaType )
			{
			case HomeManager.GachaType.Point:
				hm.gachaResultData.TitleLabel.text = hm.go.homeStringList.GetString( HomeGachaEnum.Title_ResultFriendTitle );
				hm.gachaResultData.PointLabel.text = string.Format( hm.go.homeStringList.GetString( HomeGachaEnum.Msg_ResultFriendPoint ), this.go.playerInfo.friendPoint );
				break;
			case HomeManager.GachaType.Rare:
				hm.gachaResultData.TitleLabel.text = hm.go.homeStringList.GetString( HomeGachaEnum.Title_ResultPremiumTitle );
				hm.gachaResultData.PointLabel.text = string.Format( hm.go.homeStringList.GetString( HomeGachaEnum.Msg_ResultGem ), Mathf.Min( go.playerInfo.gem, go.playerParamInfo.maxGem ) );
				break;
			case HomeManager.GachaType.Event:
				hm.gachaResultData.TitleLabel.text = hm.go.homeStringList.GetString( HomeGachaEnum.Title_ResultEventTitle );
				hm.gachaResultData.PointLabel.text = string.Format( hm.go.homeStringList.GetString( HomeGachaEnum.Msg_ResultGem ), Mathf.Min( go.playerInfo.gem, go.playerParamInfo.maxGem ) );
				break;
			}
		}

		/// <summary>Update</summary>
		public override void Update()
		{
			base.Update();

			if (!isOn) return;
			if (m_isDetail) return;
			if (m_isEffected) return;

			if( isTweenActive() )
			{
				return;
			}

			phaseFrame++;

			switch( phase )
			{
			case Phase.DrawWait:
				// The old icons are destroyed on frame 1 and the new ones built on frame 5, so
				// Destroy has completed before the new children are added.
				if( phaseFrame == 1 )
				{
					DeleteChildren( hm.gachaResultData.UnitRoot );
				}
				if( phaseFrame == 5 )
				{
					CreateIcon( hm.gachaMemberInfos.Count );
				}
				if( phaseFrame == maxDeleteCount )
				{
					phaseTime = 0;
					drawUnitNum = 0;
					ChangePhase( Phase.Draw );
				}
				break;
			case Phase.Draw:
			{
				// Counts down the wait set by the previous reveal before revealing the next unit.
				if (phaseTime > 0)
				{
					phaseTime -= Time.deltaTime;
				}
				else
				{
					// Both draw paths set m_isEffected, which pauses Update until the reveal's end
					// callback clears it; they return the wait time before the next reveal.
					if (!m_isSkip)
						nextPhaseTime = DrawGetCharaIcon(drawUnitNum);
					else
						nextPhaseTime = SkipDrawCharaIcon(drawUnitNum);
					phaseFrame = 0;
					drawUnitNum++;
					ChangePhase(Phase.DrawAfterWait);
				}
			}
				break;
			case Phase.DrawAfterWait:
				// Waits for the reveal to finish: the flag is set at once for units that are not
				// new, and only when the new-get effect ends for new ones.
				if (m_isNewEffect)
				{
					phaseTime = nextPhaseTime;
					nextPhaseTime = 0;
					// A new unit opens its detail page; the next reveal starts only after
					// returning, because m_isDetail blocks Update.
					if (m_isNew)
					{
						m_isDetail = true;
						hm.TransitTo( TransitMode.UnitDetail );
					}
					if (drawUnitNum >= hm.gachaMemberInfos.Count)
					{
						ChangePhase( Phase.DrawEnd );
					}
					else
					{
						ChangePhase( Phase.Draw );
					}
				}
				break;
			case Phase.DrawEnd:
				// Runs once: after OK is enabled, its activeSelf check stops it from repeating.
				if (!m_isDetail && !isTweenActive() && hm.gachaResultData.okButtonCollider.activeSelf == false)
				{
					hm.gachaResultData.okButtonCollider.SetActive( true );
					hm.gachaResultData.skipButtonCollider.SetActive( false );
				}
				break;
			}

			EffectUpdate();
		}

		/// <summary>
		/// Ticks every effect and destroys each auto-remove effect whose MyUpdate returns false,
		/// which releases the wait in DrawAfterWait. Effects added through AddEffect are held in
		/// newEffects and merged only after the loop, so the list is never changed while it is
		/// being iterated.
		/// </summary>
		private void EffectUpdate()
		{
			// 終了エフェクトの削除処理
			foreach (var effect in effects)
			{
				bool result = effect.MyUpdate();
				if (effect.isAutoRemove)
				{
					if (!result)
					{
						// 再生終了したら削除対象へ
						removeEffects.Add(effect);
						GameObject.Destroy(effect.gameObject);
						m_isNewEffect = true;
					}
				}
			}

			// 削除対象、追加対象を更新する。
			foreach (var removeEffect in removeEffects)
			{
				effects.Remove(removeEffect);
			}
			effects.AddRange(newEffects);

			newEffects.Clear();
		}


		/// <summary>
		/// キャラクターの表示演出
		/// </summary>
		/// <param name='index'>
		/// 場所のindex値
		/// </param>
		/// <param name='isNew'>
		/// New新規ガチャかどうか
		/// </param>
		private void DrawIcon(System.Action changeCallback, System.Action endCallback, int index, bool isNew = false)
		{
			// Reveals the unit when the card flash peaks, in addition to any sound the caller's
			// callback plays.
			changeCallback += delegate
			{
				units[index].gameObject.SetActive(true);
			};

			// Runs only for new units: spawns the new-get effect at the card's root, in front of
			// it at z -5, and plays the first action of the effect's animation.
			System.Action effectCallback =delegate
			{
				var summonEffect = GameObjectExtension.Instantiate<CharaAnimEffect>(hm.resultGachaNewGetEffectPrefab, roots[index].transform, new Vector3(0f, 0, -5f));
				if (summonEffect.sprite != null) {
					var effectInfo = go.GetEffectCharaInfo(NEW_GET_EFFECT_ID);
					if (effectInfo != null) {
						summonEffect.sprite.atlas = go.atlasBlend;
					}
				}
				string actionName = null;
				if (actionName == null) {
					var chara = go.GetEffectCharaAnim2(NEW_GET_EFFECT_ID);
					if (chara != null) {
						var action = chara.actions[0];
						actionName = action.name;
					}
				}

				summonEffect.Init(NEW_GET_EFFECT_ID, actionName, Color.white, 50f, CharaAnimEffect.Usage.Home);
				AddEffect(summonEffect);
			};

			// Runs the reveal as a coroutine on HomeManager, so it advances each frame alongside
			// Update.
			hm.StartCoroutine(
				DrawIconCoroutine(
					changeCallback, endCallback,
					effectCallback, index, isNew
				)
			);
		}

		/// <summary>
		/// キャラクター表示用のコルーチン
		/// </summary>
		/// <returns>The icon coroutine.</returns>
		/// <param name="index">位置のINDEX値</param>
		/// <param name="isNew">New新規かどうか</param>
		private IEnumerator DrawIconCoroutine(System.Action changeCallback, System.Action endCallback, System.Action newActionCallback, int index, bool isNew)
		{
			// Two stages, each waiting on the card's flash tween. At the peak of the flash the
			// change callback runs and the card icon is hidden; the end flash then calls
			// endCallback when it finishes.
			var isActive = false;
			var target = cards[index];
			isActive = true;

			target.StartFlash();
			target.flashTween.onFinished = delegate(UITweener tween) {
				if (changeCallback != null)
				{
					changeCallback();
				}
				target.EnableIcon(false);
				isActive = false;
			};
			while (isActive) yield return null;

			isActive = true;
			target.EndFlash();

			target.flashTween.onFinished = delegate(UITweener tween) {
				if (endCallback != null)
				{
					endCallback();
				}
				isActive = false;
			};

			// The new-unit effect starts as the end flash begins, without waiting for that tween
			// to finish.
			if (!isNew) { yield break; }
			if (newActionCallback != null)
			{
				newActionCallback();
			}
		}

		/// <summary>
		/// エフェクト追加
		/// </summary>
		/// <param name="effect">Effect.</param>
		private void AddEffect( EffectBase effect )
		{
			if( effect == null )
			{
				return;
			}
			newEffects.Add( effect );
		}
		/// <summary>カードのアイコン作成</summary>
		private void CreateIcon(int length)
		{
			if(cards == null)
			{
				cards = new List<RewardSprite>();
			}
			if (_units == null)
			{
				_units = new List<MUnit>();
			}
			if (_roots == null)
			{
				_roots = new List<GameObject>();
			}

			cards.Clear();
			_units.Clear();
			_roots.Clear();

			for(int ii = 0; ii < length; ++ii)
			{
				roots[ii] = ConversionNGUITools.AddChild(hm.gachaResultData.UnitRoot.gameObject);
				roots[ii].transform.localPosition = new Vector3( 120 + (ii % 5) * 100, -((ii/5))*100, -1);

				var reward = hm.InstantiateObject<RewardSprite>(hm.mo.rewardCardSpritePrefab, roots[ii].transform, new Vector3(x: 0, y: 0, z: -11) );
				reward.SetRank(go.GetUnit(hm.gachaMemberInfos[ii].unitId).rare);
				reward.ResetFlash();

				cards.Add(reward);

				units[ii] = GameObjectExtension.Instantiate<MUnit>(hm.sUnitPrefab, roots[ii].transform, Vector3.zero);
				units[ii].SetCharaType(false, hm.gachaMemberInfos[ii].unitId);
				units[ii].level = -1;
				// Uses the flags from Start, so newStates must have an entry for every member.
				units[ii].SetNew(newStates[ii], -15f);
				var buttonMsg = units[ii].GetComponent<UIButtonMessage>();
				// Sends icon presses to HomeManager's OnPressGachaResultUnit.
				buttonMsg.target = hm.gameObject;
				buttonMsg.functionName = "OnPressGachaResultUnit";
			}
			hm.gachaResultData.UnitRoot.localPosition = cacheRootPos;
		}

		/// <summary>アイコンの削除</summary>
		private void DeleteChildren( Transform t )
		{
		  // Walks backwards from the last child and destroys every icon root under the transform.
		  for (int i = t.childCount - 1; i >= 0; i--)
			{
				UnityEngine.Object.Destroy( t.GetChild(i).gameObject );
			}
		}


		/// <summary>
		/// Normal reveal. A unit that is not new waits for the length of the cut-in sound, which
		/// plays at the flash peak, and may continue at once. A new unit waits 0.6 s, plays a sound
		/// chosen by rarity, and prepares its detail data in the end callback so that DrawAfterWait
		/// can open UnitDetail.
		/// </summary>
		private float DrawGetCharaIcon( int drawNum)
		{
			float nextTime = 0f;
			int cacheDrawNum = drawNum;
			System.Action changeCallback = null;
			System.Action endCallback = null;
			m_isEffected = true;

			if (!newStates[cacheDrawNum])
			{
				nextTime = GlobalObject.instance.SeLength("add_cutin05");
				m_isNewEffect = true;
				m_isNew = false;
				changeCallback = delegate {
					//このタイミングでSEを鳴らす
					GlobalObject.instance.PlaySE("add_cutin05", "Gacha", 1.0f);
				};
				endCallback = delegate {
					m_isEffected = false;
				};
				DrawIcon(changeCallback, endCallback, cacheDrawNum);
			}
			else
			{
				nextTime = 0.6f;
				m_isNewEffect = false;
				m_isNew = true;
				changeCallback = delegate {
					ResultGachaPlaySe(GlobalObject.instance.GetUnit(hm.gachaMemberInfos[cacheDrawNum].unitId).rare);
				};
				endCallback = delegate {
					var unit = units[cacheDrawNum];
					hm.unitDetailMemberInfo = new MemberInfo( unit.charaType, hm.gachaMemberInfos[cacheDrawNum].level );
					hm.unitDetailMemberInfo.selfPairId = unit.GetSelfPairId;
					// Makes the detail page return to this result screen.
					hm.unitDetailBackTransitMode = TransitMode.ResultGacha;
					m_isEffected = false;
				};
				DrawIcon(changeCallback, endCallback, cacheDrawNum, true);
			}

			return nextTime;
		}

		/// <summary>
		/// Skip reveal. It matches the normal reveal except that for units that are not new the
		/// cut-in sound plays at once, the wait is SKIP_SPACE_TIME, and only the unit activation
		/// runs at the flash peak. New units still go through the full path, including their detail
		/// page.
		/// </summary>
		private float SkipDrawCharaIcon(int drawNum)
		{
			float nextTime = 0f;
			int cacheDrawNum = drawNum;
			System.Action changeCallback = null;
			System.Action endCallback = null;
			m_isEffected = true;

			if (!newStates[cacheDrawNum])
			{
				GlobalObject.instance.PlaySe("add_cutin05");//このタイミングでSEを鳴らす
				nextTime = SKIP_SPACE_TIME;
				m_isNewEffect = true;
				m_isNew = false;
				endCallback = delegate {
					m_isEffected = false;
				};
				DrawIcon(changeCallback, endCallback, cacheDrawNum);
			}
			else
			{
				nextTime = 0.6f;
				m_isNewEffect = false;
				m_isNew = true;
				changeCallback = delegate {
					ResultGachaPlaySe(GlobalObject.instance.GetUnit(hm.gachaMemberInfos[cacheDrawNum].unitId).rare);
				};
				endCallback = delegate {
					var unit = units[cacheDrawNum];
					hm.unitDetailMemberInfo = new MemberInfo( unit.charaType, hm.gachaMemberInfos[cacheDrawNum].level );
					hm.unitDetailMemberInfo.selfPairId = unit.GetSelfPairId;
					hm.unitDetailBackTransitMode = TransitMode.ResultGacha;
					m_isEffected = false;
				};
				DrawIcon(changeCallback, endCallback, cacheDrawNum, true);
			}
			return nextTime;
		}

		/// <summary>ガチャ結果画面で鳴らすSEの再生。通常のPlaySESEを使うとキャンセルされる</summary>
		private void ResultGachaPlaySe(int rare)
		{
			// Rarity tiers: 1 or lower, 2 to 3, and 4 or higher each play a different sound.
			if (rare <= 1) {
				GlobalObject.instance.PlaySE("get_character", "Gacha", 1.0f);
			} else if (rare <= 3) {
				GlobalObject.instance.PlaySE("get_rare_character", "Gacha", 1.0f);
			} else {
				GlobalObject.instance.PlaySE("get_special_character", "Gacha", 1.0f);
			}
		}

		/// <summary>
		/// Accepted only at DrawEnd. It finds the pressed icon's index and arms HomeManager's
		/// long-press handling, which later calls OnLongPress.
		/// </summary>
		public void OnPress(MUnit unit)
		{
			if( phase != Phase.DrawEnd )
			{
				return;
			}

			for(int i = 0; i < units.Length; i++)
			{
				if( units[i].charaType >= 0 && units[i] == unit )
				{
					resultGachaSelectedIndex = i;
					hm.isLongPressStart = true;
					hm.longPressCallBack = hm.OnLongPressResultGacha;
					break;
				}
			}
		}

		/// <summary>
		/// OKボタン
		/// </summary>
		/// <returns><c>true</c>, if press ok was oned, <c>false</c> otherwise.</returns>
		public bool OnPressOK()
		{
			if( !IsPressOK() )
			{
				return false;
			}

			hm.isTabEnabled = true;
			hm.TransitTo(TransitMode.Gacha);
			go.PlaySe(SeName.button_select);

			return true;
		}

		/// <summary>
		/// OKボタンが押せるかどうか
		/// </summary>
		/// <returns><c>true</c>, if press ok is, <c>false</c> otherwise.</returns>
		public bool IsPressOK()
		{
			return phase == Phase.DrawEnd;
		}

		/// <summary>
		/// スキップボタン
		/// </summary>
		/// <returns><c>true</c>, if press skip was oned, <c>false</c> otherwise.</returns>
		public bool OnPressSkip()
		{
			if( !IsPressSkip() )
			{
				return false;
			}

			IsSkip = true;
			go.PlaySe(SeName.button_ok);

			return true;
		}

		/// <summary>
		/// スキップボタンが押せるかどうか
		/// </summary>
		/// <returns><c>true</c>, if press skip is, <c>false</c> otherwise.</returns>
		public bool IsPressSkip()
		{
			if( phase == Phase.DrawEnd )
			{
				return false;
			}
			if( IsDrawEnd )
			{
				return false;
			}
			if( IsSkip )
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 長押し
		/// </summary>
		public void OnLongPress()
		{
			var unit = units[resultGachaSelectedIndex];
			hm.unitDetailMemberInfo = new MemberInfo( unit.charaType, hm.gachaMemberInfos[resultGachaSelectedIndex].level );
			hm.unitDetailMemberInfo.selfPairId = unit.GetSelfPairId;
			hm.unitDetailBackTransitMode = TransitMode.ResultGacha;
			hm.TransitTo(TransitMode.UnitDetail);
			m_isDetail = true;
		}
	}
}
