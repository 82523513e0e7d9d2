/*
 * Holds a version string and an integer UTC value in an asset loaded from Resources. Load returns
 * null when there is no VersionInfo asset at that path.
 */
using System;
using UnityEngine;

[System.Serializable]
public class VersionInfo : ScriptableObject
{
	const string PATH_DATA = "VersionInfo/versionInfo";

	public static VersionInfo Load()
	{
		var value = Resources.Load(PATH_DATA, typeof(VersionInfo)) as VersionInfo;
		return value;
	}
	
	[SerializeField]
	private string m_Version;
	public string Version
	{
		get
		{
			return m_Version;
		}
		private set	// Init
		{
			m_Version = value;
		}
	}

	[SerializeField]
	private int m_UTC;
	public int UTC
	{
		get
		{
			return m_UTC;
		}
		private set	// Init
		{
			m_UTC = value;
		}
	}
}
