using UnityEngine;

// A GlobalObject for tests that read it: inactive, so its Awake (the boot) never runs; rank tables set by the test.
static class World
{
	public static GlobalObject Global(int stamina = 20, int cost = 50, int secondPerStamina = 180)
	{
		var g = new GameObject("global");
		g.SetActive(false);
		var go = g.AddComponent<GlobalObject>();
		GlobalObject.instance = go;
		go.playerParamInfo = new PlayerParamInfo { secondPerStamina = secondPerStamina };
		go.playerParamInfo.rankRanges.Add(new RankRange
		{
			startRank = 1, endRank = 10,
			staminaParam = new Exponent(stamina, stamina + 9, 10, 0, 1, 1, true),
			costParam = new Exponent(cost, cost + 90, 10, 0, 1, 1, false),
		});
		return go;
	}
}
