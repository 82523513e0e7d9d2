// Stand-in for NGUI's UIAtlas: the list of named sprite rectangles on one material's texture.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name = "Unity Bug";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);
		public bool rotated = false;
		public float paddingLeft = 0f;
		public float paddingRight = 0f;
		public float paddingTop = 0f;
		public float paddingBottom = 0f;

		public bool hasPadding { get { return paddingLeft != 0f || paddingRight != 0f || paddingTop != 0f || paddingBottom != 0f; } }

		public Sprite Clone()
		{
			return (Sprite)MemberwiseClone();
		}
	}

	[SerializeField] Material material;
	[SerializeField] List<Sprite> sprites = new List<Sprite>();

	public Material spriteMaterial
	{
		get { return material; }
		set { material = value; }
	}

	public List<Sprite> spriteList
	{
		get { return sprites; }
		set { sprites = value; }
	}

	public Texture texture { get { return (material != null) ? material.mainTexture : null; } }

	public Sprite GetSprite(string name)
	{
		// A blank atlas (missing art: it lists no sprites) answers each name asked with a blank sprite of that name.
		if (sprites == null || sprites.Count == 0) return new Sprite { name = name ?? "" };
		if (string.IsNullOrEmpty(name)) return null;
		for (int i = 0, imax = sprites.Count; i < imax; ++i)
		{
			Sprite s = sprites[i];
			if (s != null && s.name == name) return s;
		}
		return null;
	}

	public List<string> GetListOfSprites()
	{
		List<string> list = new List<string>();
		if (sprites != null) foreach (Sprite s in sprites) if (s != null && !string.IsNullOrEmpty(s.name)) list.Add(s.name);
		return list;
	}
}
