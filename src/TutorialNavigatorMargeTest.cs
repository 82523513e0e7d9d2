/*
 * Whenever inspector values change while makeAtlas is set, rebuilds a destination atlas. Its
 * texture is cleared to transparent, and each Work's source rectangle is copied into its own grid
 * cell, with a matching sprite entry cloned into the atlas. The result is shown through the
 * assigned UISprite and previewTexture. This code does not clear makeAtlas, so every later
 * validation rebuilds the atlas again.
 */
using System.Collections.Generic;
using UnityEngine;

//
//採用したアトラスをマージ可能であれば動作するかのテスト
//
public class TutorialNavigatorMargeTest : MonoBehaviour
{
	public Shader atlasShader;
	public UIAtlas atlasDest;
	public UISprite sprite;
	public Texture2D previewTexture;

	[System.Serializable]
	public class Work
	{
		public UIAtlas.Sprite spriteInfo;
		public Texture2D sourceTexture;
		public Rect sourceRect;
	}

	[System.Serializable]
	public class Control
	{
		public bool makeAtlas;
	}

	private static TextureDrawer.PixelWriter aux;

	public int blockWidth = 256;
	public int blockHeight = 256;
	public int atlasWidth = 1024;
	public int atlasHeight = 1024;

	public List<Work> works = new List<Work>();
	public Control control = new Control();

	void OnValidate()
	{
		if (sprite == null)
			sprite = GetComponentInChildren<UISprite>();

		if (atlasDest == null)
		{
			atlasDest = new GameObject("Atlas Marged", typeof (UIAtlas)).GetComponent<UIAtlas>();
		}

		if (control.makeAtlas)
		{
			if (atlasDest.spriteMaterial == null)
				atlasDest.spriteMaterial = new Material(atlasShader);

			if (atlasDest.spriteMaterial.mainTexture == null)
				atlasDest.spriteMaterial.mainTexture = new Texture2D(atlasWidth, atlasHeight);

			atlasDest.spriteList.Clear();

			var dest = atlasDest.spriteMaterial.mainTexture as Texture2D;

			TextureDrawer.Fill(dest, (x, y) => Color.clear);
			dest.Apply();

			for (int i = 0; i < works.Count; i++)
			{
				var work = works[i];
				var colCount = atlasWidth / blockWidth;
				// Cells fill left to right, then down: with 1024/256 giving four columns, work 5
				// lands at (256, 256). A blockWidth larger than atlasWidth makes colCount zero,
				// and the modulo throws.
				var offset = new Vector2(blockWidth * (i % colCount), blockHeight * (i / colCount));

				{
					var newSprites = atlasDest.spriteList;
					var newSprite = work.spriteInfo.Clone();

					newSprite.outer.x = offset.x;
					newSprite.outer.y = -blockHeight + offset.y;
					newSprite.outer.width = work.sourceRect.width;
					newSprite.outer.height = work.sourceRect.height;

					newSprites.Add(newSprite);
					atlasDest.spriteList = newSprites;
				}

				var writeRect = work.sourceRect;
				writeRect.x = offset.x;
				writeRect.y = offset.y;

				TextureDrawer.Fill(dest,
					(x, y) =>
					   {
						   // Pixels inside the cell map back to the same offset within sourceRect;
						   // all other pixels return null.
						   if (writeRect.Contains(new Vector2(x, y)))
						   {
							   return work.sourceTexture.GetPixel(x - (int)offset.x + (int)work.sourceRect.x,
								y - (int)offset.y + (int)work.sourceRect.y);
						   }
						   else
						   {
							   return default(Color?);
						   }
					   });
			}

			previewTexture = dest;
			dest.Apply();

			sprite.atlas = atlasDest;
			sprite.Changed();
		}
	}
}
