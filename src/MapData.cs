/*
 * A component whose Optimize forwards to the serialized mapInfo and returns its result.
 */
using System;
using System.Xml.Serialization;

using UnityEngine;

[Serializable]
public class MapData : MonoBehaviour
{
	public MapInfo mapInfo;

	public bool Optimize()
	{
		return mapInfo.Optimize();
	}
}
