/*
 * Drives a card the player drags down with a finger. Once CardActiveOn has run, OnPress records
 * the press state and start point, and Update either moves the card under the finger or, after the
 * drag covers a set share of the path, slides it on its own to CARD_END_POS. On arrival it hides
 * m_supporter and sends m_callMethodName to m_target. Touch positions are mapped to a 640 by 1136
 * space centred on the screen, so drag distances match the card's local coordinates.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaCard : MonoBehaviour {
	[SerializeField]
	private string m_callMethodName = string.Empty;
	[SerializeField]
	private GameObject m_target;
	[SerializeField]
	private GameObject m_supporter;
	[SerializeField]
	private LorriRix.Gacha.GachaEffectManager.GachaRank m_seType;

	[SerializeField]
	private float m_actionDistance = 0.3f;
	[SerializeField]
	private float m_autoMoveSpeed = 0.2f;

	private const float CARD_ACTIVE_DIST = 5f;
	private const float CARD_STOP_DIST = 0.05f;
	private const int LIST_SAVE_COUNT = 30;
	/// <summary>
	/// The card moves only in y, from 338 down to -269, so Start sets m_cardDistance to (0, -607,
	/// 0).
	/// </summary>
	private Vector3 CARD_INIT_POS = new Vector3(80.5f, 338f, -6f);
	private Vector3 CARD_END_POS = new Vector3(80.5f, -269f, -6f);

	private bool isCardActive;
	private bool isCardTap;
	private bool isAutoMove;
	private float m_distanceRate;
	private Vector3 m_cardDistance;
	private Vector3 m_moveDistance;
	private Vector3 m_tapStartPos;
	private BoxCollider m_CardCollider;
	private List<float> m_flickPosList;

	void Awake(){
	}

	void Start () {
		m_CardCollider = GetComponent<BoxCollider>();
		m_CardCollider.center = new Vector3 (0f, 0f, -500f);
		m_CardCollider.enabled = false;
		m_cardDistance = CARD_END_POS - CARD_INIT_POS;
		m_flickPosList = new List<float> ();
		isAutoMove = false;
		m_distanceRate = 0f;
	}

	void Update(){
		if (!isCardActive) {
			return;
		}
	
		if (!isAutoMove) {
			UserActionUpdate ();
		} else {
			AutoPlayUpdate ();
		}
	}

	private void UserActionUpdate(){
		if (!isCardTap) {
			transform.localPosition = CARD_INIT_POS;
			return;
		}
		
		// Maps touch y into the 1136-high space with 0 at screen centre; on a 2272-pixel screen, a
		// touch at 2272 gives (2272 - 1136) * 0.5 = 568.
		float padCovY = (Input.GetTouch (0).position.y - Screen.height / 2f) * (1136f / Screen.height);
		
		if (Mathf.Abs (m_tapStartPos.y - padCovY) <= CARD_ACTIVE_DIST) {
			return;
		}
		
		// Each sample is the downward movement since the last handled frame. The first sample
		// after a press is the full offset, because OnPress zeroes m_moveDistance. Only the latest
		// 30 samples are kept.
		m_flickPosList.Add (m_tapStartPos.y - padCovY - m_moveDistance.y);
		while (m_flickPosList.Count > LIST_SAVE_COUNT) {
			m_flickPosList.RemoveAt (0);
		}
		
		float dist = 0f;
		foreach (float f in m_flickPosList) {
			dist += f;
		}
		
		float avg = dist / m_flickPosList.Count;
		// An average of 0.05 or less means the finger paused or moved back up, so the drag is
		// cancelled and the card returns to its start.
		if (CARD_STOP_DIST >= avg) {
			transform.localPosition = CARD_INIT_POS;
			isCardTap = false;
			return;
		}
		
		m_moveDistance = new Vector3 (0f, m_tapStartPos.y - padCovY);
		
		// With the default 0.3 the threshold is 607 * 0.3 = 182.1 units; a 200-unit drag starts
		// the slide at rate 200 / 607, about 0.33. This frame still places the card under the
		// finger.
		if (Mathf.Abs(m_moveDistance.y) >= Mathf.Abs(m_cardDistance.y) * m_actionDistance) {
			m_distanceRate = Mathf.Abs(m_moveDistance.y / m_cardDistance.y);
			GlobalObject.instance.PlaySe( GetSlushSeName(m_seType) );
			isAutoMove = true;
		}
		
		float moveY = padCovY - m_tapStartPos.y;
		float moveX = m_cardDistance.x * (moveY / m_cardDistance.y);
		
		transform.localPosition = new Vector3 (CARD_INIT_POS.x + moveX, CARD_INIT_POS.y + moveY, CARD_INIT_POS.z);
	}
	
	private void AutoPlayUpdate(){
		// The rate advances a fixed step per frame, not per elapsed time; from 0.33 with step 0.2
		// it reaches 1 on the fourth frame.
		m_distanceRate += m_autoMoveSpeed;
		if (m_distanceRate >= 1f) {
			transform.localPosition = CARD_END_POS;
			isCardActive = false;
			m_supporter.SetActive (false);
			m_target.SendMessage (m_callMethodName);
			return;
		}
		
		float distY = m_cardDistance.y * m_distanceRate;
		float distX = m_cardDistance.x * m_distanceRate;
		
		transform.localPosition = new Vector3 (CARD_INIT_POS.x + distX, CARD_INIT_POS.y + distY, CARD_INIT_POS.z);
	}

	private void CardActiveOn(){
		if (isCardActive) {
			return;
		}
		isCardActive = true;
		m_supporter.SetActive (true);
		m_CardCollider.enabled = true;
	}

	private void OnPress(bool isPressed){
		if (!isCardActive) {
			return;
		}
		
		// Both press and release reset the start point and samples; after a release,
		// UserActionUpdate puts the card back at its start.
		isCardTap = isPressed;
		float x, y;
		Touch touch = Input.GetTouch (0);
		Vector2 pos = touch.position;
		x = (pos.x - Screen.width / 2f) * (640f / Screen.width);
		y = (Input.GetTouch (0).position.y - Screen.height / 2f) * (1136f / Screen.height);
		m_tapStartPos = new Vector3 (x, y, CARD_INIT_POS.z);
		
		m_flickPosList.Clear ();
		m_moveDistance = Vector3.zero;
	}

	private void OnDestroy(){
		m_target = null;
		m_supporter = null;
	}

	/// <summary>
	/// Every rank, including ones not listed, gets the same sound name.
	/// </summary>
	private string GetSlushSeName (LorriRix.Gacha.GachaEffectManager.GachaRank rank) {
		string seName = string.Empty;
		switch (rank) {
		case LorriRix.Gacha.GachaEffectManager.GachaRank.Scout: seName = "cardreader"; break;
		case LorriRix.Gacha.GachaEffectManager.GachaRank.Rare: seName = "cardreader"; break;
		case LorriRix.Gacha.GachaEffectManager.GachaRank.Event: seName = "cardreader"; break;
		default: seName = "cardreader"; break;
		}
		return seName;
	}
}
