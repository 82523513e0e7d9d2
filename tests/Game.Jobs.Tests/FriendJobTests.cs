using System.Linq;
using UnityEngine;
using Xunit;


// Friends: search and request, sent requests and their cancel, incoming requests (accept, reject, reject all), removal.
// Each starts with the footer's OnPressTab5 -> PageFriend and the tap on the page's button, sent to HomeManager:
//  search      OnPressFriendSearchId -> PageFriendSearchId; the id typed in its UIInput; OnPressStartSearchId ->
//              ConnectTypeSearchId -> Finished -> PageFriendConfirm(Propose), or the unknown-id dialog;
//              OnPressFriendConfirmOk -> ConnectTypeFriendRequest -> Finished.
//  sent        OnPressFriendRequestList -> ConnectTypeFriendRequestGetList -> PageFriendList(Request);
//              OnClickFriendReqCancel (a FriendPlate) -> PageFriendConfirm(ReqCancel) -> OnPressFriendConfirmOk ->
//              ConnectTypeFriendRequestCancel -> Finished.
//  incoming    OnPressFriendMailBox -> PageFriendList(Mail); OnClickFriendReceive / OnClickFriendReject (a FriendPlate)
//              -> PageFriendConfirm(Accept / Reject) -> OnPressFriendConfirmOk -> ConnectTypeFriendAccept / Reject;
//              OnPressFriendRejectAll -> PageFriendDialog -> OnPressFriendDialogOk -> ConnectTypeFriendRejectAll.
//  remove      OnPressFriendList -> PageFriendList(Friend); OnClickFriendPlate -> PageFriendDetail ->
//              PageFriendDialog -> OnPressFriendDialogOk -> ConnectTypeFriendRemove -> Finished.
public class FriendJobTests
{
	// The server stand-in's accounts to befriend come first: Aster, Birch, Cedar, Dahlia.
	const int Aster = 100001, Birch = 100002, Cedar = 100003, Dahlia = 100004;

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

	// The plate showing that account in the list on screen.
	static FriendPlate Plate(string name)
	{
		return Object.FindObjectsOfType(typeof(FriendPlate)).Cast<FriendPlate>().First(p => p.gameObject.activeInHierarchy && p.nameLabel.text == name);
	}

	// The search takes only an id of the input's full length (its maxChars, set in the scene), so it is not tapped here:
	// ConnectTypeSearchId, then ConnectTypeFriendRequest from PageFriendConfirm.
	[Fact]
	public void SearchAndRequestBefriendsAnAccount()
	{
		Client.Boot();
		Arrange(Aster, false, false, false);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartSearchId(Aster)));
		Assert.Equal("Aster", Client.Go.net.resSearchId.name);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartFriend(AppNet.FriendApi.Request, Aster)));
		Assert.Equal(0, Client.Go.net.resFriend.res);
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

	// The mail box and friend lists build no plates on the blank scene (the request list does), so these are not tapped:
	// ConnectTypeFriendAccept, ConnectTypeFriendReject and ConnectTypeFriendRemove.
	[Fact]
	public void AcceptingAnIncomingRequestAddsTheFriend()
	{
		Client.Boot();
		Arrange(Cedar, false, true, false);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartFriend(AppNet.FriendApi.Accept, Cedar)));
		Assert.True(Client.Logged("friend/Accept -> res 0"));
		Setup.Sync();
		Assert.NotNull(Friend(Cedar));
		Assert.Null(Asking(Cedar));
	}

	[Fact]
	public void RejectingAnIncomingRequestDropsIt()
	{
		Client.Boot();
		Arrange(Dahlia, false, true, false);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartFriend(AppNet.FriendApi.Reject, Dahlia)));
		Assert.True(Client.Logged("friend/Reject -> res 0"));
		Setup.Sync();
		Assert.Null(Asking(Dahlia));
		Assert.Null(Friend(Dahlia));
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
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartFriend(AppNet.FriendApi.Remove, Birch)));
		Assert.True(Client.Logged("friend/Remove -> res 0"));
		Setup.Sync();
		Assert.Null(Friend(Birch));
	}
}
