/*
 * Helpers on the player's aura books and decks. An aura book is removed by id. A unit number is
 * looked up either in one treasure dungeon deck or in every normal, arena and treasure deck,
 * counting both the selected and the waiting units.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class PlayerInfo
{
	/// <summary>
	/// 同じIDのオーラブックを所持リストから外す
	/// </summary>
	public void RemoveAuraBook(AuraBookInfo auraBook)
	{
		auraBooks.RemoveAll(x => x.id == auraBook.id);
	}

	/// <summary>
	/// シーフDのデッキ(編成/待機)にユニットが含まれるか
	/// </summary>
	/// <param name="dungeonId">シーフDのこと</param>
	/// <param name="unitNo">ユニットNo</param>
	public bool IsInTreasureDeck(int dungeonId, int unitNo)
	{
		// Unit numbers of 0 or below never match.
		if (unitNo <= 0 || !IsInTreasureDeck(dungeonId))
			return false;

		MultiDeck deck = GetTreasureDeck(dungeonId);
		return Array.IndexOf(deck.selectionDeckUnits, unitNo) >= 0 || Array.IndexOf(deck.waitDeckUnits, unitNo) >= 0;
	}

	/// <summary>
	/// 通常/アリーナ/シーフDのいずれかのデッキにユニットが含まれるか
	/// </summary>
	/// <param name="unitNo">ユニットNo</param>
	public bool IsInAnyDeck(int unitNo)
	{
		if (unitNo <= 0)
			return false;

		if (deck.Exists(d => Array.IndexOf(d.deck, unitNo) >= 0))
			return true;
		if (arenaDeck.Exists(d => Array.IndexOf(d.deck, unitNo) >= 0))
			return true;
		return treasureDeck.Exists(d => Array.IndexOf(d.selectionDeckUnits, unitNo) >= 0 || Array.IndexOf(d.waitDeckUnits, unitNo) >= 0);
	}
}
