/*
 * Lays out the floor buttons for the current treasure-hunter dungeon and keeps track of the
 * selected floor. SetInfo calls Create(20) the first time and Init after that. It then takes
 * cached buttons in floor order, places them in rows sized by m_btnWidthCountList, and picks a
 * floor no higher than the clear floor. Every selection, from SetInfo or from a click sent by a
 * button, goes through SetLayer. SetLayer sets the label, go.stageIndex and the focus, and asks
 * the navigator to load the boss image. SetEnabled switches all buttons and then either restores
 * the focus or clears the label and unloads the image.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TreasureStageButtonManager : TreasureFactoryBase<TreasureStageButton>
{
	[SerializeField]
	private Tween m_mainTween;

	[SerializeField]
	private Transform m_buttonRoot;

	[SerializeField]
	private UILabel m_stageNameLabel;

	[SerializeField]
	private UISprite m_btnBackGround;
	[SerializeField]
	private BoxCollider m_btnCollider;

	[SerializeField]
	private GameObject m_tokkouButton;

	[SerializeField]
	private TreasureHunterNavigator m_navigator;

	[SerializeField]
	private List<int> m_btnWidthCountList = new List<int>();
	/// <summary>
	/// Holds -1 until the first SetInfo, which means nothing has been chosen yet. Later calls keep
	/// the earlier choice, clamped.
	/// </summary>
	private int m_nowSelectLayer;

	private static readonly int CREATE_CACHE_NUM = 20;

	private static readonly float BUTTON_DISTANCE = 90f;

	///=====カラー設定====///
	private static readonly Color ENABLE_COLOR = Color.white;
	private static readonly Color DISABLE_COLOR = Color.grey;

	private GlobalObject _go;
	public GlobalObject go {
		get {
			if (_go == null) {
				_go = GlobalObject.instance;
			}
			return _go;
		}
	}

	private void Start()
	{
		m_stageNameLabel.text = string.Empty;
		SetSelectLayerButton(false);

		m_nowSelectLayer = -1;

		SetTokkouButtonEnabled(false);
	}

	public void Close()
	{
		ActiveTween(false);
	}

	public void Disable()
	{
		InitStageInfo();
		Init();

		ActiveTween(false);
	}

	private void InitStageInfo()
	{
		m_stageNameLabel.text = string.Empty;
		SetSelectLayerButton(false);
	}

	public void SetInfo(TreasureHunter.IDungeonData data, int clearFloor)
	{
		if (!IsCreated)
		{
			Create(CREATE_CACHE_NUM);
		}
		else
		{
			Init();
		}

		SetButton(data, clearFloor);

		// The clear floor is capped at the last floor index. For example, 10 floors with a clear
		// floor of 12 give 9.
		int nowClearFloor = Mathf.Clamp(go.GetTxHDungeonClearFloor(go.dungeonIndex), 0, go.GetNumTreasureHunterFloor(go.dungeonIndex) - 1);
		if (m_nowSelectLayer < 0)
		{
			m_nowSelectLayer = nowClearFloor;
		}
		else
		{
			// Keeps the earlier choice but never above the clear floor. For example, a previous
			// choice of 7 with a clear floor of 4 becomes 4.
			m_nowSelectLayer = Mathf.Clamp(m_nowSelectLayer, 0, nowClearFloor);
		}

		var button = m_objectList.Find(btn => { return btn.LayerNo == m_nowSelectLayer; });

		SetLayer(button);

		ActiveTween(true);
	}

	private void SetButton(TreasureHunter.IDungeonData data, int clearFloor)
	{
		int numFloor = go.GetNumTreasureHunterFloor(go.dungeonIndex);

		for (int i = 0; i < CREATE_CACHE_NUM; ++i)
		{
			// Slots past the dungeon's floor count are skipped, so those cached buttons stay in
			// the cache.
			if (numFloor <= i) { continue; }
			var button = m_cacheObjList.First();
			m_cacheObjList.RemoveAt(0);

			button.transform.parent = m_buttonRoot;

			int width;
			int height;
			int count = GetButtonWidth(i, out width, out height);
			var areaWidth = (count - 1) * BUTTON_DISTANCE;
			// Each row is centred on the root. With rows [3,4], index 5 is column 2 of a 4-wide
			// row 1: areaWidth is 270, so x = -135 + 180 = 45 and y = -90.
			button.transform.localPosition = new Vector3(-(areaWidth / 2) + width * BUTTON_DISTANCE, height * -BUTTON_DISTANCE, -1f);
			button.SetInfo(i, new StageInfo((TreasureHunter.DungeonData)data, i), this);
			button.SetOpen(i <= clearFloor);
			button.SetClear(i < clearFloor);
			button.SetNew(go.IsTxHNewStage(i));

			m_objectList.Add(button);
		}
	}

	/// <summary>
	/// Returns the length of the row the index falls in, with the column in width and the row in
	/// height. With [3,4], index 5 takes away 3 and gives column 2 in row 1, returning 4. Past the
	/// sum of all rows, the leftover index is returned as the count.
	/// </summary>
	private int GetButtonWidth(int index, out int width, out int height)
	{
		width = index;
		height = 0;
		for (int i = 0; i < m_btnWidthCountList.Count; ++i)
		{
			if (index >= m_btnWidthCountList[i])
			{
				index -= m_btnWidthCountList[i];
				width = index;
				height += 1;
			}
			else
			{
				return m_btnWidthCountList[i];
			}
		}
		return index;
	}

	void OnPressSelectLayer(object obj)
	{
		var button = obj as TreasureStageButton;

		// Clicking the floor that is already selected does nothing, so the boss image and tweens
		// are not set again.
		if (m_nowSelectLayer == button.LayerNo)
		{
			return;
		}

		SetLayer(button);
	}

	private void SetLayer(TreasureStageButton button)
	{
		m_stageNameLabel.text = string.Format(go.homeStringList.GetString(HomeTreasureHunterEnum.Format_LayerName), button.LayerNo + 1);
		// Writing go.stageIndex shares the chosen floor outside this screen.
		go.stageIndex = button.LayerNo;
		m_nowSelectLayer = button.LayerNo;

		SetSelectLayerButton(true);


		SetLayerFocus(button.LayerNo, button.BossCutInImageId);
	}

	private void SetLayerFocus(int layer, int bossImageId)
	{
		///////////////////////////////////////////////
		// ○ボス画像のロード・アンロード処理
		int id = bossImageId;
		// Loads the boss image only when the navigator does not already report it as loaded.
		if (!m_navigator.CheckLoadCard(id))
		{
			m_navigator.OnLoad(id, Vector2.zero);
		}
		///////////////////////////////////////////////

		foreach (var button in m_objectList)
		{
			button.SetFocus(button.LayerNo == layer);
		}
	}

	private void SetSelectLayerButton(bool isEnabled)
	{
		m_btnCollider.enabled = isEnabled;
		m_btnBackGround.color = isEnabled ? ENABLE_COLOR : DISABLE_COLOR;
	}

	public void SetTokkouButtonEnabled(bool isEnabled)
	{
		m_tokkouButton.SetActive(isEnabled);
	}

	public void SetEnabled(bool isEnabled)
	{
		// With no buttons there is nothing to focus, so the call returns before reading
		// m_objectList[0].
		if ((m_objectList == null) || (m_objectList.Count <= 0)) { return; }
		foreach (var button in m_objectList)
		{
			button.SetEnabled(isEnabled);
		}

		if (isEnabled)
		{
			// If no button has focus, the first floor is shown.
			var button = m_objectList.Find(b => { return b.IsFocus; });
			if (button == null)
			{
				button = m_objectList[0];
			}
			m_stageNameLabel.text = string.Format(go.homeStringList.GetString(HomeTreasureHunterEnum.Format_LayerName), button.LayerNo + 1);
			SetLayerFocus(button.LayerNo, button.BossCutInImageId);
		}
		else
		{
			InitStageInfo();
			m_navigator.OnUnLoad();
		}

		SetSelectLayerButton(isEnabled);
	}



	private void ActiveTween(bool isOn)
	{
		m_mainTween.isOn = isOn;
	}
}
