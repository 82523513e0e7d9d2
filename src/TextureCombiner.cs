using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Icon atlases made of many icon images. Each icon id is one square cell, unitWidth pixels wide,
/// in the texture of one atlas material; GetUV gives the cell's lower-left corner in 0..1 of that
/// texture, and unitWidth * atlasInvWidth is the cell's width in the same units. An id that is in
/// no atlas gives no material, and the icon callers then leave the icon empty.
/// </summary>
public class TextureCombiner : MonoBehaviour
{
	/// <summary>1アイコンの幅 (ピクセル)</summary>
	public int unitWidth;

	/// <summary>1 / アトラスの幅</summary>
	public float atlasInvWidth;

	/// <summary>1 / アトラスの高さ</summary>
	public float atlasInvHeight;

	private Dictionary<int, Material> m_MaterialDic = new Dictionary<int, Material>();
	private Dictionary<int, Vector2> m_UVDic = new Dictionary<int, Vector2>();

	public Material GetMaterial(int id)
	{
		Material material;
		if (m_MaterialDic.TryGetValue(id, out material))
		{
			return material;
		}
		return null;
	}

	public Vector2 GetUV(int id)
	{
		Vector2 uv;
		if (m_UVDic.TryGetValue(id, out uv))
		{
			return uv;
		}
		return Vector2.zero;
	}
}
