using System.Reflection;
using UnityEngine;
using Xunit;

public class BattleHitTests
{
	const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

	static Manager Battle()
	{
		World.Global();
		var m = new GameObject("battle").AddComponent<Manager>();
		typeof(Manager).GetField("go", Any).SetValue(m, GlobalObject.instance);
		return m;
	}

	static T Unit<T>(int hp) where T : Chara
	{
		var c = new GameObject().AddComponent<T>();
		typeof(Chara).GetField("_unit", Any).SetValue(c, new Unit { type = 1, maxLevel = 1 });
		c.level = 1;
		c.maxHp = hp;
		c.hp = hp;
		return c;
	}

	[Fact]
	public void Probe()
	{
		var m = Battle();
		var d = Unit<Defender>(1000);
		var a = Unit<Attacker>(1000);
		Assert.Equal(300, m.AttackCharaFromEffect(d, a, new AttackHit(300)));
		Assert.Equal(700, a.hp);
		Assert.Equal(300, m.AttackCharaFromEffect(a, d, new AttackHit(300)));
		Assert.Equal(700, d.hp);
	}
}
