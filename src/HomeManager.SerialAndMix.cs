/*
 * UI event handlers for the home screen. They cover serial and invite codes, account transfer,
 * renaming, options and legal pages, an embedded web view, strengthen and evolve mixes, and
 * mission map and stage selection. Most handlers either switch a page's phase or mode, or build a
 * ConnectType request and pass it to StartConnecting with a DialogFlowData value that picks how
 * the flow returns. Shared state lives on this class (isTabEnabled, selectedUnits,
 * editMixSelectedIndex, the page objects) and on GlobalObject.instance, which holds the network
 * keys, player info and the selected dungeon, stage and type indices. Whenever isTabEnabled
 * changes, UpdateBackButtonEnable is called next so the back button follows it.
 */
using static AppNet;
using LorriRix;
using LorriRix.Gacha;
using LorriRix.Mission;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml.Serialization;
using CYSAREX;
using UnityEngine;

public partial class HomeManager : Singleton<HomeManager>
{
	private void OnPressOpenSerialView(OpenURLButton btn)
	{
		// Tabs and the serial page's buttons stay disabled while the web view is up. The end
		// callback below turns them back on.
		this.viewTextIsCentering = false;
		this.isTabEnabled = false;
		this.UpdateBackButtonEnable();
		this.pageSerial.ButtonListActive(false);
		// These Vector2 values become Vector3 with z = 0 when assigned to pos2 and size2, which is
		// the type OpenURL takes.
		Vector2 pos = new Vector2(0f, 68f);
		Vector2 size = new Vector2(650f, 940f);
		string label = btn.Label;
		string urlPath = btn.URLPath;
		Vector3 pos2 = pos;
		Vector3 size2 = size;
		// The start callback is empty. Everything that undoes this method's setup runs in the end
		// callback, after the web view closes.
		this.OpenURL(label, urlPath, pos2, size2, new Action(delegate()
		{
		}), delegate()
		{
			Singleton<HomeManager>.Instance.SetConnectWaitStatus(HomeManager.ConnectWaitStatus.PlayerInfo);
			this.pageSerial.ButtonListActive(true);
			this.serialManager.closeTween();
			this.TransitTo(TransitMode.Etc);
			this.isTabEnabled = true;
			this.UpdateBackButtonEnable();
		}, true);
	}

	private void OnInviteOutCode()
	{
		// Each connection handler first checks isSerialAction and does nothing when it is false,
		// so a request is not started from an inactive serial page.
		if (!this.isSerialAction())
		{
			return;
		}
		this.StartConnecting(new HomeManager.ConnectTypeInvitePublish(GlobalObject.instance.net.akey, GlobalObject.instance.net.userId), Home.DialogFlowData.ReadToBackPage);
	}

	private void OnInviteInPutCode()
	{
		if (!this.isSerialAction())
		{
			return;
		}
		this.StartConnecting(new HomeManager.ConnectTypeInviteAckEntry(GlobalObject.instance.net.akey, GlobalObject.instance.net.userId), Home.DialogFlowData.ReadToBackPage);
	}

	private void OnPressSerialStart()
	{
		if (!this.isSerialAction())
		{
			return;
		}
		// An empty input goes straight to the Failed phase without any connection.
		string currentInputText = this.serialManager.getCurrentInputText;
		if (string.IsNullOrEmpty(currentInputText))
		{
			this.pageSerial.ChangePhase(HomeManager.PageSerial.SerialPhase.Failed);
		}
		else
		{
			try
			{
				// int.Parse throws for non-digit text or values outside int range, and the catch
				// turns that into the Failed phase. For example, "0042" sends 42 and "12a" shows
				// Failed. The bare catch also covers any exception thrown while starting the
				// connection, which shows Failed as well.
				int invite_number = int.Parse(currentInputText);
				this.StartConnecting(new HomeManager.ConnectTypeInviteEntry(GlobalObject.instance.net.akey, GlobalObject.instance.net.userId, invite_number, GlobalObject.instance.net.inviteToken), Home.DialogFlowData.WriteToBackPage);
			}
			catch
			{
				this.pageSerial.ChangePhase(HomeManager.PageSerial.SerialPhase.Failed);
			}
		}
	}

	private void OnPressSerialBack()
	{
		this.pageSerial.ChangePhase(HomeManager.PageSerial.SerialPhase.Branch);
	}

	private void OnPressUserReturn()
	{
		// The wait status is reset to PlayerInfo after the back navigation runs.
		this.OnPressSerialBackButton();
		this.SetConnectWaitStatus(HomeManager.ConnectWaitStatus.PlayerInfo);
	}

	private void OnPressInviteClose()
	{
		this.isTabEnabled = true;
		this.UpdateBackButtonEnable();
		this.OnPressSerialBackButton();
	}

	private void OnInviteInputSerialCode()
	{
		if (!this.isSerialAction())
		{
			return;
		}
		this.StartConnecting(new HomeManager.ConnectTypeSerialPreEntry(), Home.DialogFlowData.ReadToBackPage);
	}

	private void OnPressInputSerialCodeBack()
	{
		this.OnPressSerialBackButton();
	}

	private void OnPressInputSerialCode()
	{
		if (!this.isSerialAction())
		{
			return;
		}
		this.StartConnecting(new HomeManager.ConnectTypeSerialEntry(this.serialManager.GetInputSerialCode), Home.DialogFlowData.WriteToBackPage);
	}

	/// <summary>
	/// Maps the serial manager's current phase to the screen to go back to. It returns false, and
	/// does nothing, when the back action is not allowed right now.
	/// </summary>
	private bool OnPressSerialBackButton()
	{
		if (!this.CheckSerialBackButton())
		{
			return false;
		}
		switch (this.serialManager.NowPhase)
		{
		case SerialCodeManager.eSerialEvent.Top:
		case SerialCodeManager.eSerialEvent.Serial:
			this.pageSerial.ChangePhase(HomeManager.PageSerial.SerialPhase.Branch);
			break;
		case SerialCodeManager.eSerialEvent.Invite:
			// Tabs are enabled again only when leaving the Invite phase, since that is the phase
			// that disables them.
			this.isTabEnabled = true;
			this.UpdateBackButtonEnable();
			this.pageSerial.ChangePhase(HomeManager.PageSerial.SerialPhase.Branch);
			break;
		case SerialCodeManager.eSerialEvent.Branch:
		case SerialCodeManager.eSerialEvent.Success:
			// From Branch or Success, back leaves the serial screen entirely and returns to the
			// Etc page.
			this.CloseSerialTweens();
			this.BackTo(TransitMode.Etc);
			break;
		case SerialCodeManager.eSerialEvent.Failed:
			// After a failure, the response decides the target: the Return phase when the error
			// says to go back to the top, otherwise Branch.
			if (this.serialManager.IsResErrorReturnTop)
			{
				this.pageSerial.ChangePhase(HomeManager.PageSerial.SerialPhase.Return);
			}
			else
			{
				this.pageSerial.ChangePhase(HomeManager.PageSerial.SerialPhase.Branch);
			}
			break;
		}
		return true;
	}

	private bool CheckSerialBackButton()
	{
		return this.isSerialAction();
	}

	private void CloseSerialTweens()
	{
		this.serialManager.closeTween();
		// The connect wait status is reset only after a finished attempt, that is after Failed or
		// Success.
		if (this.serialManager.NowPhase == SerialCodeManager.eSerialEvent.Failed || this.serialManager.NowPhase == SerialCodeManager.eSerialEvent.Success)
		{
			this.SetConnectWaitStatus(HomeManager.ConnectWaitStatus.PlayerInfo);
		}
	}

	private void OnPressTwitter()
	{
		string text = string.Empty;
		// The first SNS message body is a format template. The invite code fills placeholder {0}
		// and the result is URL-escaped before it is added to the tweet intent link. If there are
		// no messages, the text stays empty. A body with malformed braces makes string.Format
		// throw.
		if (GlobalObject.instance.snsMessage.info.Length > 0)
		{
			text = GlobalObject.instance.snsMessage.info[0].body;
		}
		text = string.Format(text, GlobalObject.instance.net.InviteCode);
		text = WWW.EscapeURL(text);
		Application.OpenURL("https://twitter.com/intent/tweet?text=" + text);
	}

	private void OnPressMail()
	{
		string str = string.Empty;
		string text = string.Empty;
		string value = string.Empty;
		// Title and body come from the first SNS message, and only the body gets the invite code.
		// All three parts are escaped separately and joined into a mailto link with subject and
		// body query fields.
		if (GlobalObject.instance.snsMessage.info.Length > 0)
		{
			text = GlobalObject.instance.snsMessage.info[0].title;
			value = GlobalObject.instance.snsMessage.info[0].body;
		}
		str = WWW.EscapeURL(str);
		text = WWW.EscapeURL(text);
		value = string.Format(value, GlobalObject.instance.net.InviteCode);
		value = WWW.EscapeURL(value);
		Application.OpenURL(string.Concat(new string[]
		{
			"mailto:",
			str,
			"?subject=",
			text,
			"&body=",
			value
		}));
	}

	private void OnPressTransferCloseWarning()
	{
		// Does nothing while the transfer window is still active. Otherwise it animates that
		// window out and animates the confirmation in.
		if (this.transferWindow.IsActive)
		{
			return;
		}
		this.transferWindow.SetStartOut(this.transferWindow.outType);
		this.transferConfirm.gameObject.SetActive(true);
		this.transferConfirm.SetStartIn(this.transferConfirm.type);
	}

	private void OnPressTransferCloseSecretCode()
	{
		this.transferSecretConfirm.SetStartOut(this.transferSecretConfirm.outType);
		this.TransitTo(TransitMode.Etc);
	}

	private void OnPressTransferYes()
	{
		// Asks the server for a transfer code. The response is expected to come back through
		// TransferYesProxy.
		this.StartConnecting(new HomeManager.ConnectTypeInherit(GlobalObject.instance.net.akey, GlobalObject.instance.net.userId), Home.DialogFlowData.ReadToBackPage);
	}

	public void TransferYesProxy(ResInherit _resInherit)
	{
		// Swaps the confirmation dialog for the secret-code dialog and shows the code split into
		// groups of four. For example, "ABCDEFGHIJKLMNOP" gets spaces at 4, 9 and 14, giving "ABCD
		// EFGH IJKL MNOP". Each insert shifts later characters by one, which is why the step is 5.
		// A code shorter than 12 characters makes string.Insert throw.
		this.transferConfirm.SetStartOut(this.transferConfirm.outType);
		this.transferSecretConfirm.gameObject.SetActive(true);
		string text = _resInherit.code;
		for (int i = 0; i < 3; i++)
		{
			text = text.Insert(4 + i * 5, " ");
		}
		this.secretCode.text = text;
		this.transferSecretConfirm.SetStartIn(this.transferSecretConfirm.type);
	}

	private void OnPressTransferNo()
	{
		this.TransitTo(TransitMode.Etc);
	}

	private void OnPressUserRenameStart()
	{
		// Moves to Confirm only when ConvertName would leave the label text unchanged. Any name it
		// would alter keeps the page on its current mode.
		string labelText = this.userRenameInputField.GetComponentInChildren<UILabel>().text;
		string convertedName = OutputUserName.ConvertName(this.userRenameInputField.GetComponentInChildren<UILabel>());
		if (labelText != convertedName)
		{
			return;
		}
		this.pageUserRename.mode = HomeManager.PageUserRename.Mode.Confirm;
	}

	private void OnPressUserRenameYes()
	{
		EffectLog.Log("Yes");
		this.pageUserRename.mode = HomeManager.PageUserRename.Mode.Connecting;
		// The rename request sends the input field's text, not the label text checked above.
		this.StartConnecting(new HomeManager.ConnectTypeUserRename(this.userRenameInputField.text), Home.DialogFlowData.ReadToBackPage);
	}

	/// <summary>
	/// Simulates the rename round trip: after one second it marks Success and stores the name
	/// locally if the field is non-empty, otherwise it marks Failed.
	/// </summary>
	private IEnumerator Debug_UserRenameConnectDummy()
	{
		yield return new WaitForSeconds(1f);
		if (!string.IsNullOrEmpty(this.userRenameInputField.text))
		{
			this.pageUserRename.mode = HomeManager.PageUserRename.Mode.Success;
			GlobalObject.instance.playerInfo.name = this.userRenameInputField.text;
		}
		else
		{
			this.pageUserRename.mode = HomeManager.PageUserRename.Mode.Failed;
		}
		yield break;
	}

	private void OnPressUserRenameNo()
	{
		this.pageUserRename.mode = HomeManager.PageUserRename.Mode.Top;
	}

	private void OnPressUserRenameReturn()
	{
		this.pageUserRename.mode = HomeManager.PageUserRename.Mode.Top;
	}

	private void OnUpdateUserRenameInput(string name)
	{
		EffectLog.Log("name:" + name);
		// Pipe characters are removed from both the label text and the converted name before
		// comparing, so they never count as a difference. A mismatch sets Failed, and the field is
		// rewritten to the converted name either way, with the input's caret character removed.
		string labelText = this.userRenameInputField.GetComponentInChildren<UILabel>().text;
		labelText = labelText.Replace("|", string.Empty);
		string convertedName = OutputUserName.ConvertName(this.userRenameInputField.GetComponentInChildren<UILabel>());
		convertedName = convertedName.Replace("|", string.Empty);
		if (labelText != convertedName)
		{
			this.pageUserRename.mode = HomeManager.PageUserRename.Mode.Failed;
		}
		this.userRenameInputField.text = convertedName.Replace(this.userRenameInputField.caratChar, string.Empty);
	}

	private void OnPressOptionBack()
	{
		// Options are saved to player info before leaving the page.
		GlobalObject.instance.playerInfo.Save();
		this.TransitTo(TransitMode.Etc);
	}

	private void OnPressOptionTab(OptionDialog optionDialog)
	{
		// isEvent stays true until UpdateOption calls back. The string passed must match the name
		// of OnAfterPressOptionTab, which clears the flag.
		this.isEvent = true;
		optionDialog.UpdateOption(base.gameObject, "OnAfterPressOptionTab");
	}

	private void OnAfterPressOptionTab()
	{
		this.isEvent = false;
	}

	public void OpenNews(string url = "NoURL")
	{
		// "NoURL" is a sentinel default. Calling with no argument loads the info link from
		// InfoLinks instead.
		if (url == "NoURL")
		{
			url = GlobalObject.instance.infoLinks.GetLinks(InfoLinks.Key.info);
		}
		this.pageViewText.siteURL = url;
		this.TransitTo(TransitMode.Info);
	}

	private void OnBackPurchaseHistoryDialog()
	{
		this.pagePurchaseHistoryDialog.OnBack();
	}

	private void OnEulaStart()
	{
		// The legal page address is stored on the network object and also opened in the external
		// browser. OnPolicyStart does the same for the policy page.
		GlobalObject.instance.net.rulesURL = "http://legal.example/terms/";
		Application.OpenURL("http://legal.example/terms/");
	}

	private void OnEulaBack()
	{
		this.TransitTo(TransitMode.Etc);
	}

	private void OnConfirmationStart()
	{
		DateTime dateTime;
		// The stored birthday is parsed and formatted with the "Y" (year and month) pattern in the
		// ja-JP culture. The result is inserted into the confirmation message, and the dialog
		// returns to EulaSelect.
		InputAgeChecker.Parse(GlobalObject.instance.playerInfo.birthDay2, out dateTime);
		string str = dateTime.ToString("Y", new CultureInfo("ja-JP", false));
		string message = string.Format(GlobalObject.instance.homeStringList.GetString(HomeMenuEnum.Mes_Eula_BirthDatDialog), str);
		this.pageGenericDialog.Open(TransitMode.EulaSelect, GlobalObject.instance.homeStringList.GetString(HomeMenuEnum.Title_Eula_BirthDayDialog), message, Color.white, null);
	}

	private void OnPolicyStart()
	{
		GlobalObject.instance.net.policyURL = "http://legal.example/privacy/";
		Application.OpenURL("http://legal.example/privacy/");
	}

	private void OpenURL(string title, string path, Vector3 pos, Vector3 size, Action startCall, Action endCall, bool isBackBtn = true)
	{
		// Tabs are disabled when the window shows its own back button. The handler appended to
		// endCall runs after the caller's end callback, returns the web view prefab and enables
		// tabs again.
		this.isTabEnabled = !isBackBtn;
		endCall = (Action)Delegate.Combine(endCall, new Action(delegate()
		{
			WebViewPrefabLoader.Instance.Return(null);
			this.isTabEnabled = true;
		}));
		// If no web view window exists, the window is created first and the prefab call runs in
		// its creation callback. Otherwise the call is made directly. Both paths push the window
		// to z = -5000 and open the URL under the main UI camera.
		if (WebViewWindow.Instance == null)
		{
			Action a = delegate()
			{
				WebViewPrefabLoader.Instance.Call(UICamera.mainCamera.transform, delegate
				{
					WebViewWindow.Instance.ZPosition(-5000f);
					WebViewWindow.Instance.OpenURL(title, path, pos, size, startCall, endCall, isBackBtn);
				});
			};
			WebViewPrefabLoader.Instance.CreateWindow(a);
		}
		else
		{
			WebViewPrefabLoader.Instance.Call(UICamera.mainCamera.transform, delegate
			{
				WebViewWindow.Instance.ZPosition(-5000f);
				WebViewWindow.Instance.OpenURL(title, path, pos, size, startCall, endCall, isBackBtn);
			});
		}
	}

	private void OnPressLoginCountViewerBack()
	{
		this.TransitTo(TransitMode.Etc);
	}

	/// <summary>
	/// Instantiates prefab under parent at the given local position with unit scale. Assigning
	/// transform.parent keeps the world transform, so localPosition and localScale are set
	/// afterwards. The return is T from the root object, or null if the root has no T.
	/// </summary>
	public T InstantiateObject<T>(GameObject prefab, Transform parent, Vector3 pos) where T : Component
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
		gameObject.transform.parent = parent;
		gameObject.transform.localPosition = pos;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		return gameObject.GetComponent<T>();
	}

	public bool UIEnable
	{
		get
		{
			return this.isUIEnable;
		}
		set
		{
			// Showing or hiding the UI toggles the header and footer roots together, then records
			// the flag.
			this.headerRoot.gameObject.SetActive(value);
			this.footerRoot.gameObject.SetActive(value);
			this.isUIEnable = value;
		}
	}

	private void OnClickMixMaterial(GameObject go)
	{
		// When a tutorial is running, its config can block this action. The same guard pattern
		// appears in the other mix handlers, each with its own disable flag.
		if (TutorialController.isReady)
		{
			TutorialController instance = TutorialController.instance;
			if (instance.homeConfig.editStrMix.disableMaterialUnitSelect)
			{
				return;
			}
		}
		// The tap is forwarded to whichever mix page is on. If both are on, both receive it.
		if (this.pageEditStrMix.isOn)
		{
			this.pageEditStrMix.ClickUnit(go.GetComponent<MUnit>());
		}
		if (this.pageEditEvoMix.isOn)
		{
			this.pageEditEvoMix.ClickUnit(go.GetComponent<MUnit>());
		}
	}

	private void OnPressMixMaterial(GameObject go)
	{
		if (TutorialController.isReady)
		{
			TutorialController instance = TutorialController.instance;
			if (instance.homeConfig.editStrMix.disableMaterialUnitDetail)
			{
				return;
			}
		}
		if (this.pageEditStrMix.isOn)
		{
			this.pageEditStrMix.PressUnit(go.GetComponent<MUnit>());
		}
		if (this.pageEditEvoMix.isOn)
		{
			this.pageEditEvoMix.PressUnit(go.GetComponent<MUnit>());
		}
	}

	/// <summary>
	/// Reading returns the base info's memberInfo, while writing goes through editMixBaseInfo.Set
	/// rather than a plain field assignment.
	/// </summary>
	private MemberInfo editMixBaseMemberInfo
	{
		get
		{
			return this.editMixBaseInfo.memberInfo;
		}
		set
		{
			this.editMixBaseInfo.Set(value);
		}
	}

	private void OnPressEditStrMixUnit(GameObject obj)
	{
		this.pageEditStrMix.PressUnit(obj.GetComponent<MUnit>());
	}

	private void OnPressEditStrMixClear()
	{
		if (TutorialController.isReady)
		{
			TutorialController instance = TutorialController.instance;
			if (instance.homeConfig.editStrMix.disableMaterialUnitClear)
			{
				return;
			}
		}
		this.OnPressMultiSelectClear();
		this.pageEditStrMix.CleanEffectText();
		this.pageEditStrMix.SettingState();
	}

	private void OnLongPressSelectEditStrMixUnit()
	{
		// Ignores a long press when editMixSelectedIndex is past the selection. For example, with
		// two units selected, index 2 returns early.
		if (this.selectedUnits.Count <= this.editMixSelectedIndex)
		{
			return;
		}
		this.unitDetailMemberInfo = this.selectedUnits[this.editMixSelectedIndex];
		this.unitDetailBackTransitMode = TransitMode.EditStrMix;
		this.TransitTo(TransitMode.UnitDetail);
	}

	private void OnClickEditStrMixLeaderUnit()
	{
		if (TutorialController.isReady)
		{
			TutorialController instance = TutorialController.instance;
			if (instance.homeConfig.editStrMix.disableBaseUnitDetail)
			{
				return;
			}
		}
		// The unit list opens in a mode chosen by the mix kind, with priority Ren, then Hatsu,
		// then Ten, then plain Str. The back state records that the base unit is being chosen.
		this.pageEditStrMix.SetBackState(HomeManager.PageEditStrMix.BackState.SelectBase);
		if (this.pageViewUnit.isNenRenMix)
		{
			this.pageViewUnit.type = HomeManager.PageViewUnit.Type.NenRenMix;
		}
		else if (this.pageViewUnit.isNenHatsuMix)
		{
			this.pageViewUnit.type = HomeManager.PageViewUnit.Type.NenHatsuMix;
		}
		else if (this.pageViewUnit.isNenTenMix)
		{
			this.pageViewUnit.type = HomeManager.PageViewUnit.Type.NenTenMix;
		}
		else
		{
			this.pageViewUnit.type = HomeManager.PageViewUnit.Type.StrMix;
		}
		this.TransitTo(TransitMode.ViewUnit);
	}

	private void OnPressEditStrMixLeaderUnit()
	{
		// A press only arms the long-press flag and callback. Opening the detail happens in the
		// stored callback.
		this.isLongPressStart = true;
		this.longPressCallBack = new HomeManager.LongPressCallBack(this.OnLongPressSelectEditStrMixLeaderUnit);
	}

	private void OnLongPressSelectEditStrMixLeaderUnit()
	{
		if (TutorialController.isReady)
		{
			TutorialController instance = TutorialController.instance;
			if (instance.homeConfig.editStrMix.disableBaseUnitDetail)
			{
				return;
			}
		}
		// Unit detail shows the current mix base and returns to EditStrMix.
		this.unitDetailMemberInfo = this.editMixBaseMemberInfo;
		this.unitDetailBackTransitMode = TransitMode.EditStrMix;
		this.TransitTo(TransitMode.UnitDetail);
	}

	private void OnPressEditStrMixAdd()
	{
		if (TutorialController.isReady)
		{
			TutorialController instance = TutorialController.instance;
			if (instance.homeConfig.editStrMix.disableMaterialUnitSelect)
			{
				return;
			}
		}
		// Same kind priority as base selection, but using the "2" list types, with the back state
		// set for choosing materials.
		this.pageEditStrMix.SetBackState(HomeManager.PageEditStrMix.BackState.SelectMaterial);
		if (this.pageViewUnit.isNenRenMix)
		{
			this.pageViewUnit.type = HomeManager.PageViewUnit.Type.NenRenMix2;
		}
		else if (this.pageViewUnit.isNenHatsuMix)
		{
			this.pageViewUnit.type = HomeManager.PageViewUnit.Type.NenHatsuMix2;
		}
		else if (this.pageViewUnit.isNenTenMix)
		{
			this.pageViewUnit.type = HomeManager.PageViewUnit.Type.NenTenMix2;
		}
		else
		{
			this.pageViewUnit.type = HomeManager.PageViewUnit.Type.StrMix2;
		}
		this.TransitTo(TransitMode.ViewUnit);
	}

	private void OnPressEditStrMixOk()
	{
		if (TutorialController.isReady)
		{
			TutorialController instance = TutorialController.instance;
			if (instance.homeConfig.editStrMix.disableMixStart)
			{
				return;
			}
		}
		// Any MixCheck other than OK shows an error page that returns to EditStrMix. Values
		// without a case leave the message empty.
		if (this.isMixChecker != HomeManager.MixCheck.OK)
		{
			string message = string.Empty;
			switch (this.isMixChecker)
			{
			case HomeManager.MixCheck.NOT_MONEY:
				message = GlobalObject.instance.homeStringList.GetString(HomeStrMixEnum.Msg_NotMoney);
				break;
			case HomeManager.MixCheck.NO_MATERIAL:
				message = GlobalObject.instance.homeStringList.GetString(HomeStrMixEnum.Msg_NoMaterial);
				break;
			}
			this.pageError.SetMessage(message, TransitMode.EditStrMix);
			this.TransitTo(TransitMode.Error);
		}
		else
		{
			bool flag = false;
			bool flag2 = false;
			// The flag is set if any selected material has rarity 3 or more.
			for (int i = 0; i < this.selectedUnits.Count; i++)
			{
				MemberInfo memberInfo = this.selectedUnits[i];
				Unit unit = GlobalObject.instance.GetUnit(memberInfo.unitId);
				if (unit.rare >= 3)
				{
					flag = true;
				}
			}
			// Ability, Param and Skill power-ups always go to their warning page without starting.
			// A Normal power-up warns only when a material has rarity 3 or more. Every other case
			// falls through to StartPowerUp.
			if (this.powerUpType != PowerUpType.Normal)
			{
				if (this.powerUpType != PowerUpType.Skill)
				{
					if (this.powerUpType == PowerUpType.Ability)
					{
						this.pageWarning.type = HomeManager.PageWarning.Type.RenMix;
						this.TransitTo(TransitMode.Warning);
						return;
					}
					if (this.powerUpType == PowerUpType.Param)
					{
						this.pageWarning.type = HomeManager.PageWarning.Type.TenMix;
						this.TransitTo(TransitMode.Warning);
						return;
					}
				}
				else
				{
					this.pageWarning.type = HomeManager.PageWarning.Type.HatsuMix;
					this.TransitTo(TransitMode.Warning);
					return;
				}
			}
			else
			{
				if (flag)
				{
					this.pageWarning.type = HomeManager.PageWarning.Type.StrMix;
					this.TransitTo(TransitMode.Warning);
					return;
				}
				if (flag2)
				{
					Action onYes = delegate()
					{
						this.pageGenericConfirmDialog.backTransitMode = TransitMode.GenericConfirmDialog;
						this.StartPowerUp();
					};
					this.pageGenericConfirmDialog.Open(this.pageEditStrMix, onYes, TransitMode.EditStrMix, GlobalObject.instance.homeStringList.GetString(HomeWarningEnum.Title_StrMixConfirm), GlobalObject.instance.homeStringList.GetString(HomeWarningEnum.Mes_StrMixConfirm), Color.white);
				}
			}
			this.StartPowerUp();
		}
	}

	public void ChangeDoubleCharacterIcon()
	{
		this.pageEditStrMix.ChangeDoubleCharacter();
		this.pageEditStrMix.SettingState();
	}

	private void OnClickEvoChangeRoot()
	{
		this.pageEditEvoMix.ChengePhase();
	}

	private void OnPressEditEvoMixUnit(GameObject obj)
	{
		this.pageEditEvoMix.PressUnit(obj.GetComponent<MUnit>());
	}

	private void OnLongPressSelectEditEvoMixUnit()
	{
		this.pageEditEvoMix.OpenUnitDetail(this.pageEditEvoMix.MaterialGetInfo(this.editMixSelectedIndex));
	}

	private void OnClickEditEvoMixLeaderUnit()
	{
		this.OnLongPressSelectEditEvoMixLeaderUnit();
	}

	private void OnPressEditEvoMixLeaderUnit()
	{
		this.isLongPressStart = true;
		this.longPressCallBack = new HomeManager.LongPressCallBack(this.OnLongPressSelectEditEvoMixLeaderUnit);
	}

	private void OnLongPressSelectEditEvoMixLeaderUnit()
	{
		this.pageEditEvoMix.OpenUnitDetail(this.editMixBaseMemberInfo);
	}

	private void OnClickEditEcoMixEvoUnit()
	{
		this.OnLongPressSelectEditEvoMixEvoUnit();
	}

	private void OnPressEditEvoMixEvoUnit()
	{
		this.isLongPressStart = true;
		this.longPressCallBack = new HomeManager.LongPressCallBack(this.OnLongPressSelectEditEvoMixEvoUnit);
	}

	private void OnLongPressSelectEditEvoMixEvoUnit()
	{
		this.pageEditEvoMix.OpenEvoUnitDetail();
	}

	private void OnPressEditEvoMixBack()
	{
		// The material selection is cleared so the unit list starts empty.
		this.selectedUnits.Clear();
		this.TransitTo(TransitMode.ViewUnit);
	}

	private void OnPressEditEvoMixOk()
	{
		// Each EvoCheck failure maps to its own message, and any other value uses the
		// unexpected-error string passed through TranslateMessage. The error page returns to
		// EditEvoMix.
		if (this.evoMixData.evoChecker != HomeManager.EvoCheck.OK)
		{
			string message = string.Empty;
			switch (this.evoMixData.evoChecker)
			{
			case HomeManager.EvoCheck.USE_MATERIAL_DECK:
				message = GlobalObject.instance.homeStringList.GetString(HomeEvoMixEnum.Msg_UseMaterialInDeck);
				break;
			case HomeManager.EvoCheck.USE_MATERIAL_FAVORITE:
				message = GlobalObject.instance.homeStringList.GetString(HomeEvoMixEnum.Msg_UseMaterialFavorite);
				break;
			case HomeManager.EvoCheck.NOT_BASEUNIT_LEVEL_MAX:
				message = GlobalObject.instance.homeStringList.GetString(HomeEvoMixEnum.Msg_NotBaseUnitLvMax);
				break;
			case HomeManager.EvoCheck.NOT_MONEY:
				message = GlobalObject.instance.homeStringList.GetString(HomeEvoMixEnum.Msg_NoMoney);
				break;
			case HomeManager.EvoCheck.SHORTAGE_MATERIAL:
				message = GlobalObject.instance.homeStringList.GetString(HomeEvoMixEnum.Msg_ShortageMaterial);
				break;
			case HomeManager.EvoCheck.NOT_MATERIAL_LEVEL_MAX:
				message = GlobalObject.instance.homeStringList.GetString(HomeEvoMixEnum.Msg_NotMaterialLvMax);
				break;
			case HomeManager.EvoCheck.IN_DECK_BASE_UNIT_FROM_UNIT_TO_MATERIAL:
				message = GlobalObject.instance.homeStringList.GetString(HomeEvoMixEnum.Msg_InDeckBaseUnitEvolFromUnitToMaterial);
				break;
			default:
				message = TranslateMessage.GetString(GlobalObject.instance.homeStringList.GetString(HomeEvoMixEnum.Msg_UnexpectedError));
				break;
			}
			this.pageError.SetMessage(message, TransitMode.EditEvoMix);
			this.TransitTo(TransitMode.Error);
		}
		else
		{
			JobType jobType = this.evoType;
			// A Degeneracy job change is routed through the warning page and marked on the evo
			// page instead of starting at once.
			if (jobType == JobType.Degeneracy)
			{
				this.pageEditEvoMix.isWarning = true;
				this.pageWarning.type = HomeManager.PageWarning.Type.EvoMix;
				this.TransitTo(TransitMode.Warning);
				return;
			}
			this.StartJobChange();
		}
	}

	private void OnPressResultStrMixOk()
	{
		this.pageResultStrMix.PressOk();
	}

	private void OnPressEvoMixEnd()
	{
		// Only advances when the result page says a press is accepted. CheckEvoMixBack and
		// EvoMixBack expose the same check and action.
		if (!this.pageResultEvoMix.IsPressNext())
		{
			return;
		}
		this.pageResultEvoMix.PressNext();
	}

	public bool CheckEvoMixBack()
	{
		return this.pageResultEvoMix.IsPressNext();
	}

	public bool EvoMixBack()
	{
		return this.pageResultEvoMix.PressNext();
	}

	private void StartPowerUp()
	{
		// A copy of the base unit's info is kept before the request, so the state before the mix
		// remains available after the server changes the base. The material numbers are sent in
		// selection order.
		this.mixBasePrevMemberInfo = this.editMixBaseMemberInfo.Clone();
		List<int> list = new List<int>();
		using (List<MemberInfo>.Enumerator enumerator = this.selectedUnits.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				MemberInfo memberInfo = enumerator.Current;
				list.Add(memberInfo.no);
			}
		}
		this.StartConnecting(new HomeManager.ConnectTypePowerUp(this.editMixBaseMemberInfo.no, list.ToArray(), this.powerUpType), Home.DialogFlowData.WriteToBackHome);
	}

	private void StartJobChange()
	{
		// Same preparation as StartPowerUp, but it sends a job change with evoType.
		this.mixBasePrevMemberInfo = this.editMixBaseMemberInfo.Clone();
		List<int> list = new List<int>();
		using (List<MemberInfo>.Enumerator enumerator = this.selectedUnits.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				MemberInfo memberInfo = enumerator.Current;
				list.Add(memberInfo.no);
			}
		}
		this.StartConnecting(new HomeManager.ConnectTypeJobChange(this.editMixBaseMemberInfo.no, list.ToArray(), this.evoType), Home.DialogFlowData.WriteToBackHome);
	}

	public MissionObjects mo
	{
		get
		{
			return this.missionObjects;
		}
	}

	public void SetTreasureHunterConfirmTitle(string title, string stage, string map)
	{
		this.mo.selectedDungeonLabel.text = title;
		this.mo.selectedStageLabel.text = stage;
		this.mo.selectedAuraLabel.text = map;
	}

	private void OnPressButtonChangeLevel(GameObject obj)
	{
		// Only indices 0 and 3 switch here. The Quest case sets 3 and the HardQuest case sets 0,
		// and the map is then redrawn for the new type.
		if (GlobalObject.instance.dungeonTypeIndex != 0 && GlobalObject.instance.dungeonTypeIndex != 3)
		{
			return;
		}
		this.pageMissionTop.UpdateCurrentTime();
		switch ((HomeManager.DungeonType)GlobalObject.instance.dungeonTypeIndex)
		{
		case HomeManager.DungeonType.Quest:
			GlobalObject.instance.dungeonTypeIndex = 3;
			break;
		case HomeManager.DungeonType.HardQuest:
			GlobalObject.instance.dungeonTypeIndex = 0;
			break;
		}
		this.pageMissionTop.SetWorldMapGradation();
		this.pageMissionTop.OnChangeWorld();
	}

	private void OnPressButtonDungeon(GameObject obj)
	{
		this.pageMissionTop.UpdateCurrentTime();
		// Quest and HardQuest both switch to index 2, and any other type goes back to 0. The new
		// index then selects the button sprite, so DungeonTypeSpriteNames needs at least three
		// entries.
		switch ((HomeManager.DungeonType)GlobalObject.instance.dungeonTypeIndex)
		{
		case HomeManager.DungeonType.Quest:
		case HomeManager.DungeonType.HardQuest:
			GlobalObject.instance.dungeonTypeIndex = 2;
			break;
		case HomeManager.DungeonType.Arena:
		case HomeManager.DungeonType.Event:
		default:
			GlobalObject.instance.dungeonTypeIndex = 0;
			break;
		}
		this.OnUpdatePageMenu();
		UISprite component = obj.GetComponent<UISprite>();
		if (component != null)
		{
			component.spriteName = this.pageMissionTop.DungeonTypeSpriteNames[GlobalObject.instance.dungeonTypeIndex];
		}
		this.pageMissionTop.SetWorldMapGradation();
		this.pageMissionTop.OnChangeWorld();
	}

	private void OnPressTokkou()
	{
		// The dialog collider is enabled and tabs are turned off while the window opens. The view
		// stays in Transit until the show callback sets it to Tokkou.
		StageInfo stageInfo = GlobalObject.instance.dungeonInfo.GetStageInfo(GlobalObject.instance.dungeonTypeIndex, GlobalObject.instance.dungeonIndex, GlobalObject.instance.stageIndex);
		this.dialogCollider.enabled = true;
		this.isTabEnabled = false;
		this.UpdateBackButtonEnable();
		this.pageMissionTop.view = HomeManager.PageMissionTop.View.Transit;
		this.mo.tokkouMissionWindow.OnShow(stageInfo, delegate()
		{
			this.pageMissionTop.view = HomeManager.PageMissionTop.View.Tokkou;
		});
	}

	private void OnPressLimited()
	{
		DungeonData dungeonData = GlobalObject.instance.dungeonInfo[GlobalObject.instance.dungeonTypeIndex].dungeonList[GlobalObject.instance.dungeonIndex];
		this.dialogCollider.enabled = true;
		this.isTabEnabled = false;
		this.UpdateBackButtonEnable();
		this.pageMissionTop.view = HomeManager.PageMissionTop.View.Transit;
		this.mo.limitedMissionWindow.OnShow(dungeonData.limitedData, delegate()
		{
			this.pageMissionTop.view = HomeManager.PageMissionTop.View.Limited;
		});
	}

	public void OnHideTokkouWindow()
	{
		this.pageMissionTop.view = HomeManager.PageMissionTop.View.Transit;
		// After the hide animation, input blocking is removed, tabs are enabled again and the view
		// goes back to Top.
		this.mo.tokkouMissionWindow.OnHide(delegate()
		{
			this.dialogCollider.enabled = false;
			this.isTabEnabled = true;
			this.UpdateBackButtonEnable();
			this.pageMissionTop.view = HomeManager.PageMissionTop.View.Top;
		});
	}

	public void OnHideLimitedWindow()
	{
		this.pageMissionTop.view = HomeManager.PageMissionTop.View.Transit;
		this.mo.limitedMissionWindow.OnHide(delegate()
		{
			this.dialogCollider.enabled = false;
			this.isTabEnabled = true;
			this.UpdateBackButtonEnable();
			this.pageMissionTop.view = HomeManager.PageMissionTop.View.Top;
		});
	}

	public void OnTransitLimitedMemberEdit()
	{
		this.pageMissionTop.view = HomeManager.PageMissionTop.View.Transit;
		this.mo.limitedMissionWindow.OnHide(delegate()
		{
			this.dialogCollider.enabled = false;
			this.isTabEnabled = true;
			this.UpdateBackButtonEnable();
			// Once the window is hidden, the dungeon's limited data is applied to the home sort
			// filter before opening deck editing.
			DungeonLimitedList limitedData = GlobalObject.instance.dungeonInfo[GlobalObject.instance.dungeonTypeIndex].dungeonList[GlobalObject.instance.dungeonIndex].limitedData;
			GlobalObject.instance.UpdateHomeSortFilter(limitedData);
			this.TransitTo(TransitMode.EditDeck);
		});
	}

	private void OnClickButtonWorldMarker(GameObject obj)
	{
		HMWorldMarker component = obj.GetComponent<HMWorldMarker>();
		if (component != null)
		{
			this.pageMissionTop.OnChangeMissionPage(component.SeqId);
		}
	}

	public void OnClickMission(HMWorldMapSelectUI objSelected)
	{
		// The selected mission's id, stages, name and open and close dates are stored globally
		// before the map page handles the selection.
		GlobalObject.instance.dungeonIndex = objSelected.SeqId;
		GlobalObject.instance.stageIds = objSelected.StageIds;
		this.mo.selectedDungeonLabel.text = objSelected.GetMissionName();
		GlobalObject.instance.selectedMissionOpenDate = objSelected.OpenDate;
		GlobalObject.instance.selectedMissionCloseDate = objSelected.CloseDate;
		this.pageMissionTop.OnSelectMission(objSelected);
	}

	private void OnClickStage(GameObject obj)
	{
		HMStageButton component = obj.GetComponent<HMStageButton>();
		// Selecting the stage updates the labels first. The decide button is then set up with the
		// player's current stamina and whether the stage can be played only once.
		this.ClickStageButton(component.stageId, component.stageIndex, component.nameStage, component.aura, component.isAuraDown);
		this.SetupDecideButton(component.stageIndex, GlobalObject.instance.playerInfo.GetStamina(), component.isOnlyOnce);
	}

	private void ClickStageButton(int stageId, int stageIndex, string nameStage, int aura, bool isAuraDown)
	{
		Singleton<MissionUIManager>.Instance.OnSelectStage(stageIndex);
		GlobalObject.instance.stageIndex = stageIndex;
		this.mo.selectedStageLabel.text = nameStage;
		// The aura cost uses color tag [ffff00] when the aura is reduced and [ffffff] otherwise.
		// For example, aura 12 with a reduction gives the SpendAura string, then "：[ffff00]12".
		this.mo.selectedAuraLabel.text = GlobalObject.instance.homeStringList.GetString(HomeMissionEnum.SpendAura) + "：" + ((!isAuraDown) ? "[ffffff]" : "[ffff00]") + aura;
		this.selectedStageAura = aura;
	}
}
