/*
 * Drives the options dialog. Start reads the saved settings from GlobalObject's playerInfo to tint
 * each on/off button pair, gives every OptionTab this object and its index, shows the current tab
 * at once and lays out the tab buttons. Button callbacks write the chosen setting back to
 * playerInfo and retint that pair. Tab presses arrive from OptionTab by SendMessage; the dialog
 * records the index and forwards itself to manager, and UpdateOption or UpdateOptionImmediate then
 * hides every tab and shows the one at CurrentIndex.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// オプションダイアログ管理クラス.
/// </summary>
public class OptionDialog : MonoBehaviour
{
	/// <summary>グローバルクラス. </summary>
	GlobalObject go;

	/// <summary>メッセージ送信対象. </summary>
	public GameObject manager;

	/// <summary>オプションダイアログ全体のTween.</summary>
	public Tween optionDialog;

	/// <summary>Hp表示On. </summary>
	public SimpleButton optionDialogHpOnButton;

	/// <summary>Hp表示Off. </summary>
	public SimpleButton optionDialogHpOffButton;

	/// <summary> - PushOn </summary>
	public SimpleButton optionDialogGrowthPushOnButton;
	/// <summary> - PushOff </summary>
	public SimpleButton optionDialogGrowthPushOffButton;

	/// <summary>タッチ自動. </summary>
	public SimpleButton optionDialogIsEnableTouchAutoOnButton;

	/// <summary>タッチ自動オフ. </summary>
	public SimpleButton optionDialogIsEnableTouchAutoOffButton;

	/// <summary>mapオン. </summary>
	public SimpleButton optionDialogIsEnableAutoMapOnButton;

	/// <summary>mapオフ. </summary>
	public SimpleButton optionDialogIsEnableAutoMapOffButton;

	/// <summary>LoseTipsRoot </summary>
	public GameObject loseTipsRoot;
	
	/// <summary>LoseTipsOn </summary>
	public SimpleButton optionDialogLoseTipsOnButton;
	
	/// <summary>LoseTipsOff </summary>
	public SimpleButton optionDialogLoseTipsOffButton;
	
	/// <summary>オプションボタンから送られてくるハイライト表示オブジェクト. </summary>
	public GameObject hilightRoot;
	
	/// <summary>オプションタブ. </summary>
	public List<OptionTab> tabManager = new List<OptionTab>();
	
	/// <summary>オプションタブ選択ボタン. </summary>
	public List<Transform> tabButton = new List<Transform>();

	/// <summary>
	/// The active choice of a pair is drawn white and the other half gray.
	/// </summary>
	static readonly Color onColor = new Color(1.0f, 1.0f, 1.0f);

	static readonly Color offColor = new Color(0.5f, 0.5f, 0.5f);

	public int CurrentIndex
	{
		get;
		set;
	}

	// Use this for initialization
	void Start()
	{
		go = GlobalObject.instance;

		ResetColor();

		for(int i = 0; i < tabManager.Count; ++i)
		{
			// Each tab sends OnPressTab with this index back to this object.
			tabManager[i].Initialize(gameObject, i);
		}
		// Shows tab CurrentIndex, which is 0 unless set earlier, without the fade.
		UpdateOptionImmediate();


		// When lose tips are drawn, all buttons are spaced 165 apart from 155, e.g. 155, 320 and
		// 485 for three.
		loseTipsRoot.SetActive(go.IsDrawLoseTips());
		if(go.IsDrawLoseTips())
		{
			for(int i = 0; i < tabButton.Count; ++i)
			{
				var pos = tabButton[i].localPosition;
				pos.x = 155 + 165 * i;
				tabButton[i].localPosition = pos;
			}
		}
		else
		{
			// Otherwise the last button is skipped, the rest sit 180 apart from 230 (230, 410),
			// and tabButton[2] is hidden, so this branch needs at least three buttons.
			for(int i = 0; i < tabButton.Count-1; ++i)
			{
				var pos = tabButton[i].localPosition;
				pos.x = 230 + 180 * i;
				tabButton[i].localPosition = pos;
			}
			tabButton[2].gameObject.SetActive(false);
		}
	}

	void ResetColor()
	{
		ResetHpButton();
		ResetGrowthPush();
		ResetIsEnableTouchAuto();
		ResetIsEnableAutoMap();
		ResetLoseTips();
	}

	void ResetHpButton()
	{
		// The on and off buttons always get opposite colors from the one stored flag.
		optionDialogHpOnButton.color = go.playerInfo.isHpBarOn ? onColor : offColor;
		optionDialogHpOffButton.color = go.playerInfo.isHpBarOn ? offColor : onColor;
	}

	void ResetGrowthPush()
	{
		optionDialogGrowthPushOnButton.color = go.playerInfo.isGrowthPushOn ? onColor : offColor;
		optionDialogGrowthPushOffButton.color = go.playerInfo.isGrowthPushOn ? offColor : onColor;
	}

	void ResetIsEnableTouchAuto()
	{
		optionDialogIsEnableTouchAutoOnButton.color = go.playerInfo.isEnableTouchAuto ? onColor : offColor;
		optionDialogIsEnableTouchAutoOffButton.color = go.playerInfo.isEnableTouchAuto ? offColor : onColor;
	}

	void ResetIsEnableAutoMap()
	{
		optionDialogIsEnableAutoMapOnButton.color = go.playerInfo.isEnableAutoMap ? onColor : offColor;
		optionDialogIsEnableAutoMapOffButton.color = go.playerInfo.isEnableAutoMap ? offColor : onColor;
	}

	void ResetLoseTips()
	{
		optionDialogLoseTipsOnButton.color = go.playerInfo.isEnableLoseTips ? onColor : offColor;
		optionDialogLoseTipsOffButton.color = go.playerInfo.isEnableLoseTips ? offColor : onColor;
	}

	public void UpdateOption(GameObject gobj, string funcName)
	{
		// Hiding all tabs first leaves only the current one visible; its tween calls funcName on
		// gobj when the fade finishes.
		foreach(var tab in tabManager)
		{
			tab.OnHide();
		}
		this[CurrentIndex].OnShow(gobj, funcName);
		this[CurrentIndex].SetHilight(hilightRoot);
	}

	public void UpdateOptionImmediate()
	{
		foreach(var tab in tabManager)
		{
			tab.OnHide();
		}
		this[CurrentIndex].OnShow();
		this[CurrentIndex].SetHilight(hilightRoot);
	}

	#region - 音量 -

	void SetBGMVolume(float value)
	{
		// Skips the write while go is unset, such as before Start has run.
		if(go)
		{
			go.playerInfo.bgmVolume = value;
		}
	}

	void SetSEVolume(float value)
	{
		if(go)
		{
			go.playerInfo.seVolume = value;
		}
	}

	#endregion


	#region   Button Callback


	#region   Hpバー

	/// <summary>Hpボタン. </summary>
	void OnPressHpOn()
	{
		OnPressHp(true);
	}

	/// <summary>Hpボタン. </summary>
	void OnPressHpOff()
	{
		OnPressHp(false);
	}

	/// <summary>Hpボタン. </summary>
	void OnPressHp(bool isOn)
	{
		go.playerInfo.isHpBarOn = isOn;
		ResetHpButton();
	}


	#endregion

	#region - Growth -

	void OnPressGrowthPushOn()
	{
		OnPressGrowthPush(true);
	}
	void OnPressGrowthPushOff()
	{
		OnPressGrowthPush(false);
	}
	void OnPressGrowthPush(bool isOn)
	{
		go.playerInfo.isGrowthPushOn = isOn;
		// Besides saving the flag, the choice is passed to the push proxy.
		GrowthbeatProxy.pushSwitch(isOn);

		ResetGrowthPush();
	}


	#endregion

	#region - 自動 -

	void OnPressIsEnableTouchAutoOn()
	{
		OnPressIsEnableTouchAuto(true);
	}
	void OnPressIsEnableTouchAutoOff()
	{
		OnPressIsEnableTouchAuto(false);
	}
	void OnPressIsEnableTouchAuto(bool isOn)
	{
		go.playerInfo.isEnableTouchAuto = isOn;

		ResetIsEnableTouchAuto();
	}
	void OnPressIsEnableAutoMapOn()
	{
		OnPressIsEnableAutoMap(true);
	}
	void OnPressIsEnableAutoMapOff()
	{
		OnPressIsEnableAutoMap(false);
	}
	void OnPressIsEnableAutoMap(bool isOn)
	{
		go.playerInfo.isEnableAutoMap = isOn;

		ResetIsEnableAutoMap();
	}


	#endregion

	#region - LoseTip -
	
	void OnPressLoseTipsOn()
	{
		OnPressLoseTips(true);
	}
	void OnPressLoseTipsOff()
	{
		OnPressLoseTips(false);
	}
	void OnPressLoseTips(bool isOn)
	{
		go.playerInfo.isEnableLoseTips = isOn;
		
		ResetLoseTips();
	}
	
	
	#endregion

	#region - Option -

	void OnPressOptionBack()
	{
		// Closing is left to manager, which receives the message by name.
		manager.SendMessage("OnPressOptionBack");
	}

	void OnPressTab(int index)
	{
		// Pressing the tab already shown does nothing, so manager is not asked to switch.
		if(CurrentIndex == index)
		{
			return;
		}

		CurrentIndex = index;
		// manager receives this dialog and can read CurrentIndex from it.
		manager.SendMessage("OnPressOptionTab", this);
	}


	#endregion


	#endregion

	OptionTab this[int indexer]
	{
		get
		{
			return tabManager[indexer];
		}
	}
}
