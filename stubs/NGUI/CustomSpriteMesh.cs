// Stand-in for CustomSpriteMesh, a local NGUI addition: per-vertex colours for a sprite's mesh.
using System.Collections.Generic;
using UnityEngine;

public class CustomSpriteMesh
{
	public List<Color32> colors;

	public CustomSpriteMesh(List<Color32> colors)
	{
		this.colors = colors;
	}
}
