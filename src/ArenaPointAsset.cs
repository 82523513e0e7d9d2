/*
 * ArenaPoint is a row of three ints (floor, apt, and abase defaulting to 500), and ArenaPointAsset
 * keeps a list of them with static path parts, the file getter giving only a name prefix.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ArenaPoint
{
	public	int	floor;
	public	int	apt;
	public	int	abase	= 500;

	/// <summary>
	/// All fields are ints, so the member-wise copy is fully independent.
	/// </summary>
	public ArenaPoint Clone()
	{
		ArenaPoint	clone	= (ArenaPoint)MemberwiseClone();
		
		return	clone;
	}
}

[System.Serializable]
public class ArenaPointAsset : MonoBehaviour
{
	public	List<ArenaPoint>	arenaPoints  = new List<ArenaPoint>();

	public static	string	GetAssetDir()	{ return "Assets/SourceResources/ArenaData/"; }
	public static	string	GetAssetFile()	{ return "ArenaPoint_"; }
	public static	string	GetTSVDir()		{ return "Assets/../Server/"; }
}
