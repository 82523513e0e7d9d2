/*
 * Parses an effect's chip size and draw flags from two strings. sizeString "WxH" becomes chipSize,
 * falling back to 64x64 if parsing fails. Letters in typeString choose the blend and layer types.
 * The name arrays follow enum order, so a BlendType or LayerType cast to int indexes its label.
 */
using UnityEngine;

public class EffectInfo
{
    public enum BlendType
    {
        Blend,// 合成
        Add, // 加算
        Sub, // 減算
    }

    public enum LayerType
    {
        Under, // 足元
        Sort, // Ｙソート
        Over, // 頭上
    }

    public IVector2 chipSize;
    public BlendType blendType;
    public LayerType layerType;
    public bool isSingle;

	public EffectInfo(string sizeString, string typeString)
	{
		string[] size = sizeString.Split('x');
        // Split runs outside the try, so a null sizeString still throws. A missing 'x' or a
        // non-numeric part falls back to 64x64.
        try {
		    this.chipSize = new IVector2(int.Parse(size[0]), int.Parse(size[1]));
        } catch {
            this.chipSize = new IVector2(64,64);// データ不備代替処理
        }

		this.blendType = BlendType.Blend;
		if (typeString.IndexOf('A') >= 0)
		{
			this.blendType = BlendType.Add;
		}

		// 'S' is checked after 'A', so "AS" gives Sub. With neither letter the type stays Blend.
		if (typeString.IndexOf('S') >= 0)
		{
			this.blendType = BlendType.Sub;
		}

		this.layerType = LayerType.Over;
		if (typeString.IndexOf('U') >= 0)
		{
			this.layerType = LayerType.Under;
		}

		// 'Y' is checked after 'U', so "UY" gives Sort. With neither letter the layer stays Over.
		if (typeString.IndexOf('Y') >= 0)
		{
			this.layerType = LayerType.Sort;
		}
	}

    public static string[] blendTypeNames = new string[] { "合成", "加算", "減算" };
    public static string[] layerTypeNames = new string[] { "下", "ソート", "上" };
}
