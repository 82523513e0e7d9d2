using System.Reflection;
using UnityEngine;
using Xunit;

// The debug tools the code offers. Home's StartDebugUserDelete (a debug button's message to HomeManager) ->
// ConnectTypeDebugUserDelete -> debug/user/deleteuser -> Finished: the device forgets the player and Boot starts anew.
// The debug gacha screen's play button (OnClickPlayButton) plays the picked effect in the Gacha scene it loads.
// Nothing in the code opens the battle's debug panel or its skill debug (Manager builds neither from its prefab
// fields), and debug/addUnit is sent only by the tutorial script's DebugAddUnit command, which the script does not hold.
public class DebugJobTests
{
	[Fact]
	public void DeleteUserForgetsThePlayerAndTheGameStartsAsANewInstall()
	{
		Client.Boot();
		int uid = Client.Go.net.userId;
		Client.Tap("StartDebugUserDelete");
		Assert.True(Client.RunUntil(() => Object.FindObjectOfType(typeof(BootManager)) != null, 1500));
		Assert.True(Client.Logged("debug/user/deleteuser -> res 0"));
		Assert.Null(Setup.Account(uid));
		Assert.Equal(0, Client.Go.playerInfo.userId);

		// the first start again as a new player (the terms stay agreed on the device), to Home with the shared stock of gems;
		// a new hand gives its taps in place of the first one, whose taps are done (else each page is logged twice)
		Object.Destroy(((PlayerTaps)Object.FindObjectOfType(typeof(PlayerTaps))).gameObject);
		PlayerTaps.Start(string.Format(Program.NewPlayerTaps.Substring(Program.NewPlayerTaps.IndexOf("Title:")), "Mira"));
		Assert.True(Client.RunUntil(() => Object.FindObjectOfType(typeof(HomeManager)) != null && Client.Go.net.isDone, 3000), "no Home after the new start");
		Assert.NotEqual(uid, Client.Go.net.userId);
		Client.FullInstall();
		Setup.Server(a => a.jewel = 1000);
		Setup.Sync();
	}

	[Fact]
	public void DebugGachaPlaysThePickedEffectWithTheServedUnit()
	{
		Client.Boot();
		var screen = new GameObject("DebugGacha").AddComponent<DebugGachaScene>();
		FieldInfo update = typeof(DebugGachaScene).GetField("update", BindingFlags.Instance | BindingFlags.NonPublic);
		try
		{
			Client.Tap(screen.gameObject, "OnClickPlayButton");
			Assert.NotNull(update.GetValue(screen));
			// the Gacha scene loaded, its assets set from the served bundles, the unit's picture loaded, then played
			Assert.True(Client.RunUntil(() => update.GetValue(screen) == null, 1500), "the debug gacha stopped in " + update.GetValue(screen));
			Assert.NotNull(GachaScene.Instance);
		}
		finally
		{
			Object.Destroy(screen.gameObject);
			if (GachaScene.Instance != null)
				Object.Destroy(GachaScene.Instance.gameObject);
			Client.RunUntil(() => false, 2);
		}
	}
}
