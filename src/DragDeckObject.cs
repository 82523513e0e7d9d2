/*
 * Builds a floating copy of one deck slot, or of a slot and its paired slot, that follows a touch
 * vertically while decks are rearranged. While it is held, the source slots are dimmed. Create
 * clones the slots under a new root, snapshots their members, computes the vertical drag limits
 * and routes the current touch to the new component. OnDrag moves the root and calls ReflectDeck,
 * which writes preview members into the real slots. OnPress(false) restores panel alpha, destroys
 * the copy and runs Drop or EndPress. Whenever a preview or drop is cancelled, members are
 * restored from the snapshots taken in Create.
 */
using System;
using UnityEngine;
using CYSAREX;

/*!
	@brief ドラッグ中に表示するためのキャラクターファイル
 */
public class DragDeckObject : IgnoreTimeScale
{
	/*!
		@brief	ドラッグ中に表示するためのキャラクターを生成する
		@param[in] parent
		@param[in] itemList
		@param[in] target
		@param[in] pairDeckIndex
	 */
	public static DragDeckObject Create(Transform parent, DeckUnitController[] itemList, DeckUnitController target, DeckUnitController pairTarget, int pairDeckIndex)
	{
		DeckUnitController baseDeck = null;
		DeckUnitController pairBaseDeck = null;
		bool isDoubleChara = false;
		bool isSelectedSubDeck = false;

		if (pairTarget != null) {
			isDoubleChara = true;

			// The slot with the lower DeckId becomes the base and anchors the root.
			// isSelectedSubDeck records that the touched slot was the other one, and OnDrag uses
			// it to offset the pointer by DeckInterval.
			if (target.DeckId < pairTarget.DeckId) {
				baseDeck = target;
				pairBaseDeck = pairTarget;
			} else {
				baseDeck = pairTarget;
				pairBaseDeck = target;
				isSelectedSubDeck = true;
			}
		} else {
			baseDeck = target;
			pairBaseDeck = null;
		}
		
		GameObject parentObject = new GameObject("DragRoot");
		parentObject.transform.parent = parent;
		parentObject.transform.position = baseDeck.transform.position;
		// Only the local z is changed, so the root keeps the base slot's x and y; the clones below
		// sit at local z 0 relative to it.
		parentObject.transform.localPosition = parentObject.transform.localPosition.SetZ(-50);
		parentObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

		// Cloning happens before the source panels are dimmed, so the copy keeps its panel alpha.
		// The source slots drop to 0.75 until OnPress(false) sets them back to 1.
		GameObject inst = GameObject.Instantiate(baseDeck.gameObject) as GameObject;
		GameObject pairInst = null;
		inst.transform.parent = parentObject.transform;
		inst.transform.position = parentObject.transform.position;
		inst.transform.localPosition = inst.transform.localPosition.SetZ(0);
		inst.transform.rotation = baseDeck.transform.rotation;
		inst.transform.localScale = baseDeck.transform.localScale;
		
		//ドラッグオブジェを半透明に
		DragDeckObject.SetPanelAlpha(baseDeck, 0.75f);
		
		if (pairBaseDeck != null) {
			pairInst = GameObject.Instantiate(pairBaseDeck.gameObject) as GameObject;
			pairInst.transform.parent = parentObject.transform;
			// The pair copy keeps the same world offset from the base copy that the real pair slot
			// has from the real base slot.
			pairInst.transform.position = parentObject.transform.position + (pairBaseDeck.transform.position - baseDeck.transform.position);
			pairInst.transform.localPosition = pairInst.transform.localPosition.SetZ(0);
			pairInst.transform.rotation = pairBaseDeck.transform.rotation;
			pairInst.transform.localScale = pairBaseDeck.transform.localScale;
			
			//ドラッグオブジェを半透明に
			DragDeckObject.SetPanelAlpha(pairBaseDeck, 0.75f);
		}

		DragDeckObject component = parentObject.gameObject.AddComponent<DragDeckObject>();
		component.IsSelectedSubDeck = isSelectedSubDeck;
		component.DeckInterval = 0.0f;

		// Colliders on the copies are switched off so that the hit OnDrag passes to ReflectDeck
		// comes from colliders outside the dragged copy.
		foreach (Collider collider in component.GetComponentsInChildren<Collider>()) {
			collider.enabled = false;
		}
		inst.GetComponent<Collider>().enabled = false;
		if (pairInst != null) {
			pairInst.GetComponent<Collider>().enabled = false;
		}

		component.ItemList = itemList;
		component.BaseDeck = baseDeck;
		// DefaultMember is a cloned snapshot of the base slot's member, or null for an empty slot,
		// taken before ReflectDeck starts writing previews into that slot. Drop and ReflectDeck
		// restore it on cancel and hand it to the target slot on a swap.
		component.DefaultMember = baseDeck.Member != null ? baseDeck.Member.Clone() : null;
		component.Trans = component.transform;
		component.CurrentSelect = null;

		component.CopyDeck = inst.GetComponent<DeckUnitController>();
		component.CopyDeck.ResetSrt();
		component.CopyDeck.MaskSprite.enabled = true;
		component.CopyDeck.CopyDragObject(baseDeck);

		component.SubCopyDeck = null;
		if (pairInst != null) {
			component.SubCopyDeck = pairInst.GetComponent<DeckUnitController>();
			component.SubCopyDeck.ResetSrt();
			component.SubCopyDeck.MaskSprite.enabled = true;
			component.SubCopyDeck.CopyDragObject(pairBaseDeck);
		}
		
		// Starting with CurrentSelect on the base slot means a release without hovering another
		// slot goes through Drop's first branch to EndPress.
		component.CurrentSelect = baseDeck;

		// ResetLimiter reads Trans and ItemList, so it must run after both are assigned above.
		component.ResetLimiter(isDoubleChara);

		// OnPress(true) records the press point and builds the drag plane; nothing in the press
		// path reads the pair fields stored after it.
		component.OnPress(true);

		// ペアデッキの情報を記録
		component.PairDeckIndex = pairDeckIndex;
		// In pair mode (PairDeckIndex >= 0), ReflectDeck and Drop use BaseDeckPairTarget and
		// DefaultMemberPairTarget, which are only filled when a pair slot was passed in.
		component.BaseDeckPairTarget = pairBaseDeck;
		component.CurrentSelectPairTarget = null;
		if (pairBaseDeck != null) {
			component.DefaultMemberPairTarget = pairBaseDeck.Member != null ? pairBaseDeck.Member.Clone() : null;
		}

		// Assigning the pressed object hands the ongoing touch to this component, so NGUI sends
		// the following OnDrag and the release OnPress(false) here.
		UICamera.currentTouch.pressed = component.gameObject;

		return component;
	}
	
	/// <summary>
	/// LateUpdate eases the root's scale toward this 1.1 enlargement.
	/// </summary>
	private static readonly Vector3 TARGET_SCALE = Vector3.one * 1.1f;
	
	MemberInfo DefaultMember { get; set; }

	DeckUnitController BaseDeck { get; set; }
	DeckUnitController CopyDeck { get; set; }
	DeckUnitController SubCopyDeck { get; set; }
	
	DeckUnitController[] ItemList { get; set; }
	DeckUnitController CurrentSelect { get; set; }
	
	float MinY { get; set; }
	float MaxY { get; set; }

	Attr AttrStat { get; set; }
	Plane Plate { get; set; }
	Vector3 Momentum { get; set; }
	Vector3 LastPos { get; set; }
	Transform Trans { get; set; }

	// タイマー
	CYSAREX.InternalTimer m_InternalTimer;


	// ペアデッキ情報
	int PairDeckIndex { get; set; }
	MemberInfo DefaultMemberPairTarget { get; set; }
	DeckUnitController BaseDeckPairTarget { get; set; }
	DeckUnitController CurrentSelectPairTarget { get; set; }

	/// <summary>
	/// Pair mode is on whenever Create was given a non-negative pair deck index.
	/// </summary>
	private bool IsPairDeckChange {
		get {
			return PairDeckIndex >= 0;
		}
	}
	
	private bool IsSelectedSubDeck { get; set;}
	
	/// <summary>
	/// Set by ResetLimiter for a pair; stays 0 for a single slot, so OnDrag then adds nothing.
	/// </summary>
	private float DeckInterval { get; set; }

	/// <summary>
	/// Keeps the select sound to one play while the pointer stays over a slot whose
	/// double-character member can't be placed in single mode, instead of playing on every drag
	/// event.
	/// </summary>
	private bool playedSe { get; set; }

	static void SetPanelAlpha(DeckUnitController target, float alpha) {
		UIPanel[] panelList = target.GetComponentsInChildren<UIPanel>();
		foreach (UIPanel panel in panelList) {
			panel.alpha = alpha;
		}
	}

	/// <summary>
	/// Both limits start at the root's y and widen to the lowest and highest y among ItemList. For
	/// a pair, the y gap between the slots with DeckId 0 and 2 raises MinY. For example, slots at
	/// 1.0 (id 0) and 0.6 (id 2) with a lowest of 0.2 give DeckInterval 0.4 and MinY 0.6, capped at
	/// MaxY. A missing id counts as y 0.
	/// </summary>
	void ResetLimiter(bool isDoubleChara) {
		Vector3 vPos = Trans.position;
		float yPos = vPos.y;
		MaxY = yPos;
		MinY = yPos;

		float pos = 0.0f;
		float subPos = 0.0f;
		foreach (DeckUnitController unit in ItemList) {
			if(unit.DeckId == 0) {
				pos = unit.transform.position.y;
			} else if(unit.DeckId == 2) {
				subPos = unit.transform.position.y;
			}
			if (unit.transform.position.y < MinY) {
				MinY = unit.transform.position.y;
			} else if (unit.transform.position.y > MaxY) {
				MaxY = unit.transform.position.y;
			}
		}

		if (isDoubleChara) {
			this.DeckInterval = pos - subPos;
			MinY += this.DeckInterval;
			if (MinY >= MaxY) {
				MinY = MaxY;
			}
		}
	}

	void StartDragging() {
		SetAttr(Attr.Drag);
	}
	/// <summary>
	/// Runs Drop after clearing the drag flag; OnPress(false) calls it only once a drag has
	/// started.
	/// </summary>
	public void EndDragging() {
		ResetAttr(Attr.Drag);
		Drop();
	}
	/// <summary>
	/// Ends the interaction without a committed swap: plays the cancel sound and tells the home
	/// manager the swipe was released.
	/// </summary>
	public void EndPress () {
		GlobalObject.instance.PlaySe(SeName.button_cancel);
		Singleton<HomeManager>.Instance.OnReleaseSwipeDeck();
	}
	void Drop() {
		// Releasing with no slot selected, or back over the original slot, only ends the press.
		if (CurrentSelect == null || CurrentSelect == BaseDeck) {
			this.EndPress();
			return;
		}
		
		UICamera.selectedObject = null;

		// ドロップできない組合せの場合は、終了する
		bool isCancel = false;
		// Cancel rules: in single mode, any drop of a double character is refused. In pair mode, a
		// drop onto the same combination is refused. So is a single-member target with no pair
		// slot, or an empty target with DeckId 4.
		if (CurrentSelect.Member != null) {
			if (IsPairDeckChange) {
				// ペアがいるキャラの場合
				if (CurrentSelect.Member.IsDoubleCharacter()) {
					// ペア変更
					if(Singleton<HomeManager>.Instance.IsSameCombi(CurrentSelect, BaseDeck)) {
						isCancel = true;
					}
				} else {
					// ペアがいないキャラは通常入れ替えだが、キャンセルすべき
					if (CurrentSelectPairTarget == null) {
						isCancel = true;
					}
				}
			} else {
				// ペアなしデッキにペアキャラをドロップ
				if(CurrentSelect.Member.IsDoubleCharacter()) {
					isCancel = true;
				}
			}
		} else {
			if (IsPairDeckChange) {
				// ペア変更
				if(Singleton<HomeManager>.Instance.IsSameCombi(CurrentSelect, BaseDeck)) {
					isCancel = true;
				} else if (CurrentSelect.DeckId == 4) {
					//ヘルプでキャンセルの場合
					isCancel = true;
				}
			}
		}

		if (isCancel == true) {
			// ReflectDeck has been writing previews into the real slots, so a cancel writes the
			// snapshots back.
			BaseDeck.SetMember(this.DefaultMember);
			if (IsPairDeckChange) {
				BaseDeckPairTarget.SetMember(this.DefaultMemberPairTarget);
			}
			//press時に変えたフラグをキャンセル時はrelease時に変えるようにするための処理
			playedSe = false;
			this.EndPress();
			return;
		}
		
		// 入れ替え先のメンバー <> 入れ替える元のメンバー
		// シンプルな入れ替え
		// < ペアキャラデッキ変更 >
		// ペアなしデッキ入れ替え 通常ドロップ
		// ペアありデッキ入れ替え 通常ドロップ
		// ペアありデッキとペアなしデッキの入れ替え
		// ペアデッキ間でデッキを入れ替え
		
		bool isDropAbort = false;
		bool isDeckSwapped = false;

		if (IsPairDeckChange) {
			// ペアデッキ変更
			if (BaseDeck.DeckId + CurrentSelect.DeckId == 3) {
				isDeckSwapped = true;
			}
		} else {
			// ペアなしデッキ
			BaseDeck.SetMember(CurrentSelect.Member);
			CurrentSelect.SetMember(this.DefaultMember);
			Singleton<HomeManager>.Instance.OnSwipeDeck(BaseDeck, CurrentSelect);
			isDropAbort = true;
		}

		if (!isDropAbort) {
			if (!isDeckSwapped) {
				// ドロップ先のデッキにあったノーマルキャラと自キャラを交換
				BaseDeck.SetMember(CurrentSelect.Member);
				CurrentSelect.SetMember(this.DefaultMember);
				Singleton<HomeManager>.Instance.OnSwipeDeck(BaseDeck, CurrentSelect);
				// バディペアも交換
				BaseDeckPairTarget.SetMember(CurrentSelectPairTarget.Member);
				CurrentSelectPairTarget.SetMember(this.DefaultMemberPairTarget);
				Singleton<HomeManager>.Instance.OnSwipeDeck(BaseDeckPairTarget, CurrentSelectPairTarget);

			} else {
				// ペアがいるキャラをペアがいるキャラデッキに移動したので、デッキを入れ替える

				// メインをサブに移動(ペアに移動するので、未使用部分に)
				BaseDeck.SetMember(CurrentSelectPairTarget.Member);
				CurrentSelectPairTarget.SetMember(this.DefaultMember);
				Singleton<HomeManager>.Instance.OnSwipeDeck(BaseDeck, CurrentSelectPairTarget);

				// サブの情報をメインへ
				BaseDeckPairTarget.SetMember(CurrentSelect.Member);
				CurrentSelect.SetMember(this.DefaultMemberPairTarget);
				Singleton<HomeManager>.Instance.OnSwipeDeck(BaseDeckPairTarget, CurrentSelect);

			}
		}

		if (isDropAbort) {
			//入れ替え反映されていうのでキャンセルの時にフラグを変える処理をCancelの処理に回す
			playedSe = false;
		}
	}

	void LateUpdate() {
		if (Trans == null) {
			return;
		}

		// Moves 20% of the remaining distance to TARGET_SCALE each frame: from 1.0 it goes to
		// 1.02, then 1.036, approaching 1.1.
		Trans.localScale += (TARGET_SCALE - Trans.localScale) * 0.2f;

		// The copies' mask sprites fade from 0 toward 0.5 while the timer's rate for 0.25 stays
		// within 1. Once it passes 1, the timer is no longer advanced and the alpha stays where it
		// is.
		float rate = m_InternalTimer.GetRateTime(0.25f);
		if ( rate <= 1.0 ) {
			m_InternalTimer.Update();
			rate = Mathf.Clamp01 ( m_InternalTimer.GetRateTime(0.25f) );
			this.CopyDeck.MaskSprite.alpha = rate * 0.5f;
			if (SubCopyDeck != null) {
				this.SubCopyDeck.MaskSprite.alpha = rate * 0.5f;
			}
		}
	}

	void OnDrag(Vector2 delta) {
		// ドラッグ中
		if (!IsAttr(Attr.Drag)) {
			StartDragging();
			return;
		}
		
		/// @ev キャラがドラッグ中ならその位置へ移動
		{
			// ドラッグ中
			Ray ray = UICamera.currentCamera.ScreenPointToRay( UICamera.currentTouch.pos );
			float dist = 0.0f;
			// Only the y of the point where the touch ray meets the camera-facing plane is used.
			// It is shifted by DeckInterval when the grabbed slot was the pair one, then clamped,
			// e.g. pointer y 0.3 with interval 0.4 gives 0.7 before clamping.
			if( Plate.Raycast( ray, out dist ) ) {
				Vector3 pos = ray.GetPoint( dist );
				
				float yPos = pos.y + (this.IsSelectedSubDeck ? this.DeckInterval : 0.0f);
				
				// 範囲内に収める
				float y = Mathf.Clamp( yPos, MinY, MaxY );
				Trans.position = Trans.position.SetY(y);
			}

			// The object hit under the touch decides which slot is previewed; ReflectDeck ignores
			// a miss or an object without a DeckUnitController.
			ReflectDeck( UICamera.lastHit.transform );
		}

	}

	/// <summary>
	/// True only when both members exist and both or neither have a positive selfPairId.
	/// </summary>
	bool IsSamePosition(MemberInfo member1, MemberInfo member2) {
		if (member1 == null || member2 == null) {
			return false;
		}
		bool isDouble1 = member1.selfPairId > 0;
		bool isDouble2 = member2.selfPairId > 0;
		if ((isDouble1 && !isDouble2) ||
			(!isDouble1 && isDouble2)) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Updates CurrentSelect, plus CurrentSelectPairTarget in pair mode, for the slot under the
	/// touch. It then writes a preview of the swap into the base slots, using the snapshots when
	/// the pointer is back over the original.
	/// </summary>
	void ReflectDeck(Transform trans) {
		if (trans == null) {
			return;
		}
		DeckUnitController deck = trans.GetComponent<DeckUnitController>();
		if (deck == null) {
			return;
		}
		
		// dropdownで設定する場合はペア情報をチェックする
		bool notPairDeckDrop = false;
		bool isSamePair = false;
		// notPairDeckDrop marks a hovered slot that isn't a neighbor combination of the base slot;
		// isSamePair additionally requires that it isn't the base slot itself.
		if (this.IsPairDeckChange) {
			// Baseなデッキとdropするデッキがペアのデッキかチェック
			if(!Singleton<HomeManager>.Instance.IsNeighborCombi(this.BaseDeck, deck)) {
				notPairDeckDrop = true;
				
				if (BaseDeck != deck) {
					isSamePair = true; // 移動先も自分のデッキ(僚機デッキ)じゃない場合
				}
			}
		}

		if (CurrentSelect != deck) {
			if (IsPairDeckChange) {				
				if (CurrentSelectPairTarget != deck)  {
					GlobalObject.instance.PlaySe(SeName.button_select);
				}
				// The hovered slot is normalised to a main and pair couple. DeckId 2 or 3 counts
				// as the pair side, flipped when the base slot has the higher DeckId than its
				// pair, and the other side comes from GetPairDeck.
				bool isSelectSubDeck = (deck.DeckId == 2 || deck.DeckId == 3);
				if (BaseDeck.DeckId > BaseDeckPairTarget.DeckId) {
					isSelectSubDeck = !isSelectSubDeck;
				}
				
				if (isSelectSubDeck) {
					CurrentSelect = Singleton<HomeManager>.Instance.GetPairDeck(deck);
					CurrentSelectPairTarget = deck;
				} else {
					CurrentSelect = deck;
					CurrentSelectPairTarget = Singleton<HomeManager>.Instance.GetPairDeck(deck);
				}
			} else {
				// In single mode, the base slot is restored and CurrentSelect falls back to it, so
				// Drop ends the press. The early return skips the playedSe reset below, so the
				// sound isn't repeated on the next drag event.
				if (deck.Member != null && deck.Member.IsDoubleCharacter()) {
					//「鳴滝木乃美＆ボス」は通常の配置に出来ない
					BaseDeck.SetMember(this.DefaultMember);
					CurrentSelect = BaseDeck;
					if(!playedSe) {
						GlobalObject.instance.PlaySe(SeName.button_select);
						playedSe = true;
					}
					return; //(ペアキャラの移動なのでキャンセル処理へ)
				} else {
					GlobalObject.instance.PlaySe(SeName.button_select);
					CurrentSelect = deck;
				}
			}
		}
		playedSe = false;
		
		
		if (IsPairDeckChange && Singleton<HomeManager>.Instance.IsSameCombi(BaseDeck, deck)) {
			// 変更先が、ドラッグしているキャラと同じなら、戻す
			BaseDeck.SetMember(this.DefaultMember); // 本体のデッキを戻す
			BaseDeckPairTarget.SetMember(this.DefaultMemberPairTarget); // ペアのデッキ戻す
			return;
		}
		
		// side is the member the base slot should show: the hovered slot's member, or the snapshot
		// when hovering the base slot again.
		MemberInfo side = (CurrentSelect != BaseDeck) ? CurrentSelect.Member : this.DefaultMember;
		if (BaseDeck.Member != side) {
			bool isSetMember = true;

			// ペアデッキで、入れ替えるキャラが本体のみの場合、ペア変更を操作するだけなので、自分のデッキは変更しない
			bool isNeighbor = CurrentSelect == BaseDeck || (BaseDeck.DeckId+CurrentSelect.DeckId) % 2 == 1;
			
			// ペアデッキ間でデッキを入れ替え
			if (IsPairDeckChange) {
				if (isSamePair || !isNeighbor) {
					isSetMember = false;
				}
			}
			
			if (isSetMember) {
				BaseDeck.SetMember(side); // 本体のデッキを変更
			}
			
			// Because isSamePair implies notPairDeckDrop, this condition is false only when
			// isSamePair is set.
			if (!notPairDeckDrop || !isSamePair) {
				// 入れ替えるデッキがペアデッキ
				if (BaseDeckPairTarget != null && IsPairDeckChange) {
					if (CurrentSelectPairTarget != null) {
						MemberInfo pairMember;
						if (CurrentSelectPairTarget == BaseDeckPairTarget) {
							// ペア同士(ドラッグ情報が本体)なら、ペアのデフォルト情報(ドラッグ情報はペアのデフォルトになっている)を挿入
							pairMember = this.DefaultMemberPairTarget;
						} else {
							pairMember = CurrentSelectPairTarget.Member;
						}
						if (BaseDeckPairTarget.Member != pairMember) {
							BaseDeckPairTarget.SetMember(pairMember);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A press records the hit point and builds a plane through it facing the camera, which OnDrag
	/// raycasts against.
	/// </summary>
	void OnPress(bool isPressed) {
		SetAttr(Attr.Press, isPressed);
		// press
		if (isPressed) {
			GlobalObject.instance.PlaySe(SeName.button_select);

			Momentum = Vector3.zero;
			LastPos = UICamera.lastHit.point;

			// この平面は任意に移動できる
			Transform cameraTransform = UICamera.currentCamera.transform;
			Plate = new Plane(cameraTransform.rotation * Vector3.back, LastPos);
		}
		// release
		if (!IsAttr(Attr.Press)) {
			DragDeckObject.SetPanelAlpha(this.BaseDeck, 1);
			if (this.BaseDeckPairTarget != null) {
				DragDeckObject.SetPanelAlpha(this.BaseDeckPairTarget, 1);
			}
			
			GameObject.Destroy(this.gameObject);
			if (IsAttr(Attr.Drag)) {
				// press してから drag
				EndDragging();
			}else {
				// press して drag 無しで press 終了
				EndPress();
			}
		}
	}

	/// <summary>
	/// Bit flags kept in AttrStat: Press while the touch is down, Drag once the first drag event
	/// has arrived.
	/// </summary>
	[Flags]
	enum Attr
	{
		Press = (1 << 0),
		Drag  = (1 << 1),
	}

	void ResetAttr() {
		AttrStat = 0;
	}
	void ResetAttr(Attr attr) {
		AttrStat &= ~attr;
	}

	void SetAttr(Attr attr, bool b) {
		if (b) {
			SetAttr(attr);
		} else {
			ResetAttr(attr);
		}
	}
	void SetAttr(Attr attr) {
		AttrStat |= attr;
	}
	/// <summary>
	/// True when any bit of attr is set in AttrStat.
	/// </summary>
	bool IsAttr(Attr attr) {
		return (AttrStat & attr) > 0;
	}
}
