/*
 * Fills and lays out the gacha confirmation window for the three draw types: friend-point scout,
 * premium gem draw and event gem draw. Open records the type and close callback, locks the home
 * tabs and back button, and then calls the matching *PageStart method. That method sets the
 * labels, the button click handlers, the bonus labels and the button layout from the player's
 * balance. BackClose fires the stored callback once and unlocks navigation unless a transition
 * follows. OpenUnitTableView uses the stored type to open a web view for the draw table, which
 * returns the page to the Confirm phase when it closes.
 */
using UnityEngine;

public partial class HomeManager : CYSAREX.Singleton<HomeManager>
{
	[System.Serializable]
	public class ConfirmGachaDataList
	{
		public UISprite backGround;
		public UILabel titleLabel;
		public UILabel bodyLabel;
		public UILabel oneScoutInfoLabel;
		public UILabel maxScoutInfoLabel;
		public UILabel playerHaveMatLabel;
		public UILabel bonusLabel;
		public UILabel omakeLabel;
		public GameObject scoutButton;
		public GameObject multiScoutButton;
		public GameObject shopButton;
		public GameObject backButton;
		public UILabel multiScoutBtnLabel;
		public GameObject openViewButton;
		public UILabel openViewBtnLabel;
	}


	public partial class PageConfirmGacha : Home.PageBase
	{
		/// <summary>
		/// Caches the background's scene scale so that each Open can restore it after
		/// ScoutPageStart has enlarged the window for the multi-scout layout.
		/// </summary>
		public PageConfirmGacha(HomeManager hm, Transform root) : base (hm, root)
		{
			confirmData = hm.confirmGachaData;
			if(confirmData.backGround)
			{
				m_cacheWindowScale = confirmData.backGround.transform.localScale;
			}
		}

		/// <summary>
		/// Vertical step in local units for one button slot in SetButton; posY is multiplied by
		/// this value.
		/// </summary>
		static readonly float BUTTON_SPACE = 90f;
		/// <summary>
		/// Horizontal step for one button slot in SetButton; posX is multiplied by this value, so
		/// posX -1 places a button at x = -130.
		/// </summary>
		static readonly float BUTTON_DISTANCE = 130f;
		private HomeManager.ConfirmGachaDataList confirmData;

		// MainTween
		Tween mainTween;

		/// <summary>
		/// Reports this page as active for the Gacha transit mode only while the window is open.
		/// </summary>
		public override bool isOnTransitMode(TransitMode transitMode)
		{
			return transitMode == TransitMode.Gacha && m_isOpen;
		}

		public override string GetMessage()
		{
			return null;
		}

		private bool m_isOpen = false;
		private OpenWindowType m_openWindowType;
		private System.Action m_closeCallback;
		private Vector3 m_cacheWindowScale;

		/// <summary>
		/// Integer overload that casts the value to OpenWindowType, for callers that pass the type
		/// as an int.
		/// </summary>
		public void Open(int OpenType, System.Action endCallback)
		{
			Open((OpenWindowType)OpenType, endCallback);
		}

		/// <summary>
		/// Re-enables all buttons and blocks tab switching and the home back button while the
		/// window is up; an unknown type leaves the labels and buttons as they were.
		/// </summary>
		public void Open(OpenWindowType OpenType, System.Action endCallback)
		{
			AllButtonEnable();
			m_isOpen = true;
			hm.isTabEnabled = false; // ガチャ画面でタブがロックされていなくT(仕様変更
			hm.backButton.state = HomeBackButton.State.Disable;
			m_openWindowType = OpenType;
			m_closeCallback = endCallback;
			// Resets any enlargement left from an earlier multi-scout opening before the page for
			// this type is laid out again.
			confirmData.backGround.transform.localScale = m_cacheWindowScale;

			switch (OpenType)
			{
				case OpenWindowType.Scout:
					ScoutPageStart();
					break;

				case OpenWindowType.Premium:
					PremiumPageStart();
					break;

				case OpenWindowType.Event:
					EventPageStart();
					break;

				default:
					break;
			}
		}


		/// <summary>
		/// Clears the callback after calling it, so a second BackClose does not fire it again.
		/// </summary>
		public void BackClose(bool isChangeTransit)
		{
			m_isOpen = false;
			if (m_closeCallback != null)
			{
				m_closeCallback();
				m_closeCallback = null;
			}
			// When another transition follows, the tabs and back button stay locked and the next
			// page decides their state.
			if (isChangeTransit)
			{
				return;
			}
			hm.isTabEnabled = true;
			hm.backButton.state = HomeBackButton.State.Enable;
		}

		/// <summary>
		/// Dispatches on the type saved by the last Open, so Open must have run first; an unknown
		/// type does nothing.
		/// </summary>
		public void OpenUnitTableView()
		{
			switch (m_openWindowType)
			{
			case OpenWindowType.Scout:
				OpenScoutTableView();
				break;
			case OpenWindowType.Premium:
				OpenPremiumTableView();
				break;
			case OpenWindowType.Event:
				OpenEventTableView();
				break;
			}
		}

		public bool IsOpen
		{
			get
			{
				return m_isOpen;
			}
		}


		/// <summary>Initialize</summary>
		public override void Start()
		{
			base.Start();
		}

		/// <summary>Update</summary>
		public override void Update()
		{
			base.Update();
		}

		
		public bool isActiveTween()
		{
			return isTweenActive();
		}
		
		private void SetActiveObject(GameObject page, bool isOn)
		{
			page.SetActive(isOn);
		}


		/// <summary>
		/// Friend-point scout: works out how many draws the point balance allows and shows either a
		/// shortage layout, a single-draw layout or a single-plus-multi layout.
		/// </summary>
		private void ScoutPageStart()
		{
			var oneUseFriendPoint = go.playerParamInfo.friendPointPerGacha;
			confirmData.titleLabel.text = hm.go.homeStringList.GetString(HomeGachaEnum.Title_ScoutGacha);
			confirmData.bodyLabel.text = hm.go.homeStringList.GetString(HomeGachaEnum.Info_ScoutGacha);
			confirmData.oneScoutInfoLabel.text = string.Format(hm.go.homeStringList.GetString(HomeGachaEnum.Msg_GachaOnePoint), oneUseFriendPoint);
			confirmData.playerHaveMatLabel.text = string.Format(hm.go.homeStringList.GetString(HomeGachaEnum.Msg_PlayerHaveFriendPoint), go.playerInfo.friendPoint);

			// Points the single and multi buttons' UIButtonMessage handlers at the friend-point
			// gacha functions.
			SetFunction("OnPressPointGachaOne", "OnPressPointGachaMulti");

			SetButton(confirmData.shopButton, false);//ショップで獲得ボタンは使わないので非表示

			string msgMax;
			// Fewer points than one draw costs: only the back button stays, centred at x = 0, and
			// both bonus labels are hidden.
			if (this.go.playerInfo.friendPoint < oneUseFriendPoint)
			{
				msgMax = hm.go.homeStringList.GetString(HomeGachaEnum.Msg_ShortagePoint);
				SetButton(confirmData.backButton, true, 0, null);
				SetButton(confirmData.scoutButton, false);
				SetButton(confirmData.multiScoutButton, false);
				SetEnableBonus(false);
				SetEnableOmake(false);
			}
			else
			{
				// Example: 2500 points at 200 per draw gives maxCount 12 and multiCount 10 (the
				// cap), so the message shows 12 possible draws at a cost of 2000. Any balance
				// large enough for one draw gives a count of at least 1.
				var maxCount = Mathf.Clamp(go.playerInfo.friendPoint / oneUseFriendPoint, 1, 999);
				var multiCount = Mathf.Clamp(maxCount, 1, 10);

				// With exactly one affordable draw, the back button sits at x = -130, the scout
				// button at x = +130, and the multi button is hidden with an empty count message.
				if (multiCount == 1)
				{
					msgMax = string.Empty;
					SetButton(confirmData.backButton, true, -1.0f, null);
					SetButton(confirmData.scoutButton, true, 1, null);
					SetButton(confirmData.multiScoutButton, false, 1, null);
				}
				else
				{
					// Two or more draws: the back button moves to the row below (y = -90), scout
					// goes to x = -130 and multi to x = +130, and the background is set to a fixed
					// 564×640 scale to make room for the extra row.
					msgMax = string.Format(hm.go.homeStringList.GetString(HomeGachaEnum.Msg_ScoutNumInfo_Point), maxCount, multiCount * oneUseFriendPoint);
					SetButton(confirmData.backButton, true, 0, -1.0f, null);
					SetButton(confirmData.scoutButton, true, -1f, null);
					SetButton(confirmData.multiScoutButton, true, 1, null);

					confirmData.multiScoutBtnLabel.text = string.Format(hm.go.homeStringList.GetString(HomeGachaEnum.Msg_ScoutNum), multiCount);
					var scale = m_cacheWindowScale;
					scale.y += BUTTON_SPACE;
					confirmData.backGround.transform.localScale = new Vector3(564, 640, 1);
				}
				// Free id -1 skips the free-campaign lookup, so only the omake campaign can light
				// a label for scout draws.
				UpdateBonus(-1, 221);
				// Stores the multi-draw count on HomeManager for use when the multi button is
				// pressed.
				hm.gachaCount = multiCount;
			}

			confirmData.maxScoutInfoLabel.text = msgMax;
			confirmData.openViewBtnLabel.text = hm.go.homeStringList.GetString(HomeGachaEnum.Label_ScoutUnitTableViewBtn);
		}

		private void SetEnableBonus(bool enable)
		{
			confirmData.bonusLabel.enabled = enable;
		}

		private void SetEnableOmake(bool enable)
		{
			confirmData.omakeLabel.enabled = enable;
		}

		/// <summary>
		/// Turns each bonus label on only when its campaign lookup returns a record; an id of zero
		/// or below skips that lookup and hides the label.
		/// </summary>
		private void UpdateBonus(int free_id, int omake_id)
		{
			var freeBonus = false;
			if (free_id > 0)
			{
				freeBonus = (go.GetCampaignFree(free_id) != null);
			}

			var omakeBonus = false;
			if (omake_id > 0)
			{
				var omake = go.GetCampaignGachaOmake(omake_id);
				omakeBonus = (omake != null);
			}

			SetEnableBonus(freeBonus);
			SetEnableOmake(omakeBonus);
		}

		/// <summary>
		/// Premium gem draw: the usable gem count is capped at maxGem and floored-divided by the
		/// cost per draw. Example: 250 gems at 50 per draw gives 5.
		/// </summary>
		private void PremiumPageStart()
		{
			var useGemPoint = go.playerParamInfo.gemPerRareGacha;
			var maxGem = Mathf.Min(go.playerInfo.gem, go.playerParamInfo.maxGem);
			var maxCount = maxGem / useGemPoint;

			confirmData.titleLabel.text = hm.go.homeStringList.GetString(HomeGachaEnum.Title_PremiumGacha);
			confirmData.bodyLabel.text = string.Format(hm.go.homeStringList.GetString(HomeGachaEnum.Info_PremiumGacha), useGemPoint);

			// Only the single button gets a handler; the multi button's function name is set to an
			// empty string and the button is hidden below.
			SetFunction("OnPressRareGachaExec", string.Empty);
			
			confirmData.oneScoutInfoLabel.text = string.Format(hm.go.homeStringList.GetString(HomeGachaEnum.Msg_GachaOneGem), useGemPoint);
			confirmData.playerHaveMatLabel.text = string.Format(hm.go.homeStringList.GetString(HomeGachaEnum.Msg_PlayerHaveGem), maxGem);
			// A count of zero shows the gem-shortage message in place of the draw count.
			confirmData.maxScoutInfoLabel.text = (maxCount)!=0? string.Format(hm.go.homeStringList.GetString(HomeGachaEnum.Msg_ScoutNumInfo_Gem), maxCount) : hm.go.homeStringList.GetString(HomeGachaEnum.Msg_ShortageGem);
			SetButton(confirmData.multiScoutButton, false); // 使わないので非表示
			
			//ジェムが足りているかのチェック
			if (maxCount > 0) {
				SetButton(confirmData.backButton, true, -1.0f, null);
				SetButton(confirmData.scoutButton, true, 1.0f, null);
				SetButton(confirmData.shopButton, false, 1.0f, null);
				UpdateBonus(212, 222);
			} else {
				SetButton(confirmData.backButton, true, -1.0f, null);
				SetButton(confirmData.scoutButton, false, 1.0f, null);
				SetButton(confirmData.shopButton, true, 1.0f, null);
				SetEnableBonus(false);
				SetEnableOmake(false);
			}
			confirmData.openViewBtnLabel.text = hm.go.homeStringList.GetString(HomeGachaEnum.Label_PremiumUnitTableViewBtn);
		}


		/// <summary>
		/// Event gem draw, laid out the same way as the premium draw but with the event cost, event
		/// texts, the event handler and event campaign ids.
		/// </summary>
		private void EventPageStart()
		{
			int useGemPoint = go.playerParamInfo.gemPerEventGacha;
			int maxGem = Mathf.Min(go.playerInfo.gem, go.playerParamInfo.maxGem);
			int maxCount = maxGem / useGemPoint;


			confirmData.titleLabel.text = hm.go.homeStringList.GetString(HomeGachaEnum.Title_EventGacha);
			confirmData.bodyLabel.text = string.Format(hm.go.homeStringList.GetString(HomeGachaEnum.Info_EventGacha), useGemPoint);

			SetFunction("OnPressEventGachaExec", string.Empty);

			confirmData.oneScoutInfoLabel.text = string.Format(hm.go.homeStringList.GetString(HomeGachaEnum.Msg_GachaOneGem), useGemPoint);
			confirmData.playerHaveMatLabel.text = string.Format(hm.go.homeStringList.GetString(HomeGachaEnum.Msg_PlayerHaveGem), maxGem);
			confirmData.maxScoutInfoLabel.text = (maxCount)!=0? string.Format(hm.go.homeStringList.GetString(HomeGachaEnum.Msg_ScoutNumInfo_Gem), maxCount) : hm.go.homeStringList.GetString(HomeGachaEnum.Msg_ShortageGem);
			SetButton(confirmData.multiScoutButton, false); // 使わないので非表示

			//ジェムが足りているかのチェック
			if (maxCount > 0) {
				SetButton(confirmData.backButton, true, -1.0f, null);
				SetButton(confirmData.scoutButton, true, 1.0f, null);
				SetButton(confirmData.shopButton, false, 1.0f, null);
				UpdateBonus(213, 223);
		   } else {
				SetButton(confirmData.backButton, true, -1.0f, null);
				SetButton(confirmData.scoutButton, false, 1.0f, null);
				SetButton(confirmData.shopButton, true, 1.0f, null);
				SetEnableBonus(false);
				SetEnableOmake(false);
			}
			confirmData.openViewBtnLabel.text = hm.go.homeStringList.GetString(HomeGachaEnum.Label_EventUnitTableViewBtn);
		}


		/// <summary>
		/// Opens the scout draw table in a web view; the path stays empty when no table links are
		/// loaded.
		/// </summary>
		private void OpenScoutTableView()
		{
			var title = hm.go.homeStringList.GetString(HomeGachaEnum.Header_ScoutUnitTableView);
			var path = string.Empty;
			if (GlobalObject.instance.infoLinks.gtbllinks != null) {
				path = GlobalObject.instance.infoLinks.gtbllinks.scout;
			}

            Vector2 pos = new Vector2( 0,  68);    // 68
            Vector2 size = new Vector2(650, 940);  // 940

            // No-op start and end hooks; OpenView appends its own close handling to the end hook.
            System.Action startCall = delegate () {
			};

            System.Action endCall = delegate () {
			};

			OpenView(
				title,
				path,
				pos,
				size,
				startCall,
				endCall
			);
		}

		private void OpenPremiumTableView()
		{
			var title = go.homeStringList.GetString(HomeGachaEnum.Header_PremiumUnitTableView);
			var path = string.Empty;
			if (GlobalObject.instance.infoLinks.gtbllinks != null) {
				path = GlobalObject.instance.infoLinks.gtbllinks.pre;
			}

            Vector2 pos = new Vector2( 0,  68);    // 68
            Vector2 size = new Vector2(650, 940);  // 940

            System.Action startCall = delegate () {
			};

            System.Action endCall = delegate () {
			};

			OpenView(
				title,
				path,
				pos,
				size,
				startCall,
				endCall
			);
		}

		/// <summary>
		/// Unlike the scout and premium views, returns without opening anything when no event table
		/// link is available.
		/// </summary>
		private void OpenEventTableView()
		{
			var title = go.homeStringList.GetString(HomeGachaEnum.Header_EventUnitTableView);
			var path = string.Empty;
			if (GlobalObject.instance.infoLinks.gtbllinks != null) {
				path = GlobalObject.instance.infoLinks.gtbllinks.evn;
			}

			if (path == string.Empty) {
				return;
			}

			Vector2 pos = new Vector2( 0,  68);    // 68
			Vector2 size = new Vector2(650, 940);  // 940
			
			System.Action startCall = delegate () {
			};
			
			System.Action endCall = delegate () {
			};
			
			OpenView(
				title,
				path,
				pos,
				size,
				startCall,
				endCall
			);
		}

		/// <summary>
		/// Switches the gacha phase to Webview and adds close handling to endCall, which releases
		/// the loader, re-enables the buttons and returns the phase to Confirm.
		/// </summary>
		private void OpenView(string title, string path, Vector2 pos, Vector2 size, System.Action startCall, System.Action endCall)
		{
			hm.ChangeGachaPhase(HomeManager.GachaPhase.Webview);

			endCall += delegate () {
				WebViewPrefabLoader.Instance.Return();
				AllButtonEnable();
				hm.ChangeGachaPhase(HomeManager.GachaPhase.Confirm);
			};

			// Attaches the web view to the main UI camera, moves it to z -5000 and loads the URL
			// at the given position and size.
			System.Action callback = delegate ()
			{
				// for AttachView
				WebViewPrefabLoader.Instance.Call(UICamera.mainCamera.transform, delegate () {
					WebViewWindow.Instance.ZPosition(-5000.0f);
					WebViewWindow.Instance.OpenURL(title, path, pos, size, startCall, endCall, true);
				});
			};

			// The window is created on first use and the callback runs after creation; otherwise
			// the existing window is reused at once.
			if (WebViewWindow.Instance == null) {
				WebViewPrefabLoader.Instance.CreateWindow(callback);
			} else {
				callback();
			}
		}

		/// <summary>
		/// Sets the active state and places the button at the origin slot (0, 0).
		/// </summary>
		void SetButton(GameObject btn, bool active)
		{
			SetButton(btn, active, 0, 0, null);
		}

		/// <summary>
		/// Places the button on the top row; pos is in button-distance units.
		/// </summary>
		void SetButton(GameObject btn, bool active, float pos, string text = null )
		{
			SetButton(btn, active, pos, 0, text);
		}

		/// <summary>
		/// Converts slot units to local position: for example, (-1, 0) gives (-130, 0, -1). Text is
		/// written to the first child UILabel only when the button is active.
		/// </summary>
		void SetButton(GameObject btn, bool active, float posX, float posY, string text = null )
		{
			btn.SetActive(active);
			float convertPos = posX * BUTTON_DISTANCE;
			float convertPosY = posY * BUTTON_SPACE;
			btn.transform.localPosition = new Vector3(convertPos, convertPosY, -1);
			if (active && text != null)
			{
				btn.GetComponentInChildren<UILabel>().text = text;
			}
		}


		/// <summary>
		/// Rewrites the message function names that the two scout buttons send when clicked;
		/// buttons without a UIButtonMessage are skipped.
		/// </summary>
		void SetFunction(string scoutFunction, string multiScoutFunction)
		{
			var scoutBtnMsg = confirmData.scoutButton.GetComponent<UIButtonMessage>();
			if(scoutBtnMsg)
			{
				scoutBtnMsg.functionName = scoutFunction;
			}
			
			var multiScoutBtnMsg = confirmData.multiScoutButton.GetComponent<UIButtonMessage>();
			if(multiScoutBtnMsg)
			{
				multiScoutBtnMsg.functionName = multiScoutFunction;
			}
		}

	}
}
