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

	/// <summary>アトラス1枚の幅と高さ (ピクセル)</summary>
	private const int ATLAS_SIZE = 1024;
	private Material m_Material;
	private int m_Count;

	/// <summary>
	/// アイコン画像をアトラスの次のセルに詰める。セルの幅は unitWidth (未設定なら最初の画像の幅) で、アトラスが一杯なら新しいアトラスを作る
	/// </summary>
	public void Add(int id, Texture2D texture)
	{
		if (unitWidth <= 0)
		{
			unitWidth = texture.width;
		}
		atlasInvWidth = atlasInvHeight = 1f / ATLAS_SIZE;
		int perRow = ATLAS_SIZE / unitWidth;
		if (m_Material == null || m_Count >= perRow * perRow)
		{
			m_Material = new Material(Shader.Find("Unlit/Transparent Colored"));
			m_Material.mainTexture = new Texture2D(ATLAS_SIZE, ATLAS_SIZE);
			m_Count = 0;
		}
		Texture2D atlas = (Texture2D)m_Material.mainTexture;
		int x = (m_Count % perRow) * unitWidth;
		int y = (m_Count / perRow) * unitWidth;
		for (int i = 0; i < unitWidth * unitWidth; i++)
		{
			atlas.SetPixel(x + i % unitWidth, y + i / unitWidth, texture.GetPixelBilinear((i % unitWidth + 0.5f) / unitWidth, (i / unitWidth + 0.5f) / unitWidth));
		}
		atlas.Apply();
		m_MaterialDic[id] = m_Material;
		m_UVDic[id] = new Vector2(x * atlasInvWidth, y * atlasInvHeight);
		m_Count++;
	}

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
