/*
 * Builds home-screen pages nested in HomeManager: press handling for the gacha confirm page, a
 * miscellaneous menu that lists buttons and routes clicks to page transitions, connections or
 * links, a news page of external links, and a help page that walks a tree of help directories down
 * to a text view with inline textures. Each page reaches the manager through hm and runs its
 * visibility in Update, passing isOn to tweens and hiding roots once no tween is alive. Buttons
 * sit at y = 60 + MENU_BUTTON_SPACE * index, and scroll heights come from the same formula. The
 * help page keeps its path in hm.helpSelectTreeList; each click appends an index and reruns Start
 * to rebuild.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection.Emit;

using CYSAREX;
using LorriRix.Gacha;

using LorriRix.Home;
using Home;

public partial class HomeManager : Singleton<HomeManager>
{
	public partial class PageConfirmGacha : Home.PageBase
	{
		/// <summary>
		/// Turns the colliders of the five confirm buttons back on, undoing AllButtonDisable.
		/// </summary>
		void AllButtonEnable()
		{
			confirmData.backButton.GetComponent<BoxCollider>().enabled       = true;
			confirmData.shopButton.GetComponent<BoxCollider>().enabled       = true;
			confirmData.scoutButton.GetComponent<BoxCollider>().enabled      = true;
			confirmData.openViewButton.GetComponent<BoxCollider>().enabled   = true;
			confirmData.multiScoutButton.GetComponent<BoxCollider>().enabled = true;
		}

		void AllButtonDisable()
		{
			confirmData.backButton.GetComponent<BoxCollider>().enabled       = false;
			confirmData.shopButton.GetComponent<BoxCollider>().enabled       = false;
			confirmData.scoutButton.GetComponent<BoxCollider>().enabled      = false;
			confirmData.openViewButton.GetComponent<BoxCollider>().enabled   = false;
			confirmData.multiScoutButton.GetComponent<BoxCollider>().enabled = false;
		}

		/// <summary>
		/// Every press, including Back, OpenView and Shop, ends in AllButtonDisable, so the page
		/// takes no further clicks until AllButtonEnable runs.
		/// </summary>
		public void OnPressButton(ConfirmGachaPressType type)
		{
			switch(type)
			{
			case ConfirmGachaPressType.Scout1:
				// Only the single-draw cases set gachaCount to 1; Scout10 and PremiumMulti leave
				// hm.gachaCount as it was.
				hm.gachaCount = 1;
				hm.gachaType  = GachaType.Point;
				hm.StartConnecting(new HomeManager.ConnectTypeGacha(AppNet.GachaMode.Point1), DialogFlowData.WriteToBackHome);
				break;

			case ConfirmGachaPressType.Scout10:
				hm.gachaType  = GachaType.Point;
				hm.StartConnecting(new HomeManager.ConnectTypeGacha(AppNet.GachaMode.Point10), DialogFlowData.WriteToBackHome);
				break;

			case ConfirmGachaPressType.Premium:
				hm.gachaCount = 1;
				hm.gachaType  = GachaType.Rare;
				hm.StartConnecting(new HomeManager.ConnectTypeGacha(AppNet.GachaMode.Rare), DialogFlowData.WriteToBackHome);
				break;

			case ConfirmGachaPressType.PremiumMulti:
				hm.gachaType  = GachaType.Rare;
				hm.StartConnecting(new HomeManager.ConnectTypeGacha(AppNet.GachaMode.RareMulti), DialogFlowData.WriteToBackHome);
				break;

			case ConfirmGachaPressType.Event:
				hm.gachaCount = 1;
				hm.gachaType  = GachaType.Event;
				hm.StartConnecting(new HomeManager.ConnectTypeGacha(AppNet.GachaMode.Event), DialogFlowData.WriteToBackHome);
				break;

			case ConfirmGachaPressType.Back:
				BackClose(false);
				break;

			case ConfirmGachaPressType.OpenView:
				OpenUnitTableView();
				break;

			// SendMessage looks up a method by name on the manager's GameObject at runtime rather
			// than calling it directly.
			case ConfirmGachaPressType.Shop:
				((Component)hm).SendMessage("OnPressGemShop");
				break;
			}

			AllButtonDisable();
		}

		public enum OpenWindowType
		{
			Scout,
			Premium,
			Event,
		}
	}

	private class PageEtc : Home.PageBase
	{
		/// <summary>
		/// Pairs a spawned button with the action OnClick dispatches on; OnClick matches by button
		/// reference.
		/// </summary>
		public class ContentInfo
		{
			public ContentType     type;
			public EtcButton etcButton;

			public ContentInfo(EtcButton etcButton, ContentType type)
			{
				this.etcButton =  etcButton;
				this.type      =       type;
			}
		}

		public enum ContentType
		{
			Information,
			News,
			Book,
			Option,
			Help,
			Serial,
			BackToTitle,
			Support,
			Copyright,
			Credits,
			Eula,
			Transfer,
			UserRename,
			PurchaseHistoryDialog,
			LoginCountDialog,
		}


		/// <summary>
		/// List order equals on-screen order, because each button's index is contents.Count at the
		/// moment it is created.
		/// </summary>
		List<PageEtc.ContentInfo> contents = new List<ContentInfo>();
		/// <summary>
		/// Start sets this to CreatePage and the next Update runs it once, so the menu is built on
		/// the frame after Start rather than inside it.
		/// </summary>
		System.Action                          m_create = null;
		
		public PageEtc(HomeManager hm, Transform root): base(hm, root)
		{
			// clipHeight is the panel's clip centre plus half its height: with clipRange.y 0 and w
			// 600 it gives 300, and sceneHeight 600.
			var clipRange = hm.etcScroll.parent.GetComponent<UIPanel>().clipRange;
			var clipHeight = clipRange.y + clipRange.w / 2;
			var sceneHeight = clipRange.w;

			// contents is still empty here, so the height starts as 30 - sceneHeight; CreatePage
			// recomputes it once the buttons exist.
			scrollView = new ScrollView(
				hm.etcScroll,
				clipHeight, 
				sceneHeight,
				60 + MENU_BUTTON_SPACE * contents.Count - 30 - sceneHeight, 0f, 0f);
		}

		ContentInfo CreateEtcButton(int i, string text, ContentType type)
		{
			// The row position is passed through FlipY before the prefab is instantiated under
			// etcScroll.
			var etcButton =  hm.etcButtonPrefab.Instantiate<EtcButton>(hm.etcScroll, Vector3Extensions.FlipY(new Vector3(320f, 60 + MENU_BUTTON_SPACE * i, 0f)));
			etcButton.target      = ((Component)hm).gameObject;
			// Tween directions alternate by row: odd rows Left, even rows Right.
			etcButton.tween.type  = (i % 2 != 0) ? Tween.Type.Left : Tween.Type.Right;
			etcButton.text        = text;

			var info =  new ContentInfo(etcButton, type);

			return info;
		}

		/// <summary>
		/// Rebuilds the menu from nothing; InitializePage first drops the old entries and their
		/// objects, so repeated calls don't stack buttons.
		/// </summary>
		void CreatePage()
		{
			InitializePage();

			contents.Add(CreateEtcButton(contents.Count, "公告", 	  ContentType.Information));

			// The news entry appears only when at least one external link exists.
			if(go.infoLinks.external.Count > 0)
			{
			contents.Add(CreateEtcButton(contents.Count, "最新消息/攻略情報", ContentType.News));
			}

			contents.Add(CreateEtcButton(contents.Count, "圖鑑", 	  ContentType.Book));
			contents.Add(CreateEtcButton(contents.Count, "選項", 	  ContentType.Option));
			contents.Add(CreateEtcButton(contents.Count, "遊戲說明", 	  ContentType.Help));

			if(go.infoLinks.privilege.Count > 0)
			{
			}
			contents.Add(CreateEtcButton(contents.Count, "變更名字", 	  ContentType.UserRename));

			// The transfer entry appears only when openInherit is positive.
			if(go.openInherit > 0)
			{
			contents.Add(CreateEtcButton(contents.Count, "資料繼承", 	  ContentType.Transfer));
			}


			contents.Add(CreateEtcButton(contents.Count, "確認登入天數", 	  ContentType.LoginCountDialog));
			contents.Add(CreateEtcButton(contents.Count, "客戶服務", 	  ContentType.Support));

			contents.Add(CreateEtcButton(contents.Count, "版權聲明",     ContentType.Copyright));
			contents.Add(CreateEtcButton(contents.Count, "使用條款",      ContentType.Eula));


			// Scroll extent is content height minus view height: if MENU_BUTTON_SPACE were 100
			// with 11 rows and a 600 view, 60 + 1100 - 30 - 600 = 530.
			scrollView.height = 60 + MENU_BUTTON_SPACE * contents.Count - 30 - scrollView.viewHeight;

			// Title and body are filled from the string list only when empty, so existing text is
			// kept.
			if( string.IsNullOrEmpty( hm.InheritTitle.text ) )
			{
				hm.InheritTitle.text = GlobalObject.instance.homeStringList.GetString( BootEnum.Title_InheritConfirmTitle );
			}
	
			if( string.IsNullOrEmpty( hm.InheritBody.text ) )
			{
				hm.InheritBody.text  = GlobalObject.instance.homeStringList.GetString( BootEnum.Title_InheritConfirmBody  );
			}

			// Cleared so Update builds the page only once per Start.
			m_create = null;
		}

		/// <summary>
		/// Empties the list and destroys every child of etcScroll, walking from the last index to
		/// the first.
		/// </summary>
		void InitializePage()
		{
			if( contents == null )
			{
				contents = new List<PageEtc.ContentInfo>();
			}

			contents.Clear();

			for(var inc = hm.etcScroll.childCount - 1; 0 <= inc; --inc) 
			{
				GameObject.Destroy(hm.etcScroll.GetChild(inc).gameObject);
			}
		}

		public override bool isOnTransitMode(TransitMode transitMode)
		{
			return transitMode == TransitMode.Etc;
		}

		public override string GetMessage()
		{
			return go.homeStringList.GetString(HomeMenuEnum.Telop_Menu);
		}

		public override void Start()
		{
			base.Start();
			// The root is shown at Start; from then on Update keeps it active only while some
			// button tween is alive.
			SetActive(hm.etcScroll.parent.gameObject, true);
			m_create =  CreatePage;
		}

		public override void Update()
		{
			base.Update();

			if( m_create != null )
			{
				m_create();
			}
	
			// Pushes the page's isOn to each button tween only on the frame it changes.
			if( isOnChanged )
			{
				for(var i = 0; i < contents.Count; ++i)
				{
					contents[i].etcButton.tween.isOn =  isOn;
				}
			}

			// Stays false when contents is empty or every tween has finished, and the scroll root
			// is then deactivated.
			bool isAlive = false;

			for(var i = 0; i < contents.Count; ++i)
			{

				if(contents[i].etcButton.tween.isAlive)
				{
					isAlive = true;
					break;
				}
			}


			SetActive(hm.etcScroll.parent.gameObject, isAlive);
			
		}

		/// <summary>
		/// Finds the clicked button by reference and handles only the first match; a button not in
		/// contents does nothing.
		/// </summary>
		public void OnClick(EtcButton etcButton)
		{
			for(var i = 0; i < contents.Count; ++i)
			{
				if(contents[i].etcButton != etcButton)
				{
					continue;
				}

				switch(contents[i].type)
				{
				case ContentType.BackToTitle:
					Application.LoadLevel("Boot");
					break;

				case ContentType.Information:
					hm.viewTextMessage    = go.homeStringList.GetString(HomeMenuEnum.Telop_Infomation);
					hm.viewTextIsCentering = false;
					hm.OpenNews(GlobalObject.instance.infoLinks.GetLinks(InfoLinks.Key.info));
					break;
					
				case ContentType.News:
					hm.TransitTo(TransitMode.News);
					break;
				
				case ContentType.Book:
					hm.TransitTo(TransitMode.Book);
					break;
				
				case ContentType.Option:
					hm.TransitTo(TransitMode.Option);
					break;

				case ContentType.Support:
					Application.OpenURL(GlobalObject.instance.infoLinks.GetLinks(InfoLinks.Key.support));
					break;
				
				case ContentType.Help:
					hm.TransitTo(TransitMode.Help);
					break;

				case ContentType.Serial:
					hm.StartConnecting(new HomeManager.ConnectTypeInviteGetData(), DialogFlowData.ReadToBackPage);
					break;
				
				case ContentType.Copyright:
					hm.viewTextMessage =  " ";
					EulaManager.Instance.mode = TransitMode.Etc;
					hm.OpenEulaProxy(AppNet.Phase.EulaCopy, TransitMode.ViewText);
					break;
				
				case ContentType.Credits:
					EulaManager.Instance.mode = TransitMode.Etc;
					hm.OpenEulaProxy(AppNet.Phase.EulaCredit, TransitMode.ViewText);
					break;
				
				case ContentType.Eula:
					hm.viewTextMessage = go.homeStringList.GetString(HomeMenuEnum.Telop_Eula);
					EulaManager.Instance.mode = TransitMode.Etc;
					hm.OpenEulaProxy(AppNet.Phase.Eula,        TransitMode.ViewText);
					break;
				
				case ContentType.Transfer:
					hm.TransitTo(TransitMode.Transfer);
					break;

				case ContentType.UserRename:
					hm.TransitTo(TransitMode.UserRename);
					break;
				
				case ContentType.PurchaseHistoryDialog:
					hm.StartConnecting(new HomeManager.ConnectTypePurchaseHistory(), DialogFlowData.ReadToBackPage);
					break;
				
				case ContentType.LoginCountDialog:
					hm.StartConnecting(new HomeManager.ConnectTypeLoginInfo(), DialogFlowData.ReadToBackPage);
					break;
				}

				break;
			}
		}
		
		/// <summary>
		/// Opens a web view: tabs are disabled whenever a back button is shown, and re-enabled by
		/// the handler added to endCall. With no window yet, CreateWindow runs first and the open
		/// happens in its callback; otherwise the window is called directly. Both paths set z to
		/// -5000 and pass pos and size as Vector2, dropping z.
		/// </summary>
		private void OpenURL(string title, string path, Vector3 pos, Vector3 size, Action startCall, Action endCall, bool isBackBtn = true)
		{
			LorriRix.Gacha.EffectLog.Log("isBackBtn -> " + isBackBtn);

			hm.isTabEnabled = !isBackBtn;

			// += builds a combined delegate, so the caller's endCall runs first and then this
			// cleanup; if endCall is null, only the cleanup runs.
			endCall += () =>
			{
				WebViewPrefabLoader.Instance.Return(null);
				hm.isTabEnabled = true;
			};

			
			if(WebViewWindow.Instance == null)
			{
				var action = new System.Action(
					delegate ()
					{
						WebViewPrefabLoader.Instance.Call(
							UICamera.mainCamera.transform,
							() =>
							{
								WebViewWindow.Instance.ZPosition(-5000);
								WebViewWindow.Instance.OpenURL(title, path, (Vector2)pos, (Vector2)size, startCall, endCall, isBackBtn);
							}
						);
					}
				);

				WebViewPrefabLoader.Instance.CreateWindow(action);
			}
			else
			{
				WebViewPrefabLoader.Instance.Call(
					UICamera.mainCamera.transform,
					() =>
					{
						WebViewWindow.Instance.ZPosition(-5000);
						WebViewWindow.Instance.OpenURL(title, path, (Vector2)pos, (Vector2)size, startCall, endCall, isBackBtn);
					}
				);
			}
		}

	}

	/// <summary>
	/// Lists each external info link as a button that opens its URL.
	/// </summary>
	private class PageNews : Home.PageBase
	{

		List<NewsButton> newsButtons =  new List<NewsButton>();

		class GetURLData
		{
			private string m_title;
			public string Title
			{
				get { return m_title; }
			}
			private string m_path;
			public string Path
			{
				get { return m_path; }
			}

			public GetURLData(string title, string path)
			{
				m_title = title;
				m_path  = path;
			}
		}

		List<GetURLData> urlList =  new List<GetURLData>();

		/// <summary>
		/// Buttons are created in urlList order, so a button's index in newsButtons is its link's
		/// index in urlList; OnClick relies on that pairing.
		/// </summary>
		public PageNews(HomeManager hm, Transform root) : base(hm, root)
		{
			foreach(var v in GlobalObject.instance.infoLinks.external)
			{
				urlList.Add(new GetURLData(v.name, v.url));
			}


			foreach(var v in urlList)
			{
				// A link whose path equals DISABLE_URL_PATH still gets a button, but with its
				// collider disabled.
				var pos =  CreateNewsButton(newsButtons.Count, v.Title, v.Path != HomeManager.DISABLE_URL_PATH);
				newsButtons.Add(pos);
			}

			scrollView = hm.newsScrollPanel.CreateScrollView(60 + MENU_BUTTON_SPACE * newsButtons.Count - 30);
		}

		NewsButton CreateNewsButton(int i, string text, bool isEnable)
		{
			var button =  hm.newsButtonPrefab.Instantiate<NewsButton>(hm.newsScrollPanel.objectRoot, Vector3Extensions.FlipY(new Vector3(320f, 60 + MENU_BUTTON_SPACE * i, 0f)));
			button.target    = ((Component)hm).gameObject;
			button.text      = text;

			button.IsColliderEnable = isEnable;

			return button;
		}

		public override bool isOnTransitMode(TransitMode transitMode)
		{
			return transitMode == TransitMode.News;
		}

		public override string GetMessage()
		{
			return go.homeStringList.GetString(HomeMenuEnum.Telop_News);
		}

		public override void Update()
		{
			base.Update();

			if(isOnChanged)
			{
				hm.newsScrollPanel.tween.isOn =  isOn;
			}

			// The clip range is refreshed every frame while the page is on and the panel tween is
			// still moving.
			if(isOn && hm.newsScrollPanel.tween.isAlive)
			{
				hm.newsScrollPanel.SetClipRange(scrollView);
			}

			SetActive(hm.newsScrollPanel.panel.gameObject, hm.newsScrollPanel.tween.isAlive);
		}
	
		public void OnClick(NewsButton button)
		{
			for(var i = 0; i < newsButtons.Count; ++i)
			{
				if(button != newsButtons[i])
				{
					continue;
				}

				// urlListのインデックスからURLを見てOpenURL。
				if(urlList[i].Path != string.Empty)
				{
					Application.OpenURL(urlList[i].Path);
				}

				go.PlaySe(SeName.button_ok);


				break;
			}
		}
	}

	/// <summary>
	/// Shows the help tree one level at a time as button lists, and a leaf as text with inline
	/// textures.
	/// </summary>
	private class PageHelp : Home.PageBase
	{
		public  enum ScrListType
		{
			Content,
			Main,
			Sub
		}

		public static float contentWidth = 460f;
		public static string HELP_ASSET_PATH = "Help";
		List<HelpButton> helpButtons = new List<HelpButton>();
		/// <summary>
		/// Buttons of the level being left; they stay alive until their exit tweens finish, then
		/// Update destroys them.
		/// </summary>
		List<HelpButton> outButtons  = new List<HelpButton>();
		GameObject outButtonParent;
		Action        setBtnFunction;

		/// <summary>
		/// Scroll views per level, indexed by ScrListType; the constructor reserves three null
		/// slots and deeper levels are appended by CreateList.
		/// </summary>
		List<ScrollView> scrollList = new List<ScrollView>();
		
		
		List<GameObject> contentTextures = new List<GameObject>();
		/// <summary>
		/// Generation counter: it is raised when the content panel tweens out and on each
		/// ConvertSettingText, and texture callbacks holding an older value are ignored.
		/// </summary>
		int contentLoadId = 0;
		
		public PageHelp(HomeManager hm, Transform root) : base(hm, root)
		{
			outButtonParent = ConversionNGUITools.AddChild(hm.helpScroll.parent.gameObject);
			outButtonParent.name = "OutPageRoot";

			for (int i = 0; i < 3; i++)
			{
				scrollList.Add(null);
			}

			// Leaving the content view invalidates pending texture loads, then destroys and
			// unloads the textures.
			hm.helpContentTween.callWhenTweenOut = () => 
			{
				contentLoadId++;
				DeleteTextures();
				go.LoadingHelpTextureUnload();
			};
		}
		
		HelpButton CreateHelpButton(int i, string text)
		{
			var button		        =	hm.helpButtonPrefab.Instantiate<HelpButton>(hm.helpScroll, 
																			Vector3Extensions.FlipY(new Vector3(320f, 60 + MENU_BUTTON_SPACE * i, 0f)));
			button.tween.isAutoColors	=	true;
			button.target		=	((Component)hm).gameObject;
			button.text			=	text;
			button.index		=	i;
			
			return button;
		}

		public override bool isOnTransitMode(TransitMode transitMode)
		{
			return transitMode == TransitMode.Help;
		}

		public override string GetMessage()
		{
			return go.homeStringList.GetString(HomeMenuEnum.Telop_Help);
		}
		
		/// <summary>
		/// Moves the current buttons under outButtonParent, aligned with helpScroll, and starts
		/// their exit tweens on alternating sides, then builds the level that helpSelectTreeList
		/// now points to.
		/// </summary>
		public override void Start()
		{
			base.Start();
			
			var index = 0;

			outButtonParent.transform.localPosition = hm.helpScroll.localPosition;
			
			foreach(var b in helpButtons)
			{
				outButtons.Add(b);
				
				b.transform.parent        = outButtonParent.transform;
				b.tween.isOn              = false;

				b.tween.outType     = (index % 2 != 0) ? Tween.Type.Left : Tween.Type.Right;
				index++;
			}

			helpButtons.Clear();
			StartCreateButton();
		}
		
		public override void Update()
		{
			base.Update();

			// CreateContent sets scrollView from the Content slot, which the constructor leaves
			// null, so the content panel is on only while a leaf is shown.
			hm.helpContentTween.isOn = isOn && scrollView == null;

			// When the page turns off, the visible buttons join the leaving set.
			if(isOnChanged && !isOn)
			{
				foreach(var b in helpButtons)
				{
					outButtons.Add(b);
					b.tween.isOn = false;
				}

				helpButtons.Clear();
			}

			// Nothing is leaving, so there is nothing to wait for or destroy.
			if(outButtons.Count <= 0)
			{
				if( setBtnFunction != null )
				{
					setBtnFunction();
				}

				return;
			}

			// Ends true only when no leaving button's tween is still alive, meaning every exit
			// animation has finished.
			var isAlive = true;

			foreach(var b in outButtons)
			{

				if(b.tween.isAlive)
				{
					isAlive = false;
					break;
				}
			}

			if(isAlive)
			{
				foreach(var b in outButtons)
				{
					GameObject.Destroy(b.gameObject);
				}
				
				outButtons.Clear();

				// The path is reset only when the page is off, so reopening Help starts at the
				// root.
				if(!isOn)
				{
					hm.helpSelectTreeList.Clear();
				}

				if( setBtnFunction != null )
				{
					setBtnFunction();
				}
			}
		}
		
		
		/// <summary>
		/// An empty path lists the root. Otherwise the first index picks the main directory and a
		/// second index, if any, picks a subdirectory. Path [2] lists directory 2's children when
		/// it has them, else shows its content; path [2, 0] shows subdirectory 0 of directory 2.
		/// </summary>
		void StartCreateButton()
		{
			if (hm.helpSelectTreeList.Count == 0)
			{
				CreateList(go.hhdWrapper.HelpData2.GetList().ToArray(), hm.helpSelectTreeList.Count);				
			}
			else
			{
				var mainDir = go.hhdWrapper.HelpData2.GetData(hm.helpSelectTreeList[0]);
				HelpSubDirectory subDir = null;

				if (hm.helpSelectTreeList.Count >= 2)
				{
					subDir = mainDir.GetDirectoryData ( hm.helpSelectTreeList[1] );
				}

				if (subDir == null)
				{
					if (mainDir.isSub)
					{
						CreateList(mainDir.GetList().ToArray(), hm.helpSelectTreeList.Count);
					}
					else
					{
						CreateContent(mainDir);
					}
				}
				else
				{
					CreateContent(subDir);
				}
			}

			setBtnFunction = null;
		}

		/// <summary>
		/// Descends one level by appending the button's index to the path and rerunning Start.
		/// </summary>
		public void OnClick(HelpButton button)
		{
			for(var i = 0; i < helpButtons.Count; ++i)
			{
				if(button != helpButtons[i])
				{
					continue;
				}
				
				hm.helpSelectTreeList.Add(button.index);

				Start();

				go.PlaySe(SeName.button_select);

				break;
			}
		}


		/// <summary>
		/// The label text is set through ConvertSettingText's callback, which runs once now and
		/// again as each texture loads. The draggable panel is moved by the clip's y so the content
		/// starts at the top. Tabs and the back button are disabled while content is shown.
		/// </summary>
		public void CreateContent(HelpDirectoryBase setDir)
		{
			string baseText = setDir.Text;
			hm.helpTitleLabel.text = setDir.Title;
			ConvertSettingText(baseText,  (text)=>
				{
				hm.helpContentLabel.text = text;
				});

			float currentPosY = hm.helpContentLabel.transform.parent.GetComponent<UIPanel>().clipRange.y;

			Vector3 vec3 = new Vector3(0, currentPosY, 0);
			hm.helpContentLabel.transform.parent.GetComponent<UIDraggablePanel>().MoveRelative(vec3);
			hm.helpContentLabel.transform.parent.GetComponent<UIPanel>().Refresh();

			
			hm.scrollView = null;
			
			scrollView = scrollList[(int)ScrListType.Content];
			
			hm.isTabEnabled = false;
			hm.BackButtonEnable(false);
		}
		
		
		/// <summary>
		/// Depth 0 uses slot Main (1) and depth d uses Sub + d - 1: depth 1 is slot 2, and depth 2
		/// is slot 3, past the reserved three, so it is appended.
		/// </summary>
		public void CreateList(HelpDirectoryBase[] setDir, int index)
		{
		    for(var i = 0; i < setDir.Length; ++i )
		    {
		        var b = CreateHelpButton(i, setDir[i].Title);
				// Entry sides alternate opposite to the exit sides in Start: odd rows enter from
				// Right, even rows from Left.
				b.tween.SetStartIn( ( i % 2 != 0) ? Tween.Type.Right : Tween.Type.Left );
				helpButtons.Add(b);
			}

			// Resets the list's scroll position to the top before assigning a scroll view.
			Vector3 pos = hm.helpScroll.localPosition;
			pos.y = 0;
			hm.helpScroll.localPosition = pos;
			
			var isAdd   = false;
			var createIndex = 0;
			{
				if (index == 0)
				{
					createIndex = (int)ScrListType.Main;
				}
				else
				{
					createIndex = (int)ScrListType.Sub + (index - 1);
				}
			}
			
			isAdd = scrollList.Count <= createIndex;
			
			if(!isAdd)
			{
				if (scrollList[createIndex] == null)
				{
					var clipRange = hm.helpScroll.parent.GetComponent<UIPanel>().clipRange;
					var clipHeight = clipRange.y + clipRange.w / 2;
					var sceneHeight = clipRange.w;
	
					scrollList[createIndex] = new ScrollView(
						hm.helpScroll,
						clipHeight, 
						sceneHeight,
						60 + MENU_BUTTON_SPACE * helpButtons.Count - 30 - sceneHeight, 0f, 0f);
				}

				scrollView = scrollList[createIndex];
				// A reused view still gets its height recomputed for this level's button count.
				scrollView.height = 60 + MENU_BUTTON_SPACE * helpButtons.Count - 30 - scrollView.viewHeight;
			}
			else
			{
				var clipRange = hm.helpScroll.parent.GetComponent<UIPanel>().clipRange;
				var clipHeight = clipRange.y + clipRange.w / 2;
				var sceneHeight = clipRange.w;

				scrollList.Add(new ScrollView(
					hm.helpScroll,
					clipHeight, 
					sceneHeight,
					60 + MENU_BUTTON_SPACE * helpButtons.Count - 30 - sceneHeight, 0f, 0f)
				);

				scrollView = scrollList[createIndex];
			}


			// Sharing the view with the manager and turning tabs and back on mirrors
			// CreateContent, which clears them.
			hm.scrollView = scrollView;
			
			hm.isTabEnabled = true;
			hm.BackButtonEnable(true);
		}


		/// <summary>
		/// Rewrites each "[(2D)name]" tag to a "[name.png]" placeholder and draws the text at once
		/// with the placeholders stripped. Each texture load starts with a first argument of 2 + 2
		/// * cnt, so 2, 4, 6 and so on. baseText is captured and shared, so each callback sees the
		/// replacements made by earlier ones.
		/// </summary>
		public void ConvertSettingText(string baseText, System.Action<string> callback)
		{
			List<string> texNameList = GetTextureNameList(baseText);

			int cnt = 0;
			// Stamps this conversion so callbacks can tell whether a newer one has started.
			int loadId = ++contentLoadId;

			foreach (var texName in texNameList)
			{
				string originSetting = "[(2D){0}]";

				string checkSetting = string.Format(originSetting, texName);

				var textureSetting = "[{0}.png]";

				string convertSetting = string.Format(textureSetting, texName);
				
				baseText = baseText.Replace(checkSetting, convertSetting);

				hm.StartCoroutine( GlobalObject.instance.LoadTextureHelpCoroutine( ( 2f + 2f * cnt ) , texName, (asset) => 
				{
					if (loadId != contentLoadId)
					{
						return;
					}
					

					int rawCnt = 0;

					rawCnt = SettingFormatAndTextures(baseText, asset);

					string replaceStr = string.Empty;

					// Leaves rawCnt - 1 blank lines where the image sits: rawCnt 3 gives two
					// newlines, while 0 (no texture) or 1 removes the placeholder.
					for (int i = 1; i < rawCnt; i++)
					{
						replaceStr += System.Environment.NewLine;
					}

					baseText = baseText.Replace(convertSetting, replaceStr);

					DrawContentText(baseText, texNameList, callback);
				}));

				cnt += 1;
			}			

			DrawContentText(baseText, texNameList, callback);
		}

		/// <summary>
		/// Strips placeholders of textures not yet loaded, the preceding-newline form first, so
		/// unloaded images leave no marker.
		/// </summary>
		void DrawContentText(string baseText, List<string> texNameList, Action<string> drawCallback)
		{
			foreach(var texName in texNameList)
			{
				var textureSetting = "[{0}.png]";
				
				string convertSetting = string.Format(textureSetting, texName);
				
				baseText = baseText.Replace("\n" + convertSetting, string.Empty);
				baseText = baseText.Replace(      convertSetting, string.Empty);
			}

			drawCallback(baseText);
		}

		/// <summary>
		/// Splits on "[(2D)" and skips the first piece, the text before the first tag; each later
		/// piece's name runs up to its first "]". "a[(2D)x]b[(2D)y]" splits into "a", "x]b", "y]"
		/// and yields x, y.
		/// </summary>
		public List<string> GetTextureNameList(string text)
		{
			List<string> result = new List<string>();

			string[] tagNames = new string[] { "[(2D)" };
			string[] strSeparate = new string[] { "]" };

			string[] allTexNames = text.Split(tagNames, StringSplitOptions.RemoveEmptyEntries);

			for (int i = 1; i < allTexNames.Length; i++)
			{
				string texName = allTexNames[i].Split(strSeparate, StringSplitOptions.RemoveEmptyEntries)[0];
				result.Add(texName);

			}

			return result;
		}

		/// <summary>
		/// Wraps the text with the label's font and width, then counts newlines before the
		/// texture's placeholder to find the line it falls on; DrawTexture places the image there.
		/// A null texture returns 0.
		/// </summary>
		int SettingFormatAndTextures(string baseText, Texture2D texture)
		{
			if (texture == null)
			{
				return 0;
			}

			int rawCnt = 0;


			UIFont uifont = hm.helpContentLabel.font;
			
			float maxWidth = hm.helpContentLabel.lineWidth;

			float charSize = hm.helpContentLabel.charSize;


			var baseStr = uifont.WrapText(baseText, maxWidth/charSize, 0, false, UIFont.SymbolStyle.Uncolored, true);
		
			List<string> strs = new List<string>();

			strs.Add("[" + texture.name + ".png]");

			string[] contentStrs = baseStr.Split(strs.ToArray(), StringSplitOptions.RemoveEmptyEntries);

			string checkStr = contentStrs[0];

			int rawCnt1 = checkStr.Length - checkStr.Replace("\n", string.Empty).Length;


			rawCnt =  DrawTexture(texture, rawCnt1, charSize);

			return rawCnt;
		}

		/// <summary>
		/// Adds a UITexture under the label's parent, top-pivoted at rawCount * 25 below the label
		/// and at z -100. Images wider than 460 are scaled to 460: at 920 wide, pr is 2, so width
		/// and height halve. The return value is the height in text lines: 130 high with textSize
		/// 25 gives ceil(5.2) = 6. Earlier textures at or below the new one are moved by
		/// (textOffset - 1) * textSize in y.
		/// </summary>
		int DrawTexture(Texture2D texture, int rawCount, float textSize)
		{
			//生成したテクスチャーをスクロールの領域に貼り付け。

			Transform parentTrans = hm.helpContentLabel.transform.parent;

			float baseStrPosY = hm.helpContentLabel.transform.localPosition.y;

			var textureObj = NGUITools.AddChild(parentTrans.gameObject);

			var uitex = textureObj.AddComponent<UITexture>();

			uitex.shader = Shader.Find("Unlit/Transparent Colored (SoftClip)");

			uitex.mainTexture = texture;

			uitex.MakePixelPerfect();

			uitex.pivot = UIWidget.Pivot.Top;

			uitex.transform.localPosition = new Vector3(0, baseStrPosY - rawCount * 25, -100);


			float pr = Mathf.Max(uitex.transform.localScale.x / 460f, 1f);

			Vector3 lc = uitex.transform.localScale;

			lc = new Vector3(lc.x / pr, lc.y / pr, lc.z);

			uitex.transform.localScale = lc;

			//reサイズしてから取得しないと調整できない。

			var textOffset = Mathf.CeilToInt(lc.y / textSize);

			var posY       = uitex.transform.localPosition;
			
			foreach (var nextTexObj in contentTextures)
			{
				var nextTexPos = nextTexObj.transform.localPosition;

				if(nextTexPos.y <= posY.y)
				{
					nextTexPos.y = nextTexPos.y + ((textOffset - 1) * textSize);
					nextTexObj.transform.localPosition = nextTexPos;

				}
			}

			contentTextures.Add(textureObj);

			return textOffset;
		}

		/// <summary>
		/// Detaches each texture before destroying its object, then asks Unity to unload assets no
		/// longer referenced.
		/// </summary>
		void DeleteTextures()
		{
			if (contentTextures == null)
			{
				return;
			}

			if (contentTextures.Count == 0)
			{
				return;
			}

			for (int i = 0; i < contentTextures.Count; i++)
			{

				UITexture nowTex = contentTextures[i].GetComponent<UITexture>();
				nowTex.mainTexture = null;

				GameObject.Destroy(contentTextures[i]);
				contentTextures[i] = null;
			}

			contentTextures.Clear();

			Resources.UnloadUnusedAssets();
		}
	}
}
