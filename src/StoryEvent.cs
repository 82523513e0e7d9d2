/*
 * Defines a ScriptableObject that describes a scripted story scene as a list of sections. Each
 * section holds timed keyframe tracks for backgrounds, text, progress, characters, music, sounds,
 * camera, billboards and effects. The static Download call returns a Downloader at once and fills
 * it later from a callback: it fetches the shared story asset bundle, picks a sub-asset named from
 * a resource type and id, and turns its JSON into a StoryEvent with LitJson. Referenced textures
 * and audio clips load the same way through AssetLoader subclasses, which the caller polls for
 * isDone, error and result.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using LitJson;
using iT = iTween;


public class StoryEvent : ScriptableObject
{
	private const string c_downloadAssetName = "StoryDataBin";
	private const string c_downloadAssetPath = "StoryDataBin.unity3d";
	/// <summary>
	/// Handle returned by Download; the bundle callbacks fill its fields later, so a caller polls
	/// isDone before it reads asset or error.
	/// </summary>
	public class Downloader
	{
		internal bool	mIsDone;
		internal StoryEvent	mAsset;
		internal string		mError = string.Empty;
		
		internal Downloader(){}
		
		public bool isDone{ get{ return mIsDone; } }
		public string error{ get{ return mError; } }
		public StoryEvent asset{ get{ return mAsset; } }
	}
	public enum ResourceType
	{
		Mission,
		Tutorial,
		Other,
	}

	/// <summary>
	/// Public entry point; it always passes false for the editor flag.
	/// </summary>
	public static Downloader Download(ResourceType type, int id)
	{
		return Download(type, id, false);
	}
	/// <summary>
	/// Returns before the bundle has loaded; dl is captured by both callbacks, which write the
	/// outcome into it.
	/// </summary>
	private static Downloader Download(ResourceType type, int id, bool isEditor)
	{
		string path = c_downloadAssetPath;

		// Sub-asset name inside the shared bundle, e.g. Mission with id 42 gives "m_000042".
		string name = Path.GetFileName(type, id);
		Downloader dl = new Downloader();
		// Lower-cases the bundle path before the download request is made.
		path = path.ToLower();
		LocalFile.AssetBundleCtl.Download(path
			, (assetBundle)=>
			{
				// A null result means the bundle has no text asset under that name, which is
				// handled by the else branch.
				TextAsset ta = AssetBundleCompatible.Load((AssetBundle)assetBundle, name) as TextAsset;
				if(ta != null)
				{
					try
					{
						// First tries to decode the raw bytes and then parse the text as JSON into
						// a new StoryEvent.
						string text = ObfuscatedText.Decode(ta.bytes);
						dl.mAsset = JsonMapper.ToObject<StoryEvent>(text);
					}
					catch(Exception)
					{
						//復号に失敗した場合平文としてもう一回挑戦
						try
						{
							dl.mAsset = JsonMapper.ToObject<StoryEvent>(ta.GetTextUTF8());
						}
						catch(Exception)
						{
							
						}
					}
				}
				else
				{
					// The missing-sub-asset case is the only one in the success callback that sets
					// an error; if both parse attempts throw, mAsset stays null and mError stays
					// empty.
					dl.mError = string.Format("mainAsset[{0}] doesn't have subAsset[{1}].", path, name);
					dl.mAsset = null;
				}
				
				// Set last, after mAsset or mError has been written, so a poller that sees isDone
				// also sees the outcome.
				dl.mIsDone = true;
			}
			, (error)=>
			{
				// On a download failure only the error message and the done flag are set; mAsset
				// keeps its default null.
				dl.mError = error.message;
				dl.mIsDone = true;
			}
			);
		// The Downloader may still be pending here, depending on when AssetBundleCtl runs its
		// callbacks.
		return dl;
	}

	/// <summary>
	/// Builds sub-asset names from the first letter of the resource type and a zero-padded id.
	/// </summary>
	public class Path
	{
		internal static string GetFileName(ResourceType type, int id)
		{
			return GetFileNameHeader(type) + GetFileNameIndecies(id);
		}
		private static string GetFileNameHeader(ResourceType type)
		{
			// Takes the first letter of the enum name, lower-cased, plus an underscore: Tutorial
			// gives "t_", Other gives "o_".
			return type.ToString().ToLower().Substring(0, 1) + "_";
		}
		private static string GetFileNameIndecies(int id)
		{
			// Pads to at least six digits: 7 gives "000007" and 1234567 stays "1234567"; a
			// negative id such as -42 gives "-000042".
			return id.ToString("D6");
		}
	}
	StoryEventEnviroment enviroment;
	/// <summary>
	/// Returns a fresh clone when a template is stored, so changes to the returned object never
	/// reach the template; with no template it returns an empty new instance.
	/// </summary>
	public StoryEventEnviroment InstantiateEnviroment()
	{
		if(enviroment != null)
			return UnityEngine.Object.Instantiate(enviroment) as StoryEventEnviroment;
		return ScriptableObject.CreateInstance<StoryEventEnviroment>();
	}
	public string description = string.Empty;
	public List<Section> sections = new List<Section>();
	/// <summary>
	/// Locates an asset either by a Resources path or by a bundle path plus an optional asset name
	/// inside that bundle; AssetLoader prefers resourcesPath when it is set.
	/// </summary>
	[Serializable]
	public class AssetReference
	{
		public string resourcesPath = string.Empty;
		public string wwwPath = string.Empty;
		public string wwwName = string.Empty;
		
		public AssetReference(){}
		/// <summary>
		/// Only the three path strings are stored; the asset argument is not kept.
		/// </summary>
		public AssetReference(string resourcesPath, UnityEngine.Object asset, string wwwPath, string wwwName)
		{
			this.resourcesPath = resourcesPath;
			this.wwwPath = wwwPath;
			this.wwwName = wwwName;
		}
		/// <summary>
		/// Field-by-field copy, used by keyframe copy constructors so that a copied keyframe does
		/// not share its reference object with the source.
		/// </summary>
		public AssetReference(AssetReference copy)
		{
			resourcesPath = copy.resourcesPath;
			wwwPath = copy.wwwPath;
			wwwName = copy.wwwName;
		}
		public override string ToString()
		{
			return string.Format("[StoryEvent.AssetReferene]resourcesPath={0}, wwwPath={1}, wwwName={2}", resourcesPath, wwwPath, wwwName);
		}
	}
	[Serializable]
	public class Layer
	{
		public string name;
		public int depth;
	}
	/// <summary>
	/// A textured sprite in a named layer, driven by separate keyframe tracks for texture,
	/// position, size, UV, color and layer.
	/// </summary>
	[Serializable]
	public class Billboard
	{
		public int id = -1;
		public string name = "New Billboard";
		public string layer = "CharacterFront";
		public TextureEvent		textureEvent = new TextureEvent();
		public PositionEvent	positionEvent = new PositionEvent();
		public SizeEvent		sizeEvent = new SizeEvent();
		public UVEvent			uvEvent = new UVEvent();
		public ColorEvent		colorEvent = new ColorEvent();
		public LayerEvent		layerEvent = new LayerEvent();
		
		
		[Serializable]
		public class TextureKeyframe : StoryEventKeyframeBase
		{
			public AssetReference	texture = new AssetReference();
			/// <summary>
			/// Fallback size of 256 by 256 for the texture keyframe.
			/// </summary>
			public Vector2			defaultSize = new Vector2(256, 256);
			
			public TextureKeyframe(){}
			public TextureKeyframe(TextureKeyframe copy)
				: base(copy)
			{
				this.texture = new AssetReference(copy.texture);
				this.defaultSize = copy.defaultSize;
			}
			public TextureLoader CreateLoader()
			{
				return new TextureLoader(this);
			}
		}
		[Serializable]
		public class TextureEvent	:	IStoryEventEvent<TextureKeyframe>
		{
			[SerializeField]
			List<TextureKeyframe>	_keyframes = new List<TextureKeyframe>();
			
			public List<TextureKeyframe> keyframes
			{
				get{ return _keyframes; }
				set{ _keyframes = value; }
			}
		}
		[Serializable]
		public class PositionKeyframe : Vector3Keyframe
		{
			public bool usePrevPosition = false;
			public PositionKeyframe(){}
			public PositionKeyframe(PositionKeyframe copy)
				: base(copy)
			{
				this.usePrevPosition = copy.usePrevPosition;
			}
		}
		[Serializable]
		public class PositionEvent	:	IStoryEventEvent<PositionKeyframe>
		{
			[SerializeField]
			List<PositionKeyframe>	_keyframes = new List<PositionKeyframe>();
			
			public List<PositionKeyframe> keyframes
			{
				get{ return _keyframes; }
				set{ _keyframes = value; }
			}
		}
		[Serializable]
		public class ColorEvent	:	IStoryEventEvent<ColorKeyframe>
		{
			[SerializeField]
			List<ColorKeyframe>	_keyframes = new List<ColorKeyframe>();
			
			public List<ColorKeyframe> keyframes
			{
				get{ return _keyframes; }
				set{ _keyframes = value; }
			}
		}
		/// <summary>
		/// This nested class hides StoryEvent.ColorKeyframe inside Billboard, so
		/// Billboard.ColorEvent uses this start/end form and not the list-of-amounts form.
		/// </summary>
		[Serializable]
		public class ColorKeyframe : StoryEventKeyframeBase
		{
			public int length;
			public Color start = Color.white;
			public Color end = Color.white;
			
			public ColorKeyframe(){}
			public ColorKeyframe(ColorKeyframe copy)
				: base(copy)
			{
				this.length = copy.length;
				this.start = copy.start;
				this.end = copy.end;
			}
		}
		[Serializable]
		public class SizeEvent	:	IStoryEventEvent<Vector3Keyframe>
		{
			[SerializeField]
			List<Vector3Keyframe>	_keyframes = new List<Vector3Keyframe>();
			
			public List<Vector3Keyframe> keyframes
			{
				get{ return _keyframes; }
				set{ _keyframes = value; }
			}
		}
		[Serializable]
		public class UVEvent	:	IStoryEventEvent<RectKeyframe>
		{
			[SerializeField]
			List<RectKeyframe>	_keyframes = new List<RectKeyframe>();
			
			public List<RectKeyframe> keyframes
			{
				get{ return _keyframes; }
				set{ _keyframes = value; }
			}
		}
		[Serializable]
		public class LayerEvent	:	IStoryEventEvent<RectKeyframe>
		{
			[SerializeField]
			List<RectKeyframe>	_keyframes = new List<RectKeyframe>();
			
			public List<RectKeyframe> keyframes
			{
				get{ return _keyframes; }
				set{ _keyframes = value; }
			}
		}
		/// <summary>
		/// Starts loading in its constructor through AssetLoader; result is null until isDone is
		/// true, and also null if the loaded object is not a Texture2D.
		/// </summary>
		[Serializable]
		public class TextureLoader : AssetLoader<Texture2D>, IAsyncLoader<Texture2D>
		{
			public TextureLoader(TextureKeyframe key)
				: base(key.texture){}
			public Texture2D result{ get{ return _result as Texture2D; } }
			bool IAsyncLoader<Texture2D>.isDone
			{
				get{ return isDone; }
			}
			string IAsyncLoader<Texture2D>.error
			{
				get{ return error; }
			}
		}
	}
	/// <summary>
	/// Starts the load in its constructor and exposes progress through isDone and error; subclasses
	/// read the loaded object through _result.
	/// </summary>
	public class AssetLoader<T>	where T : UnityEngine.Object
	{
		/// <summary>
		/// Holds the loaded object; the Resources path stores it already cast with "as T", while
		/// the bundle path stores the untyped object.
		/// </summary>
		protected object	_result;
		bool	_isDone;
		string	_error = string.Empty;
		
		public AssetLoader(string resourcesPath, string wwwPath, string wwwName)
		{
			_Constructor(resourcesPath, wwwPath, wwwName);
		}
		public AssetLoader(AssetReference aref)
		{
			_Constructor(aref.resourcesPath, aref.wwwPath, aref.wwwName);
		}
		public bool isDone{ get{ return _isDone; } }
		public string error{ get{ return _error; } }
		/// <summary>
		/// If resourcesPath is set, the load is synchronous and isDone is true right after
		/// construction. Otherwise the wwwPath branch runs asynchronously. If both are empty,
		/// neither branch runs, so isDone stays false and the result stays null.
		/// </summary>
		void _Constructor(string resourcesPath, string wwwPath, string wwwName)
		{
			if(!string.IsNullOrEmpty(resourcesPath))
			{
				// Resources.Load returns null for a missing path, and "as T" gives null for a
				// wrong type; either way isDone is still set.
				_result = UnityEngine.Resources.Load(resourcesPath) as T;
				_isDone = true;
			}
			else if(!string.IsNullOrEmpty(wwwPath))
			{
				// The bundle extension is appended here, so wwwPath is stored without it; this
				// same extended string is used later to drop the cache.
				wwwPath += ".unity3d";
				LocalFile.AssetBundleCtl.Download(wwwPath
					, (assetBundle)=>
					{
						var ab = (AssetBundle)assetBundle;
						// With no asset name, every asset in the bundle is loaded in turn and
						// _result ends up holding the last one in GetAllAssetNames order.
						if(string.IsNullOrEmpty(wwwName))
						{
							string[] assetNames = ab.GetAllAssetNames();
							foreach(var assetName in assetNames)
							{
								_result = ab.LoadAsset(assetName);
							}
						}
						else
						{
							_result = AssetBundleCompatible.Load((AssetBundle)assetBundle, wwwName);
						}
						_isDone = true;
						// Releases the cached bundle once the asset has been pulled out of it; the
						// load above must come first.
						LocalFile.AssetBundleCtl.DestroyMemoryCache(wwwPath, false);
					}
					, (e)=>
					{
						// Errors also set isDone, so a poller has to check error as well as
						// isDone.
						_isDone = true;
						_error = LocalFile.ErrorCodeToString(e.code);
					}
				);
			}
		}
	}
	[Serializable]
	public class FloatKeyframe : StoryEventKeyframeBase
	{
		public float amount1;
		public float amount2;
		public float length;
		
		public FloatKeyframe(){}
		public FloatKeyframe(FloatKeyframe copy)
			: base(copy)
		{
			amount1 = copy.amount1;
			amount2 = copy.amount2;
			length = copy.length;
		}
	}
	/// <summary>
	/// Shared tween keyframe with an ease type, a loop type, a list of points and a length;
	/// position and size tracks use it.
	/// </summary>
	[Serializable]
	public class Vector3Keyframe : StoryEventKeyframeBase
	{
		public iTween.EaseType easeType = iTween.EaseType.linear;
		public iTween.LoopType loopType;
		public List<Vector3> amounts = new List<Vector3>();
		public float length;
		
		public Vector3Keyframe(){}
		public Vector3Keyframe(Vector3Keyframe copy)
			: base(copy)
		{
			loopType = copy.loopType;
			easeType = copy.easeType;
			// ConvertAll builds a new list, and Vector3 is a value type, so the copy's points are
			// independent of the source's; the Color and Rect variants below do the same.
			amounts = copy.amounts.ConvertAll(v => v);
			length = copy.length;
		}
	}
	[Serializable]
	public class ColorKeyframe : StoryEventKeyframeBase
	{
		public iTween.EaseType easeType = iTween.EaseType.linear;
		public iTween.LoopType loopType;
		public List<Color> amounts = new List<Color>();
		public float length;
		
		public ColorKeyframe(){}
		public ColorKeyframe(ColorKeyframe copy)
			: base(copy)
		{
			loopType = copy.loopType;
			easeType = copy.easeType;
			amounts = copy.amounts.ConvertAll(v => v);
			length = copy.length;
		}
	}
	[Serializable]
	public class RectKeyframe : StoryEventKeyframeBase
	{
		public iTween.EaseType easeType = iTween.EaseType.linear;
		public iTween.LoopType loopType;
		public List<Rect> amounts = new List<Rect>();
		public float length;
		
		public RectKeyframe(){}
		public RectKeyframe(RectKeyframe copy)
			: base(copy)
		{
			loopType = copy.loopType;
			easeType = copy.easeType;
			amounts = copy.amounts.ConvertAll(v => v);
			length = copy.length;
		}
	}
	/// <summary>
	/// An effect instance placed in a layer, with tracks for spawning, position, size and layer.
	/// </summary>
	[Serializable]
	public class GameEffect
	{
		public int id = -1;
		public string name = "New GameEffect";
		public string layer = "CharacterFront";
		public InstanceEvent	instanceEvent = new InstanceEvent();
		public PositionEvent	positionEvent = new PositionEvent();
		public SizeEvent		sizeEvent = new SizeEvent();
		public LayerEvent		layerEvent = new LayerEvent();
		
		
		[Serializable]
		public class InstanceKeyframe : StoryEventKeyframeBase
		{
			public CharaAnimEffect.ID	id = CharaAnimEffect.ID.Appear;
			public string action = string.Empty;
			public EffectInfo.BlendType blendType;
			
			public InstanceKeyframe(){}
			public InstanceKeyframe(InstanceKeyframe copy)
				: base(copy)
			{
				this.blendType = copy.blendType;
				this.id = copy.id;
				this.action = copy.action;
			}
		}
		[Serializable]
		public class InstanceEvent	:	IStoryEventEvent<InstanceKeyframe>
		{
			[SerializeField]
			List<InstanceKeyframe>	_keyframes = new List<InstanceKeyframe>();
			
			public List<InstanceKeyframe> keyframes
			{
				get{ return _keyframes; }
				set{ _keyframes = value; }
			}
		}
		[Serializable]
		public class PositionKeyframe : Vector3Keyframe
		{
			public bool usePrevPosition = false;
			public PositionKeyframe(){}
			public PositionKeyframe(PositionKeyframe copy)
				: base(copy)
			{
				this.usePrevPosition = copy.usePrevPosition;
			}
		}
		[Serializable]
		public class PositionEvent	:	IStoryEventEvent<PositionKeyframe>
		{
			[SerializeField]
			List<PositionKeyframe>	_keyframes = new List<PositionKeyframe>();
			
			public List<PositionKeyframe> keyframes
			{
				get{ return _keyframes; }
				set{ _keyframes = value; }
			}
		}
		[Serializable]
		public class SizeEvent	:	IStoryEventEvent<Vector3Keyframe>
		{
			[SerializeField]
			List<Vector3Keyframe>	_keyframes = new List<Vector3Keyframe>();
			
			public List<Vector3Keyframe> keyframes
			{
				get{ return _keyframes; }
				set{ _keyframes = value; }
			}
		}
		[Serializable]
		public class UVEvent	:	IStoryEventEvent<RectKeyframe>
		{
			[SerializeField]
			List<RectKeyframe>	_keyframes = new List<RectKeyframe>();
			
			public List<RectKeyframe> keyframes
			{
				get{ return _keyframes; }
				set{ _keyframes = value; }
			}
		}
		[Serializable]
		public class LayerEvent	:	IStoryEventEvent<RectKeyframe>
		{
			[SerializeField]
			List<RectKeyframe>	_keyframes = new List<RectKeyframe>();
			
			public List<RectKeyframe> keyframes
			{
				get{ return _keyframes; }
				set{ _keyframes = value; }
			}
		}
	}
	[Serializable]
	public class Background
	{
		public int id = -1;
		public string layer = "Background";
		public TextureEvent			textureEvent = new TextureEvent();
		public UVEvent				uvEvent = new UVEvent();
		public MetaInfo				metaInfo = new MetaInfo();
		
		/// <summary>
		/// Uses FindBestPriority to rank each track's keyframes by time, then returns the larger of
		/// the two results.
		/// </summary>
		internal int GetEndTime()
		{
			ListExtension.PriorityCaicuator<int, TextureKeyframe> local1 = _ => _.time;
			ListExtension.PriorityCaicuator<int, RectKeyframe> local2 = _ => _.time;
			int count_textureEvent = ListExtension.FindBestPriority(textureEvent.keyframes, local1, true);
			int count_uvEvent = ListExtension.FindBestPriority(uvEvent.keyframes, local2, true);
			return Mathf.Max(count_textureEvent, count_uvEvent);
		}
		
		/// <summary>
		/// Background texture change, either set at once or crossfaded over length.
		/// </summary>
		[Serializable]
		public class TextureKeyframe : StoryEventKeyframeBase
		{
			public EventType	type;
			public int			length;
			public AssetReference	texture = new AssetReference();
			
			public TextureKeyframe(){}
			public TextureKeyframe(TextureKeyframe copy)
				: base(copy)
			{
				this.type = copy.type;
				this.texture = new AssetReference(copy.texture);
				this.length = copy.length;
			}
			
			public TextureLoader CreateLoader()
			{
				return new TextureLoader(this);
			}
			public override string ToString()
			{
				return string.Format("[Background.TextureKeyframe] time:{0} type:{1}, texture:{2}, length:{3}", time, type, texture, length);
			}
			
			public enum EventType
			{
				Set,
				Crossfade,
			}
		}
		[Serializable]
		public class TextureEvent	:	IStoryEventEvent<TextureKeyframe>
		{
			[SerializeField]
			List<TextureKeyframe>	_keyframes = new List<TextureKeyframe>();
			
			public List<TextureKeyframe> keyframes
			{
				get{ return _keyframes; }
				set{ _keyframes = value; }
			}
		}
		[Serializable]
		public class UVEvent	:	IStoryEventEvent<RectKeyframe>
		{
			[SerializeField]
			List<RectKeyframe>	_keyframes = new List<RectKeyframe>();
			
			public List<RectKeyframe> keyframes
			{
				get{ return _keyframes; }
				set{ _keyframes = value; }
			}
		}
		[Serializable]
		public class MetaInfo
		{
			public Type	type;
			
			public enum Type
			{
				Background,
				Sky,
			}
		}
		[Serializable]
		public class TextureLoader : AssetLoader<Texture2D>, IAsyncLoader<Texture2D>
		{
			public TextureLoader(TextureKeyframe key)
				: base(key.texture){}
			public Texture2D result{ get{ return _result as Texture2D; } }
			bool IAsyncLoader<Texture2D>.isDone
			{
				get{ return isDone; }
			}
			string IAsyncLoader<Texture2D>.error
			{
				get{ return error; }
			}
		}
	}
	[Serializable]
	public class GameMap
	{
		public bool use;
		public int	id = -1;
	}
	[Serializable]
	public class Text
	{
		public MainEvent mainEvent = new MainEvent();
		
		/// <summary>
		/// Ranks the text keyframes by time through FindBestPriority and returns its result.
		/// </summary>
		internal int GetEndTime()
		{
			ListExtension.PriorityCaicuator<int, MainKeyframe> local = _ => _.time;
			return ListExtension.FindBestPriority(mainEvent.keyframes, local, true);
		}
		
		[Serializable]
		public class MainKeyframe : StoryEventKeyframeBase
		{
			public string name = string.Empty;
			public string text = string.Empty;
			public List<int> focusCommand = new List<int>();
			
			public MainKeyframe(){}
			public MainKeyframe(MainKeyframe copy)
				: base(copy)
			{
				this.name = copy.name;
				this.text = copy.text;
				// New list of ids, so editing the copy's focus set leaves the source unchanged.
				this.focusCommand = copy.focusCommand.ConvertAll(i=>i);
			}
			public bool IsFocus(StoryEvent.Character chara)
			{
				return IsFocus(chara.id);
			}
			/// <summary>
			/// Linear scan of focusCommand; an empty list means no character is in focus.
			/// </summary>
			public bool IsFocus(int eventCharacterUniqueId)
			{
				foreach(int i in focusCommand)
					if(i == eventCharacterUniqueId)
						return true;
				return false;
			}
		}
		[Serializable]
		public class MainEvent	:	IStoryEventEvent<MainKeyframe>
		{
			[SerializeField]
			List<MainKeyframe>	_keyframes = new List<MainKeyframe>();
			
			public List<MainKeyframe> keyframes
			{
				get{ return _keyframes; }
				set{ _keyframes = value; }
			}
		}
	}
	[Serializable]
	public class Progress	:	IStoryEventEvent<Progress.Keyframe>
	{
		[SerializeField]
		List<Keyframe>	_keyframes = new List<Keyframe>();
		
		public List<Keyframe> keyframes
		{
			get{ return _keyframes; }
			set{ _keyframes = value; }
		}
		/// <summary>
		/// Same time-based ranking as Text.GetEndTime, applied to the progress keyframes.
		/// </summary>
		internal int GetEndTime()
		{
			ListExtension.PriorityCaicuator<int, Keyframe> local = _ => _.time;
			return ListExtension.FindBestPriority(keyframes, local, true);
		}
		
		[Serializable]
		public class Keyframe : StoryEventKeyframeBase
		{
			public Mode modeOnContinues;
			public Mode modeOnExit = Mode.WaitUser;

			public bool dontSkip = false;

			public Keyframe(){}
			public Keyframe(Keyframe copy)
				: base(copy)
			{
				this.modeOnContinues = copy.modeOnContinues;
				this.modeOnExit = copy.modeOnExit;
				this.dontSkip = copy.dontSkip;
			}
			/// <summary>
			/// nextKey is the following keyframe, or null when this is the last one. The exit mode
			/// applies on the final tick before nextKey and for the whole last keyframe. Example: a
			/// key at 10 and a next key at 15 give modeOnExit at time 14 and modeOnContinues at
			/// times 10 to 13.
			/// </summary>
			public Mode GetMode(int time, Keyframe nextKey)
			{
				if(nextKey == null || time == nextKey.time - 1)
					return modeOnExit;
				return modeOnContinues;
			}
		}
		public enum Mode
		{
			Normal,
			WaitUser,
			Stop,
		}
	}
	/// <summary>
	/// One character on stage: its data path, a default anchor and height, face and position
	/// tracks, and its own Text track separate from the section's text.
	/// </summary>
	[Serializable]
	public class Character
	{
		[Serializable]
		public class FaceKeyframe : StoryEventKeyframeBase
		{
			public EventType	type;
			public int	characterId = -1;
			public int	length = 1;
			
			public FaceKeyframe(){}
			public FaceKeyframe(FaceKeyframe copy)
				: base(copy)
			{
				this.type = copy.type;
				this.characterId = copy.characterId;
				this.length = copy.length;
			}
			
			public enum EventType
			{
				Set,
				Crossfade,
				FadeIn,
				FadeOut,
			}
		}
		[Serializable]
		public class FaceEvent	:	IStoryEventEvent<FaceKeyframe>
		{
			[SerializeField]
			List<FaceKeyframe>	_keyframes = new List<FaceKeyframe>();
			
			public List<FaceKeyframe> keyframes
			{
				get{ return _keyframes; }
				set{ _keyframes = value; }
			}
		}
		[Serializable]
		public class DefaultPositionKeyframe : StoryEventKeyframeBase
		{
			public int		depth;
			public StoryEventCharacterPlayer.DefaultPosition	position = StoryEventCharacterPlayer.DefaultPosition.Center;
			public StoryEventCharacterPlayer.DefaultHeight		height = StoryEventCharacterPlayer.DefaultHeight.Middle;
			public Vector2 offset = Vector2.zero;
			public iTween.EaseType easeType = iTween.EaseType.linear;
			public float length = 1;
			
			public DefaultPositionKeyframe(){}
			public DefaultPositionKeyframe(DefaultPositionKeyframe copy)
				: base(copy)
			{
				this.position = copy.position;
				this.height = copy.height;
				this.offset = copy.offset;
				this.easeType = copy.easeType;
				this.length = copy.length;
				this.depth = copy.depth;
			}
		}
		[Serializable]
		public class DefaultPositionEvent	:	IStoryEventEvent<DefaultPositionKeyframe>
		{
			[SerializeField]
			List<DefaultPositionKeyframe>	_keyframes = new List<DefaultPositionKeyframe>();
			
			public List<DefaultPositionKeyframe> keyframes
			{
				get{ return _keyframes; }
				set{ _keyframes = value; }
			}
		}
		
		public int	id = -1;
		public string dataPath = string.Empty;
		public StoryEventCharacterPlayer.DefaultPosition defaultPosition = StoryEventCharacterPlayer.DefaultPosition.Center;
		public StoryEventCharacterPlayer.DefaultHeight defaultHeight= StoryEventCharacterPlayer.DefaultHeight.Middle;
		public FaceEvent faceEvent = new FaceEvent();
		public DefaultPositionEvent defaultPositionEvent = new DefaultPositionEvent();
		public Text text = new Text();
	}
	[Serializable]
	public class BGM
	{
		public MainEvent mainEvent = new MainEvent();
		
		[Serializable]
		public class MainKeyframe : StoryEventKeyframeBase
		{
			public EventType type;
			public int length = 0;
			public AssetReference audioClip = new AssetReference();
			[Range(0, 1)] public float volume = 1;
			
			public MainKeyframe(){}
			public MainKeyframe(MainKeyframe copy)
				: base(copy)
			{
				this.type = copy.type;
				// The AssetReference is copied, not shared, so editing the copy's clip path leaves
				// the source unchanged.
				this.audioClip = new AssetReference(copy.audioClip);
				this.volume = copy.volume;
				this.length = copy.length;
			}
			public AudioClipLoader CreateLoader()
			{
				return new AudioClipLoader(this);
			}
			public enum EventType
			{
				Play,
				Stop,
				Crossfade,
				FadeIn,
				FadeOut,
			}
		}
		[Serializable]
		public class MainEvent	:	IStoryEventEvent<MainKeyframe>
		{
			public EventType	type;
			[SerializeField]
			List<MainKeyframe>	_keyframes = new List<MainKeyframe>();
			
			public List<MainKeyframe> keyframes
			{
				get{ return _keyframes; }
				set{ _keyframes = value; }
			}
		}
		[Serializable]
		public class AudioClipLoader : AssetLoader<AudioClip>, IAsyncLoader<AudioClip>
		{
			public AudioClipLoader(MainKeyframe key)
				: base(key.audioClip){}
			public AudioClip result{ get{ return _result as AudioClip; } }
			bool IAsyncLoader<AudioClip>.isDone
			{
				get{ return isDone; }
			}
			string IAsyncLoader<AudioClip>.error
			{
				get{ return error; }
			}
		}
	}
	[Serializable]
	public class Sound
	{
		public int		id;
		public MainEvent	mainEvent = new MainEvent();
		
		[Serializable]
		public class MainKeyframe : StoryEventKeyframeBase
		{
			public EventType type;
			public int length = 0;
			public AssetReference audioClip = new AssetReference();
			[Range(0, 1)] public float volume = 1;
			/// <summary>
			/// A single stored option makes Loop and OneShot mutually exclusive; the two bool
			/// properties below read and write this one field.
			/// </summary>
			[SerializeField]
			Option option;
			
			public MainKeyframe(){}
			public MainKeyframe(MainKeyframe copy)
				: base(copy)
			{
				this.type = copy.type;
				this.audioClip = new AssetReference(copy.audioClip);
				this.volume = copy.volume;
				this.length = copy.length;
				this.option = copy.option;
			}
			/// <summary>
			/// Setting true always switches to Loop, replacing OneShot. Setting false clears only a
			/// current Loop, so with OneShot set, Loop = false leaves OneShot in place.
			/// </summary>
			public bool Loop
			{
				get{ return option == Option.Loop; }
				set
				{
					if(value)
						option = Option.Loop;
					else if(option == Option.Loop)
						option = Option.None;
				}
			}
			public bool OneShot
			{
				get{ return option == Option.OneShot; }
				set
				{
					if(value)
						option = Option.OneShot;
					else if(option == Option.OneShot)
						option = Option.None;
				}
			}
			public AudioClipLoader CreateLoader()
			{
				return new AudioClipLoader(this);
			}
			public enum EventType
			{
				Play,
				Stop,
				FadeIn,
				FadeOut,
			}
			public enum Option
			{
				None,
				Loop,
				OneShot,
			}
		}
		[Serializable]
		public class MainEvent	:	IStoryEventEvent<MainKeyframe>
		{
			[SerializeField]
			List<MainKeyframe>	_keyframes = new List<MainKeyframe>();
			
			public List<MainKeyframe> keyframes
			{
				get{ return _keyframes; }
				set{ _keyframes = value; }
			}
		}
		public class AudioClipLoader : AssetLoader<AudioClip>, IAsyncLoader<AudioClip>
		{
			public AudioClipLoader(MainKeyframe key)
				: base(key.audioClip)
			{}
			public AudioClip result{ get{ return _result as AudioClip; } }
			bool IAsyncLoader<AudioClip>.isDone
			{
				get{ return isDone; }
			}
			string IAsyncLoader<AudioClip>.error
			{
				get{ return error; }
			}
		}
	}
	[Serializable]
	public class CameraAct
	{
		public ShakeEvent shakeEvent = new ShakeEvent();
		public FadeEvent fadeEvent = new FadeEvent();
		
		[Serializable]
		public class ShakeKeyframe : StoryEventKeyframeBase
		{
			public Type type = Type.Stop;
			public Path path = Path.Vertical;
			public Strength strength = Strength.Small;
			public float length = 0;
			
			public ShakeKeyframe(){}
			public ShakeKeyframe(ShakeKeyframe copy)
				: base(copy)
			{
				this.type = copy.type;
				this.path = copy.path;
				this.strength = copy.strength;
				this.length = copy.length;
			}
			/// <summary>
			/// Direction comes from path and is scaled by strength. Example: All with Middle gives
			/// (10, 10, 0). A Custom path leaves the zero vector, and a Custom strength leaves the
			/// direction unscaled.
			/// </summary>
			public Vector3 GetITweenAmount()
			{
				Vector3 ret = new Vector3();
				switch(path)
				{
				case Path.Horizontal:
					ret = new Vector3(1, 0, 0);
					break;
				case Path.Vertical:
					ret = new Vector3(0, 1, 0);
					break;
				case Path.All:
					ret = new Vector3(1, 1, 0);
					break;
				}
				switch(strength)
				{
				case Strength.Small:
					ret *= 5;
					break;
				case Strength.Middle:
					ret *= 10;
					break;
				case Strength.Large:
					ret *= 20;
					break;
				}
				return ret;
			}
			public enum Path
			{
				Custom,
				Vertical,
				Horizontal,
				All,
			}
			public enum Strength
			{
				Custom,
				Small,
				Middle,
				Large,
			}
			public enum Type
			{
				Keep,
				Damping,
				Stop,
			}
		}
		[Serializable]
		public class ShakeEvent	:	IStoryEventEvent<ShakeKeyframe>
		{
			[SerializeField]
			List<ShakeKeyframe>	_keyframes = new List<ShakeKeyframe>();
			
			public List<ShakeKeyframe> keyframes
			{
				get{ return _keyframes; }
				set{ _keyframes = value; }
			}
		}
		[Serializable]
		public class FadeKeyframe : StoryEventKeyframeBase
		{
			public Type type;
			public Color color = Color.black;
			public float length = 0;
			
			public FadeKeyframe(){}
			public FadeKeyframe(FadeKeyframe copy)
				: base(copy)
			{
				this.type = copy.type;
				this.color = copy.color;
				this.length = copy.length;
			}
			public enum Type
			{
				FadeIn,
				FadeOut,
				FadeTo,
			}
		}
		[Serializable]
		public class FadeEvent	:	IStoryEventEvent<FadeKeyframe>
		{
			/// <summary>
			/// Starting fade color is white with zero alpha.
			/// </summary>
			public Color startColor = new Color(1, 1, 1, 0);
			[SerializeField]
			List<FadeKeyframe>	_keyframes = new List<FadeKeyframe>();
			
			public List<FadeKeyframe> keyframes
			{
				get{ return _keyframes; }
				set{ _keyframes = value; }
			}
		}
	}
	/// <summary>
	/// One scene segment. Its end time is a stored field and is not computed from its tracks,
	/// unlike the GetEndTime methods of Background, Text and Progress.
	/// </summary>
	[Serializable]
	public class Section
	{
		public int	endTime;
		public string	name = string.Empty;
		public List<Background> backgrounds = new List<Background>();
		public Text text = new Text();
		public Progress progress = new Progress();
		public List<Character> characters = new List<Character>();
		public BGM bgm = new BGM();
		public List<Sound>	sounds = new List<Sound>();
		public CameraAct camera = new CameraAct();
		public List<Billboard> billboards = new List<Billboard>();
		public List<GameEffect> gameEffects = new List<GameEffect>();
		public GameMap gameMap = new GameMap();
		public Exit onExit = new Exit();
		
		public int GetEndTime()
		{
			return endTime;
		}
		
		[Serializable]
		public class Exit
		{
			/// <summary>
			/// What happens when the section ends; the default waits on a fade to black.
			/// </summary>
			public Mode mode = Mode.WaitBlackOut;
			
			public enum Mode
			{
				InstantExit,
				WhiteOut,
				BlackOut,
				WaitWhiteOut,
				WaitBlackOut,
			}
		}
	}
}
