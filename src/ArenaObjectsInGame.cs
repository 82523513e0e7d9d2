/*
 * Groups the scene references that the arena battle screen works with: the parent transforms for
 * the header, footer, deck and the cut-in and overlay layers, the timer and influence sprites, the
 * deck tween and icon prefabs, the player and opponent labels, and the charge, guard and
 * fast-forward controls. It holds data only and runs no logic.
 */
using System;
using UnityEngine;

/// <summary>
/// Marking the plain class Serializable lets Unity store it as a field of a component, so these
/// references can be assigned in the inspector.
/// </summary>
[Serializable]
public class ArenaObjectsInGame
{
	public GameObject arenaStatusPrefab;

	public Transform headerRoot;
	public Transform footerRoot;
	public Transform deckRoot;

	public Transform cutIn2PanelRoot;
	public Transform cutInCoopPanel1Root;
	public Transform cutInCoopPanel2Root;
	public Transform cutInCoopPanel3Root;
	public Transform cutInCoopPanel4Root;
	public Transform cutInCoopPanel5Root;
	public Transform cutInCoopFrontRoot;
	public Transform cutInSkillComboRoot;
	public Transform cutInPanelRoot;
	public Transform cutInWordsRoot;
	public Transform cutInFrontRoot;
	public Transform overPanelRoot;

	public UISprite		time1Sprite;
	public UISprite		time10Sprite;
	public UISprite		influenceBarSprite;
	public Tween		deckTween;
	public BoxCollider	deckDisableCollider;

	public GameObject	deckIconLeftPrefab;
	public GameObject	deckIconRightPrefab;

	public UILabel		playerNameLabel;
	public UILabel		playerTitleLabel;
	public UILabel		opponentNameLabel;
	public UILabel		opponentTitleLabel;

	public BoxCollider	chargeCollider;
	public UISprite		chargeButton;

	public BoxCollider	guardCollider;
	public UISprite		guardButton;

	public UISprite[]	fastForwardSprites;
}
