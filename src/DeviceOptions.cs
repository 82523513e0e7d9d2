/*
 * Supplies device ids, region and currency codes, and free disk space. Each id is generated once
 * from a new GUID, stored in PlayerPrefs under its own key, and read back on later calls. Region
 * and currency come from the current culture, falling back to fixed codes when no region can be
 * made from it. Free space is read from the drive that holds the persistent data path.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// 端末情報の取得（ネイティブ連携）.
/// The ids are made once and kept in PlayerPrefs, so the same install keeps the same ids.
/// </summary>
public static class DeviceOptions
{
	/// <summary>容量を調べるドライブ</summary>
	public enum DriveType
	{
		DataDrive,
	}

	const string KEY_DEVICE_ID = "DeviceOptions.DeviceId";
	const string KEY_ANDROID_ID = "DeviceOptions.AndroidId";
	const string KEY_UUID = "DeviceOptions.UUID";

	/// <summary>国コードが取れない時の値</summary>
	const string DEFAULT_COUNTRY_CODE = "JP";
	/// <summary>通貨コードが取れない時の値</summary>
	const string DEFAULT_CURRENCY_CODE = "JPY";

	public static string getDeviceID()
	{
		// 32 hex digits with no hyphens.
		return GetOrCreate(KEY_DEVICE_ID, () => Guid.NewGuid().ToString("N"));
	}

	/// <summary>16桁の16進数.</summary>
	public static string getAndroidId()
	{
		// The first 16 of the 32 hex digits of a new GUID.
		return GetOrCreate(KEY_ANDROID_ID, () => Guid.NewGuid().ToString("N").Substring(0, 16));
	}

	public static string getUUID()
	{
		// Hyphenated GUID form, unlike the other two ids.
		return GetOrCreate(KEY_UUID, () => Guid.NewGuid().ToString());
	}

	public static string getCountrycode()
	{
		RegionInfo region = CurrentRegion();
		return region != null ? region.TwoLetterISORegionName : DEFAULT_COUNTRY_CODE;
	}

	public static string getCurrencycode()
	{
		RegionInfo region = CurrentRegion();
		return region != null ? region.ISOCurrencySymbol : DEFAULT_CURRENCY_CODE;
	}

	/// <summary>空き容量（バイト）.</summary>
	public static long getDiskSize(DriveType type)
	{
		string path = Path.GetFullPath(Application.persistentDataPath);
		DriveInfo best = null;
		// Picks the ready drive whose root is the longest prefix of the path; e.g. roots "/" and
		// "/data" with path "/data/app" give "/data".
		foreach (DriveInfo drive in DriveInfo.GetDrives())
		{
			string root = drive.RootDirectory.FullName;
			if (drive.IsReady && path.StartsWith(root, StringComparison.Ordinal) && (best == null || root.Length > best.RootDirectory.FullName.Length))
			{
				best = drive;
			}
		}
		if (best == null)
		{
			// When no drive matched, one is built from the path itself.
			best = new DriveInfo(path);
		}
		return best.AvailableFreeSpace;
	}

	public static bool isRootDevice()
	{
		return false;
	}

	/// <summary>端末のWi-Fi設定画面を開く. 画面の無い環境では何もしない.</summary>
	public static void setWiFiActivity()
	{
	}

	/// <summary>ソフトウェアキーボードを閉じる. 画面の無い環境では何もしない.</summary>
	public static void closeSoftwareKeyboard()
	{
	}

	static string GetOrCreate(string key, Func<string> create)
	{
		string value = PlayerPrefs.GetString(key, string.Empty);
		// An empty stored value counts as missing and is replaced.
		if (string.IsNullOrEmpty(value))
		{
			value = create();
			PlayerPrefs.SetString(key, value);
			// Written out at once rather than left for a later save.
			PlayerPrefs.Save();
		}
		return value;
	}

	/// <summary>端末の地域. 地域の無い設定（インバリアント）では null.</summary>
	static RegionInfo CurrentRegion()
	{
		try
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			// The invariant culture and an empty culture name have no region.
			if (culture.Equals(CultureInfo.InvariantCulture) || string.IsNullOrEmpty(culture.Name))
			{
				return null;
			}
			RegionInfo region = new RegionInfo(culture.Name);
			// Codes that are not two letters are rejected as well.
			return region.TwoLetterISORegionName.Length == 2 ? region : null;
		}
		catch (ArgumentException)
		{
			// RegionInfo throws this for names it cannot map to a region.
			return null;
		}
	}
}
