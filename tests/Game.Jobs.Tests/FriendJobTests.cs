using System.Collections.Generic;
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

	static FriendInfo Friend(int uid) { return Client.Go.playerInfo.friends.Find(f => f.userId == uid); }
	static FriendMailInfo Asking(int uid) { return Client.Go.playerInfo.friendMails.Find(f => f.userId == uid); }

	static void Reload()
	{
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartGetPlayerData()));
	}

	static void Unfriend(int uid)
	{
		Reload();
		if (Friend(uid) != null)
			Client.Connect(() => Client.Go.net.StartFriend(AppNet.FriendApi.Remove, uid));
		Reload();
	}

	static void Befriend(int uid)
	{
		Reload();
		if (Friend(uid) == null)
			Client.Connect(() => Client.Go.net.StartFriend(AppNet.FriendApi.Request, uid));
		Reload();
	}

	// Another account asks the player (or, outgoing, the player's request to it waits), through the game's debug channel.
	static void Request(int uid, bool outgoing)
	{
		var param = new Dictionary<string, string> { { "fid", uid.ToString() }, { "out", outgoing ? "1" : "0" } };
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartDebug("friend/request", param)));
	}

	[Fact]
	public void SearchAndRequestBefriendsAnAccount()
	{
		Client.Boot();
		Unfriend(Aster);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartSearchId(Aster)));
		Assert.Equal("Aster", Client.Go.net.resSearchId.name);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartFriend(AppNet.FriendApi.Request, Aster)));
		// as ConnectTypeFriendRequest
		Assert.Equal(0, Client.Go.net.resFriend.res);
		Client.Go.playerInfo.numHxRClearSubjects = Client.Go.net.resFriend.hxr_clear_subj;
		Assert.True(Client.Logged("friend/Request -> res 0"));
		Reload();
		Assert.NotNull(Friend(Aster));
	}

	[Fact]
	public void SearchForAnUnknownIdFindsNobody()
	{
		Client.Boot();
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartSearchId(999999)));
		// ConnectTypeSearchId shows the invalid-id dialog
		Assert.Equal((int)AppNet.ReturnCode.UserNotExist, Client.Go.net.resSearchId.res);
	}

	[Fact]
	public void RequestToAFriendIsRefusedAsAlreadySent()
	{
		Client.Boot();
		Befriend(Aster);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartFriend(AppNet.FriendApi.Request, Aster)));
		Assert.Equal((int)AppNet.ReturnCode.FriendAlreadyRequest, Client.Go.net.resFriend.res);
	}

	[Fact]
	public void SentRequestsAreListedAndCanBeCancelled()
	{
		Client.Boot();
		Unfriend(Birch);
		Request(Birch, true);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartRequestGetList(Client.Go.IsFriendApi)));
		// as ConnectTypeFriendRequestGetList
		Client.Go.ApplyFriendRequestGetList(Client.Go.net.resFriendRequestGetList);
		FriendInfo sent = Client.Go.requestFriendsList.Find(f => f.userId == Birch);
		Assert.NotNull(sent);
		Assert.True(sent.isProposing);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartRequestCancel(Birch, Client.Go.IsFriendApi)));
		// as ConnectTypeFriendRequestCancel
		Client.Go.requestFriendsList.Remove(sent);
		Assert.True(Client.Logged("friend/request/cancel -> res 0"));
		Client.Connect(() => Client.Go.net.StartRequestGetList(Client.Go.IsFriendApi));
		Assert.DoesNotContain(Client.Go.requestFriendsList, f => f.userId == Birch);
	}

	[Fact]
	public void AcceptingAnIncomingRequestAddsTheFriend()
	{
		Client.Boot();
		Unfriend(Cedar);
		Request(Cedar, false);
		FriendMailInfo mail = Asking(Cedar);
		Assert.NotNull(mail);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartFriend(AppNet.FriendApi.Accept, Cedar)));
		// as ConnectTypeFriendAccept
		Assert.Equal(0, Client.Go.net.resFriend.res);
		Client.Go.playerInfo.friends.Add(new FriendInfo(mail));
		Client.Go.playerInfo.friendMails.Remove(mail);
		Assert.NotNull(Friend(Cedar));
		Reload();
		Assert.NotNull(Friend(Cedar));
		Assert.Null(Asking(Cedar));
	}

	[Fact]
	public void RejectingAnIncomingRequestDropsIt()
	{
		Client.Boot();
		Unfriend(Dahlia);
		Request(Dahlia, false);
		FriendMailInfo mail = Asking(Dahlia);
		Assert.NotNull(mail);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartFriend(AppNet.FriendApi.Reject, Dahlia)));
		// as ConnectTypeFriendReject
		Client.Go.playerInfo.friendMails.Remove(mail);
		Assert.True(Client.Logged("friend/Reject -> res 0"));
		Reload();
		Assert.Null(Asking(Dahlia));
		Assert.Null(Friend(Dahlia));
	}

	[Fact]
	public void RejectingAllDropsEveryIncomingRequest()
	{
		Client.Boot();
		Unfriend(Cedar);
		Unfriend(Dahlia);
		Request(Cedar, false);
		Request(Dahlia, false);
		Assert.NotNull(Asking(Cedar));
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartRejectAll(Client.Go.IsFriendApi)));
		// as ConnectTypeFriendRejectAll
		Client.Go.playerInfo.friendMails.Clear();
		Assert.True(Client.Logged("friend/reject/all -> res 0"));
		Reload();
		Assert.Empty(Client.Go.playerInfo.friendMails);
	}

	[Fact]
	public void RemovingAFriendDropsIt()
	{
		Client.Boot();
		Befriend(Birch);
		FriendInfo friend = Friend(Birch);
		Assert.NotNull(friend);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartFriend(AppNet.FriendApi.Remove, Birch)));
		// as ConnectTypeFriendRemove
		Assert.Equal(0, Client.Go.net.resFriend.res);
		Client.Go.playerInfo.friends.Remove(friend);
		Reload();
		Assert.Null(Friend(Birch));
		// a second removal is answered "already removed", which the client takes as done
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartFriend(AppNet.FriendApi.Remove, Birch)));
		Assert.Equal((int)AppNet.ReturnCode.FriendAlreadyRemove, Client.Go.net.resFriend.res);
	}
}
