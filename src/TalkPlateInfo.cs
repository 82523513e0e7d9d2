/*
 * Describes one talk-plate image: the unit it belongs to, the image to load, and the pixel region
 * of that image on its texture. GetRect turns the region into UVs once the texture size is known,
 * and GetName looks the unit up on the global object. CreateLoader and _EditorCreateLoader pass
 * the info to a TalkPlateDatabase.TextureLoader, and Serialize/Deserialize round-trip it through
 * comma-separated text.
 */
using UnityEngine;
using System;

[Serializable]
public class TalkPlateInfo
{
	public int unitId = -1;	// UnitMaster の unitId
	public int imageId =  -1;	// 表示するイメージの ID
	public Rect pixelRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);	// テクスチャ上の領域 (ピクセル)
	public TalkPlateInfo()
	{
	}

	// テクスチャ上で正規化されたUV座標を取得
	public Rect GetRect(int width, int height)
	{
		// Each edge is divided on its own, so pixelRect (64,32,128,64) on a 256x128 texture gives
		// xMin 0.25, xMax 0.75, yMin 0.25, yMax 0.75.
		Rect rect = new Rect(pixelRect);
		rect.xMin /= width;
		rect.xMax /= width;
		rect.yMax /= height;
		rect.yMin /= height;
		return rect;
	}

	// ユニット名を取得
	public string GetName()
	{
		GlobalObject global = GlobalObject.instance;
		return global.GetUnit(unitId).nameJP;
	}

	// 複製
	public TalkPlateInfo Clone()
	{
		// Every field is a value type (Rect is a struct), so the shallow copy shares nothing with
		// the original.
		return (TalkPlateInfo)this.MemberwiseClone();
	}

	// ローダを生成
	public TalkPlateDatabase.TextureLoader CreateLoader()
	{
		return new TalkPlateDatabase.TextureLoader(this);
	}

	// [EDITOR] マスタダウンロード無しのローダを生成
	public TalkPlateDatabase.TextureLoader _EditorCreateLoader()
	{
		return new TalkPlateDatabase.TextureLoader(this, true);
	}

	// ================================
	//	エディタ用
	// ================================

	// エディタ用シリアライズ
	public static string Serialize(TalkPlateInfo info)
	{
		// Rect values are stored as hundredths rounded to int, so x = 12.345 is written as 1235
		// and reads back as 12.35.
		return string.Format("{0},{1},{2},{3},{4},{5}",
			info.unitId,
			info.imageId,
			Mathf.RoundToInt(info.pixelRect.x * 100),
			Mathf.RoundToInt(info.pixelRect.y * 100),
			Mathf.RoundToInt(info.pixelRect.width * 100),
			Mathf.RoundToInt(info.pixelRect.height * 100)
		);
	}
	
	// エディタ用デシリアライズ
	public static TalkPlateInfo Deserialize(string text)
	{
		TalkPlateInfo info = new TalkPlateInfo();
		// Any parse error is swallowed, and the fields not yet parsed keep their defaults (-1, -1
		// and the 0,0,1,1 rect).
		try
		{
			string[] list = text.Split(new char[1]{','});
			info.unitId		= int.Parse(list[0]);
			info.imageId	= int.Parse(list[1]);
			info.pixelRect.x		= (float)int.Parse(list[2]) /  100;
			info.pixelRect.y		= (float)int.Parse(list[3]) /  100;
			info.pixelRect.width	= (float)int.Parse(list[4]) /  100;
			info.pixelRect.height	= (float)int.Parse(list[5]) /  100;
		}
		catch(Exception) {}
		return info;
	}
}
