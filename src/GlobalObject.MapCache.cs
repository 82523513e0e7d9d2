/*
 * Keeps the base texture that map backgrounds are composed on, creating a blank 640 x 640 ARGB32
 * one on first read, and frees cached map objects other than effects.
 */
using UnityEngine;

public partial class GlobalObject
{
	/// <summary>
	/// マップ背景を合成するときの下地テクスチャを持つキャッシュ
	/// </summary>
	public class TextureCache
	{
		Texture2D _body;

		/// <summary>
		/// 背景の下地（640x640）。読み込まれたものが無ければ空の下地を作る
		/// </summary>
		public Texture2D body
		{
			get
			{
				if (_body == null)
					_body = new Texture2D(640, 640, TextureFormat.ARGB32, false);
				return _body;
			}
			set { _body = value; }
		}
	}

	public TextureCache textureCache = new TextureCache();

	/// <summary>
	/// 背景に焼き込んだマップオブジェクト（エフェクト以外）のキャッシュを開放する
	/// </summary>
	public void UnloadCacheMapObject()
	{
		// Each non-effect object is cleared before RemoveAll drops it from the list; effect
		// objects stay cached.
		foreach (CacheMapObject obj in _cacheMapObjects.FindAll(x => !x.isEffect))
			obj.Clear();
		_cacheMapObjects.RemoveAll(x => !x.isEffect);
	}
}
