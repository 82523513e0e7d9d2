using System.Linq;
using UnityEngine;
using Xunit;


// Friends: search and request, sent requests and their cancel, incoming requests (accept, reject, reject all), removal.
// Each starts with the footer's OnPressTab5 -> PageFriend and the tap on the page's button, sent to HomeManager:
//  search      OnPressFriendSearchId -> PageFriendSearchId; the id typed in its UIInput, whose SearchUserId sends
//              OnChangeInputSearchId with it on submit; OnPressStartSearchId ->
//              ConnectTypeSearchId -> Finished -> PageFriendConfirm(Propose), or the unknown-id dialog;
//              OnPressFriendConfirmOk -> ConnectTypeFriendRequest -> Finished.
//  sent        OnPressFriendRequestList -> ConnectTypeFriendRequestGetList -> PageFriendList(Request);
//              OnClickFriendReqCancel (a FriendPlate) -> PageFriendConfirm(ReqCancel) -> OnPressFriendConfirmOk ->
//              ConnectTypeFriendRequestCancel -> Finished.
//  incoming    OnPressFriendMailBox -> PageFriendList(Mail); OnClickFriendReceive / OnClickFriendReject (a FriendPlate)
//              -> PageFriendConfirm(Accept / Reject) -> OnPressFriendConfirmOk -> ConnectTypeFriendAccept / Reject;
//              OnPressFriendRejectAll -> PageFriendDialog -> OnPressFriendDialogOk -> ConnectTypeFriendRejectAll.
//  remove      OnPressFriendList -> PageFriendList(Friend); OnClickFriendPlate -> PageFriendDetail;
//              OnPressFriendDetailDelete -> PageFriendDialog -> OnPressFriendDialogOk -> ConnectTypeFriendRemove -> Finished.
public class FriendJobTests
{
	// The server stand-in's accounts to befriend come first: Aster, Birch, Cedar, Dahlia.
	const int Aster = 100000001, Birch = 100000002, Cedar = 100000003, Dahlia = 100000004;

	static PlayerInfo Player { get { return Client.Go.playerInfo; } }
	static FriendInfo Friend(int uid) { return Player.friends.Find(f => f.userId == uid); }
	static FriendMailInfo Asking(int uid) { return Player.friendMails.Find(f => f.userId == uid); }

	// Arranges on the server who are friends and who asks whom, then the client reloads.
	static void Arrange(int uid, bool friends, bool asksPlayer, bool playerAsks)
	{
		Setup.Server(a =>
		{
			GameServer.Account other = Setup.Account(uid);
			if (friends) { a.friends.Add(uid); other.friends.Add(a.uid); }
			else { a.friends.Remove(uid); other.friends.Remove(a.uid); }
			if (asksPlayer) { a.requestsIn.Add(uid); other.requestsOut.Add(a.uid); }
			else { a.requestsIn.Remove(uid); other.requestsOut.Remove(a.uid); }
			if (playerAsks) { a.requestsOut.Add(uid); other.requestsIn.Add(a.uid); }
			else { a.requestsOut.Remove(uid); other.requestsIn.Remove(a.uid); }
		});
		Setup.Sync();
	}

	static void FriendPage(string button)
	{
		Client.Tap("OnPressTab5");
		Client.Shows(TransitMode.Friend);
		Client.Tap(button);
	}

	// The plate showing that account in the list on screen, once the page has come on and filled its plates.
	static FriendPlate Plate(string name)
	{
		FriendPlate plate = null;
		Client.RunUntil(() => (plate = Object.FindObjectsOfType(typeof(FriendPlate)).Cast<FriendPlate>()
			.FirstOrDefault(p => p.gameObject.activeInHierarchy && p.nameLabel.text == name)) != null, 300);
		Assert.True(plate != null, "no plate of " + name + " on " + Client.Go.transitMode);
		return plate;
	}

	[Fact]
	public void SearchAndRequestBefriendsAnAccount()
	{
		Client.Boot();
		Arrange(Aster, false, false, false);
		FriendPage("OnPressFriendSearchId");
		Client.Shows(TransitMode.FriendSearchId);
		Client.Home.dataFriendSearchId.searchIdInput.Submit(PlayerInfo.ToUserId(Aster));
		Client.Tap("OnPressStartSearchId");
		Client.Shows(TransitMode.FriendConfirm);
		Assert.Equal("Aster", Client.Home.friendInfo.name);

		Client.Tap("OnPressFriendConfirmOk");
		Client.Shows(TransitMode.GenericDialog);
		Assert.True(Client.Logged("friend/Search -> res 0"));
		Assert.True(Client.Logged("friend/Request -> res 0"));
		Setup.Sync();
		Assert.NotNull(Friend(Aster));
	}

	[Fact]
	public void SentRequestsAreListedAndCanBeCancelled()
	{
		Client.Boot();
		Arrange(Birch, false, false, true);
		FriendPage("OnPressFriendRequestList");
		Client.Shows(TransitMode.FriendList);
		Assert.Contains(Client.Go.requestFriendsList, f => f.userId == Birch);

		Client.Tap(Plate("Birch").gameObject, "OnClickReqCancelButton");
		Client.Shows(TransitMode.FriendConfirm);
		Client.Tap("OnPressFriendConfirmOk");
		Client.Shows(TransitMode.GenericDialog);

		Assert.True(Client.Logged("friend/request/cancel -> res 0"));
		Assert.DoesNotContain(Client.Go.requestFriendsList, f => f.userId == Birch);
	}

	// The incoming request's plate in the mail box, its button tapped, and the confirm's OK.
	static void Answer(string name, string button)
	{
		FriendPage("OnPressFriendMailBox");
		Client.Shows(TransitMode.FriendList);
		Client.Tap(Plate(name).gameObject, button);
		Client.Shows(TransitMode.FriendConfirm);
		Client.Tap("OnPressFriendConfirmOk");
		BackToList();
	}

	// The list again once the answer is applied, or, when nothing is left in it, the page's notice that it is empty.
	static void BackToList()
	{
		Assert.True(Client.RunUntil(() => !Client.Home.isConnecting && PlayerTaps.Idle()
			&& (Client.Go.transitMode == TransitMode.FriendList || Client.Go.transitMode == TransitMode.GenericDialog), 600),
			"shown " + Client.Go.transitMode);
	}

	[Fact]
	public void AcceptingAnIncomingRequestAddsTheFriend()
	{
		Client.Boot();
		Arrange(Cedar, false, true, false);
		Answer("Cedar", "OnClickReceiveButton");
		Assert.True(Client.Logged("friend/Accept -> res 0"));
		Assert.NotNull(Friend(Cedar));
		Assert.Null(Asking(Cedar));
		Assert.Contains(Player.userId, Setup.Account(Cedar).friends);
	}

	[Fact]
	public void RejectingAnIncomingRequestDropsIt()
	{
		Client.Boot();
		Arrange(Dahlia, false, true, false);
		Answer("Dahlia", "OnClickRejectButton");
		Assert.True(Client.Logged("friend/Reject -> res 0"));
		Assert.Null(Asking(Dahlia));
		Assert.Null(Friend(Dahlia));
		Assert.DoesNotContain(Player.userId, Setup.Account(Dahlia).requestsOut);
	}

	[Fact]
	public void RejectingAllDropsEveryIncomingRequest()
	{
		Client.Boot();
		Arrange(Cedar, false, true, false);
		Arrange(Dahlia, false, true, false);
		FriendPage("OnPressFriendMailBox");
		Client.Shows(TransitMode.FriendList);

		Client.Tap("OnPressFriendRejectAll");
		Client.Shows(TransitMode.FriendDialog);
		Client.Tap("OnPressFriendDialogOk");
		Client.RunUntil(() => Client.Logged("friend/reject/all") && !Client.Home.isConnecting, 900);

		Assert.True(Client.Logged("friend/reject/all -> res 0"));
		Assert.Empty(Player.friendMails);
	}

	[Fact]
	public void RemovingAFriendDropsIt()
	{
		Client.Boot();
		Arrange(Birch, true, false, false);
		FriendPage("OnPressFriendList");
		Client.Shows(TransitMode.FriendList);
		Client.Tap(Plate("Birch").gameObject, "OnClickPlateButton");
		Client.Shows(TransitMode.FriendDetail);
		Client.Tap("OnPressFriendDetailDelete");
		Client.Shows(TransitMode.FriendDialog);
		Client.Tap("OnPressFriendDialogOk");
		BackToList();

		Assert.True(Client.Logged("friend/Remove -> res 0"));
		Assert.Null(Friend(Birch));
		Assert.DoesNotContain(Player.userId, Setup.Account(Birch).friends);
	}
}
