/*
 * Asset holding talk-plate entries looked up by unit id. Downloader fetches the asset bundle,
 * loads its text asset, deserializes it and releases the cache. Callers poll isDone, then read
 * error and result. TextureLoader loads the card texture named by an entry's image id in the same
 * polled way.
 */
using UnityEngine;
using System;

public class TalkPlateDatabase : ScriptableObject
{
	const string	assetBundlePath = "BattleTutorialBin.unity3d";
	const string	assetBundleLoadPath = "TalkPlateDatabase";

	[SerializeField]
	TalkPlateData	data;

	#region singleton
	public TalkPlateInfo GetInfo( int unitId )
	{
		// Returns the first entry for the unit, or null when none matches.
		return data.list.Find( info => info.unitId == unitId );
	}
	#endregion

	#region Loader
	/// <summary>
	/// ダウンロードマネージャー
	/// BattleTutorialBinをダウンロードします
	/// </summary>
	public static Downloader Download()
	{
		return new Downloader(false);
	}

	/// <summary>
	/// エディターから読み込み
	/// </summary>
	public static TalkPlateDatabase _EditorLoad()
	{
		Downloader loader = new Downloader(true);
		// Returns whatever result the downloader holds right after construction. It is non-null
		// only if the success callback already ran inside the constructor.
		return loader.result;
	}
	#endregion

	#region SerializeExtentions
	public static string Serialize( TalkPlateDatabase database )
	{
		string text = string.Empty;
		text += TalkPlateData.Serialize( database.data );
		return text;
	}

	public static TalkPlateDatabase Deserialize( string text )
	{
		TalkPlateDatabase database = ScriptableObject.CreateInstance<TalkPlateDatabase>();
		// The name suffix marks instances built from text rather than loaded as assets.
		database.name = typeof(TalkPlateDatabase).Name + "(Deserialized)";
		try
		{
			database.data = TalkPlateData.Deserialize( text );
		}
		catch( Exception )
		{
		}
		return database;
	}
	#endregion

	#region download BattleTutorialBin.unity3d
	/// <summary>
	/// ダウンローダー
	/// </summary>
	public class Downloader : IAsyncLoader<TalkPlateDatabase>
	{
		TalkPlateDatabase	_result;
		bool				_isDone;
		string				_error = string.Empty;

		#region IAsyncLoader implements
		public TalkPlateDatabase result {
			get { return this._result; }
		}

		public bool isDone {
			get { return this._isDone; }
		}

		public string error {
			get { return this._error; }
		}
		#endregion
		
		#region construct

		internal Downloader( bool isEditor )
		{
			LocalFile.AssetBundleCtl.Download(
				TalkPlateDatabase.assetBundlePath
				, OnDownloadSuccess
				, OnDownloadError
			);
		}

		#endregion
		
		/// <summary>
		/// ダウンロードが終了したとき
		/// </summary>
		void OnDownloadSuccess( UnityEngine.Object assetBundle )
		{
			var textAssetAny = AssetBundleCompatible.Load( (AssetBundle)assetBundle, TalkPlateDatabase.assetBundleLoadPath );
			TextAsset textAsset = textAssetAny as TextAsset;
			if( textAsset == null )
			{
				this._error = "Load SubAsset Failed";
				// Every path ends by setting isDone, so a poller stops waiting whether loading
				// worked or not.
				this._isDone = true;
				return;
			}

			TalkPlateDatabase anotherDatabase = Deserialize( textAsset.GetTextUTF8() );
			LocalFile.AssetBundleCtl.DestroyMemoryCache( assetBundleLoadPath, true  );
			if( anotherDatabase == null )
			{
				this._error = "Deserialize Failed";
				this._isDone = true;
				return;
			}

			this._result = anotherDatabase;
			// Cleared on success so error is empty exactly when result is usable.
			this._error = string.Empty;
			this._isDone = true;
		}

		/// <summary>
		/// ダウンロードが失敗したとき
		/// </summary>
		void OnDownloadError( LocalFile.Error error )
		{
			this._result = null;
			this._error = error.message;
			this._isDone = true;
		}

		bool TryLoadLocalIfEditor( bool isEditor )
		{
			return false;
		}
	}
	#endregion

	#region TalkPlate

	[Serializable]
	public class TextureLoader : IAsyncLoader<Texture2D>
	{
		bool _isDone;
		Texture2D _result;
		string _error = string.Empty;
		
		#region implements
		public Texture2D result {
			get { return this._result; }
		}
		
		public bool isDone {
			get { return this._isDone; }
		}
		
		public string error {
			get { return this._error; }
		}
		#endregion

		#region construct
		TextureLoader(){}
		internal TextureLoader( TalkPlateInfo info )
		{
			Constructor( info, false );
		}
		internal TextureLoader( TalkPlateInfo info, bool isEditor )
		{
			Constructor( info, isEditor );
		}

		void Constructor( TalkPlateInfo info, bool isEditor )
		{
			if( info == null )
			{
				// A null entry is rejected before any texture request is made.
				throw new System.NullReferenceException("[TalkPlateDatabase]._ctor is not support null.");
			}
			
			GlobalObject.instance.LoadCardTexture( info.imageId,
			                                      ( Texture2D texture ) =>
			                                      {
				// Result and isDone are set only when the texture callback runs, so callers must
				// poll isDone.
				this._result = texture;
				this._isDone = true;
				return;
			});
		}

		bool TryLoadLocalIfEditor( TalkPlateInfo info, bool isEditor )
		{
			return false;
		}
		#endregion
	}
	#endregion
}
