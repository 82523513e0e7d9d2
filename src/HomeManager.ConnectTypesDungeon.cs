/*
 * Defines the HomeManager connection steps for debug user deletion, friends, mail, helpers, hunter
 * reports, dungeons, treasure hunting, the arena, renaming and login counts. Most of these classes
 * start one request on go.net in their constructor, or call a Skip method when cached data is
 * recent enough. Later, Finished(hm) reads the matching response field on go.net. It then updates
 * go and go.playerInfo, often saves, and either transits to a page or opens hm.pageGenericDialog
 * with a page to return to. Some steps chain by handing a new connect type to hm.StartConnecting,
 * as token creation does before a sneak. Timestamps held on go decide whether several of the
 * requests are sent at all.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CYSAREX;

public partial class HomeManager : CYSAREX.Singleton<HomeManager> {
	#region DebugDelete
	private class ConnectTypeDebugUserDelete : ConnectTypeBase {
		public ConnectTypeDebugUserDelete() { StartDebugDelete(); }
		/// <summary>
		/// Clears the stored system data and the user id and saves them while go is still alive,
		/// then destroys go's game object, resets downloads and loads the Boot scene. The order
		/// matters because playerInfo is reached through go, which is gone once the Destroy takes
		/// effect.
		/// </summary>
		public override void Finished( HomeManager hm ) {
			go.playerInfo.SavePlayerSystemData(string.Empty);
			go.playerInfo.userId = 0;
			go.playerInfo.Save();
			UnityEngine.Object.Destroy(go.gameObject);
			ResetCenter.ResetDownload();
			Application.LoadLevel("Boot");
		}
		// ユーザ削除通信
		private void StartDebugDelete() {
			// The request carries only the player's ckey, under the form key "ckey", sent to the
			// user/deleteuser path.
			string ckey = go.playerInfo.ckey;
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add( "ckey", ckey );
			go.net.StartDebugDelete( "user/deleteuser", dictionary );
		}
	}
	#endregion
	#region Friend
	private partial class ConnectTypeFriendRejectAll : ConnectTypeBase {
		public override void Finished( HomeManager hm ) {
			// Both branches clear friendMails and show the same dialog returning to FriendList.
			// Only when go.IsFriendApi is true is the cleared list also saved through playerInfo.
			if ( go.IsFriendApi ) {
				go.playerInfo.friendMails.Clear();
				go.playerInfo.Save();
				hm.pageGenericDialog.Open( TransitMode.FriendList, go.homeStringList.GetString( HomeGenericDialogEnum.Title_Friend_RejectAll ), go.homeStringList.GetString( HomeGenericDialogEnum.Mes_Friend_RejectAll ), Color.white );
			} else {
				go.playerInfo.friendMails.Clear();
				hm.pageGenericDialog.Open( TransitMode.FriendList, go.homeStringList.GetString( HomeGenericDialogEnum.Title_Friend_RejectAll ), go.homeStringList.GetString( HomeGenericDialogEnum.Mes_Friend_RejectAll ), Color.white );
			}
		}
	}
	private class ConnectTypeFriendAccept : ConnectTypeBase {
		/// <summary>
		/// fid is the user id sent with the Accept call. Finished relies on hm.friendMailInfo still
		/// being the mail that was accepted.
		/// </summary>
		public ConnectTypeFriendAccept( int fid ) {
			go.net.StartFriend( AppNet.FriendApi.Accept, fid );
		}
		public override void Finished( HomeManager hm ) {
			ResFriendAll resFriendAll = go.net.resFriend;
			// The raw result code is cast to AppNet.ReturnCode. The three codes listed first only
			// show a yellow dialog and change no data.
			switch ( (AppNet.ReturnCode)resFriendAll.res ) {
			case AppNet.ReturnCode.FriendFull:
				hm.pageGenericDialog.Open( TransitMode.FriendList, go.homeStringList.GetString( HomeGenericDialogEnum.Title_FullFriend ), go.homeStringList.GetString( HomeGenericDialogEnum.Mes_FullFriendAccept ), Color.yellow );
				break;
			case AppNet.ReturnCode.FriendAlreadyRequest:
				// Unlike the other dialogs here, this one returns to the page stored in
				// hm.pageFriendConfirm.proposeTransitMode rather than to FriendList.
				hm.pageGenericDialog.Open( hm.pageFriendConfirm.proposeTransitMode, go.homeStringList.GetString( HomeGenericDialogEnum.Title_FriendAlreadySend ), go.homeStringList.GetString( HomeGenericDialogEnum.Mes_FriendAlreadySend ), Color.yellow );
				break;
			case AppNet.ReturnCode.FriendMyListFull:
				hm.pageGenericDialog.Open( TransitMode.FriendList, go.homeStringList.GetString( HomeGenericDialogEnum.Title_Friend_MyListFull ), go.homeStringList.GetString( HomeGenericDialogEnum.Mes_Friend_MyListFull ), Color.yellow );
				break;
			// FriendAlreadyRemove and FriendRequestListOver fall through to default and are
			// handled like success. For example, a result of FriendRequestListOver still adds the
			// friend, drops the mail and returns to FriendList.
			case AppNet.ReturnCode.FriendAlreadyRemove:
			case AppNet.ReturnCode.FriendRequestListOver:
			default:
				// The new FriendInfo is built from the mail before that mail is removed from
				// friendMails. The save and UpdateAllNewCount then bring the stored data and
				// counts in line with the shorter list.
				FriendInfo friendInfo = new FriendInfo( hm.friendMailInfo );
				go.playerInfo.friends.Add( friendInfo );
				go.playerInfo.numHxRClearSubjects = resFriendAll.hxr_clear_subj;
				go.playerInfo.friendMails.Remove( hm.friendMailInfo );
				go.playerInfo.Save();
				hm.UpdateAllNewCount();
				hm.TransitTo( TransitMode.FriendList );
				break;
			}
		}
	}
	private class ConnectTypeFriendReject : ConnectTypeBase {
		/// <summary>
		/// Finished ignores the result code: it always removes hm.friendMailInfo, saves, recounts
		/// and returns to FriendList.
		/// </summary>
		public ConnectTypeFriendReject( int fid ) {
			go.net.StartFriend( AppNet.FriendApi.Reject, fid );
		}
		public override void Finished( HomeManager hm ) {
			go.playerInfo.friendMails.Remove( hm.friendMailInfo );
			go.playerInfo.Save();
			hm.UpdateAllNewCount();
			hm.TransitTo( TransitMode.FriendList );
		}
	}
	private class ConnectTypeFriendReqCancel : ConnectTypeBase {
		public ConnectTypeFriendReqCancel( int fid ) {
			go.net.StartFriend( AppNet.FriendApi.ReqCancel, fid );
		}
		/// <summary>
		/// Removes hm.friendInfo from go.requestFriendsList, a list held on go and not in
		/// playerInfo, so no Save follows. The result code is not read.
		/// </summary>
		public override void Finished( HomeManager hm ) {
			go.requestFriendsList.Remove( hm.friendInfo );
			hm.TransitTo( TransitMode.FriendList );
		}
	}
	private class ConnectTypeFriendRemove : ConnectTypeBase {
		public ConnectTypeFriendRemove( int fid ) {
			go.net.StartFriend( AppNet.FriendApi.Remove, fid );
		}
		/// <summary>
		/// Removes hm.friendInfo from the saved friends list, whatever the result code.
		/// </summary>
		public override void Finished( HomeManager hm ) {
			go.playerInfo.friends.Remove( hm.friendInfo );
			go.playerInfo.Save();
			hm.TransitTo( TransitMode.FriendList );
		}
	}
	#endregion

	#region Mail
	public class ConnectTypeMails : ConnectTypeBase {
		public ConnectTypeMails() { go.net.StartMails(); }
		public override void Finished( HomeManager hm ) {
			// The whole mail response is applied to go before the MailView transit, so the page
			// opens on the fetched list.
			go.ApplyMailInfos( go.net.resMails );
			hm.TransitTo( TransitMode.MailView );
		}
	}
	public class ConnectTypeMailDetails : ConnectTypeBase {
		public ConnectTypeMailDetails( int mailId ) {
			go.net.StartMailDetail( mailId );
		}
		public override void Finished( HomeManager hm ) {
			ResMailDetails resMailDetail = go.net.resMailDetail;
			// Any non-zero result shows the PresentOver dialog and returns to MailView. Zero
			// updates the HxR clear count and opens the detail page for a single mail.
			if ( resMailDetail.res != 0 ) {
				hm.pageGenericDialog.Open( TransitMode.MailView, go.homeStringList.GetString( HomeGenericDialogEnum.Title_PresentOver ), go.homeStringList.GetString( HomeGenericDialogEnum.Mes_PresentOver ), Color.yellow );
			} else {
				go.playerInfo.numHxRClearSubjects = resMailDetail.hxr_clear_subj;
				hm.OpenMailDetail( Home.PageMailDetail.GetType.One );
			}
		}
	}
	public class ConnectTypeMailGetAll : ConnectTypeBase {
		/// <summary>
		/// The request passes the number of messages go currently holds and the bit mask of the
		/// active mail filter.
		/// </summary>
		public ConnectTypeMailGetAll() { go.net.StartMailGetAll( go.messages.Count, go.homeMailFilter.GetFilterBit() ); }
		public override void Finished( HomeManager hm ) {
			ResMailGetAll resMailGetAll = go.net.resMailGetAll;
			// Success is judged by the count received, not by a result code. A num of 0 shows the
			// PresentOver dialog, and any other count opens the detail page in All mode.
			if ( resMailGetAll.num == 0 ) {
				hm.pageGenericDialog.Open( TransitMode.MailView, go.homeStringList.GetString( HomeGenericDialogEnum.Title_PresentOver ), go.homeStringList.GetString( HomeGenericDialogEnum.Mes_PresentOver ), Color.yellow );
			}
			else {
				go.playerInfo.numHxRClearSubjects = resMailGetAll.hxr_clear_subj;
				hm.OpenMailDetail( Home.PageMailDetail.GetType.All );
			}
		}
	}
	#endregion

	#region HelperList
	public class ConnectTypeHelpers : ConnectTypeBase {
		/// <summary>
		/// Remembers whether a real request was made, so that Finished applies go.net.resHelpers
		/// only in that case.
		/// </summary>
		private bool isConnect;
		private const int minHelpersUpdateTime = 1800;
		public ConnectTypeHelpers( int stageId, AppNet.HelperType type, bool isNeedNewFriend ) {
			int nowTime = TimeUtil.GetNowTime();
			int num = nowTime - go.newUserUpdateTime;
			// A request is sent when fewer than 5 new users are cached, when more than 1800 have
			// passed since go.newUserUpdateTime, or when isNeedNewFriend forces it. Example: with
			// 8 cached users, nowTime 5000 and newUserUpdateTime 4700, num is 300, so only
			// isNeedNewFriend true connects; otherwise SkipConnect is called.
			isConnect = ( go.newUserList.Count < 5 || num > minHelpersUpdateTime );
			isConnect = ( isConnect ? true : isNeedNewFriend );
			if ( isConnect ) {
				go.net.StartHelpers( stageId );
			} else {
				go.net.SkipConnect();
			}
		}
		public override void Finished( HomeManager hm ) {
			if ( isConnect ) {
				go.ApplyHelpers( go.net.resHelpers );
			}
			// Both paths open FriendList in Select mode. After a skip, the page shows the helpers
			// already held on go.
			hm.pageFriendList.type = Home.PageFriendList.Type.Select;
			hm.TransitTo( TransitMode.FriendList );
		}
	}
	#endregion

	#region HunterReport
	public class ConnectTypeHunterReportGetList : ConnectTypeBase {
		public ConnectTypeHunterReportGetList() { go.net.StartHunterReportGetList(); }
		public override void Finished( HomeManager hm ) {
			ResHunterReportGetList resHRGetLis = go.net.resHunterReportGetList;
			AppNet.ReturnCode returnCode = (AppNet.ReturnCode)resHRGetLis.res;
			// HunterReportNotSubjectList returns Home with a dialog and leaves the previous report
			// manager in place. Every other code is treated as success.
			switch (returnCode) {
			case AppNet.ReturnCode.HunterReportNotSubjectList:
				hm.pageGenericDialog.Open( TransitMode.Home, 
					go.homeStringList.GetString( HomeGenericDialogEnum.Title_HunterReportNotSubjectList ),
					go.homeStringList.GetString( HomeGenericDialogEnum.Mes_HunterReportNotSubjectList ),
					Color.yellow );
				break;
			default:
				// Replaces go.homeHunterReportManager with one built from this response before
				// InitReward runs on the report page. The new-mail and HxR counts are then copied
				// from the same response.
				go.homeHunterReportManager = new HomeHunterReportManager( resHRGetLis );
				hm.pageHunterReport.InitReward();
				go.playerInfo.numNewMails = resHRGetLis.new_mail;
				go.playerInfo.numHxRClearSubjects = resHRGetLis.hxr_clear_subj;
				hm.TransitTo( TransitMode.HunterReport );
				break;
			}
		}
	}
	#endregion

	#region Dungeon
	public class ConnectTypeDungeonList : ConnectTypeBase {
		private const int minDungeonListUpdateTime = 600;
		public ConnectTypeDungeonList( AppNet.DungeonType dungeonType ) {
			int nowTime = TimeUtil.GetNowTime();
			int num = nowTime - go.newDungeonListUpdateTime;
			// A dungeon list is requested only when more than 600 have passed since
			// go.newDungeonListUpdateTime. For example, 700 connects while exactly 600 skips.
			// Finished transits to Dungeon in both cases without reading a response.
			if ( num > minDungeonListUpdateTime ) {
				go.net.StartDungeonList( dungeonType );
			} else {
				go.net.SkipDungeonList();
			}
		}
		public override void Finished( HomeManager hm ) {
			hm.TransitTo( TransitMode.Dungeon );
		}
	}
	private class ConnectTypeCreateToken : ConnectTypeBase {
		public ConnectTypeCreateToken( int type ) {
			// The type is stored in go.tokenType because Finished branches on it. The treasure and
			// HxM token steps write the same field, so the most recently constructed step decides.
			go.tokenType = type;
			go.net.StartDungeonToken( type );
		}
		public override void Finished( HomeManager hm ) {
			ResDungeonToken resDungeonToken = go.net.resDungeonToken;
			if ( resDungeonToken.res != 0 ) {
				hm.pageGenericDialog.Open( TransitMode.Home, go.homeStringList.GetString( HomeGenericDialogEnum.Title_Dungeon_Failed ), go.homeStringList.GetString( HomeGenericDialogEnum.Mes_Dungeon_Failed ), Color.yellow );
			} else {
				// Only token type 0 moves on to a sneak request. Any other type shows the failure
				// dialog even when the token itself was created.
				switch (go.tokenType) {
				case 0:
					// 依頼中につき通常ダンジョン進入不可
					if ( go.playerInfo.isHunterMission ) {
						// The sneak runs as a second request through hm.StartConnecting with
						// ReadToBackPage, so entry takes two requests in a row.
						hm.StartConnecting( new ConnectTypeHxMDungeonSneak(), Home.DialogFlowData.ReadToBackPage );
					} else {
						hm.StartConnecting( new ConnectTypeDungeonSneak(), Home.DialogFlowData.ReadToBackPage );
					}
					break;
				default:
					hm.pageGenericDialog.Open( TransitMode.Home, go.homeStringList.GetString( HomeGenericDialogEnum.Title_Dungeon_Failed ), go.homeStringList.GetString( HomeGenericDialogEnum.Mes_Dungeon_Failed ), Color.yellow );
					break;
				}
			}
		}
	}
	#endregion
	
	#region Treasure
	private class ConnectTypeTreasureHunterCreateToken : ConnectTypeBase {
		public ConnectTypeTreasureHunterCreateToken( int type ) {
			go.tokenType = type;
			go.net.StartTreasureHunterToken( type );
		}
		public override void Finished( HomeManager hm ) {
			ResDungeonToken resDungeonToken = go.net.resDungeonToken;
			if ( resDungeonToken.res != 0 ) {
				hm.pageGenericDialog.Open( TransitMode.Home, go.homeStringList.GetString( HomeGenericDialogEnum.Title_Dungeon_Failed ), go.homeStringList.GetString( HomeGenericDialogEnum.Mes_Dungeon_Failed ), Color.yellow );
			} else {
				switch (go.tokenType) {
				case 0:
					// Same pattern as ConnectTypeCreateToken: a successful type 0 token always
					// chains to the treasure hunter sneak.
					hm.StartConnecting( new ConnectTypeTreasureHunterSneak(), Home.DialogFlowData.ReadToBackPage );
					break;
				default:
					hm.pageGenericDialog.Open( TransitMode.Home, go.homeStringList.GetString( HomeGenericDialogEnum.Title_Dungeon_Failed ), go.homeStringList.GetString( HomeGenericDialogEnum.Mes_Dungeon_Failed ), Color.yellow );
					break;
				}
			}
		}
	}
	#endregion
	
	#region HxM
	private class ConnectTypeHxMCreateToken : ConnectTypeBase {
		public ConnectTypeHxMCreateToken( int type ) {
			go.tokenType = type;
			go.net.StartHxMDungeonToken( type );
		}
		public override void Finished( HomeManager hm ) {
			ResDungeonToken resDungeonToken = go.net.resDungeonToken;
			if ( resDungeonToken.res != 0 ) {
				hm.pageGenericDialog.Open( TransitMode.Home, go.homeStringList.GetString( HomeGenericDialogEnum.Title_Dungeon_Failed ), go.homeStringList.GetString( HomeGenericDialogEnum.Mes_Dungeon_Failed ), Color.yellow );
			} else {
				switch (go.tokenType) {
				case 0:
					// Success with type 0 chains straight to the HxM sneak, without the
					// isHunterMission check the plain token step makes.
					hm.StartConnecting( new ConnectTypeHxMDungeonSneak(), Home.DialogFlowData.ReadToBackPage );
					break;
				default:
					hm.pageGenericDialog.Open( TransitMode.Home, go.homeStringList.GetString( HomeGenericDialogEnum.Title_Dungeon_Failed ), go.homeStringList.GetString( HomeGenericDialogEnum.Mes_Dungeon_Failed ), Color.yellow );
					break;
				}
			}
		}
	}
	#endregion

	#region SneakDungeon
	private class ConnectTypeDungeonSneak : ConnectTypeBase {
		public ConnectTypeDungeonSneak() {
			// フレンド出撃者
			int userId = go.playerInfo.friendInfo.userId;
			// The helper's user id and go's dungeon and stage indices form the request.
			// go.playerInfo.friendInfo is read here, so it must be set before this step is
			// constructed.
			go.net.StartDungeonSneak( go.dungeonIndex, go.stageIndex, userId );
		}
		public override void Finished( HomeManager hm ) {
			ResDungeonSneak resDungeonSneak = go.net.resDungeonSneak;
			AppNet.ReturnCode returnCode = (AppNet.ReturnCode)resDungeonSneak.res;
			// Each of the three failure codes resets the dungeon list timers and goes back Home
			// with a dialog. Stamina, drops and the retry token are left unchanged.
			switch (returnCode) {
			case AppNet.ReturnCode.FailedSneakDungeon:
				go.ResetDungeonListUpdateTimers();
				hm.pageGenericDialog.Open( TransitMode.Home, go.homeStringList.GetString( HomeGenericDialogEnum.Title_Dungeon_Failed ), go.homeStringList.GetString( HomeGenericDialogEnum.Mes_Dungeon_Failed ), Color.yellow );
				return;
			case AppNet.ReturnCode.StaminaError:
				go.ResetDungeonListUpdateTimers();
				hm.pageGenericDialog.Open( TransitMode.Home, go.homeStringList.GetString( HomeGenericDialogEnum.Title_Dungeon_StaminaError ), go.homeStringList.GetString( HomeGenericDialogEnum.Mes_Dungeon_StaminaError ), Color.yellow );
				return;
			case AppNet.ReturnCode.LimitedDungeonError:
				go.ResetDungeonListUpdateTimers();
				hm.pageGenericDialog.Open( TransitMode.Home, go.homeStringList.GetString( HomeGenericDialogEnum.Title_Dungeon_LimitedError ), go.homeStringList.GetString( HomeGenericDialogEnum.Mes_Dungeon_LimitedError ), Color.yellow );
				return;
			// Clears the retry token and requests a new type 0 token. If that succeeds,
			// ConnectTypeCreateToken starts a fresh sneak, so this pair repeats for as long as the
			// server keeps returning RetryDungeonToken.
			case AppNet.ReturnCode.RetryDungeonToken:
				go.ClearRetryToken();
				hm.StartConnecting( new ConnectTypeCreateToken( 0 ), Home.DialogFlowData.ReadToBackPage );
				return;
			default:
				// Any other code counts as entry. Stamina, its timer, friend points and the HxR
				// count come from the response. The drop, gem and enemy set lists are emptied and
				// refilled, so nothing from an earlier run remains.
				go.StopBgm( 0f );
				go.PlaySe( "notice" );
				go.playerInfo.stamina = resDungeonSneak.sta;
				go.playerInfo.lastStaminaTime = resDungeonSneak.sta_time;
				go.playerInfo.friendPoint = resDungeonSneak.fp;
				go.playerInfo.numHxRClearSubjects = resDungeonSneak.hxr_clear_subj;
				go.dungeonDrops.Clear();
				go.dungeonGemDrops.Clear();
				// This path sets go.dungeonTreasure to null, while the treasure path calls
				// go.CreateTreasureBox instead.
				go.dungeonTreasure = null;

				for ( int i = 0 ; i < resDungeonSneak.drops.Length ; i++ ) {
					go.dungeonDrops.Add( resDungeonSneak.drops[i] );
				}
				for ( int j = 0 ; j < resDungeonSneak.gems.Length ; j++ ) {
					go.dungeonGemDrops.Add( resDungeonSneak.gems[j] );
				}
				go.enemySetIds.Clear();
				for ( int k = 0 ; k < resDungeonSneak.sets.Length ; k++ ) {
					go.enemySetIds.Add( resDungeonSneak.sets[k] );
				}

				// If the helper is already a friend, its join time is updated. If it was only in
				// go.newUserList, it is removed from that list. A null friendInfo skips both.
				if ( go.playerInfo.friendInfo != null ) {
					if ( go.IsInFriends( go.playerInfo.friendInfo.userId ) ) {
						go.playerInfo.friendInfo.UpdateJoinTime();
					} else if ( go.newUserList.Contains( go.playerInfo.friendInfo ) ) {
						go.newUserList.Remove( go.playerInfo.friendInfo );
					}
				}
				// Saving before the prologue plays keeps the stored stamina and friend point
				// values matching the ones just taken from the response.
				go.playerInfo.Save();
				int stageId = go.GetStageId( 0, go.dungeonTypeIndex, go.dungeonIndex, go.stageIndex );
				StageInfo stageInfo = go.LoadStageInfo( stageId );
				go.ClearRetryToken();
				hm.PlayMissionPrologue( stageInfo );
				return;
			}
		}
	}
	private class ConnectTypeTreasureHunterSneak : ConnectTypeBase {
		public ConnectTypeTreasureHunterSneak() {
			// The deck saved for go.dungeonIndex supplies both the selected and the waiting units.
			// go.floorIndex is sent alongside them.
			MultiDeck teasureDeck = go.playerInfo.GetTreasureDeck( go.dungeonIndex );
			int[] selectionDeckUnits = teasureDeck.selectionDeckUnits;
			int[] waitDeckUnits = teasureDeck.waitDeckUnits;
			go.net.StartTreasureHunterSneak( go.dungeonIndex, go.floorIndex, selectionDeckUnits, waitDeckUnits );
		}
		public override void Finished( HomeManager hm ) {
			ResTreasureHunterSneak resTreasureHunterSneak = go.net.resTreasureHunterSneak;
			AppNet.ReturnCode returnCode = (AppNet.ReturnCode)resTreasureHunterSneak.res;
			// Only FailedSneakDungeon resets the dungeon list timers. TreasureSneakLayerError
			// shows its own dialog without touching them, and RetryDungeonToken chains to a new
			// treasure token just as the plain dungeon path does.
			switch (returnCode) {
			case AppNet.ReturnCode.FailedSneakDungeon:
				go.ResetDungeonListUpdateTimers();
				hm.pageGenericDialog.Open( TransitMode.Home, go.homeStringList.GetString( HomeGenericDialogEnum.Title_TreasureSneak_Failed ), go.homeStringList.GetString( HomeGenericDialogEnum.Mes_TreasureSneak_Failed ), Color.yellow );
				return;
			case AppNet.ReturnCode.RetryDungeonToken:
				go.ClearRetryToken();
				hm.StartConnecting( new ConnectTypeTreasureHunterCreateToken( 0 ), Home.DialogFlowData.ReadToBackPage );
				return;
			case AppNet.ReturnCode.TreasureSneakLayerError:
				hm.pageGenericDialog.Open( TransitMode.Home, go.homeStringList.GetString( HomeGenericDialogEnum.Title_TreasureSneak_LayerError ), go.homeStringList.GetString( HomeGenericDialogEnum.Mes_TreasureSneak_LayerError ), Color.yellow );
				return;
			default:
				go.StopBgm( 0f );
				go.PlaySe( "notice" );

				// Drops and gems are emptied but not refilled from this response. Enemy sets are
				// refilled, a treasure box is created from the response, and the floor is applied
				// for the current dungeon and floor index.
				go.dungeonDrops.Clear();
				go.dungeonGemDrops.Clear();
				go.enemySetIds.Clear();
				for ( int k = 0 ; k < resTreasureHunterSneak.sets.Length ; k++ ) {
					go.enemySetIds.Add( resTreasureHunterSneak.sets[k] );
				}
				go.CreateTreasureBox( resTreasureHunterSneak.treasure );
				go.ApplyTreasureSneakFloor( go.dungeonIndex, go.floorIndex );
				go.playerInfo.numHxRClearSubjects = resTreasureHunterSneak.hxr_clear_subj;
				go.playerInfo.Save();
				// Stage info comes from go.GetStageInfo with the literal 3, where the plain
				// dungeon path uses go.GetStageId with 0 followed by go.LoadStageInfo.
				StageInfo stageInfo = go.GetStageInfo( 3, go.dungeonTypeIndex, go.dungeonIndex, go.stageIndex );
				go.ClearRetryToken();
				hm.PlayMissionPrologue( stageInfo );
				return;
			}
		}
	}
	
	#endregion

	#region TreasureHunter
	public class ConnectTypeTreasureHunterInfo : ConnectTypeBase {
		public ConnectTypeTreasureHunterInfo() { go.net.StartTxHInfo(); }
		/// <summary>
		/// Finished opens TreasureHunterTop without reading any response in this method.
		/// </summary>
		public override void Finished( HomeManager hm ) { hm.TransitTo( TransitMode.TreasureHunterTop ); }
	}
	#endregion
	#region TreasureUnLock
	public class ConnectTypeTreasureUnLock : ConnectTypeBase {
		public ConnectTypeTreasureUnLock() { go.net.StartTreasureHunterUnLock( go.dungeonIndex ); }

		public override void Finished( HomeManager hm ) {
			ResTreasureHunterUnLock resTHDic = go.net.ResTreasureHunterUnLock;
			AppNet.ReturnCode returnCode = (AppNet.ReturnCode)resTHDic.res;
			// TreasureNonPeriodicUnLock only shows a dialog back to Home. Every other code applies
			// the unlock to go, refreshes the top page through hm.hmth, and confirms with a white
			// dialog that returns to TreasureHunterTop.
			switch (returnCode) {
			case AppNet.ReturnCode.TreasureNonPeriodicUnLock:
				hm.pageGenericDialog.Open( TransitMode.Home, go.homeStringList.GetString( HomeGenericDialogEnum.Title_Treasure_NonPeriodicUnLock ), go.homeStringList.GetString( HomeGenericDialogEnum.Mes_Treasure_NonPeriodicUnLock ), Color.yellow );
				break;
			default:
				go.ApplyTreasureHunterUnLock( resTHDic );
				hm.hmth.pageTreasureHunterTop.UnLockDungeon();
				string title = go.homeStringList.GetString( HomeGenericDialogEnum.Title_TreasureHunterUnLock );
				string mes = go.homeStringList.GetString( HomeGenericDialogEnum.Mes_TreasureHunterUnLock );
				hm.pageGenericDialog.Open( TransitMode.TreasureHunterTop, title, mes, Color.white );
				break;
			}
		}
	}
	#endregion
	#region Arena
	public class ConnectTypeArenaInfo : ConnectTypeBase {
		private const int minArenaInfoUpdateTime = 600;
		public ConnectTypeArenaInfo() {
			int nowTime = TimeUtil.GetNowTime();
			int num = nowTime - go.arenaInfoUpdateTime;
			// Arena info is requested only when more than 600 have passed since
			// go.arenaInfoUpdateTime, counted with TimeUtil.GetNowTime. Otherwise the skip call is
			// used.
			if ( num > minArenaInfoUpdateTime ) {
				go.net.StartArenaInfo();
			}
			else {
				go.net.SkipArenaInfo();
			}
		}
		public override void Finished( HomeManager hm ) {
			// go.arenaReturnTop works as a one-shot flag. When it is set, it is cleared and no
			// transit happens; a later call with the flag false transits to ArenaTop.
			if ( go.arenaReturnTop ) {
				go.arenaReturnTop = false;
			}
			else {
				hm.TransitTo( TransitMode.ArenaTop );
			}
		}
	}
	public class ConnectTypeArenaRecord : ConnectTypeBase {
		private const int minArenaRecordUpdateTime = 600;
		private bool isConnect;
		public ConnectTypeArenaRecord() {
			int nowTime = TimeUtil.GetNowTime();
			int num = nowTime - go.arenaRecordUpdateTime;
			isConnect = false;
			// Uses the same 600 rule against go.arenaRecordUpdateTime. isConnect lets Finished
			// apply the record only after a real request, while hm.arenaApi is notified in both
			// cases.
			if ( num > minArenaRecordUpdateTime ) {
				isConnect = true;
				go.net.StartArenaRecord();
			}
			else {
				go.net.SkipArenaRecord();
			}
		}
		public override void Finished( HomeManager hm ) {
			if ( isConnect ) {
				go.ApplyArenaRecord( go.net.resArenaRecord );
			}
			hm.arenaApi.OnArenaRecordFinished();
		}
	}
	public class ConnectTypeArenaRankingAll : ConnectTypeBase {
		private const int minArenaRankingAllUpdateTime = 600;
		private bool isConnect;
		private int arenaId;
		public ConnectTypeArenaRankingAll( int arenaId ) {
			ArenaRecord arenaRecord = go.arenaRecord.Find( ( ArenaRecord x ) => x.aid == arenaId );
			// A cached ranking is reused without any timer check when this arena's record has stat
			// 1 and go.arenaRankingAll already holds its entry. isConnect stays false, so Finished
			// only notifies hm.arenaApi.
			if ( arenaRecord != null && arenaRecord.stat == 1 && go.arenaRankingAll.ContainsKey( arenaId ) ) {
				go.net.SkipArenaRankingAll();
			} else {
				int nowTime = TimeUtil.GetNowTime();
				int num = nowTime - go.arenaRankingAllUpdateTime;
				isConnect = false;
				this.arenaId = arenaId;
				// Otherwise, any arena other than go.arenaId is always fetched, and the current
				// one is fetched once more than 600 have passed. For example, with go.arenaId 7,
				// asking for 9 always connects, while asking for 7 at 300 after the last update
				// skips.
				if ( arenaId != go.arenaId || num > minArenaRankingAllUpdateTime ) {
					isConnect = true;
					go.net.StartArenaRankingAll( arenaId );
				} else {
					go.net.SkipArenaRankingAll();
				}
			}
		}
		public override void Finished( HomeManager hm ) {
			if ( isConnect ) {
				go.ApplyArenaRankingAll( go.net.resArenaRankingAll, arenaId );
				// The timestamp is renewed only for the current arena, so fetching another arena's
				// ranking does not delay the next refresh of the current one.
				if ( arenaId == go.arenaId ) {
					go.arenaRankingAllUpdateTime = TimeUtil.GetNowTime();
				}
			}
			hm.arenaApi.OnArenaRankingFinished();
		}
	}
	public class ConnectTypeArenaRankingFriend : ConnectTypeBase {
		private const int minArenaRankingFriendUpdateTime = 600;
		private bool isConnect;
		private int arenaId;
		public ConnectTypeArenaRankingFriend( int arenaId ) {
			int nowTime = TimeUtil.GetNowTime();
			int num = nowTime - go.arenaRankingFriendUpdateTime;
			isConnect = false;
			this.arenaId = arenaId;
			// Same rule as the full ranking but without the cached-record shortcut, timed by
			// go.arenaRankingFriendUpdateTime and stamped in Finished only for the current arena.
			if ( arenaId != go.arenaId || num > minArenaRankingFriendUpdateTime ) {
				isConnect = true;
				go.net.StartArenaRankingFriend( arenaId );
			} else {
				go.net.SkipArenaRankingFriend();
			}
		}
		public override void Finished( HomeManager hm ) {
			if ( isConnect ) {
				go.ApplyArenaRankingFriend( go.net.resArenaRankingFriend, arenaId );
				if ( arenaId == go.arenaId ) {
					go.arenaRankingFriendUpdateTime = TimeUtil.GetNowTime();
				}
			}
			hm.arenaApi.OnArenaRankingFinished();
		}
	}
	public class ConnectTypeArenaExhibition : ConnectTypeBase {
		public ConnectTypeArenaExhibition( int arenaId, int ouid ) {
			go.net.StartArenaExhibition( arenaId, ouid );
		}
		public override void Finished( HomeManager hm ) {
			ResArenaExbition resArenaExhibition = go.net.resArenaExhibition;
			// The opponent combines hm.hma.pageArenaRanking.exhibition with the units from the
			// response. The matching type is set to Exhibition before the ArenaExhibition transit.
			ResArenaOpponent resArenaOpponent = new ResArenaOpponent( hm.hma.pageArenaRanking.exhibition, resArenaExhibition.units );
			go.ApplyArenaExbition( resArenaOpponent );
			go.SetArenaMatchingType( ArenaMatchingType.Exhibition );
			hm.TransitTo( TransitMode.ArenaExhibition );
		}
	}
	public class ConnectTypeArenaMatching : ConnectTypeBase {
		private bool isConnect;
		public ConnectTypeArenaMatching() {
			isConnect = false;
			// go.arenaConnectMatching decides whether new opponents are fetched, and isConnect
			// keeps that choice for Finished.
			if ( go.arenaConnectMatching ) {
				isConnect = true;
				go.net.StartArenaMatching();
			}
			else {
				go.net.SkipArenaMatching();
			}
		}
		public override void Finished( HomeManager hm ) {
			// When matching was skipped, the opponents already matched are shown again.
			if (!isConnect)
			{
				hm.TransitTo(TransitMode.ArenaConfirm);
				return;
			}

			// Only Succeess applies the response and sets Normal matching. ArenaFailedSneak shows
			// a dialog back to Home, and any other code takes neither action.
			var result = (AppNet.ReturnCode)go.net.resArenaMatching.res;
			switch (result)
			{
			case AppNet.ReturnCode.Succeess:
				go.ApplyArenaMatching(go.net.resArenaMatching);
				go.SetArenaMatchingType(ArenaMatchingType.Normal);
				hm.TransitTo(TransitMode.ArenaConfirm);
			break;
			case AppNet.ReturnCode.ArenaFailedSneak:
				hm.pageGenericDialog.Open(TransitMode.Home, go.homeStringList.GetString(HomeGenericDialogEnum.Title_Arena_Failed), go.homeStringList.GetString(HomeGenericDialogEnum.Mes_Arena_Failed), Color.yellow);
			break;
			}
		}
	}
	public class ConnectTypeArenaStartBattle : ConnectTypeBase {
		public ConnectTypeArenaStartBattle( int arenaId, int opponentUserId ) {
			go.net.StartArenaStartBattle( arenaId, opponentUserId );
		}
		public override void Finished( HomeManager hm ) {
			ResArenaStartBattle resArenaStartBattle = go.net.resArenaStartBattle;
			AppNet.ReturnCode returnCode = (AppNet.ReturnCode)resArenaStartBattle.res;
			switch (returnCode) {
			// Both error codes reset the arena info timer and return Home with a dialog. No battle
			// data is applied.
			case AppNet.ReturnCode.ArenaTicketError:
				go.ResetArenaInfoUpdateTimer();
				hm.pageGenericDialog.Open( TransitMode.Home, go.homeStringList.GetString( HomeGenericDialogEnum.Title_Arena_TicketError ), go.homeStringList.GetString( HomeGenericDialogEnum.Mes_Arena_TicketError ), Color.yellow );
				return;
			case AppNet.ReturnCode.ArenaFailedSneak:
				go.ResetArenaInfoUpdateTimer();
				hm.pageGenericDialog.Open( TransitMode.Home, go.homeStringList.GetString( HomeGenericDialogEnum.Title_Arena_Failed ), go.homeStringList.GetString( HomeGenericDialogEnum.Mes_Arena_Failed ), Color.yellow );
				return;
			default:
				go.StopBgm( 0f );
				go.PlaySe( "notice" );
				go.ApplyArenaStartBattle( resArenaStartBattle );
				// The helper friend and friendInfo are cleared before the save, so playerInfo
				// keeps no dungeon helper during the arena battle.
				go.playerInfo.friend = null;
				go.playerInfo.friendInfo = null;
				go.playerInfo.numHxRClearSubjects = resArenaStartBattle.hxr_clear_subj;
				go.playerInfo.Save();
				hm.hma.pageArenaConfirm.StartBattle();
				return;
			}
		}
	}
	public class ConnectTypeArenaStartExhibition : ConnectTypeBase {
		public ConnectTypeArenaStartExhibition( int arenaId, int opponentUserId ) {
			go.net.StartArenaStartExhibition( arenaId, opponentUserId );
		}
		/// <summary>
		/// No response is read here. Finished always stops the BGM, clears the helper fields,
		/// resets the arena info timer, saves, and starts the battle on hm.hma.pageArenaConfirm.
		/// </summary>
		public override void Finished( HomeManager hm ) {
			go.StopBgm( 0f );
			go.PlaySe( "notice" );
			go.playerInfo.friend = null;
			go.playerInfo.friendInfo = null;
			go.ResetArenaInfoUpdateTimer();
			go.playerInfo.Save();
			hm.hma.pageArenaConfirm.StartBattle();
		}
	}
	public class ConnectTypeArenaEndBattle : ConnectTypeBase {
		public ConnectTypeArenaEndBattle( int arenaId, string hash ) {
			go.net.StartArenaEndBattle( arenaId, hash );
		}
		public override void Finished( HomeManager hm ) {
			// Result 1401 only tells the result page that connecting closed and then returns, with
			// no reset and no save.
			if ( go.net.resArenaEndBattle.res == 1401 ) {
				hm.hma.pageArenaResult.ConnectingClosed();
				return;
			}

			// Result 1402 resets matching and the arena info timer, sets the wait status to
			// PlayerInfo, and shows the AlreadyClear dialog back to Home, without applying the
			// response or saving. Any other result applies it, resets both, saves and finishes the
			// result page.
			if ( go.net.resArenaEndBattle.res == 1402 ) {
				go.ResetArenaMatching();
				go.ResetArenaInfoUpdateTimer();
				hm.SetConnectWaitStatus( HomeManager.ConnectWaitStatus.PlayerInfo );
				hm.pageGenericDialog.Open( TransitMode.Home, go.homeStringList.GetString( HomeGenericDialogEnum.Title_Arena_AlreadyClear ), go.homeStringList.GetString( HomeGenericDialogEnum.Mes_Arena_AlreadyClear ), Color.yellow );
			}
			else {
				go.ApplyArenaEndBatle( go.net.resArenaEndBattle );
				go.ResetArenaMatching();
				go.ResetArenaInfoUpdateTimer();
				go.playerInfo.Save();
				hm.hma.pageArenaResult.ConnectingFinished();
			}
		}
	}
	#endregion
	#region Rename
	private class ConnectTypeUserRename : ConnectTypeBase {
		public ConnectTypeUserRename( string userName ) {
			go.net.StartUserRename( userName );
		}
		public override void Finished( HomeManager hm ) {
			// A non-zero result sets Failed mode and keeps the old name. Zero sets Success and
			// takes the name returned in go.net.resNameChange. The mode is set before TransitTo so
			// the page opens in that state.
			if ( go.net.resNameChange.res != 0 ) {
				hm.pageUserRename.mode = PageUserRename.Mode.Failed;
			} else {
				hm.pageUserRename.mode = PageUserRename.Mode.Success;
				go.playerInfo.name = go.net.resNameChange.name;
			}
			hm.TransitTo( TransitMode.UserRename );
		}
	}
	#endregion
	#region LoginCount
	private class ConnectTypeLoginInfo : ConnectTypeBase {
		public ConnectTypeLoginInfo() {		
			go.net.StartLoginInfo();
		}
		public override void Finished( HomeManager hm ) {
			ResLoginInfo resLoginInfo = go.net.resLoginInfo;
			// The total bonus and total login count from the response are handed to the viewer
			// before the transit.
			hm.pageLoginCountViewer.SettingDialog( resLoginInfo.tbonus, resLoginInfo.tlogincount );
			hm.TransitTo( TransitMode.LoginCountViewer );
		}
	}
	#endregion
}
