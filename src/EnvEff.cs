/*
 * Holds the placement, size, texture coordinates, margins, colour, blend mode and optional drift
 * of one environment effect as serializable fields. It also provides static lookup tables of
 * display names and shader names that are indexed by the Layer and Blend enums.
 */
using UnityEngine;

/// <summary>演出エフェクト情報クラス</summary>
[System.Serializable]
public class EnvEff
{
	/// <summary>Ｘ位置</summary>
	public int	x;
	/// <summary>Ｙ位置</summary>
	public int	y;
	/// <summary>マップオブジェクトのID</summary>
	public int	mapObjId;
	/// <summary>表示させる層</summary>
	public int	layer;
	/// <summary>幅</summary>
	public int	w;
	/// <summary>高さ</summary>
	public int	h;
	/// <summary>拡大率</summary>
	public int	scale;
	/// <summary>Ｕ値</summary>
	public int	vu;
	/// <summary>Ｖ値</summary>
	public int	vv;
	/// <summary>上下左右の誤差幅（左）</summary>
	public int	left;
	/// <summary>上下左右の誤差幅（右）</summary>
	public int	right;
	/// <summary>上下左右の誤差幅（上）</summary>
	public int	top;
	/// <summary>上下左右の誤差幅（下）</summary>
	public int	bottom;
	/// <summary>色</summary>
	public Color32	color;
	/// <summary>ブレンド</summary>
	public int	blend;
	/// <summary>自分を移動させるか</summary>
	public bool	isMove;
	/// <summary>移動量Ｘ</summary>
	public int	mx;
	/// <summary>移動量Ｙ</summary>
	public int	my;
	/// <summary>最大移動量Ｘ</summary>
	public int	mtx;
	/// <summary>最大移動量Ｙ</summary>
	public int	mty;

	/// <summary>表示させるレイヤー</summary>
	public enum Layer{ Back, Floor, Front, Count }

	/// <summary>ブレンドレイヤー</summary>
	public enum Blend{ Mix, Add, Sub }

	/// <summary>
	/// The three entries line up by index with Layer's Back, Floor and Front; Count has no name.
	/// </summary>
	private static string[] layerNames = { "遠景", "中景", "前景" };
	private static string[] blendNames = { "混合", "加算", "減算" };
	/// <summary>
	/// Each entry is a Unity shader name, placed in the same order as Blend's Mix, Add and Sub, so
	/// a blend value can be used as an index.
	/// </summary>
	private static string[] blendShaderNames = { "UnlitPMA/Transparent Colored", "Unlit/Additive Vertex Colored", "Unlit/Subtraction Vertex Colored" };
	/// <summary>
	/// These getters hand out the shared static arrays themselves, so a caller that writes into one
	/// changes it for every other user.
	/// </summary>
	public static string[] GetLayerNames(){ return layerNames; }
	public static string[] GetBlendNames(){ return blendNames; }
	public static string[] GetBlendShaderNames(){ return blendShaderNames; }
	
	/// <summary>
	/// A memberwise copy is fully independent here, because every field is an int, a bool or the
	/// Color32 struct.
	/// </summary>
	public EnvEff Clone(){
		EnvEff envEff = (EnvEff)MemberwiseClone();
		return envEff;
	}
}
