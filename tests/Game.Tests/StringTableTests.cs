/*
 * Builds HomeStringList instances by reflection and reads them through Find and GetString. The
 * first set is read via ContentsType.UnitMenu and the second via a HomeEditDeckEnum value.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The home string table: sets by ContentsType, ids looked up in sorted order, missing asset and ids.
public class StringTableTests
{
	/// <summary>
	/// Each tuple array becomes one Contents, with parallel id and text lists written into private
	/// fields. A renamed field makes GetField return null and the helper throw.
	/// </summary>
	static HomeStringList Table(params (int id, string text)[][] sets)
	{
		var t = ScriptableObject.CreateInstance<HomeStringList>();
		var list = new List<HomeStringList.Contents>();
		foreach (var set in sets)
		{
			var c = new HomeStringList.Contents();
			var f = BindingFlags.NonPublic | BindingFlags.Instance;
			typeof(HomeStringList.Contents).GetField("m_IdLinqerList", f).SetValue(c, new List<int>(System.Array.ConvertAll(set, s => s.id)));
			typeof(HomeStringList.Contents).GetField("m_TextList", f).SetValue(c, new List<string>(System.Array.ConvertAll(set, s => s.text)));
			list.Add(c);
		}
		typeof(HomeStringList).GetField("m_ContentsList", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(t, list);
		return t;
	}

	[Fact]
	public void EachEnumReadsItsOwnSetById()
	{
		var t = Table(new[] { (2, "unit-two"), (5, "unit-five") }, new[] { (2, "deck-two") });
		Assert.Equal("unit-five", t.Find(HomeStringList.ContentsType.UnitMenu, 5));
		Assert.Equal("deck-two", t.GetString((HomeEditDeckEnum)2));
	}

	[Fact]
	public void MissingIdOrSetThrowsAndMissingAssetLoadsNull()
	{
		var t = Table(new[] { (2, "a"), (5, "b") });
		// Id 3 lies between the stored 2 and 5, and Shop has no set here; both calls throw instead
		// of returning text.
		Assert.ThrowsAny<System.ArgumentOutOfRangeException>(() => t.Find(HomeStringList.ContentsType.UnitMenu, 3));
		Assert.ThrowsAny<System.ArgumentOutOfRangeException>(() => t.Find(HomeStringList.ContentsType.Shop, 2));
		// No asset is present, so Load returns null.
		Assert.Null(HomeStringList.Load());
	}
}
