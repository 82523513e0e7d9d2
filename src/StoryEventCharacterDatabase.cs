/*
 * Holds a list of character placement records for story events and converts them to and from text,
 * with one line of 16 comma-separated integers per character and lines joined by newlines.
 * Download fetches an asset bundle, reads a text asset from it, deserializes it into a new
 * instance and marks its Downloader done, so callers poll isDone before reading result or error.
 * TextureLoader works the same way for one card texture chosen by imageId. Position and scale are
 * stored as integers times 100, and OnValidate rounds inspector values so they match what
 * serialization keeps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StoryEventKeyframeBase
{
	public int time;

	public StoryEventKeyframeBase() { }
	/// <summary>
	/// Copies only time; copy must not be null, because its field is read directly.
	/// </summary>
	public StoryEventKeyframeBase( StoryEventKeyframeBase copy ) {
		this.time = copy.time;
	}
}

/// <summary>
/// ストーリーイベントで使用するキャラクターのテクスチャを格納するScriptableObjectの定義
/// </summary>
public class StoryEventCharacterDatabase : ScriptableObject {
	
	/// <summary>
	/// Fields are internal so the callbacks in Download can fill them. isDone becomes true on both
	/// success and failure; on failure result is null and error holds the message.
	/// </summary>
	public class Downloader : IAsyncLoader<StoryEventCharacterDatabase> {
		internal bool _isDone = false;
		internal StoryEventCharacterDatabase _result;
		internal string _error = string.Empty;

		internal Downloader() { }

		public bool isDone { get { return _isDone; } }
		public string error { get { return _error; } }
		public StoryEventCharacterDatabase result { get { return _result; } }
	}

	[System.Serializable]
	public class TextureLoader : IAsyncLoader<Texture2D> {
		private bool mIsDone = false;
		private Texture2D _result;
		private string mError = string.Empty;
		
		private TextureLoader() { }
		internal TextureLoader(Character face) {
			Constructor( face, false );
		}
		internal TextureLoader(Character face, bool editor) {
			Constructor( face, editor );
		}
		
		public Texture2D result { get { return _result; } }
		public bool isDone { get { return mIsDone; } }
		public string error { get { return mError; } }

		/// <summary>
		/// A null face throws before any texture request is made.
		/// </summary>
		private void Constructor( Character face, bool editor ) {
			if( face == null ) {
				throw new System.NullReferenceException( "[StoryEventCharacterDatabase]._ctor is not support null." );
			}

			// result and isDone are set only inside this callback, so they stay at their defaults
			// until the texture arrives; error always stays empty.
			GlobalObject.instance.LoadCardTexture( face.imageId, (Texture2D texture)=>{
				_result = texture;
				mIsDone = true;
			} );
		}
	}
	
	[System.Serializable]
	public class Character {
		public int id = -1;

		public int imageId;
		
		public Vector3 position = Vector3.zero;
		
		public Vector2 size = new Vector2(1,1);

		public float scale = 1.0f;

		/// <summary>
		/// Covers the whole texture, from 0 to 1 on both axes.
		/// </summary>
		public readonly Rect uvRect = new Rect(0,0,1,1);
		
		/// <summary>
		/// 0:Left 1:Right 2:Up 3:Down:
		/// </summary>
		public Vector4 clipRange = new Vector4( 0, 0, 0, 0 );
		
		/// <summary>
		/// 0:Left 1:Right 2:Up 3:Down:
		/// </summary>
		public Vector4 clipQuadSoftness = new Vector4( 0, 0, 0, 0 );

		public Character() { }
		private Character( bool isDummy) {
			id = -1;
		}

		/// <summary>
		/// Shared instance built through the private constructor, so its id is -1.
		/// </summary>
		public static Character dummy = new Character(true);

		public Character Clone() {
			// Shallow copy; the Vector and Rect fields are structs, so the clone gets its own
			// copies of them.
			return (Character)this.MemberwiseClone();
		}
		
		public string GetName() {
			return GlobalObject.instance.GetUnit( id ).nameJP;
		}

		public TextureLoader CreateLoader() {
			return new TextureLoader( this );
		}

		/// <summary>
		/// Keeps position and scale to two decimals and the other values to whole numbers. For
		/// example, position.x 1.234 becomes 123.4, rounds to 123, and is stored as 1.23.
		/// </summary>
		public void OnValidate() {
			position *= 100;
			position.x = Mathf.Round( position.x ) / 100;
			position.y = Mathf.Round( position.y ) / 100;
			position.z = Mathf.Round( position.z ) / 100;
			size.x = Mathf.Round( size.x );
			size.y = Mathf.Round( size.y );
			scale *= 100;
			scale = Mathf.Round( scale ) / 100;
			clipRange.x = Mathf.Round( clipRange.x );
			clipRange.y = Mathf.Round( clipRange.y );
			clipRange.z = Mathf.Round( clipRange.z );
			clipRange.w = Mathf.Round( clipRange.w );
			clipQuadSoftness.x = Mathf.Round( clipQuadSoftness.x );
			clipQuadSoftness.y = Mathf.Round( clipQuadSoftness.y );
			clipQuadSoftness.z = Mathf.Round( clipQuadSoftness.z );
			clipQuadSoftness.w = Mathf.Round( clipQuadSoftness.w );
		}

		// static ---------------------------------

		/// <summary>
		/// シリアライズ
		/// </summary>
		internal static string Serialize( Character self ) {
			string text = string.Empty;
			// Field order must match Deserialize: id, imageId, position xyz times 100, size xy,
			// scale times 100, clipRange xyzw, then clipQuadSoftness xyzw. For example, scale 1.0
			// is written as 100.
			text += string.Format( "{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12},{13},{14},{15}", self.id, self.imageId, Mathf.RoundToInt( self.position.x * 100 ), Mathf.RoundToInt( self.position.y * 100 ), Mathf.RoundToInt( self.position.z * 100 ), Mathf.RoundToInt( self.size.x ), Mathf.RoundToInt( self.size.y ), Mathf.RoundToInt( self.scale * 100 ), Mathf.RoundToInt( self.clipRange.x ), Mathf.RoundToInt( self.clipRange.y ), Mathf.RoundToInt( self.clipRange.z ), Mathf.RoundToInt( self.clipRange.w ), Mathf.RoundToInt( self.clipQuadSoftness.x ), Mathf.RoundToInt( self.clipQuadSoftness.y ), Mathf.RoundToInt( self.clipQuadSoftness.z ), Mathf.RoundToInt( self.clipQuadSoftness.w ) );
			return text;
		}
		
		/// <summary>
		/// デシリアライズ
		/// </summary>
		internal static Character Deserialize( string text ) {
			Character self = new Character();
			string[] attribute = null;
			// Any parse failure or missing field is swallowed. Fields parsed before the failure
			// keep their values and the rest keep their defaults, so "5,7" gives id 5 and imageId
			// 7, and an empty line gives a default Character with id -1.
			try {
				attribute = text.Split( ',' );
				self.id = int.Parse( attribute[0] );
				self.imageId = int.Parse( attribute[1] );
				self.position.x = int.Parse( attribute[2] ) / 100f;
				self.position.y = int.Parse( attribute[3] ) / 100f;
				self.position.z = int.Parse( attribute[4] ) / 100f;
				self.size.x = int.Parse( attribute[5] );
				self.size.y = int.Parse( attribute[6] );
				self.scale = int.Parse( attribute[7] ) / 100f;
				self.clipRange.x = int.Parse( attribute[8] );
				self.clipRange.y = int.Parse( attribute[9] );
				self.clipRange.z = int.Parse( attribute[10] );
				self.clipRange.w = int.Parse( attribute[11] );
				self.clipQuadSoftness.x = int.Parse( attribute[12] );
				self.clipQuadSoftness.y = int.Parse( attribute[13] );
				self.clipQuadSoftness.z = int.Parse( attribute[14] );
				self.clipQuadSoftness.w = int.Parse( attribute[15] );

			} catch( Exception ) {
			}

			return self;
		}
	}

	private const string c_pathEditor = "Assets/SourceResources/IDList/StoryEventCharacterDatabase.asset";
	/// <summary>
	/// Bundle name used both to download and to free the cached bundle afterwards.
	/// </summary>
	private const string c_pathDownload = "IDList.unity3d";

	public int version;

	[SerializeField] private List<Character> characters = new List<Character>();

	public StoryEventCharacterDatabase() { }
	
	// public ----------------------

	public Character GetCharacter( int id ) {
		// Returns the first character with a matching id, or null if none matches.
		return characters.Find( c=> c.id == id );
	}
	
	public static Downloader Download() {
		return Download( false );
	}
	private static Downloader Download( bool isEditor ) {
		// Returned at once; the download callbacks fill it in later.
		Downloader downloader = new Downloader();

		LocalFile.AssetBundleCtl.Download( c_pathDownload, (Asset)=>{
			TextAsset asset = AssetBundleCompatible.Load( Asset as AssetBundle, "StoryEventCharacterDatabase", typeof(TextAsset) ) as TextAsset;
			downloader._result = StoryEventCharacterDatabase.Deserialize( asset.GetTextUTF8() );
			downloader._error = string.Empty;
			downloader._isDone = true;
			// The cached bundle is freed only after its text has been parsed.
			LocalFile.AssetBundleCtl.DestroyMemoryCache( c_pathDownload, true );
		},( LocalFile.Error err )=>{
			downloader._result = null;
			downloader._isDone = true;
			downloader._error = err.message;
		});

		return downloader;
	}

	public static string Serialize( StoryEventCharacterDatabase target ) {
		string text = string.Empty;

		List<string> ser = new List<string>();
		foreach( Character c in target.characters ) {
			ser.Add( Character.Serialize( c ) );
		}

		// No trailing newline, so splitting in Deserialize gives one line per character. An empty
		// list becomes "", which splits into one empty line and deserializes as one default
		// Character.
		text += string.Join( "\n", ser.ToArray() );

		return text;
	}

	public static StoryEventCharacterDatabase Deserialize( string text ) {
		StoryEventCharacterDatabase self = ScriptableObject.CreateInstance<StoryEventCharacterDatabase>();
		// The suffix marks instances built from text rather than loaded as an asset.
		self.name = typeof(StoryEventCharacterDatabase).Name + "(Deserialized)";

		string[] lines = text.Split( '\n' );
		foreach( string line in lines ) {
			self.characters.Add( Character.Deserialize( line ) );
		}

		return self;
	}

	// debug context ---------------

	[ContextMenu("A")]
	public void Test() {
		// Round-trips the current list through text and measures the elapsed real time in t0.
		string text = Serialize( this );
		float t0 = Time.realtimeSinceStartup;
		Deserialize( text );
		t0 = Time.realtimeSinceStartup - t0;
	}

	/// <summary>
	/// エディター上でインスペクタに値をセットした際に呼ばれる
	/// </summary>
	public void OnValidate() {
		// Applies the per-character rounding to every entry.
		foreach( Character c in characters ) {
			c.OnValidate();
		}
	}
}
