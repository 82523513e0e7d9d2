using UnityEngine;
using Xunit;

// Boot: start-up, the terms gate, the title, sign-up of a new player, the login sequence and the asset download.
public class BootJobTests
{
	[Fact]
	public void FirstStartSignsUpDownloadsTheAssetsAndReachesHome()
	{
		Client.Boot();
		Assert.True(Client.Logged("login/startup/android -> res 0"));
		Assert.True(Client.Logged("login/signup/namecheck -> res 0"));
		Assert.True(Client.Logged("login/signup/android -> res 0"));
		Assert.True(Client.Logged("player/getdata -> res 0"));
		Assert.True(Client.Logged("GET assets/android/android.unity3d"));
		Assert.Equal("Home", Application.loadedLevelName);
		Assert.Equal("Mira", Client.Go.playerInfo.name);
		Assert.True(Client.Go.net.userId > 0);
	}
}
