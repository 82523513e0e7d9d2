/*
 * Map and deck lookups used by targeting. The exit, floor and wall finders scan map cells by
 * distance and fall back to a fixed value when nothing qualifies. The deck helpers map slot and
 * deck indices to DeckIcon and Defender objects, and the range checks compare map distances with
 * strict less-than. The partner finders pair defenders by deck slot: stacked slots three apart in
 * normal battle, deck indices two apart in the arena.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Manager : MonoBehaviour
{
	// 一番近い出口の位置(マップの四隅は除く。)
	private IVector2 GetNearestExitWithoutPushCorner(Vector2 position, float minDist)
	{
		// Returns IVector2.zero when no exit lies closer than minDist. The four listed corner
		// cells are never chosen.
		IVector2 nearestExit = IVector2.zero;

		float dist = minDist;
		foreach (IVector2 exit in map.exits)
		{
			// 0 , 0を無視する
			if (exit.x == 0 && exit.y == 0)
			{
				continue;
			}
			// 0, 10を無視する
			if (exit.x == 0 && exit.y == 10)
			{
				continue;
			}
			// 10, 0を無視する
			if (exit.x == 10 && exit.y == 0)
			{
				continue;
			}
			// 10, 10を無視する
			if (exit.x == 10 && exit.y == 10)
			{
				continue;
			}
			
			float d = (Map.ToPosition(exit) - position).magnitude;
			// Strict less-than keeps the earliest exit in map.exits when distances tie.
			if (d < dist)
			{
				dist = d;
				nearestExit = exit;
			}
		}

		return nearestExit;
	}


	// 一番近い出口の位置をマップの外側へ1マスずらして返す
	private IVector2 GetNearestExit(Vector2 position, float minDist)
	{
		IVector2 nearestExit = IVector2.zero;

		float dist = minDist;
		foreach (IVector2 exit in map.exits)
		{
			float d = (Map.ToPosition(exit) - position).magnitude;
			if (d < dist)
			{
				dist = d;
				nearestExit = exit;
			}
		}

		// The chosen exit is pushed one cell off the map on its border side, with x checks taking
		// priority over y. For example, (0, 4) becomes (-1, 4) and (5, 10) becomes (5, 11).
		if (nearestExit.x == 0)
		{
			nearestExit.x -= 1;
		}
		else if (nearestExit.x == 10)
		{
			nearestExit.x += 1;
		}
		else if (nearestExit.y == 0)
		{
			nearestExit.y -= 1;
		}
		else if (nearestExit.y == 10)
		{
			nearestExit.y += 1;
		}
		return nearestExit;
	}


	// 一番近い出口の位置
	private IVector2 GetNearestExitWithoutPush(Vector2 position, float minDist)
	{
		IVector2 nearestExit = IVector2.zero;

		float dist = minDist;
		foreach (IVector2 exit in map.exits)
		{
			float d = (Map.ToPosition(exit) - position).magnitude;
			if (d < dist)
			{
				dist = d;
				nearestExit = exit;
			}
		}

		return nearestExit;
	}

	// キャラのいない一番近い床を探す。
	// なければ指定位置を返す。
	private IVector2 GetNearestMapFloorWithoutChara(IVector2 intPosition)
	{
		// Cells of living defenders, opponents and attackers count as occupied. A defender or
		// opponent with a deck icon counts only when that icon is front, while one with no icon
		// counts whenever alive.
		List<IVector2> charaPositions = new List<IVector2>();
		
		foreach (Defender defender in defenders)
		{
			if (defender.deckIcon != null)
			{
				if (!defender.deckIcon.isFront)
				{
					continue;
				}
			}
			if (!defender.isAlive)
			{
				continue;
			}
			IVector2 position = Map.ToIntPosition(defender.mapCharaPosition);
			charaPositions.Add(position);
		}

		foreach (Defender defender in opponents)
		{
			if (defender.deckIcon != null)
			{
				if (!defender.deckIcon.isFront)
				{
					continue;
				}
			}
			if (!defender.isAlive)
			{
				continue;
			}
			IVector2 position = Map.ToIntPosition(defender.mapCharaPosition);
			charaPositions.Add(position);
		}

		foreach (Attacker attacker in attackers)
		{
			if (!attacker.isAlive)
			{
				continue;
			}

			IVector2 position = Map.ToIntPosition(attacker.mapCharaPosition);
			charaPositions.Add(position);
		}

		IVector2 nearestMapFloor = intPosition;

		// Only cells 1 to 9 on each axis are scanned. Strict less-than keeps the first qualifying
		// cell, found row by row from (1, 1), when distances tie.
		int dist = 100;
		for (int y = 1; y <= 9; y++)
		{
			for (int x = 1; x <= 9; x++)
			{
				IVector2 position = new IVector2(x, y);

				if (charaPositions.Contains(position))
				{
					continue;
				}
				
				int d = (position - intPosition).axisDistance;
				if (d < dist && Map.isFloor(map.GetMap(x, y)))
				{
					nearestMapFloor = new IVector2(x, y);
					dist = d;
				}
			}
		}
		return nearestMapFloor;
	}

	// 指定位置から一番近い床を探す。なければ指定位置を返す。
	private IVector2 GetNearestMapFloor(IVector2 intPosition)
	{		
		// Same scan as the occupied-cell search but without the occupancy check; with no floor
		// cell, the input position is returned.
		IVector2 nearestMapFloor = intPosition;
		int dist = 100;
		for (int y = 1; y <= 9; y++)
		{
			for (int x = 1; x <= 9; x++)
			{	
				int d = (new IVector2(x, y) - intPosition).axisDistance;
				if (d < dist && Map.isFloor(map.GetMap(x, y)))
				{
					nearestMapFloor = new IVector2(x, y);
					dist = d;
				}
			}
		}
		return nearestMapFloor;
	}

	// 指定位置から一番近い壁を探す。なければ(-50, -50)を返す。
	private IVector2 GetNearestMapWall(IVector2 intPosition)
	{		
		// The value (-50, -50) marks "no wall found"; the AI floor search above tests only for a
		// negative x.
		IVector2 nearestMapWall = new IVector2(-50, -50);
		int dist = 100;
		for (int y = 1; y <= 9; y++)
		{
			for (int x = 1; x <= 9; x++)
			{	
				int d = (new IVector2(x, y) - intPosition).axisDistance;
				if (d < dist && Map.isWall(map.GetMap(x, y)))
				{
					nearestMapWall = new IVector2(x, y);
					dist = d;
				}
			}
		}
		return nearestMapWall;
	}

	// 防御: 一番近いデプロイ場所のインデックス
	private int GetNearestDeployFloorIndex(Vector2 position)
	{
		// -1 comes back only when deployFloors is empty, because the 1e10 start radius exceeds any
		// distance found here.
		int targetDeployFloorIndex = -1;
		float radius = 1e+10f;
		for (int index = 0; index < map.deployFloors.Length; ++index)
		{
			IVector2 deployFloor = map.deployFloors[index];

			float dist = (Map.ToPosition(deployFloor) - position).magnitude;
			if (dist < radius)
			{
				radius = dist;
				targetDeployFloorIndex = index;
			}
		}
		return targetDeployFloorIndex;
	}

	// 防御：デプロイ場所にいるデフェンダーを返す
	private Defender GetDeployFloorDefender(int deployFloorIndex)
	{
		// VIPs and defenders not on the map are skipped, and the first defender on that deploy
		// floor is returned.
		foreach (Defender defender in defenders)
		{
			if (defender.isVip)
			{
				continue;
			}

			if (!defender.isOnMap)
			{
				continue;
			}

			if (defender.deployFloorIndex == deployFloorIndex)
			{
				return defender;
			}
		}
		return null;
	}

	// オポーネント以外のデッキアイコンのスロット番号を返す
	private List<int> GetDefenderExistSlotIndices()
	{
		List<int> list = new List<int>();

		// Opponent-type defenders are left out, so slot lookups by position see only this side's
		// icons.
		foreach (DeckIcon deckIcon in deckIcons)
		{
			if (!deckIcon.defender.IsOpponentType())
			{
				list.Add(deckIcon.slotIndex);
			}
		}
		return list;
	}
	
	private DeckIcon GetDeckIcon(Vector2 position)
	{
		int slotIndex = DeckIcon.GetSlotIndex(position, isArena, GetDefenderExistSlotIndices());
		return GetDeckIcon(slotIndex);
	}

	private DeckIcon GetDeckIcon(int slotIndex)
	{
		// A negative slot, as from a press outside any slot, yields null.
		if (slotIndex < 0)
		{
			return null;
		}

		foreach (DeckIcon deckIcon in deckIcons)
		{
			if (deckIcon.slotIndex == slotIndex)
			{
				return deckIcon;
			}
		}
		return null;
	}
	
	// デッキ番号からデフェンダーを返す
	private Defender GetDeckIndexDefender(int deckIndex)
	{
		foreach (Defender defender in defenders)
		{
			if (defender.deckIndex == deckIndex) {
				return defender;
			}
		}
		return null;
	}


	// 指定のリストからデッキ番号のデフェンダーを返す
	private Defender GetDeckIndexDefender(int deckIndex, List<Defender> opponents)
	{
		foreach (Defender defender in opponents)
		{
			if (defender.deckIndex == deckIndex) {
				return defender;
			}
		}
		return null;
	}


	private Defender GetLockonDefender()
	{
		foreach (Defender defender in defenders)
		{
			// Returns the first defender in list order whose state is AimChara.
			if (defender.actionStat == Defender.ActionStat.AimChara)
			{
				return defender;
			}
		}
		return null;
	}

	// スキルポイントがリミットに達したデフェンダー
	private Defender GetSomeSkillMaxDefender()
	{
		foreach (Defender defender in defenders)
		{
			if (defender.isVip)
			{
				continue;
			}

			if (defender.skillPoint >= defender.skillLimit)
			{
				return defender;
			}
		}
		return null;
	}

	// ボスモードのアタッカー
	private Attacker GetSomeBossAttacker()
	{
		foreach (Attacker attacker in attackers)
		{
			if (attacker.isBoss)
			{
				return attacker;
			}
		}
		return null;
	}

	// 指定のリスト内の指定位置の指定距離以内にいるかを判定する
	private bool CheckInRange<T>(Vector2 position, float minDist, List<T> charaList) where T : Chara
	{
		foreach (T chara in charaList)
		{
			float dist = (chara.mapPosition - position).magnitude;
			// Returns as soon as one character is strictly inside minDist, so an empty list yields
			// false.
			if (dist < minDist)
			{
				return true;
			}
		}
		return false;
	}
	
	// 行動キャラから対象キャラまでの距離を計算して、攻撃範囲以内かを判定する
	private bool CheckInAttackRange(Chara actionChara, Chara targetChara)
	{
		float dist = (actionChara.mapPosition - targetChara.mapPosition).magnitude;
		return dist < actionChara.RangeDistance;
	}

	// 合体相手になれるかを判定してそのキャラの参照を取る
	// 見つからなければNULL
	public Defender GetPartnerDefender(Defender defender)
	{
		Defender partnerDefender = null;
		// A defender with no deck icon has no partner. If the stacked slot holds no icon, the
		// result is also null.
		if (defender != null && defender.deckIcon != null)
		{
			// 1-2-3
			// 4-5-6
			// 上下に並んだスロットのデフェンダーが合体相手になる。
			if (defender.deckIcon.isFront) // 前列のデフェンダー
			{
				// 前列(n番)の下にいるのが後列(n + 3)
				DeckIcon partnerIcon = GetDeckIcon(defender.deckIcon.slotIndex + 3);
				if (partnerIcon != null)
				{
					partnerDefender = partnerIcon.defender;
				}
			}
			else // 後列のデフェンダー
			{
				// 後列(n)の上にいるのが前列(n - 3)
				DeckIcon partnerIcon = GetDeckIcon(defender.deckIcon.slotIndex - 3);
				if (partnerIcon != null)
				{
					partnerDefender = partnerIcon.defender;
				}
			}
		} 
		return partnerDefender;
	}


	//  アリーナ戦用合体相手になれるかを判定してそのキャラの参照を取る
	private Defender GetPartnerDefenderInArena(Defender defender)
	{
		Defender partnerDefender = null;
		if (defender != null && defender.deckIcon != null)
		{
			// デッキ番号が2つ離れたデフェンダーが合体相手になる。
			int slotIndex = defender.deckIcon.slotIndex;

			// 対象オポーネントかどうか
			bool isOpponent = opponents.Contains(defender);
			// スロット0, 1か
			bool isOneOrTwo = slotIndex < 2;
			// Slots 0 and 1 look two deck indices up and other slots look two down, always within
			// the same side's list. For example, a slot 1 defender with deckIndex 1 looks for
			// deckIndex 3.
			if (isOneOrTwo)
			{
				if (isOpponent)
				{
					partnerDefender = GetDeckIndexDefender(defender.deckIndex + 2, opponents);
				}
				else
				{
					partnerDefender = GetDeckIndexDefender(defender.deckIndex + 2, defenders);
				}
			}
			else
			{
				if (isOpponent)
				{
					partnerDefender = GetDeckIndexDefender(defender.deckIndex - 2, opponents);
				}
				else
				{
					partnerDefender = GetDeckIndexDefender(defender.deckIndex - 2, defenders);
				}
			}

			// スロット4は合体しない
			if (slotIndex == 4)
			{
				partnerDefender = null;
			}
		} 
		return partnerDefender;
	}
}
