/*
 * Drives the home screen's friend list page, which one set of seven recycled plates shows in five
 * modes: friends, incoming proposals, helper selection, sent requests, and request deletion. Start
 * checks the transit mode and then InitType builds friendItems from player data for the current
 * type, sorts it and sizes the full or short scroll view. Each Update maps the scroll position
 * onto the plates, and click handlers put the chosen entry into shared HomeManager fields before
 * transiting. The list is rebuilt only on entry: returning from the confirm dialog, or in Select
 * mode from Confirm or UnitDetail, keeps the current items.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SortUnit;

namespace Home
{
	public class PageFriendList : PageBase
	{
		private const string string10 = "0123456789";

		public enum Type
		{
			Friend,
			Mail,
			Select,
			Request,
			DelReq,
		}

		/// <summary>
		/// Chosen by the caller before Start runs; it decides how the list is built, how plates are
		/// laid out and what clicks do.
		/// </summary>
		public Type type;

		/// <summary>
		/// Built fresh by InitType and then reordered by Sort; plates and click handlers index into
		/// it, so indexes refer to the sorted order.
		/// </summary>
		private List<SortUnit.FriendItem> friendItems;

		public List<ScrollPanel> scrollPanels;

		/// <summary>
		/// Fixed pool of plates reused while scrolling; each plate shows the item at its own offset
		/// plus the scroll view's repeatCount.
		/// </summary>
		public FriendPlate[] friendPlates;

		public int selectIndex;

		public ScrollView scrollViewFull;

		public ScrollView scrollViewShort;

		/// <summary>
		/// Index into friendItems kept while the double-character confirmation dialog is open, so
		/// the Yes handler can find the same entry.
		/// </summary>
		private int m_selectedIndex;

		/// <summary>
		/// True while that dialog is pending; isOnTransitMode uses it to keep this page active
		/// behind the dialog.
		/// </summary>
		private bool m_doubleCharacterConfirm;

		/// <summary>
		/// Set by the dialog's Yes handler and used by Start when the dialog closes, so the move to
		/// Confirm happens after this page is back.
		/// </summary>
		private bool m_transitToConfirm;

		/// <summary>
		/// Stored in player info rather than on the page. Setting it saves the number with the
		/// current reverse flag and updates the sort panel mask, but does not re-sort;
		/// UpdateSortType does that.
		/// </summary>
		public SortUnit.SortArg.SortType sortType
		{
			get
			{
				return (SortUnit.SortArg.SortType)go.playerInfo.friendSortNo;
			}
			set
			{
				go.playerInfo.SetFriendSortNo((int)value, sortOrderReverse);
				hm.sortPanel.MaskSortType(value);
			}
		}

		public bool sortOrderReverse
		{
			get
			{
				return go.playerInfo.friendSortOrderReverse;
			}
		}

		public PageFriendList( HomeManager hm, Transform root ) : base( hm, root )
		{
			scrollPanels = new List<ScrollPanel>();
			scrollPanels.Add( hm.friendListScrollPanel );

			// Seven plates spaced 120 apart from y = -20: plate 0 at -20, plate 6 at -740. The
			// loop height and top below use the same 120 and 20.
			int max = 7;
			friendPlates = new FriendPlate[ max ];
			for( int n = 0; n < max; n++ )
			{
				Vector3 pos = new Vector3 ( 0, -20 - n * 120, 0 );
				friendPlates[ n ] = _DataPageFriendList.friendPlatePrefab.Instantiate<FriendPlate>( hm.friendListScrollPanel.objectRoot, pos );
				friendPlates[ n ].target = hm.gameObject;
			}

			scrollViewFull = hm.friendListScrollPanel.CreateScrollView();
			scrollViewFull.barOffset = -140;
			scrollViewFull.barHeightOffset = -120;
			scrollViewFull.isLoop = true;
			scrollViewFull.loopHeight = 120;
			scrollViewFull.loopTop = 20;

			// The short view is used in Select mode, where InitScrollShort also lowers the content
			// root by 120.
			scrollViewShort = hm.friendListScrollPanel.CreateScrollView( -140, -120 );
			scrollViewShort.barOffset = -140;
			scrollViewShort.barHeightOffset = -100;
			scrollViewShort.isLoop = true;
			scrollViewShort.loopHeight = 120;
			scrollViewShort.loopTop = 20;
		}

		/// <summary>
		/// Besides the list's own mode, the page stays active under the generic confirm dialog, but
		/// only while the double-character question it opened is pending.
		/// </summary>
		public override bool isOnTransitMode(TransitMode transitMode)
		{
			return transitMode == TransitMode.FriendList || (transitMode == TransitMode.GenericConfirmDialog && m_doubleCharacterConfirm);
		}

		/// <summary>
		/// DelReq has no branch here, so that type returns null.
		/// </summary>
		public override string GetMessage()
		{
			if( type == Type.Friend )
			{
				return go.homeStringList.GetString( HomeFriendListEnum.Telop_Friend );
			}
			else if( type == Type.Mail )
			{
				return go.homeStringList.GetString( HomeFriendListEnum.Telop_Mail );
			}
			else if( type == Type.Select )
			{
				return go.homeStringList.GetString( HomeFriendListEnum.Telop_Select );
			}
			else if( type == Type.Request )
			{
				return go.homeStringList.GetString( HomeFriendListEnum.Telop_Request );
			}

			return null;
		}

		public override void Start()
		{
			// Start also runs for other transit modes; only FriendList builds the page.
			if( go.transitMode != TransitMode.FriendList )
			{
				return;
			}

			hm.SetSortButtonCanceller( false );

			// Coming back from the confirm dialog keeps the list as it is. If Yes was chosen, the
			// move to Confirm happens here rather than in the dialog callback.
			if( CYSAREX.Singleton<HomeManager>.Instance.previousTransitMode == TransitMode.GenericConfirmDialog )
			{
				if( m_transitToConfirm )
				{
					m_transitToConfirm = false;
					hm.TransitTo( TransitMode.Confirm );
				}
				return;
			}

			base.Start();
				
			// The reject-all button appears only for proposals.
			_DataPageFriendList.friendRejectAllButton.SetActive( type == Type.Mail );

			InitType();
		}

		/// <summary>
		/// An empty Friend, Mail or Request list opens a notice dialog that leads back to
		/// TransitMode.Friend instead of showing empty plates. Select mode never shows this dialog.
		/// </summary>
		private void InitType()
		{
			switch( type )
			{
				case Type.Friend:
				friendItems = new List<SortUnit.FriendItem>();
				InitTypeFriend();

				if( friendItems.Count > 0 )
				{
					Sort();
				}
				else
				{
					hm.OpenGenericDialog( TransitMode.Friend,
						go.homeStringList.GetString(HomeGenericDialogEnum.Title_NoFriend),
						go.homeStringList.GetString(HomeGenericDialogEnum.Mes_NoFriend),
						Color.white
					);
				}
				break;

				case Type.Select:
				// Returning to Select from Confirm or UnitDetail keeps the previous items,
				// including the new users picked at random, so the choice does not reshuffle.
				if( !IsLockFriendView() )
				{
					friendItems = new List<SortUnit.FriendItem>();
					InitTypeSelect();
					Sort();
				}
				break;

				case Type.Mail:
				friendItems = new List<SortUnit.FriendItem>();
				InitTypeMail();

				if( friendItems.Count > 0 )
				{
					Sort();
				}
				else
				{
					hm.OpenGenericDialog( TransitMode.Friend,
						go.homeStringList.GetString(HomeGenericDialogEnum.Title_No_Propose),
						go.homeStringList.GetString(HomeGenericDialogEnum.Mes_No_Propose),
						Color.white
					);
				}
				break;

				case Type.Request:
				friendItems = new List<SortUnit.FriendItem>();
				InitTypeRequest();

				if( friendItems.Count > 0 )
				{
					Sort();
				}
				else
				{
					hm.OpenGenericDialog( TransitMode.Friend,
						go.homeStringList.GetString(HomeGenericDialogEnum.Title_No_Request),
						go.homeStringList.GetString(HomeGenericDialogEnum.Mes_No_Request),
						Color.white
					);
				}
				break;
			}
		}

		private void InitTypeFriend()
		{
			// One clock reading is used for every entry, so all elapsed times come from the same
			// moment.
			int nowTime = TimeUtil.GetNowTime();

			int friendCount = 0;
			foreach( var friend in go.playerInfo.friends )
			{
				//提案中のユーザーは除く
				if( friend.isProposing )
				{
					continue;
				}

				var friendItem = new SortUnit.FriendItem( friend );

				//lastPlayTimeが取れないことがあったのでとりうるエラーをguard
				if( !TimeUtil.isValidTime( friend.lastPlayTime ) )
				{
					//ありえない数値が渡されるより適当に現在時間を返した方が実装上安全
					friend.lastPlayTime = nowTime;
				}

				int sa = nowTime - friend.lastPlayTime;
				friendItem.blankTime = TimeUtil.GetTimeString( sa );
				// Index records the position before sorting.
				friendItem.index = friendItems.Count;

				friendItem.isNew = go.playerInfo.isNewFriend( friend.userId );

				friendItems.Add( friendItem );

				friendCount++;
			}

			// Friend mode shows info, new icon and date. The ok and no buttons stay active but are
			// disabled here; UpdateTypeFriend decides each frame whether they are displayed.
			for( int i = 0; i < friendPlates.Length; i++ )
			{
				friendPlates[ i ].infoLabel.enabled = true;
				friendPlates[ i ].newIcon.enabled = true;
				friendPlates[ i ].dateLabel.enabled = true;

				friendPlates[ i ].okButton.gameObject.SetActive( true );
				friendPlates[ i ].okButton.SetEnable(false);

				friendPlates[ i ].noButton.gameObject.SetActive( true );
				friendPlates[ i ].noButton.SetEnable(false);

				friendPlates[ i ].pointLabel.enabled = false;
				friendPlates[ i ].friendNewIcon.enabled = false;

				friendPlates[i].SetSneakMask( false );
			}

			_DataPageFriendList.friendListCountName.enabled = true;
			_DataPageFriendList.friendListCountLabel.enabled = true;

			InitScrollFull();

			_DataPageFriendList.friendListCountName.text = go.homeStringList.GetString( HomeFriendListEnum.Mes_Header_Name_List );
			// The header shows the friends counted here, which excludes proposing users, against
			// the player's friend slot count.
			_DataPageFriendList.friendListCountLabel.text = string.Format( go.homeStringList.GetString( HomeFriendListEnum.Mes_Header_Value_List ), friendCount, go.playerInfo.friendSlotCount );
		}

		private void InitTypeSelect()
		{
			int nowTime = TimeUtil.GetNowTime();

			//チュートリアルバイカ用特別表示
			if( TutorialController.instance.type == TutorialController.Type.Main )
			{
				var friend = new FriendInfo();
				friend.name = go.homeStringList.GetString( HomeFriendEnum.PageFriend_NameBisca );
				friend.rank = go.playerInfo.rank;
				friend.userId = -1;
				friend.unitId = 100;
				friend.level = 1;
				friend.friendCount = 0;
				friend.isJoin = true;
				friend.isProposing = false;
				friend.joinTime = 0;
				friend.lastPlayTime = nowTime - 60;
				friend.skillLevel = 1;

				int sa = nowTime - friend.lastPlayTime;
				int leftTime = GetUseFriendTime( friend );

				var friendItem = new SortUnit.FriendItem( friend );
				// The label shows the remaining time, leftTime minus 60. For example, with a
				// leftTime of 300 it is built from 240 seconds.
				friendItem.blankTime = TimeUtil.GetRemainTimeString( leftTime - sa );
				friendItem.index = friendItems.Count;
				friendItem.isJoin = friend.isJoin;

				friendItems.Add( friendItem );
			}
			else
			{
				int friendCount = 0;
				foreach( var friend in go.playerInfo.friends )
				{
					//提案中のユーザーは除く
					if( friend.isProposing )
					{
						continue;
					}

					//lastPlayTimeが取れないことがあったのでとりうるエラーをguard
					if( !TimeUtil.isValidTime( friend.lastPlayTime ) )
					{
						//ありえない数値が渡されるより適当に現在時間を返した方が実装上安全
						friend.lastPlayTime = nowTime;
					}

					int sa = nowTime - friend.lastPlayTime;
					// A last play time later than now gives a negative elapsed time, and that
					// friend is skipped.
					if( sa < 0 )
					{
						continue;
					}
					int leftTime = GetUseFriendTime( friend );

					//使用可能ユーザーでなければ除く
					if( !friend.IsJoin() )
					{
						continue;
					}
					// A friend is offered only inside the usable window. With leftTime 3600, a
					// friend last seen 1000 s ago shows 2600 s remaining; one seen 4000 s ago is
					// left out.
					if( sa > leftTime )
					{
						continue;
					}

					var friendItem = new SortUnit.FriendItem( friend );
					friendItem.blankTime = TimeUtil.GetRemainTimeString( leftTime - sa );
					friendItem.index = friendItems.Count;
					friendItem.isJoin = friend.isJoin;
					friendItem.isSneak = hm.CheckUnitSneakMission( friend.unitId, friend.abilityLevel );

					friendItems.Add( friendItem );
				}

				// Adds up to three new users drawn at random from go.newUserList; with fewer than
				// three available, all of them are used.
				int newCount = Mathf.Min( 3, go.newUserList.Count );
				var newUserList = go.newUserList;
				int newUserCount = newUserList.Count;
				for( int i = 0; i < newCount; i++ )
				{
					int newFriendIndex = Rnd.Range( 0, newUserCount );
					var newFriend = newUserList[ newFriendIndex ];

					var friendItem = new SortUnit.FriendItem( newFriend );
					friendItem.isNew = true;
					friendItem.blankTime = string.Empty;
					friendItem.index = friendItems.Count;
					friendItem.isSneak = hm.CheckUnitSneakMission( newFriend.unitId, newFriend.abilityLevel );

					friendItems.Add( friendItem );
					friendCount++;

					//先頭から取ると被るので要素を移動しながら確認
					newUserList.SwapIndex( newFriendIndex, --newUserCount );
				}
			}
			
			for( int i = 0; i < friendPlates.Length; i++ )
			{
				friendPlates[ i ].pointLabel.enabled = true;
				friendPlates[ i ].friendNewIcon.enabled = true;
				friendPlates[ i ].dateLabel.enabled = true;

				// Colliders are turned on here, but UpdateTypeSelect resets them each frame from
				// the sneak-mission check.
				friendPlates[i].GetComponent<Collider>().enabled = true;

				friendPlates[ i ].infoLabel.enabled = false;
				friendPlates[ i ].newIcon.enabled = false;

				friendPlates[ i ].okButton.gameObject.SetActive( false );
				friendPlates[ i ].noButton.gameObject.SetActive( false );

				friendPlates[i].SetSneakMask( false );
			}

			_DataPageFriendList.friendListCountName.enabled = false;
			_DataPageFriendList.friendListCountLabel.enabled = false;

			InitScrollShort();
		}

		private void InitTypeMail()
		{
			int nowTime = TimeUtil.GetNowTime();

			foreach( var friendMail in go.playerInfo.friendMails )
			{
				var friendItem = new SortUnit.FriendItem( friendMail );
				int sa = nowTime - friendMail.lastPlayTime;
				friendItem.blankTime = TimeUtil.GetTimeString( sa );
				friendItem.index = friendItems.Count;
				// A proposal counts as new until it has been opened. isNewUser marks every mail
				// entry as a proposal.
				friendItem.isNew = ! friendMail.isOpened;
				friendItem.isNewUser = true;

				friendItems.Add( friendItem );
			}
			
			for( int i = 0; i < friendPlates.Length; i++ )
			{
				friendPlates[ i ].infoLabel.enabled = true;
				friendPlates[ i ].newIcon.enabled = true;

				friendPlates[ i ].okButton.gameObject.SetActive( true );
				friendPlates[ i ].noButton.gameObject.SetActive( true );

				// Tapping the plate body is off in Mail mode; the ok and no buttons are used
				// instead.
				friendPlates[i].GetComponent<Collider>().enabled = false;

				friendPlates[ i ].pointLabel.enabled = false;
				friendPlates[ i ].friendNewIcon.enabled = false;
				friendPlates[ i ].dateLabel.enabled = false;

				friendPlates[ i ].munit.SetFavorite( false );

				friendPlates[i].SetSneakMask( false );
			}

			_DataPageFriendList.friendListCountName.enabled = true;
			_DataPageFriendList.friendListCountLabel.enabled = true;

			InitScrollFull();

			_DataPageFriendList.friendListCountName.text = go.homeStringList.GetString( HomeFriendListEnum.Mes_Header_Name_Propose );
			// The header compares pending proposals with the player's maximum apply count.
			_DataPageFriendList.friendListCountLabel.text = string.Format(go.homeStringList.GetString(HomeFriendListEnum.Mes_Header_Value_Propose), friendItems.Count, go.playerParamInfo.maxFriendApplyCount);
		}

		private void InitTypeRequest()
		{
			int nowTime = TimeUtil.GetNowTime();

			foreach( var requestFriend in go.requestFriendsList )
			{
				var friendItem = new SortUnit.FriendItem( requestFriend );
				friendItem.isNew = false;
				int sa = nowTime - requestFriend.lastPlayTime;
				friendItem.blankTime = TimeUtil.GetTimeString( sa );

				friendItems.Add( friendItem );
			}
			
			for( int i = 0; i < friendPlates.Length; i++ )
			{
				friendPlates[ i ].infoLabel.enabled = true;
				friendPlates[ i ].newIcon.enabled = true;
				friendPlates[ i ].noButton.gameObject.SetActive( true );

				friendPlates[i].GetComponent<Collider>().enabled = true;

				friendPlates[ i ].pointLabel.enabled = false;
				friendPlates[ i ].friendNewIcon.enabled = false;
				friendPlates[ i ].dateLabel.enabled = false;

				friendPlates[ i ].okButton.gameObject.SetActive( false );
				friendPlates[ i ].munit.SetFavorite( false );

				friendPlates[i].SetSneakMask( false );
			}

			_DataPageFriendList.friendListCountName.enabled = true;
			_DataPageFriendList.friendListCountLabel.enabled = true;

			InitScrollFull();

			// The header compares sent requests with the maximum request count.
			_DataPageFriendList.friendListCountLabel.text = string.Format( "{0} / {1}", friendItems.Count, go.playerParamInfo.maxFriendRequestCount );
		}

		public void OnBack()
		{
			// When tabs are disabled, Back only closes the sort panel if it is open and never
			// leaves the page.
			if( hm.isTabEnabled == false )
			{
				if( hm.sortPanel.IsEnable() )
				{
					hm.OnPressChangeSortFriend();
				}

				return;
			}

			// Select mode returns to the screen that opened it: hunter mission select or the
			// dungeon.
			if( type == Type.Select )
			{
				if( go.playerInfo.isHunterMission )
				{
					hm.BackTo( TransitMode.HunterMissionSelect );
				}
				else
				{
					hm.BackTo( TransitMode.Dungeon );
				}
			}
			else
			{
				hm.BackTo( TransitMode.Friend );
			}
		}
		
		/// <summary>
		/// True when Select mode is re-entered from Confirm or UnitDetail, the two pages that
		/// ClickFriend and PressFriend open from this list.
		/// </summary>
		private bool IsLockFriendView()
		{
			return CYSAREX.Singleton<HomeManager>.Instance.previousTransitMode == TransitMode.Confirm ||
				   CYSAREX.Singleton<HomeManager>.Instance.previousTransitMode == TransitMode.UnitDetail;
		}

		/// <summary>
		/// Sorts first with comparison 16, then with the chosen sort type, and reverses the whole
		/// list when the reverse flag is set.
		/// </summary>
		private void Sort()
		{
			friendItems.Sort( SortUnit.SortArg.FriendComparison[ 16 ] );
			friendItems.Sort( SortUnit.SortArg.FriendComparison[ (int)( sortType ) ] );

			if( sortOrderReverse )
			{
				friendItems.Reverse();
			}
		}

		private void InitScrollFull()
		{
			// At least five rows are counted so short lists still get a full view. Height is 120
			// per row plus 60, minus the visible height, and never below 0. For example, 12
			// friends give 1500 minus viewHeight, and 2 friends are treated as 5, giving 660 minus
			// viewHeight.
			int repeatMax = Mathf.Max( friendItems.Count, 5 );
			scrollView = scrollViewFull;
			_DataPageFriendList.friendObjectRoot.localPosition = new Vector3( 0, 0, 0 );
			// height is the scroll range, not the content size.
			scrollView.height = Mathf.Max( 0, 120 * repeatMax + 60 - scrollView.viewHeight );

			if( !scrollView.isEnable )
			{
				hm.friendListScrollPanel.ResetClipRange();
			}
		}
		
		private void InitScrollShort()
		{
			// Same rule as InitScrollFull, but with a minimum of four rows, since the content root
			// sits 120 lower.
			int repeatMax = Mathf.Max( friendItems.Count, 4 );
			scrollView = scrollViewShort;
			_DataPageFriendList.friendObjectRoot.localPosition = new Vector3( 0, -120, 0 );
			scrollView.height = Mathf.Max( 0, 120 * repeatMax + 60 - scrollView.viewHeight );

			if( !scrollView.isEnable )
			{
				hm.friendListScrollPanel.ResetClipRange();
			}
		}

		/// <summary>
		/// The page's UI references belong to HomeManager; this only forwards to them.
		/// </summary>
		public DataPageFriendList _DataPageFriendList
		{
			get
			{
				return hm.dataFriendList;
			}
		}

		/// <summary>
		/// The lookup key is the rank gap, friend rank minus player rank. With friend rank 30 and
		/// player rank 25 the key is 5. The absolute value is taken of the looked-up result, not of
		/// the key.
		/// </summary>
		public int GetUseFriendTime( UserInfo friendInfo )
		{
			return Mathf.Abs( go.useFriendTimeList.GetUtc( friendInfo.rank - go.playerInfo.rank ) );
		}

		public override void Update()
		{
			base.Update();

			// When the page turns on or off, the scroll tweens follow. Turning off also clears the
			// new marks, subject to the checks in SetAllNewFriendToOldFriend.
			if( isOnChanged )
			{
				foreach( var scroll in scrollPanels )
				{
					scroll.tween.isOn = isOn;
				}

				if( !isOn )
				{
					SetAllNewFriendToOldFriend();
				}
			}

			if( isOn )
			{
				//とりうるエラーをguard
				int index = Mathf.Clamp( (int)( sortType ), 0, 16 );
				_DataPageFriendList.friendListSortLabel.text = go.homeStringList.GetString( (HomeSortAlgEnum)( index ) );
				SetViewUnitScroll();
			}

			foreach( var scroll in scrollPanels )
			{
				scroll.UpdateEnable();
			}
		}

		/// <summary>
		/// Runs each frame while the page is on. Plate i shows item i + repeatCount: with
		/// repeatCount 3, plate 0 shows item 3 and plate 6 shows item 9.
		/// </summary>
		private void SetViewUnitScroll()
		{
			int top = scrollView.repeatCount;

			for( int i = 0; i < friendPlates.Length; i ++ )
			{
				var fp = friendPlates[ i ];
				// Reset on every plate before the type branch, because Request and DelReq switch
				// this button to request cancel.
				fp.noButton.functionName = "OnClickRejectButton";
				fp.noButton.SetText( go.homeStringList.GetString( HomeFriendEnum.PageFriend_Reject ) );

				int index = i + top;
				if( index >= 0 && index < friendItems.Count )
				{
					fp.index = index;
					var friendItem = friendItems[ index ];
					var fm = friendItem.fm;

					if( type == Type.Friend || type == Type.Select )
					{
						fp.munit.SetCharaType( false, fm.unitId );
						fp.munit.level = fm.level;
						fp.nameLabel.text = fm.name;
						fp.rankLabel.text = string.Format( go.homeStringList.GetString( HomeFriendEnum.PageFriend_Rank ), fm.rank );

						if( type == Type.Friend )
						{
							UpdateTypeFriend( fp, friendItem );
						}
						else
						{
							UpdateTypeSelect( fp, friendItem );
						}
					}
					else if( type == Type.Mail )
					{
						fp.munit.SetCharaType( false, fm.unitId );
						fp.munit.level = fm.level;
						fp.nameLabel.text = fm.name;
						fp.rankLabel.text = string.Format( go.homeStringList.GetString( HomeFriendEnum.PageFriend_Rank ), fm.rank );
						UpdateTypeMail( fp, friendItem );
					}
					else if( type == Type.Request || type == Type.DelReq )
					{
						fp.munit.SetCharaType( false, fm.unitId );
						fp.munit.level = fm.level;
						fp.nameLabel.text = fm.name;
						fp.rankLabel.text = string.Format( go.homeStringList.GetString( HomeFriendEnum.PageFriend_Rank ), fm.rank );

						fp.noButton.functionName = "OnClickReqCancelButton";
						fp.noButton.SetText( go.homeStringList.GetString( HomeFriendEnum.PageFriend_Reject_2 ) );

						UpdateTypeRequest( fp, friendItem );
					}

					friendPlates[ i ].transform.localScale = new Vector3( 1F, 1F, 1F );
				}
				else
				{
					// Plates without an item get index -2, which the click handlers reject, and a
					// tiny mirrored scale that hides them.
					fp.index = -2;
					friendPlates[ i ].transform.localScale = new Vector3( -0.01F, 0.01F, 1F );
					fp.newIcon.color = new Color( 0F, 0F, 0F, 0F );
				}
			}

			// All scroll panels are lined up with the friend list panel and clipped to the active
			// scroll view.
			Vector3 srollPanelPos = hm.friendListScrollPanel.panel.transform.localPosition;

			foreach( ScrollPanel s in scrollPanels )
			{
				s.panel.transform.localPosition = srollPanelPos;
				s.SetClipRange( scrollView );
			}
		}

		private void UpdateTypeFriend( FriendPlate fp, SortUnit.FriendItem friendItem )
		{
			// A proposal in this list shows the propose text and the ok and no buttons, and cannot
			// be tapped as a plate. Other entries show the sort value and last play time and can
			// be tapped.
			if( friendItem.isNewUser )
			{
				fp.infoLabel.text = go.homeStringList.GetString( HomeFriendListEnum.Mes_Propose );
				fp.pointLabel.text = string.Empty;
				fp.infoLabel.color = new Color( 1F, 0.2F, 1F );
				fp.dateLabel.text = string.Empty;

				fp.GetComponent<Collider>().enabled = false;

				fp.okButton.SetDisplay( true );
				fp.noButton.SetDisplay( true );
			}
			else
			{
				fp.infoLabel.text = string.Empty;
				fp.pointLabel.text = SortArg.GetString( friendItem, sortType );
				fp.infoLabel.color = new Color( 0.2F, 1F, 1F );
				fp.dateLabel.text = string.Format( go.homeStringList.GetString( HomeFriendListEnum.Mes_LastPlay ), friendItem.blankTime );

				fp.GetComponent<Collider>().enabled = true;

				fp.okButton.SetDisplay( false );
				fp.noButton.SetDisplay( false );
			}

			fp.munit.SetFavorite(friendItem.isFavorite == 1);

			fp.newIcon.color = friendItem.isNew ? Color.white : new Color( 0F, 0F, 0F, 0F );
		}

		private void UpdateTypeSelect( FriendPlate fp, SortUnit.FriendItem friendItem )
		{
			// A new user shows a different badge sprite and a fixed 10 FP label. A friend shows 40
			// FP only when isJoin is false.
			if( friendItem.isNew )
			{
				fp.friendNewIcon.spriteName = "MissionFont_3";
				fp.friendNewIcon.MakePixelPerfect();
				fp.pointLabel.text = 10.ToString() + go.homeStringList.GetString( HomeFriendListEnum.Mes_FP );
				fp.munit.SetFavorite(false);
				fp.dateLabel.text = string.Empty;
			}
			else
			{
				fp.friendNewIcon.spriteName = "MissionFont_2";
				fp.friendNewIcon.MakePixelPerfect();
				fp.pointLabel.text = (friendItem.isJoin) ? string.Empty : 40.ToString() + go.homeStringList.GetString( HomeFriendListEnum.Mes_FP );
				fp.munit.SetFavorite(friendItem.isFavorite == 1);
				fp.dateLabel.text = friendItem.blankTime;
			}

			// Entries that fail the sneak-mission check are masked and cannot be tapped.
			fp.GetComponent<Collider>().enabled = friendItem.isSneak;
			fp.SetSneakMask(!friendItem.isSneak);

			fp.newIcon.color = new Color( 0F, 0F, 0F, 0F );
		}

		private void UpdateTypeMail( FriendPlate fp, SortUnit.FriendItem friendItem )
		{
			fp.infoLabel.text = go.homeStringList.GetString( HomeFriendListEnum.Mes_Propose );
			fp.pointLabel.text = string.Empty;
			fp.infoLabel.color = new Color( 1F, 0.2F, 1F );
			fp.dateLabel.text = string.Empty;

			fp.GetComponent<Collider>().enabled = false;

			fp.okButton.SetDisplay( true );
			fp.noButton.SetDisplay( true );

			fp.newIcon.color = friendItem.isNew ? Color.white : new Color( 0F, 0F, 0F, 0F );
		}

		/// <summary>
		/// A sent request offers only the no button, which SetViewUnitScroll has already switched
		/// to request cancel.
		/// </summary>
		private void UpdateTypeRequest( FriendPlate fp, SortUnit.FriendItem fi )
		{
			fp.infoLabel.text = go.homeStringList.GetString( HomeFriendEnum.PageFriend_Request );
			fp.pointLabel.text = string.Empty;
			fp.infoLabel.color = new Color( 1F, 1F, 0.2F );
			fp.dateLabel.text = string.Empty;

			fp.GetComponent<Collider>().enabled = false;

			fp.okButton.SetDisplay( false );
			fp.noButton.SetDisplay( true );

			fp.newIcon.color = fi.isNew ? Color.white : new Color( 0F, 0F, 0F, 0F );
		}

		private static string GetNoString( int id )
		{
			System.Text.StringBuilder _noString = new System.Text.StringBuilder("No. ");
			_noString.Append( string10[ ( id / 100 ) % 10 ] );
			_noString.Append( string10[ ( id / 10 ) % 10 ] );
			_noString.Append( string10[ id % 10 ] );

			return _noString.ToString();
		}

		public void UpdateSortType()
		{
			Sort();
		}

		/// <summary>
		/// False while moving to another friend page, to unit detail, or staying on the list, so
		/// new marks are kept until the player leaves this group of pages.
		/// </summary>
		private bool IsClearTransit()
		{
			return go.transitMode != TransitMode.FriendConfirm &&
				go.transitMode != TransitMode.FriendDetail &&
				go.transitMode != TransitMode.FriendDialog &&
				go.transitMode != TransitMode.FriendList &&
				go.transitMode != TransitMode.UnitDetail;	
		}

		public void SetAllNewFriendToOldFriend()
		{
			if( !IsClearTransit() )
			{
				return;
			}

			// Only Friend and Mail keep new marks. In Mail mode nothing is saved, but the new
			// counts are still refreshed.
			if( type != Type.Friend && type != Type.Mail )
			{
				return;
			}

			bool isSaved = false;

			switch( type )
			{
				case Type.Friend:
				isSaved = NewFriendToOldFriend();
				break;

				case Type.Mail:
				isSaved = false;
				break;
			}

			if( isSaved )
			{
				go.playerInfo.Save();
			}

			hm.UpdateAllNewCount();
			
			if( type == Type.Friend )
			{
				hm.dataFriend.friendListNoticeIcon.count = 0;
			}
		}

		/// <summary>
		/// Adds each listed friend's user id to oldFriends once. Returns true only if something was
		/// added, so the caller saves only on a change. The cast relies on Friend mode items being
		/// built from FriendInfo records.
		/// </summary>
		private bool NewFriendToOldFriend()
		{
			bool isSaved = false;

			foreach( var friendItem in friendItems )
			{
				var userInfo = friendItem.fm;
				var friendInfo = (FriendInfo)userInfo;

				if( ! go.playerInfo.oldFriends.Contains( friendInfo.userId ) )
				{
					go.playerInfo.oldFriends.Add( friendInfo.userId );

					isSaved = true;
				}
			}

			return isSaved;
		}

		private bool ProposeFriendToOldFriend()
		{
			bool isSaved = false;

			foreach( var friendItem in friendItems )
			{
				var userInfo = friendItem.fm;
				var friendMailInfo = (FriendMailInfo)userInfo;

				if( ! go.playerInfo.oldFriends.Contains( friendMailInfo.userId ) )
				{
					go.playerInfo.oldFriends.Add( friendMailInfo.userId );

					isSaved = true;
				}
			}

			return isSaved;
		}

		public void ClickFriend( int index )
		{
			//タッチ誤爆防止
			if( index < 0 )
			{
				return;
			}

			var friendItem = friendItems[ index ];

			if( type == Type.Friend )
			{
				var friendInfo = (FriendInfo)friendItem.fm;

				// Opening a friend clears its new mark at once and saves only when the id was new.
				if( ! go.playerInfo.oldFriends.Contains( friendInfo.userId ) )
				{
					go.playerInfo.oldFriends.Add( friendInfo.userId );

					go.playerInfo.Save();
				}

				hm.UpdateAllNewCount();

				hm.friendInfo = friendInfo;
				hm.pageFriendDetail.type = PageFriendDetail.Type.List;
				hm.TransitTo( TransitMode.FriendDetail );
			}
			else if( type == Type.Select )
			{
				var friendInfo = (FriendInfo)friendItem.fm;
				hm.friendInfo = friendInfo;

				var friendMemberInfo = new MemberInfo( friendInfo );
				// A double-character main unit first needs a confirmation. The index is stored for
				// the Yes handler, and the sort button is blocked while the dialog is open.
				if( friendMemberInfo != null && friendMemberInfo.IsDoubleCharacterMain() )
				{
					hm.OpenGenericConfirmDialog( this,
						PageFriendListConfirmDialogYes,
						go.transitMode,
						string.Empty,
						go.homeStringList.GetString( HomeFriendEnum.PageFriend_DoubleCharaIntoCombi3 ),
						Color.white );

					m_selectedIndex = index;
					m_doubleCharacterConfirm = true;

					hm.SetSortButtonCanceller( true );
					return;
				}

				// The helper choice goes into player info before the move to Confirm, which uses
				// it.
				go.playerInfo.friend = friendMemberInfo;
				go.playerInfo.friendInfo = friendInfo;
				hm.TransitTo( TransitMode.Confirm );
			}
			else if( type == Type.Mail )
			{
				var friendMail = (FriendMailInfo)friendItem.fm;
				hm.friendMailInfo = friendMail;
				hm.pageFriendConfirm.type = PageFriendConfirm.Type.Accept;
				hm.TransitTo( TransitMode.FriendConfirm );
			}
		}

		/// <summary>
		/// Repeats the normal helper assignment for the stored entry, then clears the pending flag
		/// so isOnTransitMode drops the dialog case. Start performs the move to Confirm.
		/// </summary>
		private void PageFriendListConfirmDialogYes()
		{
			var friendItem = friendItems[ m_selectedIndex ];
			var friendInfo = (FriendInfo)friendItem.fm;
			var friendMemberInfo = new MemberInfo( friendInfo );
			go.playerInfo.friend = friendMemberInfo;
			go.playerInfo.friendInfo = friendInfo;

			m_doubleCharacterConfirm = false;
			hm.SetSortButtonCanceller( false );
			m_transitToConfirm = true;
		}

		/// <summary>
		/// Sets the confirm page's mail and mode before transiting, because that page reads them
		/// when it opens. There is no negative-index check, unlike ClickFriend.
		/// </summary>
		public void ClickReceive( int index )
		{
			var friendItem = friendItems[ index ];
			var friendMail = (FriendMailInfo)friendItem.fm;
			hm.friendMailInfo = friendMail;
			hm.pageFriendConfirm.type = PageFriendConfirm.Type.Accept;
			hm.TransitTo( TransitMode.FriendConfirm );
		}

		public void ClickReject( int index )
		{
			var friendItem = friendItems[ index ];
			var friendMail = (FriendMailInfo)friendItem.fm;
			hm.friendMailInfo = friendMail;
			hm.pageFriendConfirm.type = PageFriendConfirm.Type.Reject;
			hm.TransitTo( TransitMode.FriendConfirm );
		}
		
		/// <summary>
		/// Request cancel passes the entry as a FriendInfo through hm.friendInfo rather than as
		/// mail.
		/// </summary>
		public void ClickReqCansel( int index )
		{
			var friendItem = friendItems[ index ];
			hm.friendInfo = (FriendInfo)friendItem.fm;
			hm.pageFriendConfirm.type = PageFriendConfirm.Type.ReqCancel;
			hm.TransitTo( TransitMode.FriendConfirm );
		}

		/// <summary>
		/// A long press opens the unit detail screen with FriendList as its back target. In Select
		/// mode IsLockFriendView then keeps the list when the player returns.
		/// </summary>
		public void PressFriend( int index )
		{
			//タッチ誤爆防止
			if( index < 0 )
			{
				return;
			}

			var friendItem = friendItems[ index ];

			if( type == Type.Friend )
			{
				var fm = friendItem.fm;
				var m = new MemberInfo( fm );
				CYSAREX.Singleton<HomeManager>.Instance.unitDetailMemberInfo = m;
				CYSAREX.Singleton<HomeManager>.Instance.unitDetailBackTransitMode = TransitMode.FriendList;
				hm.TransitTo( TransitMode.UnitDetail );
			}
			else if( type == Type.Select )
			{
				var fm = (FriendInfo)friendItem.fm;
				var m = new MemberInfo( fm );
				CYSAREX.Singleton<HomeManager>.Instance.unitDetailMemberInfo = m;
				CYSAREX.Singleton<HomeManager>.Instance.unitDetailBackTransitMode = TransitMode.FriendList;
				hm.TransitTo( TransitMode.UnitDetail );
			}
			else if( type == Type.Mail )
			{
				var fm = friendItem.fm;
				var m = new MemberInfo( fm );
				CYSAREX.Singleton<HomeManager>.Instance.unitDetailMemberInfo = m;
				CYSAREX.Singleton<HomeManager>.Instance.unitDetailBackTransitMode = TransitMode.FriendList;
				hm.TransitTo( TransitMode.UnitDetail );
			}
		}
	}
}
