/*
 * Stores plate image rectangles in a ScriptableObject asset and deep-copies them on demand.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitPlateDatabase : ScriptableObject {
	public UnitPlateData data;
}

[System.Serializable]
public class UnitPlateData {
	public List<UnitPlateInfo> list = new List<UnitPlateInfo>();

	public UnitPlateData Clone() {
		// Shallow copy first, then the list is rebuilt with cloned entries so edits to the clone
		// never reach the original's items.
		var clone = (UnitPlateData)this.MemberwiseClone();
		clone.list = new List<UnitPlateInfo>();
		foreach ( var it in this.list )clone.list.Add( it.Clone() );
		return clone;
	}
}

[System.Serializable]
public class UnitPlateInfo {
	public int imageId = -1;
	public Rect pixelRect = new Rect( 0, 0, 1, 1 );
	public UnitPlateInfo Clone() {
		return (UnitPlateInfo)this.MemberwiseClone();
	}
}
