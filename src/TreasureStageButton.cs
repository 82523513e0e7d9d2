/*
 * Drives one floor button on the stage-select grid. SetInfo caches the floor number, the stage
 * info and the object that receives clicks, and gathers the tweens on the background and the
 * number label. SetOpen marks whether the floor can be reached. SetEnabled and SetFocus do nothing
 * on a closed button; otherwise they set the background colour and sprite, the collider and the
 * tweens. The collider's enabled flag doubles as ButtonEnabled, so SetFocus is ignored while the
 * button is disabled. A click is passed to the target's OnPressSelectLayer, with this button as
 * the argument.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureStageButton : MonoBehaviour
{
	[SerializeField]
	private UISprite m_backGround;

	[SerializeField]
	private UISprite m_numSprite;

	[SerializeField]
	private UILabel m_numLabel;

	[SerializeField]
	private BoxCollider m_myCollider;

	private int m_cacheLayerNum;
	private int m_cacheBossCutInImageId;
	private StageInfo m_cacheStgInfo;
	private MonoBehaviour m_callTarget;

	[SerializeField]
	private UISprite m_newSprite;

	private bool m_isOpen;
	private bool m_isFocus;
	private bool m_isClear;

	private List<UITweener> m_effectList = new List<UITweener>();

	private static readonly Color ENABLE_COLOR = Color.white;
	private static readonly Color DISABLE_COLOR = Color.grey;

	private static readonly Color ACTIVE_LABEL_COLOR = Color.white;
	private static readonly Color NON_ACTIVE_LABEL_COLOR = Color.white;

	private static readonly string ENABLE_SPRITE_NAME = "MissionButton_5";
	private static readonly string DISABLE_SPRITE_NAME = "MissionButton_4";

	public void SetInfo(int layerNum, StageInfo info, MonoBehaviour sendMsgTarget)
	{
		m_cacheLayerNum = layerNum;

		m_cacheStgInfo = info;
		m_callTarget = sendMsgTarget;

		m_cacheBossCutInImageId = info.bossCutinImageId;

		// Clearing first stops a reused button from collecting duplicate tweens over repeated
		// SetInfo calls.
		m_effectList.Clear();
		m_effectList.AddRange(m_backGround.GetComponents<UITweener>());
		m_effectList.AddRange(m_numLabel.GetComponents<UITweener>());
		SetUI(layerNum);
	}

	private void SetUI(int layerNum)
	{
		// Floors are stored from 0 but shown from 1, so layer 0 shows "1".
		m_numLabel.text = (layerNum + 1).ToString();
	}

	public void SetNew(bool isNew)
	{
		// The marker shows only on an open button, so SetOpen must run before SetNew.
		m_newSprite.enabled = IsOpen ? isNew : false;
	}

	public void SetOpen(bool isOpen)
	{
		m_isOpen = isOpen;
		m_backGround.color = isOpen ? ENABLE_COLOR : DISABLE_COLOR;
		// The sprite is set to the unfocused one in every case; the focused sprite comes only from
		// SetFocus or SetEnabled.
		m_backGround.spriteName = DISABLE_SPRITE_NAME;
		m_myCollider.enabled = isOpen;
	}

	public void SetEnabled(bool isEnabled)
	{
		if (!IsOpen) { return; }
		m_newSprite.enabled = isEnabled && GlobalObject.instance.IsTxHNewStage(LayerNo);
		m_backGround.color = isEnabled ? ENABLE_COLOR : DISABLE_COLOR;
		m_backGround.spriteName = isEnabled ? (IsFocus ? ENABLE_SPRITE_NAME : DISABLE_SPRITE_NAME) : DISABLE_SPRITE_NAME;
		m_myCollider.enabled = isEnabled;

		foreach (var effect in m_effectList)
		{
			// Each tween is rewound before it is played or turned off, so a newly focused button
			// starts its effect from the beginning.
			effect.ResetStart();
			effect.Reset();
			if (isEnabled && IsFocus)
			{
				effect.enabled = true;
				effect.Play(true);
			}
			else
			{
				effect.enabled = false;
			}
		}
	}

	public void SetFocus(bool isFocus)
	{
		if (!IsOpen) { return; }
		if (!ButtonEnabled) { return; }
		foreach (var effect in m_effectList)
		{
			effect.ResetStart();
			effect.Reset();
			if (isFocus)
			{
				effect.enabled = true;
				effect.Play(true);
			}
			else
			{
				effect.enabled = false;
			}
		}

		m_isFocus = isFocus;
		// Once past the guards the button is enabled, so the background always takes the enabled
		// colour and only the sprite marks focus.
		m_backGround.color = ENABLE_COLOR;
		m_backGround.spriteName = m_isFocus ? ENABLE_SPRITE_NAME : DISABLE_SPRITE_NAME;
		m_numLabel.color = m_isFocus ? ACTIVE_LABEL_COLOR : NON_ACTIVE_LABEL_COLOR;
	}

	public void SetClear(bool isClear)
	{
		m_isClear = isClear;
	}

	public void OnPressSelectLayer()
	{
		if (!IsOpen) { return; }

		// SendMessage works by name, so the target must define OnPressSelectLayer taking the
		// button.
		m_callTarget.SendMessage("OnPressSelectLayer", this);
	}

	bool IsOpen
	{
		get { return m_isOpen; }
	}

	bool ButtonEnabled
	{
		get { return m_myCollider.enabled; }
	}

	public int LayerNo
	{
		get { return m_cacheLayerNum; }
	}

	public int BossCutInImageId
	{
		get { return m_cacheBossCutInImageId; }
	}

	public StageInfo Info
	{
		get { return m_cacheStgInfo; }
	}

	public bool IsFocus
	{
		get { return m_isFocus; }
	}

	public bool IsClear
	{
		get { return m_isClear; }
	}
}
