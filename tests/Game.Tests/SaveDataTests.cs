/*
 * Checks the RJ128 round trip and PlayerInfo's save slots. Tests that load a profile first call
 * World.Global so the rank tables exist. Each test uses its own slot numbers because stored prefs
 * stay between tests.
 */
using System;
using UnityEngine;
using Xunit;

// Saved data: the RJ128/RJ256 ciphers of GameStateXML and PlayerInfo's save slots in PlayerPrefs.
public class SaveDataTests
{
	[Fact]
	public void Rj128RoundTripKeepsTheTextBeforeTheZeroPadding()
	{
		string text = "{\"name\":\"ハンター\",\"list\":[1,2,3,4,5,6,7,8,9,10]}";
		string enc = GameStateXML.EncryptRJ128(text);
		// The ciphertext is whole 16-byte blocks, and decryption keeps the zero padding, hence
		// TrimEnd.
		Assert.Equal(0, Convert.FromBase64String(enc).Length % 16);
		Assert.Equal(text, GameStateXML.DecryptRJ128(enc).TrimEnd('\0'));
		Assert.NotEqual(text, GameStateXML.DecryptRJ128(enc, "KEY_PLACEHOLDER!").TrimEnd('\0'));
	}

	[Fact]
	public void UnreadableSaveGivesAFreshProfile()
	{
		World.Global();
		// This is the same key Load reads for slot 33; unparseable data yields a new profile at
		// rank 1, with World's rank-1 stamina of 20.
		PlayerPrefs.SetString(PlayerInfo.ConvertSh256Hex("PlayerInfo", 33), "garbage");
		var p = PlayerInfo.Load(33);
		Assert.Equal(1, p.rank);
		Assert.Equal(20, p.stamina);
	}

	[Fact]
	public void SavedProfileLoadsBackIntoItsOwnSlot()
	{
		World.Global();
		var p = PlayerInfo.Load(31);
		p.name = "Mira";
		p.Save();
		Assert.Equal("Mira", PlayerInfo.Load(31).name);
		// Slot 32 was never saved, so it does not carry the name.
		Assert.NotEqual("Mira", PlayerInfo.Load(32).name);
	}

	[Fact]
	public void NewProfileInAnotherSlotKeepsTheBattleMilestoneOfSlotZero()
	{
		World.Global();
		new BattleMilestone { version = BattleMilestone.GetVersion(), date = TimeUtil.GetNowTime(), hash = "h" }.Save(0);
		// Starting a new profile in slot 37 must leave slot 0's milestone in place.
		PlayerInfo.Load(37);
		Assert.NotNull(BattleMilestone.Load(0));
	}

	[Fact]
	public void SystemDataKeepsTheConsumeKeyOfItsSlot()
	{
		World.Global();
		var p = PlayerInfo.Load(34);
		Assert.True(p.SavePlayerSystemData("ck-34"));
		Assert.Equal("ck-34", PlayerInfo.Load(34).ckey);
		Assert.NotEqual("ck-34", PlayerInfo.Load(36).ckey);
	}

	[Fact]
	public void StaminaGrowsByWholeIntervalsUpToTheCap()
	{
		World.Global(stamina: 20, secondPerStamina: 180);
		var p = PlayerInfo.Load(35);
		p.stamina = 5;
		p.lastStaminaTime = TimeUtil.GetNowTime() - 400;
		int start = p.lastStaminaTime;
		// 180 s per point and 400 s elapsed give two whole intervals: stamina goes 5 → 7 and the
		// time advances 360, keeping 40 s toward the next point. The second call then gives 180 −
		// 40 = 140, or 139 if a second ticks.
		Assert.Equal(180, p.UpdateStamina());
		Assert.Equal(7, p.stamina);
		Assert.Equal(start + 360, p.lastStaminaTime);
		Assert.InRange(p.UpdateStamina(), 139, 140);
		p.stamina = 19;
		// 1800 s adds ten points, but 19 stops at the cap of 20.
		p.lastStaminaTime -= 1800;
		p.UpdateStamina();
		Assert.Equal(20, p.stamina);
	}

	[Fact]
	public void StaminaAboveTheCapIsKeptWhenTimeAddsStamina()
	{
		World.Global(stamina: 20, secondPerStamina: 180);
		var p = PlayerInfo.Load(38);
		p.stamina = 30;
		p.lastStaminaTime = TimeUtil.GetNowTime() - 400;
		Assert.True(p.IsOverStamina());
		// 30 is above the cap of 20 and stays 30 rather than being cut down.
		p.UpdateStamina();
		Assert.Equal(30, p.stamina);
	}

	[Fact]
	public void UserIdMustHaveNineDigitsStartingWithOne()
	{
		var p = new PlayerInfo();
		// Only nine-digit ids starting with 1 pass: 100000000 does, while 99999999 and 200000000
		// fail.
		p.userId = 100000000; Assert.True(p.isValidUid());
		p.userId = 99999999; Assert.False(p.isValidUid());
		p.userId = 200000000; Assert.False(p.isValidUid());
	}
}
