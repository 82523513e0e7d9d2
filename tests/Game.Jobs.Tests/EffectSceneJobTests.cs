using System;
using LorriRix.Gacha;
using Xunit;

// Effect scenes: a draw's tap on the gacha confirm goes through HomeManager.StartConnecting and ConnectTypeGacha's
// Finished to PageEventGacha, which loads the Gacha scene additively and plays the drawn unit's effect.
//  gacha       OnPressTab2 -> PageGacha; OnPressPointGacha -> PageConfirmGacha; OnPressPointGachaOne ->
//              ConnectTypeGacha(Point1) -> Finished -> PageEventGacha -> scene Gacha -> GachaScene.GachaPlay.
public class EffectSceneJobTests
{
	[Fact]
	public void ADrawPlaysTheGachaScene()
	{
		Client.Boot();
		Assert.True(Client.RunUntil(() => Client.Go.transitMode == TransitMode.Home, 3000));
		int units = Client.Go.playerInfo.members.Count;

		PlayerTaps.Start("Home:OnPressTab2 Gacha:OnPressPointGacha OnPressPointGachaOne");
		Assert.True(Client.RunUntil(() => Client.Go.transitMode == TransitMode.EventGacha
			&& UnityEngine.Object.FindObjectOfType(typeof(GachaEffectManager)) != null, 3000));

		Assert.True(Client.Logged("gacha/normal -> res 0"));
		Assert.Equal(units + 1, Client.Go.playerInfo.members.Count);
	}
}
