/*
 * Keeps the battle map's markers in step with game state and starts purchase-order connections.
 * SetExitMarkers rebuilds one sprite per map exit, and UnloadAttackerImages frees attacker
 * textures that no defender shares. The static purchase helpers set the shared isEvent flag and
 * hand requests to connectManager on inctance. The count/get helpers pick the opposing or allied
 * list by arena mode and defender type. UpdateDefenderAimLine uses those helpers to choose, aim
 * and colour each defender's markers every time it runs.
 */
using System;
using System.Linq;
using UnityEngine;

public partial class Manager : MonoBehaviour
{
	/// <summary>
	/// Destroys the old sprites and clears the list before rebuilding, so no destroyed sprite stays
	/// referenced; a map exit at tile (2,3) is placed from (128,192) before FlipY.
	/// </summary>
	void SetExitMarkers()
	{
		foreach(UISprite exitMarker in exitMarkers) Destroy(exitMarker.gameObject);
		exitMarkers.Clear();
		
		foreach(IVector2 exit in map.exits)
		{
			Vector3 position = new Vector2(exit.x * 64, exit.y * 64).FlipY();
			Vector3 scale = new Vector3(screenMarginCenter, screenMarginCenter, 1);
			UISprite exitMarker = exitMarkerPrefab.Instantiate<UISprite>(exitMarkerRoot, position, scale);
			exitMarker.color = new Color(0, 1, 0, 0.5f);
			exitMarkers.Add(exitMarker);
		}
	}
	
	
	/// <summary>
	/// A non-command wave's texture is deleted only when no defender has the same imageId; the
	/// first match is enough, so the inner loop breaks.
	/// </summary>
	void UnloadAttackerImages()
	{
		foreach(WaveInfo wave in map.attackerSet)
		{
			if(!wave.isCommand())
			{
				bool check = false;
				foreach(Defender defender in defenders)
				{
					if(defender.unit.imageId == go.GetUnit(wave.id).imageId)
					{
						check = true;
						break;
					}
				}
				
				if(!check) go.DeleteCharaTexture(go.GetUnit(wave.id).imageId);
			}
		}
	}
	
	public static void PurchaseEvent(bool _isEvent)
	{
		isEvent = _isEvent;
	}
	
	/// <summary>
	/// Does nothing while purchaseParam is null; otherwise it clears the event flag before starting
	/// the send-order connection.
	/// </summary>
	public static void EndPurchaseOrder(SendPurchaseProduct sendPurchaseProduct)
	{
		if(PurchaseManager.instance.purchaseParam == null) return;
		
		PurchaseEvent(false);
		inctance.connectManager.Start(new ConnectTypeSendPurchaseOrder(sendPurchaseProduct));
	}
	
	public static void startConnectTypePurchaseLANDALIN(string productId)
	{
		inctance.connectManager.Start(new ConnectTypePurchaseLANDALIN(productId));
	}
	
	/// <summary>
	/// In the arena a defender-type unit faces opponents and the other side faces defenders;
	/// outside the arena every defender faces attackers.
	/// </summary>
	int GetCharaCountForDefender(Defender defender)
	{
		if(isArena)
		{
			if(defender.IsDefenderType()) return opponents.Count;
			return defenders.Count;
		}
		
		return attackers.Count;
	}
	
	/// <summary>
	/// Uses the same side choice as GetCharaCountForDefender and returns null when index is past
	/// the end of the chosen list.
	/// </summary>
	Chara GetCharaForDefender(Defender defender, int index)
	{
		if(isArena)
		{
			if(defender.IsDefenderType())
			{
				if(index < opponents.Count) return opponents[index];
			}
			else if(index < defenders.Count)
			{
				return defenders[index];
			}
		}
		else if(index < attackers.Count)
		{
			return attackers[index];
		}
		
		return null;
	}
	
	/// <summary>
	/// Mirrors the opponent helpers, returning the unit's own side; outside the arena allies are
	/// always defenders.
	/// </summary>
	int GetCharaCountForAlly(Chara chara)
	{
		if(isArena)
		{
			if(chara.IsDefenderType()) return defenders.Count;
			return opponents.Count;
		}
		
		return defenders.Count;
	}
	
	Chara GetCharaForAlly(Chara chara, int index)
	{
		if(isArena)
		{
			if(chara.IsDefenderType())
			{
				if(index < defenders.Count) return defenders[index];
			}
			else if(index < opponents.Count)
			{
				return opponents[index];
			}
		}
		else if(index < defenders.Count)
		{
			return defenders[index];
		}
		
		return null;
	}
	
	/// <summary>
	/// Markers are hidden by zeroing the aim line and making the colour transparent. This happens
	/// while the unit is dragged, after death, or in the arena while it is not attacking. Otherwise
	/// the line is blue for arena defender types and red elsewhere, and VIPs get pink.
	/// </summary>
	void UpdateDefenderAimLine(Defender defender)
	{
		if(touchMode == TouchMode.MoveDefender && selectDefender == defender)
		{
			// 操作中のユニットはマーカー消す
			foreach(Marker marker in defender.markers)
			{
				marker.SetAimLine(0, 0);
				marker.markerColor = new Color(0, 0, 0, 0);
			}
		}
		else if(!defender.isAlive)
		{
			// 死亡時にマーカー消す
			foreach(Marker marker in defender.markers)
			{
				marker.SetAimLine(0, 0);
				marker.markerColor = new Color(0, 0, 0, 0);
			}
		}
		else if(isArena && !defender.IsAttacking()) // 予備ポジの時マーカーを非表示に
		{
			foreach(Marker marker in defender.markers)
			{
				marker.SetAimLine(0, 0);
				marker.markerColor = new Color(0, 0, 0, 0);
			}
		}
		else
		{
			Vector2 position = Vector2.zero;
			Color color = (!isArena) ? new Color(1, 0, 0) : (defender.IsDefenderType()) ? new Color(0, 0, 1) : new Color(1, 0, 0);
			Color markerColor = (!defender.isVip) ? defender.typeColor : new Color(1, 0, 0.5f);
			Marker marker;
			
			// Targeted lines are drawn only outside clear and wipe phases and while the unit is on
			// the map; otherwise the default loop draws marker 0 with a zero position.
			if(!isPhaseClear && phase != Phase.Wipe && phase != Phase.ArenaWipe && defender.isOnMap)
			{
				if(defender.actionStat == Defender.ActionStat.AimChara)
				{
					// 不動アイテム（強制移動ができない同族愛）のためにここにif文を追加
					if(isArena && defender.tacticsType == Chara.TacticsType.Charge)
					{
						position = defender.aimChara.mapPosition - defender.mapPosition;
						
						// 同族愛は攻撃スキルの範囲を持たないので別処理
						marker = defender.markers[0];
						marker.SetAimLine(position, defender.aimChara);
						marker.SetColor(markerColor, color);
					}
					else if(defender.isAllAttack)
					{
						// Capped at Marker.Max; with 3 targets, markers 0 to 2 are aimed and
						// markers 3 to 9 are cleared by the loop below.
						int count = GetCharaCountForDefender(defender);
						count = Mathf.Min(count, Marker.Max);
						
						for(int index = 0; index < count; index++)
						{
							Chara target = GetCharaForDefender(defender, index);
							Marker lineMarker = defender.markers[index];
							
							if(!target.isAlive)
							{
								position = Vector2.zero;
							}
							else if(defender.aimChara == target)
							{
								position = target.mapPosition - defender.mapPosition;
							}
							else
							{
								Vector2 posTmp = target.mapPosition - defender.mapPosition;
								float dist = posTmp.magnitude;
								
								// Targets other than aimChara get a line only inside
								// RangeDistance, and that range is copied onto the marker.
								if(dist < defender.RangeDistance)
								{
									position = target.mapPosition - defender.mapPosition;
									lineMarker.range = defender.RangeDistance;
								}
							}
							
							lineMarker.SetAimLine(position, target);
							lineMarker.SetColor(markerColor, color);
						}
						
						for(int index = count; index < 10; index++)
						{
							defender.markers[index].SetAimLine(0, 0);
						}
					}
					else if(defender.isAllHeal && defender.aimChara != null && defender.aimChara.isDefender)
					{
						// Each ally that fails CheckHeal or is dead gets a zero-length line;
						// others follow the same range rule as the all-attack case.
						for(int index = 0; index < GetCharaCountForAlly(defender); index++)
						{
							Defender target = GetCharaForAlly(defender, index) as Defender;
							Marker lineMarker = defender.markers[index];
							
							if(!defender.CheckHeal(target, map.isPossibleAttackVip) || !target.isAlive)
							{
								position = Vector2.zero;
							}
							else if(defender.aimChara == target)
							{
								position = target.mapPosition - defender.mapPosition;
							}
							else
							{
								float dist = (target.mapPosition - defender.mapPosition).magnitude;
								
								if(dist < defender.RangeDistance)
								{
									position = target.mapPosition - defender.mapPosition;
									lineMarker.range = defender.RangeDistance;
								}
							}
							
							lineMarker.SetAimLine(position, target);
							lineMarker.SetColor(markerColor, color);
						}
					}
					else
					{
						position = defender.aimChara.mapPosition - defender.mapPosition;
						
						marker = defender.markers[0];
						marker.SetAimLine(position, defender.aimChara);
						marker.SetColor(markerColor, color);
						
						for(int index = 1; index < 10; index++)
						{
							defender.markers[index].SetAimLine(0, 0);
						}
					}
					
					// Returning here skips the default loop, which would otherwise overwrite
					// marker 0 and clear the rest.
					return;
				}
				else if(defender.actionStat == Defender.ActionStat.Aim)
				{
					position = defender.aimPosition - defender.mapPosition;
					// Aim points at a map position instead of a unit, so only marker 0 is drawn,
					// in light blue, by the default loop.
					color = new Color(0, 0.5f, 1);
				}
				else if(defender.actionStat == Defender.ActionStat.Charge) // 強制移動
				{
					// When no navigation AI is found, control falls through to the default loop
					// with a zero position.
					Chara navigationAI = GetNearestTargetNavigationAI(defender, 2000);
					
					if(navigationAI != null)
					{
						position = navigationAI.mapPosition - defender.mapPosition;
						
						marker = defender.markers[0];
						marker.SetAimLine(position, navigationAI);
						marker.SetColor(markerColor, color);
						
						return;
					}
				}
			}
			
			// Marker 0 takes the computed position (zero unless Aim set it) with a fixed 1280
			// range, and every other marker is cleared, but all of them are recoloured.
			for(int index = 0; index < defender.markers.Count; index++)
			{
				marker = defender.markers[index];
				
				if(index == 0)
				{
					marker.SetAimLine(position, null);
					marker.range = 1280f;
				}
				else
				{
					marker.SetAimLine(0, 0);
				}
				
				marker.SetColor(markerColor, color);
			}
		}
	}
}
