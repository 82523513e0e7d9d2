/*
 * Checks LocalFile.Version's saved records and TimeUtil's conversions. Tests write through Set or
 * through a raw Save on the record from Get(Type). They then call Forget so the next query
 * rebuilds the table from the saved file. Each test first resets the shared cache or stamp it
 * reads.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// Downloaded-asset bookkeeping (LocalFile.Version: the saved version table, fatal records, the
// validation stamp) and the time rules.
public class CacheAndTimeTests
{
	static readonly Hash128 H1 = new Hash128(1, 2, 3, 4), H2 = new Hash128(1, 2, 3, 5);

	/// <summary>
	/// Reflection sets the private static versionInfo to null. If that field is renamed, GetField
	/// returns null and every test calling this fails.
	/// </summary>
	static void Forget() => typeof(LocalFile).GetField("versionInfo", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

	[Fact]
	public void VersionTableIsSavedAndReadBackByLowerCasePath()
	{
		LocalFile.Version.DestroyAllFileCache();
		// Auto-save lets Set reach the file before Forget throws away the table in memory.
		LocalFile.Version.EnableAutoSave(true);
		LocalFile.Version.Set("Bundles/Units", H1);
		Forget();
		// The entry was set with mixed case and is found with other casing; the saved line,
		// checked next, is the lower-cased path, a tab and the hash.
		Assert.True(LocalFile.Version.Contains("bundles/UNITS"));
		Assert.Equal("bundles/units\t" + H1, LocalFile.Version.Get(LocalFile.Version.Type.Ver).Load());
		Assert.True(new LocalFile.AssetInfo(H1).IsUpdate(H2));
		Assert.False(new LocalFile.AssetInfo(H1).IsUpdate(H1));
	}

	[Fact]
	public void BrokenVersionTableWipesTheRecordsAndMarksFatal()
	{
		LocalFile.Version.DestroyAllFileCache();
		LocalFile.Version.SetValidate();
		// Two lines for the same path "a": reloading drops the records, sets the fatal flag and
		// makes validation due again, despite the stamp just set.
		LocalFile.Version.Get(LocalFile.Version.Type.Ver).Save("a\t" + H1 + "\na\t" + H2);
		Forget();
		Assert.False(LocalFile.Version.Contains("a"));
		Assert.True(LocalFile.Version.GetFatal());
		Assert.Equal(0, LocalFile.Version.IntegrityCheck());
		Assert.True(LocalFile.Version.IsNeedValidate());
	}

	[Fact]
	public void ValidationIsDueWithoutAStampOrAfterAWeek()
	{
		LocalFile.Version.ResetValidate();
		Assert.True(LocalFile.Version.IsNeedValidate());
		LocalFile.Version.SetValidate();
		Assert.False(LocalFile.Version.IsNeedValidate());
		// 604801 seconds is one more than a week (7 × 86400 = 604800), so this stamp is just past
		// due.
		LocalFile.Version.Get(LocalFile.Version.Type.Validate).Save((TimeUtil.GetNowTime() - 604801).ToString());
		Assert.True(LocalFile.Version.IsNeedValidate());
		LocalFile.Version.SetUTC(5);
		Assert.Equal(5, LocalFile.Version.GetUTC());
		// A non-numeric UTC record reads back as 0.
		LocalFile.Version.Get(LocalFile.Version.Type.Utc).Save("x");
		Assert.Equal(0, LocalFile.Version.GetUTC());
	}

	[Fact]
	public void UnixTimeRoundTripsAndValidTimesAreBoundedInclusive()
	{
		var t = new DateTime(2020, 2, 29, 12, 0, 5, DateTimeKind.Utc);
		Assert.Equal(1582977605, TimeUtil.GetUnixTime(t));
		Assert.Equal(t, TimeUtil.GetDateTimeUTC(1582977605));
		// Each bound is accepted, and one second beyond it is rejected.
		Assert.True(TimeUtil.isValidTime(1356966000));
		Assert.False(TimeUtil.isValidTime(1356965999));
		Assert.True(TimeUtil.isValidTime(2145916800));
		Assert.False(TimeUtil.isValidTime(2145916801));
	}
}
