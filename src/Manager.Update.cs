/*
 * Runs the battle scene's per-frame update. It reads mouse button 0, or the first touch when one
 * exists, and feeds it into a touch state machine kept in touchMode. That machine covers skill
 * placement, defender aim and deploy moves, and deck icon taps, drags and long presses. Later
 * passes read the touchMode set earlier in the same frame, along with selectDefender and
 * selectDeckIcon, to redraw the rest of the scene: range circles, lock-on markers, deck icon
 * labels and gauges, depth order, HUD widgets, fades and screen shake. startMousePosition and
 * lastMousePosition carry drag state between frames, and lastMousePosition is refreshed only at
 * the very end.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class Manager : MonoBehaviour
{
	/// <summary>
	/// Unity calls this once per frame. The order of the blocks matters: touch handling runs first,
	/// the visual passes that depend on touchMode come next, and the depth sort runs after every
	/// position update.
	/// </summary>
	private void Update()
	{
		// Cleared at the top of every frame, so a value set in an earlier frame never survives
		// into this one.
		isDialogClick = false;
		// While the phase's numeric value is zero, the screen is forced to opaque black and the
		// rest of the frame is skipped. This includes touch handling and the final
		// lastMousePosition update.
		if ((int)phase == 0)
		{
			fadeSprite.enabled = true;
			fadeSprite.color = new Color(0f, 0f, 0f);
			return;
		}
		// Fetched on every frame; it converts raw pointer pixels into the virtual resolution used
		// by every later position.
		VirtualResolution virtualResolution = GetComponent<VirtualResolution>();
		// Positions are flipped on Y so everything below works in a downward-growing space;
		// touchScreenPosition is in screen space, touchMapPosition in map space.
		Vector3 touchScreenPosition = Vector3Extensions.FlipY(virtualResolution.GetMousePosition(Input.mousePosition));
		// touchMapPosition is the same point in map coordinates, and all hit tests against
		// characters use it.
		Vector3 touchMapPosition = ScreenToMap(touchScreenPosition);
		// The three mouse states are replaced wholesale below whenever at least one touch exists,
		// so on touch devices only touches[0] drives input.
		bool mouseButtonDown = Input.GetMouseButtonDown(0);
		bool mouseButton = Input.GetMouseButton(0);
		bool mouseButtonUp = Input.GetMouseButtonUp(0);
		// Touch phases map onto the mouse flags as follows: Began means down, Stationary or Moved
		// means held, and Ended or Canceled means up. A single touch therefore sets at most one of
		// the three flags per frame.
		if (Input.touchCount >= 1)
		{
			mouseButtonDown = (Input.touches[0].phase == TouchPhase.Began);
			mouseButton = (Input.touches[0].phase == TouchPhase.Stationary || Input.touches[0].phase == TouchPhase.Moved);
			mouseButtonUp = (Input.touches[0].phase == TouchPhase.Canceled || Input.touches[0].phase == TouchPhase.Ended);
			touchScreenPosition = Vector3Extensions.FlipY(virtualResolution.GetMousePosition(Input.touches[0].position));
			touchMapPosition = ScreenToMap(touchScreenPosition);
		}
		// Shifts the point fingerAbove units toward the top of the flipped space. The deploy
		// cursor and the range circle centre then sit above the finger instead of under it.
		Vector3 liftedMapPosition = touchMapPosition - new Vector3(0f, fingerAbove, 0f);
		// dragPosition is the drag point clamped to the range screenMarginCenter to 640 on both axes,
		// for example a raw x of -20 becomes screenMarginCenter.
		Vector3 dragPosition = new Vector3(Mathf.Clamp(liftedMapPosition.x, screenMarginCenter, 640f), Mathf.Clamp(liftedMapPosition.y, screenMarginCenter, 640f), 0f);
		// The grid cell comes from dividing by screenMarginCenter and flooring. For example, if
		// screenMarginCenter were 64, an x of 200 would give cell 3; the two clamps below then
		// keep both axes within 1 to 9.
		IVector2 dragCell = new IVector2(Mathf.FloorToInt(liftedMapPosition.x / screenMarginCenter), Mathf.FloorToInt(liftedMapPosition.y / screenMarginCenter));
		dragCell.x = Mathf.Clamp(dragCell.x, 1, 9);
		dragCell.y = Mathf.Clamp(dragCell.y, 1, 9);
		bool isDragCellOutOfRange = dragCell.x < 0 || dragCell.x > 10 || dragCell.y < 0 || dragCell.y > 10;
		// isTouchEnabled allows touch input; an open dialog, a moving talk event or a boss cut-in each
		// block it for the whole frame.
		bool isTouchEnabled = true;
		if (dialogsIsOn)
		{
			isTouchEnabled = false;
		}
		if (IsTalkEventStepMove)
		{
			isTouchEnabled = false;
		}
		if (IsBossCutin)
		{
			isTouchEnabled = false;
		}
		// Runs on every frame before touch handling, even while touch is blocked by a dialog, a
		// talk event or a boss cut-in.
		AndroidBack();
		// isDeckDropped records that a deck drag was dropped this frame; it keeps the deck blocking
		// collider on for that frame.
		bool isDeckDropped = false;
		if (isTouchEnabled)
		{
			// A new press records its start and last positions and resets the hold timer. These
			// values drive the drag threshold, the long-press timer and the deck drag delta on
			// later frames.
			if (mouseButtonDown)
			{
				startMousePosition = touchScreenPosition;
				lastMousePosition = touchScreenPosition;
				mouseTouchTime = 0f;
				// While the debug menu is open, presses below screen y 1076 are ignored entirely,
				// and touchMode keeps whatever value it had.
				bool isDebugMenuTouch = debugPanel && debugMenuTween.isOn && touchScreenPosition.y > 1076f;
				if (!isDebugMenuTouch)
				{
					float fieldTop = mapRootOrgPosition.y;
					// The battlefield band runs from mapRootOrgPosition.y up to, but not
					// including, that value plus fieldY, in flipped screen space.
					if (touchScreenPosition.y >= fieldTop && touchScreenPosition.y < fieldTop + fieldY)
					{
						// In skill confirmation, the press places the skill target at once, and
						// holding the press keeps moving it (see the held branch). In arena,
						// mapScrollManager is also asked to scroll toward the touched point.
						if (phase == Phase.ConfirmSkill)
						{
							touchMode = TouchMode.TouchSkillPosition;
							if (IsSkillNoActuate)
							{
								SetSkillPositionNoActuate(touchMapPosition, _skill, SkillNoActuate.AuraBook);
							}
							else
							{
								SetSkillPosition(touchMapPosition, _skillChara, _skill);
							}
							if (isArena && phase == Phase.ConfirmSkill)
							{
								mapScrollManager.StartScroll(touchMapPosition, 4f / 3f, 10, isForce: true);
							}
						}
						else if (phase == Phase.Game && !isDisableStat(BattleTutorial.DisableStat.AimDrag) && !isDisableStat(BattleTutorial.DisableStat.StayGame) && !isArena)
						{
							// Picks the closest alive defender whose touch circle contains the
							// point. A defender counts only if its distance is below both its own
							// touchCollisionRadius and the running minimum, which starts at 1000.
							selectDefender = null;
							Defender nearestDefender = null;
							float nearestDistance = 1000f;
							using (List<Defender>.Enumerator enumerator = aliveDefenders.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									Defender current = enumerator.Current;
									// A defender with no deck icon is always eligible. Otherwise
									// the tutorial flag tested is 128 shifted left by its slot
									// index, so slot 0 checks 128 and slot 2 checks 512.
									if (!((UnityEngine.Object)current.deckIcon != (UnityEngine.Object)null) || !isDisableStat((BattleTutorial.DisableStat)(128 << current.deckIcon.slotIndex)))
									{
										float touchDistance = (current.touchCollisionPosition - (Vector2)touchMapPosition).magnitude;
										if (touchDistance < current.touchCollisionRadius && touchDistance < nearestDistance)
										{
											nearestDefender = current;
											nearestDistance = touchDistance;
										}
									}
								}
							}
							if ((UnityEngine.Object)nearestDefender != (UnityEngine.Object)null)
							{
								touchMode = TouchMode.TouchDefender;
								// isTouchPause stays true while a defender is held; every release
								// clears it.
								isTouchPause = true;
								selectDefender = nearestDefender;
							}
							else
							{
								touchMode = TouchMode.None;
							}
						}
					}
					else if (touchScreenPosition.y >= deckY && touchScreenPosition.y < deckY + deckH)
					{
						if (!isDisableStat(BattleTutorial.DisableStat.Deck) && (phase == Phase.Game || phase == Phase.CutIn || phase == Phase.Deploy))
						{
							DeckIcon deckIcon = GetDeckIcon((Vector2)touchScreenPosition - new Vector2(0f, deckY));
							if ((UnityEngine.Object)deckIcon != (UnityEngine.Object)null)
							{
								// In CutIn the touch becomes TouchDeckSkill, which can join the
								// combo on release; in Game and Deploy it becomes a normal deck touch.
								touchMode = ((phase != Phase.Game && phase != Phase.Deploy) ? TouchMode.TouchDeckSkill : TouchMode.TouchDeck);
								selectDeckIcon = deckIcon;
								// The pressed icon is raised as visual feedback; a later release
								// or drop sets its targetPosition back to its slot.
								RiseDeckIcon(deckIcon);
							}
						}
					}
					else
					{
						// Presses outside both bands clear touchMode, so a drag that starts on the
						// HUD never turns into a field or deck action.
						touchMode = TouchMode.None;
					}
				}
			}
			// While held: a move of 4 units or more from the press point counts as a drag, and
			// more than 0.75 seconds of hold counts as a long press. For example, moving from
			// (100,200) to (103,203) is about 4.24 units, so it counts as a drag.
			if (mouseButton)
			{
				mouseTouchTime += Time.deltaTime;
				float dragDistance = (touchScreenPosition - startMousePosition).magnitude;
				bool isDragged = dragDistance >= 4f;
				bool isLongPress = mouseTouchTime > 0.75f;
				// The skill target keeps following the finger for as long as the press lasts.
				if (touchMode == TouchMode.TouchSkillPosition)
				{
					if (IsSkillNoActuate)
					{
						SetSkillPositionNoActuate(touchMapPosition, _skill, SkillNoActuate.AuraBook);
					}
					else
					{
						SetSkillPosition(touchMapPosition, _skillChara, _skill);
					}
				}
				else if (touchMode == TouchMode.TouchDefender)
				{
					// After a drag, a held defender switches to aiming in Game or to repositioning
					// in Deploy. In any other phase it stays TouchDefender.
					if (isDragged)
					{
						if (phase == Phase.Game)
						{
							bool flag6 = true;
							if (flag6)
							{
								touchMode = TouchMode.MoveAim;
							}
							else
							{
								touchMode = TouchMode.TouchDefenderOut;
							}
						}
						else if (phase == Phase.Deploy)
						{
							bool flag7 = true;
							if (flag7)
							{
								// Deploy drags copy the defender's charaType onto the floating
								// cursor, mark the defender as drag-moving and face it down. The
								// defender is then recoloured against the map.
								touchMode = TouchMode.MoveDefender;
								defenderCursor.charaType = selectDefender.charaType;
								selectDefender.isDragMoving = true;
								selectDefender.dir = Dir16.Down;
								selectDefender.UpdateColor(map);
							}
							else
							{
								touchMode = TouchMode.TouchDefenderOut;
							}
						}
					}
				}
				else if (touchMode == TouchMode.TouchDeckSkill)
				{
					// Dragging off a deck skill touch turns it into TouchDeckSkillOut. On release
					// that mode matches none of the action branches, so dragging away cancels
					// joining the combo.
					if (isDragged)
					{
						touchMode = TouchMode.TouchDeckSkillOut;
					}
				}
				else if (touchMode == TouchMode.TouchDeck)
				{
					// The slot column, slotIndex % 3, picks which tutorial swap lock applies; for
					// example, slot 4 gives 1, the centre lock.
					if (isDragged || isLongPress)
					{
						bool isSwapLocked = false;
						switch (selectDeckIcon.slotIndex % 3)
						{
						case 0:
							isSwapLocked = isDisableDeckSkillStat(BattleTutorial.DisableDeckSkillStat.SwapLeft);
							break;
						case 1:
							isSwapLocked = isDisableDeckSkillStat(BattleTutorial.DisableDeckSkillStat.SwapCenter);
							break;
						case 2:
							isSwapLocked = isDisableDeckSkillStat(BattleTutorial.DisableDeckSkillStat.SwapRight);
							break;
						}
						if (!isSwapLocked)
						{
							// An alive defender outside arena becomes draggable. Otherwise a long
							// press on a non-empty slot only opens the info dialog. Both paths
							// enter DragDeckIcon, and the release branches restore prevPhase from
							// it. If neither case applies, the mode stays TouchDeck and a release
							// becomes a tap.
							if (selectDeckIcon.defender.isAlive && !isArena)
							{
								touchMode = TouchMode.DragDeck;
								ChangePhase(Phase.DragDeckIcon);
								infoDialog.Open(selectDeckIcon.defender);
							}
							else if (isLongPress && !isArena && !selectDeckIcon.IsNullDeck)
							{
								touchMode = TouchMode.LongPressDeck;
								ChangePhase(Phase.DragDeckIcon);
								infoDialog.Open(selectDeckIcon.defender);
							}
						}
					}
				}
				else if (touchMode == TouchMode.DragDeck)
				{
					// The delta is measured against lastMousePosition, which the last line of
					// Update stores every frame. The drag therefore moves the icon by exactly the
					// finger's movement since the previous frame.
					Vector2 dragDelta = touchScreenPosition - lastMousePosition;
					if (isDeckMoveVerticalOnly)
					{
						dragDelta.x = 0f;
					}
					Vector3 frontSlotPosition = DeckIcon.GetPosition(0);
					// The vertical limits are the negated y of slot 0 and slot 3, because icon
					// positions live in flipped space. Both position and targetPosition move and
					// get clamped, so the icon does not ease back toward an old target while it is
					// being dragged.
					float iconMaxY = 0f - frontSlotPosition.y;
					Vector3 rearSlotPosition = DeckIcon.GetPosition(3);
					float iconMinY = 0f - rearSlotPosition.y;
					selectDeckIcon.position += Vector2Extensions.FlipY(dragDelta);
					selectDeckIcon.targetPosition += Vector2Extensions.FlipY(dragDelta);
					selectDeckIcon.position.y = Mathf.Clamp(selectDeckIcon.position.y, iconMinY, iconMaxY);
					selectDeckIcon.targetPosition.y = Mathf.Clamp(selectDeckIcon.targetPosition.y, iconMinY, iconMaxY);
				}
			}
			if (mouseButtonUp)
			{
				// A release without a drag returns the deck icon to its slot, undoing the 10-unit
				// raise applied while the defender is held. If touch-auto is allowed, the release
				// also toggles the defender's auto state.
				if (touchMode == TouchMode.TouchDefender)
				{
					if ((UnityEngine.Object)selectDefender.deckIcon != (UnityEngine.Object)null)
					{
						selectDefender.deckIcon.targetPosition = Vector3Extensions.FlipY(DeckIcon.GetPosition(selectDefender.deckIcon.slotIndex));
					}
					if (go.playerInfo.isEnableTouchAuto && !isArena && !isDisableStat(BattleTutorial.DisableStat.AutoCharge) && !selectDefender.isVip)
					{
						if (selectDefender.autoStat)
						{
							selectDefender.ResetAuto();
							go.PlaySe(SeName.button_select);
						}
						else
						{
							// Aim AI is assigned before SetAuto, so the defender already has a
							// target when auto mode begins.
							SetDefenderAimCharaAI(selectDefender);
							selectDefender.SetAuto();
							go.PlaySe(SeName.button_select);
						}
					}
				}
				else if (touchMode == TouchMode.TouchDeck)
				{
					// A plain tap on a deck icon: a release in TouchDeck happens only when no drag
					// or long press was promoted.
					OnTouchDeck();
				}
				else if (touchMode == TouchMode.TouchDeckSkill)
				{
					// Joining the cut-in combo requires all of the following: no combo already
					// running, an alive defender that is not yet in skillCoopCharas and has
					// isExecSkill set, no six-link start, and room left. _skillCoop must be below
					// 1 + maxCoop; for example, with maxCoop 2 it succeeds while _skillCoop is 0,
					// 1 or 2. In arena, the caster must also be a defender type.
					if (phase == Phase.CutIn && cutInSkillCombo == null && (UnityEngine.Object)selectDeckIcon.defender != (UnityEngine.Object)null && selectDeckIcon.defender.isAlive && !skillCoopCharas.Contains(selectDeckIcon.defender) && selectDeckIcon.defender.isExecSkill && !cutIn2.IsStart6link && _skillCoop < 1 + _skill.maxCoop && (!isArena || (isArena && _skillChara.IsDefenderType())))
					{
						CooperateSkill();
					}
				}
				else if (touchMode == TouchMode.LongPressDeck)
				{
					// Ends a long press by leaving DragDeckIcon for the phase saved before it and
					// closing the info dialog.
					ChangePhase(prevPhase);
					infoDialog.Close();
				}
				else if (touchMode == TouchMode.DragDeck)
				{
					// In vertical-only mode, the drop keeps the x where the press started, so only
					// the vertical position selects the slot. The slot is looked up in deck-local
					// coordinates, and a negative index means no slot, which leaves the deck order
					// unchanged.
					Vector2 dropPosition = (!isDeckMoveVerticalOnly) ? ((Vector2)touchScreenPosition) : new Vector2(startMousePosition.x, touchScreenPosition.y);
					int slotIndex = DeckIcon.GetSlotIndex(dropPosition - new Vector2(0f, deckY));
					if (slotIndex >= 0)
					{
						DropDeckIcon(slotIndex);
					}
					// Runs whether or not a drop happened, so the icon always snaps back to
					// whatever slot it now holds. isDeckDropped keeps the deck blocking collider
					// on for this frame.
					selectDeckIcon.targetPosition = Vector3Extensions.FlipY(DeckIcon.GetPosition(selectDeckIcon.slotIndex));
					isDeckDropped = true;
					ChangePhase(prevPhase);
					infoDialog.Close();
				}
				else if (touchMode != TouchMode.TouchDeckOut)
				{
					if (touchMode == TouchMode.MoveDefender)
					{
						if ((UnityEngine.Object)selectDefender.deckIcon != (UnityEngine.Object)null)
						{
							selectDefender.deckIcon.targetPosition = Vector3Extensions.FlipY(DeckIcon.GetPosition(selectDefender.deckIcon.slotIndex));
						}
						// Swaps with any defender already on the nearest deploy floor. The
						// occupant takes the dragged defender's old position and floor index, and
						// this must happen before the dragged defender's own fields are
						// overwritten below.
						Defender draggedDefender = selectDefender;
						int nearestDeployFloorIndex = GetNearestDeployFloorIndex(dragPosition);
						Defender deployFloorDefender = GetDeployFloorDefender(nearestDeployFloorIndex);
						if ((UnityEngine.Object)deployFloorDefender != (UnityEngine.Object)null)
						{
							deployFloorDefender.mapPosition = draggedDefender.mapPosition;
							deployFloorDefender.deployFloorIndex = draggedDefender.deployFloorIndex;
						}
						draggedDefender.isDragMoving = false;
						draggedDefender.mapPosition = Map.ToPosition(map.deployFloors[nearestDeployFloorIndex]);
						draggedDefender.deployFloorIndex = nearestDeployFloorIndex;
						draggedDefender.dir = Dir16.Down;
						draggedDefender.isDragMoving = false;
					}
					else if (touchMode == TouchMode.MoveAim)
					{
						if ((UnityEngine.Object)selectDefender.deckIcon != (UnityEngine.Object)null)
						{
							selectDefender.deckIcon.targetPosition = Vector3Extensions.FlipY(DeckIcon.GetPosition(selectDefender.deckIcon.slotIndex));
						}
						Chara aimChara = null;
						// A VIP defender can aim only when the map allows attacking with the VIP.
						// For a healer, the defender itself is passed as the second argument of
						// the 80-unit character search.
						if ((UnityEngine.Object)selectDefender != (UnityEngine.Object)null && (!selectDefender.isVip || (selectDefender.isVip && map.isPossibleAttackVip)))
						{
							aimChara = GetNearestCharaTouchCollision(touchMapPosition, selectDefender.unit.IsTypeHealer ? selectDefender : null, 80f);
						}
						if ((UnityEngine.Object)aimChara != (UnityEngine.Object)null)
						{
							selectDefender.actionStat = Defender.ActionStat.AimChara;
							selectDefender.aimChara = aimChara;
							// A character under the finger locks the aim on it. Otherwise, unless
							// the tutorial blocks move control, the defender aims at the touch
							// point clamped to x 96 to 608 and to y between upperWallCount*64+32
							// and downWallCount*64+32; for example, 2 upper walls give a minimum y
							// of 160.
							go.PlaySe("lockon");
						}
						else if (!isDisableStat(BattleTutorial.DisableStat.MoveCtrl))
						{
							selectDefender.actionStat = Defender.ActionStat.Aim;
							selectDefender.aimPosition = new Vector2(Mathf.Clamp(touchMapPosition.x, 96f, 608f), Mathf.Clamp(touchMapPosition.y, (float)(map.upperWallCount * 64 + 32), (float)(map.downWallCount * 64 + 32)));
						}
						// Clearing the stored A* path and node keeps the defender from continuing
						// along a path planned for its previous action.
						selectDefender.currentAstarPath = null;
						selectDefender.currentAStarNode = null;
					}
				}
				// Every release, whatever branch ran, ends with no touch mode and no touch pause.
				// selectDefender is not cleared here, so it keeps its value until the next field
				// press in Game.
				touchMode = TouchMode.None;
				isTouchPause = false;
			}
		}
		// Deck icons are positioned every frame from their logical position plus shake offset. The
		// first entry in deckIconOrders gets z -10 and all others get 0.
		for (int m = 0; m < deckIconOrders.Count; m++)
		{
			DeckIcon deckIcon = deckIconOrders[m];
			deckIcon.transform.localPosition = new Vector3(deckIcon.position.x + deckIcon.shakeMove.x, deckIcon.position.y + deckIcon.shakeMove.y, (float)((m != 0) ? 0 : (-10)));
		}
		if (phase == Phase.ConfirmSkill && _skill.isSelectType && skillTarget != null && skillTarget.isPositionValid)
		{
			// targetPulse ramps from 0 toward 1 over every 32 frames and then restarts; for
			// example, totalFrame 40 gives 8/32 = 0.25. A targeted character tints from white
			// toward green, and the position marker fades out as the pulse grows.
			float targetPulse = (float)(totalFrame & 0x1F) / 32f;
			if (skillTarget.isChara)
			{
				skillTarget.chara.charaColor = Color.Lerp(Color.white, new Color(0f, 1f, 0f), targetPulse);
			}
			if (skillTarget.isPosition)
			{
				skillMarkerSprite.enabled = true;
				Color color = skillMarkerSprite.color;
				color.a = 1f - targetPulse;
				skillMarkerSprite.color = color;
				skillMarker.localPosition = Vector3Extensions.FlipY(new Vector3(skillTarget.validPosition.x, skillTarget.validPosition.y, 0f));
			}
			else
			{
				skillMarkerSprite.enabled = false;
			}
			// The cursor floats 30 units above a position target, or 100 above a character target,
			// and bobs a further 0 to 30 units; for example, a position target at pulse 0.5 sits
			// 45 above.
			float cursorOffsetY = ((!skillTarget.isPosition) ? (-100) : (-30)) - 30f * targetPulse;
			skillPositionCursor.transform.localPosition = Vector3Extensions.FlipY(new Vector3(skillTarget.validPosition.x, skillTarget.validPosition.y + cursorOffsetY, 0f));
			skillPositionCursor.enabled = true;
		}
		else
		{
			skillPositionCursor.enabled = false;
			skillMarkerSprite.enabled = false;
		}
		bool isOverDefender = false;
		Chara pointedChara = null;
		if (touchMode == TouchMode.MoveAim)
		{
			// Uses the same clamp as the aim release branch, so the preview arrow ends where the
			// aim would actually land.
			Vector3 aimPoint = new Vector2(Mathf.Clamp(touchMapPosition.x, 96f, 608f), Mathf.Clamp(touchMapPosition.y, (float)(map.upperWallCount * 64 + 32), (float)(map.downWallCount * 64 + 32)));
			Vector3 defenderPosition = selectDefender.mapPosition;
			Vector3 aimOffset = defenderPosition - aimPoint;
			Vector3 aimDirection = aimOffset.normalized;
			float aimLength = aimOffset.magnitude;
			// Aims shorter than 8 units hide the arrow. Otherwise the arrow sits at the midpoint
			// between defender and aim point, is scaled along x to the full length (120 units
			// gives an x scale of 120), and is rotated by atan2 of the offset plus a quarter turn.
			if (aimLength < 8f)
			{
				aimArrowSprite.enabled = false;
			}
			else
			{
				aimArrowSprite.enabled = true;
				float arrowAngle = Mathf.Atan2(aimOffset.x, aimOffset.y) + (float)Math.PI / 2f;
				aimArrowSprite.transform.localPosition = Vector3Extensions.FlipY(MapToScreen((defenderPosition + aimPoint) / 2f + aimDirection * 24f * 0f));
				aimArrowSprite.transform.localScale = new Vector3(Mathf.Max(0.01f, aimLength), 100f, 1f);
				aimArrowSprite.transform.eulerAngles = new Vector3(0f, 0f, arrowAngle * 180f / (float)Math.PI);
			}
			// isOverDefender is set when the finger is over a defender; the range circle then uses its
			// second color.
			pointedChara = GetNearestCharaTouchCollision(touchMapPosition, selectDefender.unit.IsTypeHealer ? selectDefender : null, 80f);
			if ((UnityEngine.Object)pointedChara != (UnityEngine.Object)null && pointedChara.isDefender)
			{
				isOverDefender = true;
			}
		}
		else
		{
			aimArrowSprite.enabled = false;
		}
		// While a defender is held, aimed or moved, its deck icon target is raised 10 units above
		// its slot. The release branches put it back.
		if (touchMode == TouchMode.MoveDefender || touchMode == TouchMode.MoveAim || touchMode == TouchMode.TouchDefender)
		{
			if ((UnityEngine.Object)selectDefender.deckIcon != (UnityEngine.Object)null)
			{
				selectDefender.deckIcon.targetPosition = Vector3Extensions.FlipY(DeckIcon.GetPosition(selectDefender.deckIcon.slotIndex) + new Vector3(0f, -10f, 0f));
			}
		}
		bool isRangeShown = false;
		Vector2 shownRangeCenter = Vector2.zero;
		float shownRangeDistance = 0f;
		if (phase == Phase.ConfirmSkill && _skill.isRangeType)
		{
			// For a back-row caster, the caster's mapPosition is overwritten with that of the
			// front icon three slots lower (for example, slot 4 uses slot 1) before the circle is
			// drawn. The write persists on _skillChara after this frame.
			if (_skillChara.isDefender)
			{
				Defender skillDefender = _skillChara as Defender;
				if (!skillDefender.deckIcon.isFront)
				{
					DeckIcon frontDeckIcon = GetDeckIcon(skillDefender.deckIcon.slotIndex - 3);
					if ((UnityEngine.Object)frontDeckIcon != (UnityEngine.Object)null)
					{
						_skillChara.mapPosition = frontDeckIcon.defender.mapPosition;
					}
				}
			}
			DispRangeCircle(_skillChara.mapPosition, _skillChara.RangeDistance, _skillChara.rangeDistance, isAttacker: true);
		}
		else if (touchMode == TouchMode.MoveDefender || touchMode == TouchMode.MoveAim || touchMode == TouchMode.TouchDefender)
		{
			// The range circle centre depends on the mode: the clamped aim point while aiming, the
			// lifted drag point while moving, and the defender's own position while merely held.
			Vector3 rangeCenter = dragPosition;
			if (touchMode == TouchMode.MoveAim)
			{
				Vector3 aimPoint = new Vector2(Mathf.Clamp(touchMapPosition.x, 96f, 608f), Mathf.Clamp(touchMapPosition.y, (float)(map.upperWallCount * 64 + 32), (float)(map.downWallCount * 64 + 32)));
				rangeCenter = aimPoint;
			}
			else if (touchMode == TouchMode.MoveDefender)
			{
				rangeCenter = dragPosition;
			}
			else if (touchMode == TouchMode.TouchDefender)
			{
				rangeCenter = selectDefender.mapPosition;
			}
			if ((UnityEngine.Object)selectDefender != (UnityEngine.Object)null && (!selectDefender.isVip || (selectDefender.isVip && map.isPossibleAttackVip)))
			{
				// The last argument is false while the finger is over a defender, which switches
				// the circle to its second colour.
				DispRangeCircle(rangeCenter, selectDefender.RangeDistance, selectDefender.rangeDistance, !isOverDefender);
			}
			// isRangeShown, shownRangeCenter and shownRangeDistance keep the range centre and radius
			// for the attacker highlight below.
			isRangeShown = true;
			shownRangeCenter = rangeCenter;
			shownRangeDistance = selectDefender.RangeDistance;
		}
		else
		{
			// No range is shown in any other state, so both circle renderers are hidden.
			rangeCircle.GetComponent<Renderer>().enabled = false;
			rangeCircle2.GetComponent<Renderer>().enabled = false;
		}
		// While moving a defender, the red marker snaps to the nearest deploy floor while the
		// cursor follows the finger freely. The cursor's character bobs 4 units around y 26 with a
		// 64-frame period, because totalFrame*2048 over 65536 half-turns is totalFrame*pi/32.
		if (touchMode == TouchMode.MoveDefender && !isDragCellOutOfRange)
		{
			allocateMarker.markerColor = new Color(1f, 0f, 0f, 0.8f);
			int nearestDeployFloorIndex = GetNearestDeployFloorIndex(dragPosition);
			IVector2 deployFloor = map.deployFloors[nearestDeployFloorIndex];
			allocateMarker.transform.localPosition = Vector2Extensions.FlipY(Map.ToPosition(deployFloor));
			defenderCursor.gameObject.SetActive(true);
			defenderCursor.transform.localPosition = Vector3Extensions.FlipY(dragPosition);
			Vector3 localPosition = defenderCursor.chara.transform.localPosition;
			localPosition.y = 26f + Mathf.Sin((float)(((int)totalFrame << 10) * 2) * (float)Math.PI / 65536f) * 4f;
			defenderCursor.chara.transform.localPosition = localPosition;
			defenderCursor.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
			defenderCursor.SetIdleAnim(selectDefender.frame);
		}
		else
		{
			allocateMarker.markerColor = new Color(0f, 0f, 0f, 0f);
			defenderCursor.gameObject.SetActive(false);
		}
		// markerBlink runs from 0 to 1 over a 64-frame period and blends every exit marker between
		// half-grey at half alpha and opaque white.
		float markerBlink = Mathf.Sin((float)(((int)totalFrame << 10) & 0xFFFF) * 2f * (float)Math.PI / 65536f) * 0.5f + 0.5f;
		Color exitMarkerColor = Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 0.5f), new Color(1f, 1f, 1f, 1f), markerBlink);
		foreach (UISprite exitMarker in exitMarkers)
		{
			exitMarker.color = exitMarkerColor;
		}
		UpdateMapItems();
		// Map objects used for depth sorting get their screen position from mapPosition here,
		// before the sort at the end of the frame reads their local y.
		foreach (MapObjSort mapObjSort in mapObjSorts)
		{
			mapObjSort.transform.localPosition = Vector2Extensions.FlipY(mapObjSort.mapPosition);
		}
		// rangeAnimFrame advances once per frame; shifted by 12, it drives a 16-frame saturation
		// pulse on attackers inside the shown range.
		rangeAnimFrame++;
		Attacker bossAttacker = null;
		// PreUpdate and PostUpdate bracket the attacker loop, and Apply is called for each boss
		// found in it. bossAttacker ends up holding the last boss in the list.
		bossGauge.PreUpdate();
		foreach (Attacker attacker in attackers)
		{
			attacker.UpdatePosition();
			if (attacker.isBoss)
			{
				bossAttacker = attacker;
				bossGauge.Apply(bossAttacker);
			}
			// Range tint and lock-on markers are only touched while a selection exists that may
			// attack. A selection survives release, so this keeps resetting markers between
			// touches.
			if ((UnityEngine.Object)selectDefender != (UnityEngine.Object)null)
			{
				if (!selectDefender.isVip || (selectDefender.isVip && map.isPossibleAttackVip))
				{
					if (isRangeShown)
					{
						Vector2 offsetFromRangeCenter = attacker.mapPosition - shownRangeCenter;
						float distanceFromRangeCenter = offsetFromRangeCenter.magnitude;
						if (distanceFromRangeCenter < shownRangeDistance)
						{
							// Attackers strictly inside the shown range get hue 0.1 with
							// saturation pulsing from 0 to 1; all others turn white. Outside any
							// shown range, their colour is left as it was.
							attacker.charaColor = new Utility.Hsv(0.1f, Mathf.Sin((float)(((int)rangeAnimFrame << 12) & 0xFFFF) * 2f * (float)Math.PI / 65536f) * 0.5f + 0.5f, 1f).ToColor();
						}
						else
						{
							attacker.charaColor = Color.white;
						}
					}
					if (touchMode == TouchMode.MoveAim)
					{
						Vector2 offsetFromRangeCenter = attacker.mapPosition - shownRangeCenter;
						float distanceFromRangeCenter = offsetFromRangeCenter.magnitude;
						// The attacker under the finger is locked, and the lock-on sound plays
						// only when SetTargetOn returns true. An all-attack defender also
						// fake-locks every other attacker inside range. Outside aiming, fake locks
						// are removed with SetTargetOff, while real ones go through
						// SetTargetToOff.
						if ((UnityEngine.Object)pointedChara == (UnityEngine.Object)attacker)
						{
							if (attacker.lockOnMarker.SetTargetOn(pointedChara))
							{
								go.PlaySe("active_lockon");
							}
						}
						else
						{
							bool isFakeLocked = false;
							if ((bool)(UnityEngine.Object)selectDefender && selectDefender.isAllAttack && distanceFromRangeCenter < shownRangeDistance)
							{
								attacker.lockOnMarker.SetTargetOn(attacker, fakeLockOn: true);
								isFakeLocked = true;
							}
							if (!isFakeLocked)
							{
								attacker.lockOnMarker.SetTargetOff();
							}
						}
					}
					else if (attacker.lockOnMarker.isFakeLock)
					{
						attacker.lockOnMarker.SetTargetOff();
					}
					else
					{
						attacker.lockOnMarker.SetTargetToOff();
					}
				}
			}
			// The aim line and marker updates below run for every attacker.
			if (attacker.markers.Count > 0)
			{
				// The first marker draws an aim line only toward a target that is alive and on the
				// map; otherwise the line is zeroed. Both marker colours are set to grey on every
				// frame either way.
				if ((UnityEngine.Object)attacker.targetChara != (UnityEngine.Object)null && attacker.targetChara.isAlive && attacker.targetChara.isOnMap)
				{
					Vector2 targetOffset = attacker.targetChara.mapPosition - attacker.mapPosition;
					attacker.markers[0].SetAimLine(targetOffset, attacker.targetChara);
					attacker.markers[0].range = attacker.RangeDistance;
				}
				else
				{
					attacker.markers[0].SetAimLine(0f, 0);
				}
				attacker.markers[0].SetColor(new Color(0.5f, 0.5f, 0.5f), new Color(0.5f, 0.5f, 0.5f));
			}
			// The HP bar colour is reset to the type colour every frame, so tints applied later in
			// the frame never accumulate across frames.
			attacker.hpBarColor = attacker.typeColor;
			if ((bool)attacker.attackBar)
			{
				float attackFrameRatio = attacker.AttackFrameRatio;
				attacker.attackFreeze = Mathf.Clamp(attackFrameRatio, 0f, 1f);
			}
			// Attackers without a rest-time widget skip the effect scan and everything after it.
			if (!attacker.skillEffectRestTime)
			{
				continue;
			}
			// Finds the effect with the most frames left, starting from -100, so an empty list
			// leaves longestEffect null. A positive count shows the widget. A non-positive count
			// still shows it for an infinite effect, and otherwise the widget is hidden.
			int maxRestFrame = -100;
			SkillEffect longestEffect = null;
			foreach (SkillEffect skillEffect in attacker.skillEffects)
			{
				if (skillEffect.restFrame > maxRestFrame)
				{
					maxRestFrame = skillEffect.restFrame;
					longestEffect = skillEffect;
				}
			}
			if (maxRestFrame > 0)
			{
				attacker.skillEffectRestTime.SetActive(true);
				attacker.skillEffectRestTime.SetSkillInfomation(attacker, longestEffect, maxRestFrame);
			}
			else if (longestEffect != null && longestEffect.isInfinity)
			{
				attacker.skillEffectRestTime.SetActive(true);
				attacker.skillEffectRestTime.SetSkillInfomation(attacker, longestEffect, maxRestFrame);
			}
			else
			{
				attacker.skillEffectRestTime.SetActive(false);
			}
		}
		bossGauge.PostUpdate();
		// Shifting by 11 gives a 32-frame pulse; pulse and deckIconPulse swing between 0.6 and 1.0.
		float pulseAngle = (float)(((int)totalFrame << 11) & 0xFFFF) * 2f * (float)Math.PI / 65536f;
		float pulse = Mathf.Sin(pulseAngle) * 0.2f + 0.8f;
		float deckIconPulseAngle = (float)(((int)deckIconAnimFrame << 11) & 0xFFFF) * 2f * (float)Math.PI / 65536f;
		float deckIconPulse = Mathf.Sin(deckIconPulseAngle) * 0.2f + 0.8f;
		foreach (Defender defender in defenders)
		{
			defender.UpdatePosition();
			// Each frame, the scale eases 20% of the way back to 1; for example, 1.5 becomes 1.4,
			// then 1.32.
			defender.transform.localScale = Vector3.Lerp(defender.transform.localScale, new Vector3(1f, 1f, 1f), 0.2f);
			if (touchMode == TouchMode.MoveAim)
			{
				// A pointed defender is locked only if it is alive. Any other defender except the
				// selected one is fake-locked when an all-heal healer can heal it and it lies
				// inside the shown range.
				if ((UnityEngine.Object)pointedChara == (UnityEngine.Object)defender)
				{
					if (defender.isAlive && pointedChara.lockOnMarker.SetTargetOn(pointedChara))
					{
						go.PlaySe("active_lockon");
					}
				}
				else if ((UnityEngine.Object)selectDefender != (UnityEngine.Object)defender)
				{
					bool isFakeLocked = false;
					if (defender.isAlive)
					{
						float distanceFromRangeCenter = (defender.mapPosition - shownRangeCenter).magnitude;
						if (selectDefender != null && selectDefender.unit.IsTypeHealer && selectDefender.isAllHeal && selectDefender.CheckHeal(defender, map.isPossibleAttackVip) && distanceFromRangeCenter < shownRangeDistance)
						{
							defender.lockOnMarker.SetTargetOn(defender, fakeLockOn: true);
							isFakeLocked = true;
						}
					}
					if (!isFakeLocked)
					{
						defender.lockOnMarker.SetTargetOff();
					}
				}
			}
			else if (defender.lockOnMarker.isFakeLock)
			{
				defender.lockOnMarker.SetTargetOff();
			}
			else
			{
				defender.lockOnMarker.SetTargetToOff();
			}
			UpdateDefenderAimLine(defender);
			defender.hpBarColor = defender.typeColor;
			// Defenders whose skill is ready have their HP bar darkened by pulse, so it swings
			// between 60% and 100% brightness.
			if (defender.isExecSkill)
			{
				defender.hpBarColor *= new Color(pulse, pulse, pulse);
			}
			if ((bool)defender.attackBar)
			{
				defender.attackFreeze = Mathf.Clamp(defender.AttackFrameRatio, 0f, 1f);
			}
			defender.isDispHpBar = go.playerInfo.isHpBarOn;
			if ((bool)defender.skillEffectRestTime)
			{
				int maxRestFrame = -100;
				SkillEffect longestEffect = null;
				foreach (SkillEffect skillEffect in defender.skillEffects)
				{
					if (skillEffect.restFrame > maxRestFrame)
					{
						maxRestFrame = skillEffect.restFrame;
						longestEffect = skillEffect;
					}
				}
				// Same rest-time choice as for attackers, except that a non-negative limited aura
				// parameter takes priority over an infinite effect when no positive count exists.
				if (maxRestFrame > 0)
				{
					defender.skillEffectRestTime.SetActive(true);
					defender.skillEffectRestTime.SetSkillInfomation(defender, longestEffect, maxRestFrame);
				}
				else if ((int)defender.limitedAuraIconParam >= 0)
				{
					int auraIconParam = (int)defender.limitedAuraIconParam;
					if (auraIconParam >= 0)
					{
						defender.skillEffectRestTime.SetActive(true);
						defender.skillEffectRestTime.SetLimitedAuraInfomation(defender.limitedAuraIconParam, defender.limitedAuraIconParamValue);
					}
				}
				else if (longestEffect != null && longestEffect.isInfinity)
				{
					defender.skillEffectRestTime.SetActive(true);
					defender.skillEffectRestTime.SetSkillInfomation(defender, longestEffect, maxRestFrame);
				}
				else
				{
					defender.skillEffectRestTime.SetActive(false);
				}
			}
			if ((bool)defender.markIcon)
			{
				if (defender.isExecSkill)
				{
					defender.markIcon.sprite.color = new Color(pulse, pulse, pulse);
				}
				else
				{
					defender.markIcon.sprite.color = Color.white;
				}
			}
			if ((bool)defender.actionStatIcon)
			{
				if (defender.actionStat == Defender.ActionStat.Charge || defender.actionStat == Defender.ActionStat.AimChara)
				{
					defender.actionStatIcon.sprite.color = new Color(pulse, pulse, pulse);
				}
				else
				{
					defender.actionStatIcon.sprite.color = new Color(0f, 0f, 0f, 0f);
				}
			}
			if ((bool)defender.skillIcon)
			{
				defender.skillIcon.gameObject.SetActive(defender.skillEffects.Count > 0);
			}
			// Only defenders with a deck icon get their label, gauge and support updates.
			if (!defender.deckIcon)
			{
				continue;
			}
			// A maximum HP of 10000 or more uses five zero-padded digits, such as 00987/12345.
			// Smaller maxima use four digits, such as 0050/0800.
			if (Mathf.Log10(defender.maxHp) >= 4f)
			{
				defender.deckIcon.hpLabel.text = string.Format("{0:D5}/{1:D5}", defender.hp, defender.maxHp);
			}
			else
			{
				defender.deckIcon.hpLabel.text = string.Format("{0:D4}/{1:D4}", defender.hp, defender.maxHp);
			}
			// The label is grey when the defender is dead, red when it is dying, and pale blue
			// otherwise.
			defender.deckIcon.hpLabel.color = ((!defender.isAlive) ? new Color(0.4f, 0.4f, 0.4f) : ((!defender.isDying) ? new Color(0.8235294f, 0.9254902f, 0.972549f) : new Color(0.7f, 0f, 0f)));
			int shownSkillPoint = defender.skillPoint;
			// During CutIn and Effect, defenders already in the combo show 0 SP, so their spent
			// points appear consumed before the skill resolves.
			if (phase == Phase.CutIn || phase == Phase.Effect)
			{
				if (skillCoopCharas.Contains(defender))
				{
					shownSkillPoint = 0;
				}
			}
			defender.deckIcon.spLabel.text = string.Format("{0}/{1}", shownSkillPoint, defender.skillLimit);
			// A skillLimit of 0 or less shows an empty gauge instead of dividing; for example, 3
			// of 5 gives 0.6.
			defender.deckIcon.skillGauge = ((defender.skillLimit <= 0) ? 0f : ((float)shownSkillPoint / (float)defender.skillLimit));
			// A full gauge pulses between 0.6 and 1.0 brightness on the front row, or during
			// cut-in. The back row pulses between 0.18 and 0.3. Sealed, dead, or combo-full during
			// CutIn shows flat 0.5 grey, and a gauge that is not full stays white.
			Color skillGaugeColor = Color.white;
			if (defender.isAlive)
			{
				if (shownSkillPoint >= defender.skillLimit)
				{
					if (!defender.isSkillSeal)
					{
						if (defender.deckIcon.isFront || isPhaseCutIn)
						{
							skillGaugeColor = new Utility.Hsv(0f, 0f, deckIconPulse).ToColor();
						}
						else
						{
							skillGaugeColor = new Utility.Hsv(0f, 0f, deckIconPulse * 0.3f).ToColor();
						}
					}
					else
					{
						skillGaugeColor = new Utility.Hsv(0f, 0f, 0.5f).ToColor();
					}
					if (phase == Phase.CutIn && _skillCoop >= 1 + _skill.maxCoop)
					{
						skillGaugeColor = new Utility.Hsv(0f, 0f, 0.5f).ToColor();
					}
				}
			}
			else
			{
				skillGaugeColor = new Utility.Hsv(0f, 0f, 0.5f).ToColor();
			}
			defender.deckIcon.skillGaugeColor = skillGaugeColor;
			// The double-skill icon appears only when both partners are alive with full SP and
			// either of them is a double-character sub.
			Defender partnerDefender = isArena ? GetPartnerDefenderInArena(defender) : GetPartnerDefender(defender);
			if ((UnityEngine.Object)partnerDefender != (UnityEngine.Object)null && (defender.isDoubleCharacterSub || partnerDefender.isDoubleCharacterSub) && defender.skillPoint >= defender.skillLimit && partnerDefender.skillPoint >= partnerDefender.skillLimit && defender.isAlive && partnerDefender.isAlive)
			{
				defender.deckIcon.attributeSprite.spriteName = Unit.doubleSkillIconName;
			}
			else
			{
				defender.deckIcon.attributeSprite.spriteName = defender.attrSpriteName;
			}
			defender.deckIcon.gauge = (float)defender.hp / (float)defender.maxHp;
			defender.deckIcon.gaugeType = defender.type;
			if ((UnityEngine.Object)defender.deckIcon.supportLabel != (UnityEngine.Object)null)
			{
				// The support label is blanked on every frame, and the support bar is shown only
				// on back-row icons.
				defender.deckIcon.supportLabel.text = string.Empty;
			}
			if ((UnityEngine.Object)defender.deckIcon.supportBarRoot != (UnityEngine.Object)null)
			{
				defender.deckIcon.supportBarRoot.gameObject.SetActive(!defender.deckIcon.isFront);
			}
			// A front icon's support depends only on being alive and not disabled. In the back
			// row, each assist is enabled only if it is itself enabled, fits the front unit three
			// slots lower, and passes CheckAssistCondition. assistIndex counts every assist,
			// enabled or not.
			if (defender.deckIcon.isFront)
			{
				defender.deckIcon.SetSupportEnabled(defender.isAlive && !defender.isDisableState);
			}
			else if ((UnityEngine.Object)partnerDefender != (UnityEngine.Object)null && partnerDefender.isAlive && (defender.IsAttribute(Chara.AssistParam.Attribute.EnableSupport) || (!defender.IsAttribute(Chara.AssistParam.Attribute.EnableSupport) && defender.isAlive && !defender.isDisableState)))
			{
				int assistIndex = 0;
				foreach (LeaderSkillAssist assist in defender.assists)
				{
					bool isAssistEnabled = true;
					if (!assist.enabled)
					{
						isAssistEnabled = false;
					}
					DeckIcon frontDeckIcon = GetDeckIcon(defender.deckIcon.slotIndex - 3);
					if ((UnityEngine.Object)frontDeckIcon != (UnityEngine.Object)null && !LeaderSkillAssist.IsAssistable(assist, frontDeckIcon.defender.unit))
					{
						isAssistEnabled = false;
					}
					if (!CheckAssistCondition(defender, assist))
					{
						isAssistEnabled = false;
					}
					defender.deckIcon.SetSupportEnabled(isAssistEnabled, assistIndex++);
				}
			}
			else
			{
				defender.deckIcon.SetSupportEnabled(false);
			}
			defender.deckIcon.UpdateSuppotPage();
			// While a defender is held or aiming, its icon pulses between 0.3 and 1.0 brightness
			// with a 64-frame period driven by bonusPlayFrame. All other icons dim to half grey,
			// or dark red if dying. The rarity, type and frame parts keep their colours from the
			// last normal frame.
			if ((UnityEngine.Object)selectDefender != (UnityEngine.Object)null && (touchMode == TouchMode.TouchDefender || touchMode == TouchMode.MoveAim))
			{
				Color dimmedColor = new Color(0.5f, 0.5f, 0.5f);
				if ((UnityEngine.Object)selectDefender == (UnityEngine.Object)defender)
				{
					float brightness = (Mathf.Sin((float)(((int)bonusPlayFrame << 10) * 2) * (float)Math.PI / 65536f) * 0.5f + 0.5f) * 0.7f + 0.3f;
					defender.deckIcon.iconTexture.color = new Color(brightness, brightness, brightness);
					defender.deckIcon.frameSprite.color = ((!defender.isAlive) ? new Color(0.2f, 0.2f, 0.2f) : Color.white);
				}
				else
				{
					defender.deckIcon.iconTexture.color = ((!defender.isAlive) ? new Color(0.4f, 0.4f, 0.4f) : ((!defender.isDying) ? dimmedColor : new Color(0.35f, 0f, 0f)));
					defender.deckIcon.frameSprite.color = ((!defender.isAlive) ? new Color(0.2f, 0.2f, 0.2f) : dimmedColor);
				}
			}
			else
			{
				defender.deckIcon.frameSprite.color = ((!defender.isAlive) ? new Color(0.2f, 0.2f, 0.2f) : Color.white);
				defender.deckIcon.iconTexture.color = ((!defender.isAlive) ? new Color(0.4f, 0.4f, 0.4f) : ((!defender.isDying) ? Color.white : new Color(0.7f, 0f, 0f)));
				Color iconPartsColor = (!defender.isAlive) ? new Color(0.4f, 0.4f, 0.4f) : Color.white;
				defender.deckIcon.iconRareSprite.color = iconPartsColor;
				defender.deckIcon.iconTypeSprite1.color = iconPartsColor;
				defender.deckIcon.iconTypeSprite2.color = iconPartsColor;
				defender.deckIcon.iconFrameSprite.color = iconPartsColor;
			}
		}
		// Once the map has loaded, the team HP bar shows the leader's or the VIP's HP, depending
		// on map.marutai. For other values it keeps the last hp and maxHp.
		if (isFinishedLoadMap)
		{
			if (map.marutai == MapInfo.Marutai.Leader)
			{
				maxHp = leader.maxHp;
				hp = leader.hp;
			}
			else if (map.marutai == MapInfo.Marutai.Vip)
			{
				maxHp = vip.maxHp;
				hp = vip.hp;
			}
			defenderHpBar.hp = hp;
			defenderHpBar.maxHp = maxHp;
		}
		// Opponents get the same per-frame treatment as defenders, without the lock-on handling
		// and without selection dimming. Their support is always shown as it is on the front row.
		foreach (Defender opponent in opponents)
		{
			opponent.UpdatePosition();
			opponent.transform.localScale = Vector3.Lerp(opponent.transform.localScale, new Vector3(1f, 1f, 1f), 0.2f);
			UpdateDefenderAimLine(opponent);
			opponent.hpBarColor = opponent.typeColor;
			if (opponent.isExecSkill)
			{
				opponent.hpBarColor *= new Color(pulse, pulse, pulse);
			}
			if ((bool)opponent.attackBar)
			{
				opponent.attackFreeze = Mathf.Clamp(opponent.AttackFrameRatio, 0f, 1f);
			}
			opponent.isDispHpBar = go.playerInfo.isHpBarOn;
			if ((bool)opponent.skillEffectRestTime)
			{
				int maxRestFrame = -100;
				SkillEffect longestEffect = null;
				foreach (SkillEffect skillEffect in opponent.skillEffects)
				{
					if (skillEffect.restFrame > maxRestFrame)
					{
						maxRestFrame = skillEffect.restFrame;
						longestEffect = skillEffect;
					}
				}
				if (maxRestFrame > 0)
				{
					opponent.skillEffectRestTime.SetActive(true);
					opponent.skillEffectRestTime.SetSkillInfomation(opponent, longestEffect, maxRestFrame);
				}
				else if ((int)opponent.limitedAuraIconParam >= 0)
				{
					int auraIconParam = (int)opponent.limitedAuraIconParam;
					if (auraIconParam >= 0)
					{
						opponent.skillEffectRestTime.SetActive(true);
						opponent.skillEffectRestTime.SetLimitedAuraInfomation(opponent.limitedAuraIconParam, opponent.limitedAuraIconParamValue);
					}
				}
				else if (longestEffect != null && longestEffect.isInfinity)
				{
					opponent.skillEffectRestTime.SetActive(true);
					opponent.skillEffectRestTime.SetSkillInfomation(opponent, longestEffect, maxRestFrame);
				}
				else
				{
					opponent.skillEffectRestTime.SetActive(false);
				}
			}
			if ((bool)opponent.markIcon)
			{
				if (opponent.isExecSkill)
				{
					opponent.markIcon.sprite.color = new Color(pulse, pulse, pulse);
				}
				else
				{
					opponent.markIcon.sprite.color = Color.white;
				}
			}
			if ((bool)opponent.actionStatIcon)
			{
				if (opponent.actionStat == Defender.ActionStat.Charge || opponent.actionStat == Defender.ActionStat.AimChara)
				{
					opponent.actionStatIcon.sprite.color = new Color(pulse, pulse, pulse);
				}
				else
				{
					opponent.actionStatIcon.sprite.color = new Color(0f, 0f, 0f, 0f);
				}
			}
			if ((bool)opponent.skillIcon)
			{
				opponent.skillIcon.gameObject.SetActive(opponent.skillEffects.Count > 0);
			}
			if (!opponent.deckIcon)
			{
				continue;
			}
			if (Mathf.Log10(opponent.maxHp) >= 4f)
			{
				opponent.deckIcon.hpLabel.text = string.Format("{0:D5}/{1:D5}", opponent.hp, opponent.maxHp);
			}
			else
			{
				opponent.deckIcon.hpLabel.text = string.Format("{0:D4}/{1:D4}", opponent.hp, opponent.maxHp);
			}
			opponent.deckIcon.hpLabel.color = ((!opponent.isAlive) ? new Color(0.4f, 0.4f, 0.4f) : ((!opponent.isDying) ? new Color(0.8235294f, 0.9254902f, 0.972549f) : new Color(0.7f, 0f, 0f)));
			int shownSkillPoint = opponent.skillPoint;
			if (phase == Phase.CutIn || phase == Phase.Effect)
			{
				if (skillCoopCharas.Contains(opponent))
				{
					shownSkillPoint = 0;
				}
			}
			opponent.deckIcon.spLabel.text = string.Format("{0}/{1}", shownSkillPoint, opponent.skillLimit);
			opponent.deckIcon.skillGauge = ((opponent.skillLimit <= 0) ? 0f : ((float)shownSkillPoint / (float)opponent.skillLimit));
			Color skillGaugeColor = Color.white;
			if (opponent.isAlive)
			{
				if (shownSkillPoint >= opponent.skillLimit)
				{
					if (!opponent.isSkillSeal)
					{
						if (opponent.deckIcon.isFront || isPhaseCutIn)
						{
							skillGaugeColor = new Utility.Hsv(0f, 0f, deckIconPulse).ToColor();
						}
						else
						{
							skillGaugeColor = new Utility.Hsv(0f, 0f, deckIconPulse * 0.3f).ToColor();
						}
					}
					else
					{
						skillGaugeColor = new Utility.Hsv(0f, 0f, 0.5f).ToColor();
					}
					if (phase == Phase.CutIn && _skillCoop >= 1 + _skill.maxCoop)
					{
						skillGaugeColor = new Utility.Hsv(0f, 0f, 0.5f).ToColor();
					}
				}
			}
			else
			{
				skillGaugeColor = new Utility.Hsv(0f, 0f, 0.5f).ToColor();
			}
			opponent.deckIcon.skillGaugeColor = skillGaugeColor;
			Defender partnerDefender = isArena ? GetPartnerDefenderInArena(opponent) : GetPartnerDefender(opponent);
			if ((UnityEngine.Object)partnerDefender != (UnityEngine.Object)null && (opponent.isDoubleCharacterSub || partnerDefender.isDoubleCharacterSub) && opponent.skillPoint >= opponent.skillLimit && partnerDefender.skillPoint >= partnerDefender.skillLimit && opponent.isAlive && partnerDefender.isAlive)
			{
				opponent.deckIcon.attributeSprite.spriteName = Unit.doubleSkillIconName;
			}
			else
			{
				opponent.deckIcon.attributeSprite.spriteName = opponent.attrSpriteName;
			}
			opponent.deckIcon.gauge = (float)opponent.hp / (float)opponent.maxHp;
			opponent.deckIcon.gaugeType = opponent.type;
			if ((UnityEngine.Object)opponent.deckIcon.supportLabel != (UnityEngine.Object)null)
			{
				opponent.deckIcon.supportLabel.text = string.Empty;
			}
			if ((UnityEngine.Object)opponent.deckIcon.supportBarRoot != (UnityEngine.Object)null)
			{
				opponent.deckIcon.supportBarRoot.gameObject.SetActive(!opponent.deckIcon.isFront);
			}
			opponent.deckIcon.SetSupportEnabled(opponent.isAlive && !opponent.isDisableState);
			opponent.deckIcon.frameSprite.color = ((!opponent.isAlive) ? new Color(0.2f, 0.2f, 0.2f) : Color.white);
			opponent.deckIcon.iconTexture.color = ((!opponent.isAlive) ? new Color(0.4f, 0.4f, 0.4f) : ((!opponent.isDying) ? Color.white : new Color(0.7f, 0f, 0f)));
			Color iconPartsColor = (!opponent.isAlive) ? new Color(0.4f, 0.4f, 0.4f) : Color.white;
			opponent.deckIcon.iconRareSprite.color = iconPartsColor;
			opponent.deckIcon.iconTypeSprite1.color = iconPartsColor;
			opponent.deckIcon.iconTypeSprite2.color = iconPartsColor;
			opponent.deckIcon.iconFrameSprite.color = iconPartsColor;
		}
		// Every character, sortable live effect, map item and map object gets a sort key from its
		// y: flipped shadow y for characters, local y minus an offset for the rest. Each entry
		// also gets a running index and its transform.
		List<SortObject> sortObjects = new List<SortObject>();
		int sortIndex = 0;
		foreach (Attacker attacker in attackers)
		{
			sortObjects.Add(new SortObject(sortIndex++, Vector3Extensions.FlipY(attacker.mapShadowPosition).y, attacker.transform));
		}
		foreach (Defender aliveDefender in aliveDefenders)
		{
			sortObjects.Add(new SortObject(sortIndex++, Vector3Extensions.FlipY(aliveDefender.mapShadowPosition).y, aliveDefender.transform));
		}
		foreach (Defender aliveOpponent in aliveOpponents)
		{
			sortObjects.Add(new SortObject(sortIndex++, Vector3Extensions.FlipY(aliveOpponent.mapShadowPosition).y, aliveOpponent.transform));
		}
		foreach (EffectBase effect in effects)
		{
			if ((bool)effect && effect.isSort)
			{
				sortObjects.Add(new SortObject(sortIndex++, effect.transform.localPosition.y - effect.sortDeltaY, effect.transform));
			}
		}
		foreach (MapItem mapItem in mapItems)
		{
			sortObjects.Add(new SortObject(sortIndex++, mapItem.transform.localPosition.y - mapItem.sortDeltaY, mapItem.transform));
		}
		foreach (MapObjSort mapObjSort in mapObjSorts)
		{
			sortObjects.Add(new SortObject(sortIndex++, mapObjSort.transform.localPosition.y - mapObjSort.baseLine, mapObjSort.transform));
		}
		// After sorting, z is spread 10 apart so the last entry gets -5 and earlier ones sit
		// deeper; with three objects, z is -25, -15 and -5.
		sortObjects.Sort(new CompareSortObject());
		for (int i = 0; i < sortObjects.Count; i++)
		{
			sortObjects[i].transform.localPosition = Vector3Extensions.SetZ(sortObjects[i].transform.localPosition, (float)(-5 - (sortObjects.Count - 1 - i) * 10));
		}
		// The progress map slides horizontally by 640 units per unit of progressMapX, so 0.5
		// places it at x 320. Its panel renders only while the absolute value is below 1.
		connectManager.Update();
		((Component)progressMapTween).GetComponent<UIPanel>().enabled = (Mathf.Abs(progressMapX) < 1f);
		((Component)progressMapTween).transform.localPosition = new Vector3(progressMapX * 640f, ((Component)progressMapTween).transform.localPosition.y, ((Component)progressMapTween).transform.localPosition.z);
		// Pause works in Game, or in Deploy once every slot is deployed. The button stays visible
		// throughout Deploy, including DragDeckIcon or ChangeDeck entered from Deploy, but its
		// collider and colour follow whether it works.
		bool isPauseEnabled = (phase == Phase.Deploy && CheckAllDeployed()) || phase == Phase.Game;
		pauseButtonTween.isOn = (phase == Phase.Deploy || ((phase == Phase.DragDeckIcon || phase == Phase.ChangeDeck) && prevPhase == Phase.Deploy));
		((Component)pauseButtonTween).gameObject.SetActive(pauseButtonTween.isAlive);
		pauseButton.GetComponent<Collider>().enabled = isPauseEnabled;
		if (pauseButtonTween.isAlive)
		{
			((Component)pauseButton).GetComponentInChildren<UISprite>().color = ((!isPauseEnabled) ? new Color(0.5f, 0.5f, 0.5f) : new Color(1f, 1f, 1f));
		}
		((Component)purposeLabel).GetComponent<Tween>().isOn = (phase == Phase.Deploy || ((phase == Phase.DragDeckIcon || phase == Phase.ChangeDeck) && prevPhase == Phase.Deploy));
		((Component)nextDialog).gameObject.SetActive(nextDialog.isAlive);
		// Wave info hides itself after waveInfoFrame counts down to 0, and the counter is zeroed
		// while the info is hidden.
		if (waveInfoTween.isOn)
		{
			waveInfoFrame--;
			if (waveInfoFrame <= 0)
			{
				waveInfoTween.isOn = false;
			}
		}
		else
		{
			waveInfoFrame = 0;
		}
		// Money uses digit grouping, and the item and gem counts are padded to two digits, such as
		// 05.
		moneyLabel.text = $"{getRing:#,0}";
		getItemLabel.text = $"{getUnitIds.Count:00}";
		if (getItemFrame > 0)
		{
			getItemFrame--;
		}
		getGemLabel.text = $"{getGemInfo.Count:00}";
		if (getGemFrame > 0)
		{
			getGemFrame--;
		}
		// While a drop counter is above 0, the sprite switches whenever bit 4 changes, so it flips
		// every 4 frames; for example, 7 shows the first name and 3 shows the second.
		getItemSprite.spriteName = ((getItemFrame <= 0 || (getItemFrame & 4) != 0) ? "dropunits01" : "dropunits02");
		getGemSprite.spriteName = ((getGemFrame <= 0 || (getGemFrame & 4) != 0) ? "bisuke_jewel01" : "bisuke_drop01");
		// Once the fade is effectively zero, below 1/510, an alert can flash red. Its level is 0.5
		// minus half the cosine of alertFrame over alertPhase, and the alpha is half that level;
		// for example, alertFrame at half of alertPhase gives an alpha of 0.5. The alert counts
		// down to 0 and then turns off.
		if (Mathf.Abs(fade) < 1f / 510f)
		{
			if (isAlert)
			{
				if (alertFrame == 0)
				{
					fadeSprite.enabled = false;
					isAlert = false;
				}
				else
				{
					fadeSprite.enabled = true;
					float alertLevel = 0.5f - Mathf.Cos((float)Math.PI * 2f * (float)alertFrame / alertPhase) * 0.5f;
					fadeSprite.color = new Color(1f, 0f, 0f, alertLevel * 0.5f);
					alertFrame--;
				}
			}
			else
			{
				fadeSprite.alpha = 0f;
			}
		}
		else
		{
			fadeSprite.enabled = true;
			// Fade alpha is the square of the fade's magnitude, so 0.5 gives 0.25. A negative fade
			// draws black and a positive one draws white.
			float fadeAlpha = Mathf.Pow(Mathf.Abs(fade), 2f);
			fadeSprite.color = ((!(fade < 0f)) ? new Color(1f, 1f, 1f, fadeAlpha) : new Color(0f, 0f, 0f, fadeAlpha));
		}
		deckTween.isOn = true;
		// The deck blocking collider stays on while a deck icon is dragged, on the frame of a
		// drop, and through skill confirmation, cut-in, effect and summon phases.
		deckDisableCollider.enabled = (touchMode == TouchMode.DragDeck || isDeckDropped || phase == Phase.ConfirmSkill || phase == Phase.CutIn || phase == Phase.Effect || phase == Phase.SummonFriends);
		ao.deckTween.isOn = true;
		dropIconDisableFadeTween.isOn = !(phase == Phase.Game || phase == Phase.Effect || phase == Phase.SummonFriends || phase == Phase.CutIn || phase == Phase.DragDeckIcon || phase == Phase.Deploy || phase == Phase.Resurrecting || phase == Phase.ChangeDeck);
		selectConfirmDialog.isOn = (phase == Phase.ConfirmSkill);
		((Component)selectConfirmDialog).gameObject.SetActive(selectConfirmDialog.isAlive);
		// The skill confirmation labels are rewritten every frame while the dialog is on, and the
		// debug skill id, when enabled, replaces _skill first.
		if (selectConfirmDialog.isOn)
		{
			if (debugSkillIdEnabled)
			{
				_skill = go.GetSkill(debugSkillId);
			}
			confirmSkillSkillNameLabel.text = _skill.nameJP;
			confirmSkillSkillDetailLabel.text = ApplyArenaAttenuationExplanation(_skill);
		}
		foreach (Tween dialog in dialogs)
		{
			((Component)dialog).gameObject.SetActive(dialog.isAlive);
		}
		((Component)tipsDialog).gameObject.SetActive(tipsDialog.isAlive);
		((Component)shopDialogButtonRoot).gameObject.SetActive(shopDialog.isAlive);
		for (int j = 0; j < gemButtons.Count; j++)
		{
			gemButtons[j].tween.isOn = shopDialog.isOn;
		}
		// The dialog root catches clicks during talk events, while any dialog is alive, or after
		// the phase is over.
		dialogRoot.GetComponent<BoxCollider>().enabled = (IsTalkEventStepMove || dialogsIsAlive || isPhaseOver);
		((Component)dialogFadeTween).gameObject.SetActive(false);
		autoBattleSprite.color = ((!isAutoBattle) ? new Color(0.5f, 0.5f, 0.5f) : Color.white);
		// Only the sprite at index fastForwardTimes - 2 is lit, so a speed of 3 lights index 1 and
		// a speed of 1 lights none.
		for (int k = 0; k < fastForwardSprites.Length; k++)
		{
			fastForwardSprites[k].color = ((fastForwardTimes - 2 != k) ? new Color(0.5f, 0.5f, 0.5f) : new Color(1f, 1f, 1f));
		}
		for (int l = 0; l < ao.fastForwardSprites.Length; l++)
		{
			ao.fastForwardSprites[l].color = ((fastForwardTimes - 2 != l) ? new Color(0.5f, 0.5f, 0.5f) : new Color(1f, 1f, 1f));
		}
		// The full-screen collider is on for active dialogs, otherwise for events, and otherwise
		// during a boss cut-in.
		fullScreenTopCollider.enabled = dialogsIsActive;
		if (!dialogsIsActive)
		{
			fullScreenTopCollider.enabled = isEvent;
			if (!fullScreenTopCollider.enabled)
			{
				fullScreenTopCollider.enabled = IsBossCutin;
			}
		}
		// Shake decays by 10% per frame, so 1 becomes 0.9, then 0.81. The root is offset on both
		// axes by Rnd.value minus 0.5, scaled by 40 and quakePower.
		quakePower *= 0.9f;
		QuakeRoot.localPosition = new Vector3(Rnd.value - 0.5f, Rnd.value - 0.5f, 0f) * 40f * quakePower;
		if (fadeSprite.enabled)
		{
			// The fade sprite is shifted opposite to the shake, so the overlay does not move with
			// it.
			fadeSprite.transform.localPosition = -((Component)QuakeRoot).transform.localPosition;
		}
		mapScrollManager.UpdateZoom();
		// Stored last, so the next frame's deck drag delta measures movement across exactly one
		// frame.
		lastMousePosition = touchScreenPosition;
	}
}
