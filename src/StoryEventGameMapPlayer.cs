/*
 * Loads a game map into a story event and keeps its effects animated and depth-sorted while the
 * story plays. Preload looks up the map info for the current section's map id and wraps it in a
 * MapLoaderAdaptor. It then runs a MapLoader, which fills this component's roots, prefabs and the
 * mapEffects and mapObjSorts lists through the adaptor. Once the owning StoryEventPlayer is in the
 * Playing phase, FixedUpdate ticks environment and one-shot effects, then restacks the Z depth of
 * effects and sortable map objects by their Y position. Unload releases the loader's content when
 * a loader was created.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マップ再生プレイヤー.
/// </summary>
public class StoryEventGameMapPlayer : MonoBehaviour, IStoryEventPlayer
{
	/// <summary>
	/// マップ毎に可変なものをまとめて保持しているクラス.
	/// </summary>
	public class MapLoaderAdaptor : MapLoader.IDestinationAdaptor
	{
		/// <summary>
		/// Owning story player; the map id is read through its current section.
		/// </summary>
		private StoryEventPlayer player;

		private StoryEventGameMapPlayer gmp;

		private MapInfo mMapInfo;

		/// <summary>
		/// Keeps references rather than copies, so every property below reads the owner's current
		/// fields and section at the time of access.
		/// </summary>
		internal MapLoaderAdaptor(StoryEventGameMapPlayer gmp, StoryEventPlayer player, MapInfo mapInfo)
		{
			this.player = player;
			this.gmp = gmp;
			this.mMapInfo = mapInfo;
		}

		public MapLoader.DriverType driverType
		{
			get
			{
				return MapLoader.DriverType.StoryEvent;
			}
		}

		/// <summary>
		/// Returns null here, as do enemySetData and prevMapBgId's -1, so the loader is given no
		/// previous map state; the prevMapBgId setter discards whatever is written to it.
		/// </summary>
		public MapLoader.IDestinationAdaptor prevAdaptor
		{
			get
			{
				return null;
			}
		}

		public GlobalObject go
		{
			get
			{
				return GlobalObject.instance;
			}
		}

		/// <summary>
		/// Read live at each access, so it follows CurrentSection if the player switches sections.
		/// </summary>
		public int mapId
		{
			get
			{
				return player.CurrentSection.gameMap.id;
			}
		}

		public int prevMapBgId
		{
			get
			{
				return -1;
			}
			set
			{
			}
		}

		public MapInfo mapInfo
		{
			get
			{
				return mMapInfo;
			}
		}

		public EnemySetData enemySetData
		{
			get
			{
				return null;
			}
		}

		public Map map
		{
			get
			{
				return gmp.map;
			}
		}
		public GameObject charaAnimEffectPrefab
		{
			get
			{
				return gmp.charaAnimEffectPrefab;
			}
		}

		public Transform charaRoot
		{
			get
			{
				return gmp.charaRoot;
			}
		}

		public Transform mapInCharaRoot
		{
			get
			{
				return gmp.mapInCharaRoot;
			}
		}

		public GameObject mapObjSortPrefab
		{
			get
			{
				return gmp.mapObjSortPrefab;
			}
		}

		/// <summary>
		/// The setter writes through to the owner, so a list the loader assigns becomes the one
		/// that FixedUpdateMapEffects iterates.
		/// </summary>
		public List<EnvEffect> mapEffects
		{
			get
			{
				return gmp.mapEffects;
			}
			set
			{
				gmp.mapEffects = value;
			}
		}

		public List<MapObjSort> mapObjSorts
		{
			get
			{
				return gmp.mapObjSorts;
			}
			set
			{
				gmp.mapObjSorts = value;
			}
		}

		public Transform blendEffectUnderRoot
		{
			get
			{
				return gmp.blendEffectUnderRoot;
			}
		}

		public Transform additiveEffectUnderRoot
		{
			get
			{
				return gmp.additiveEffectUnderRoot;
			}
		}

		public Transform blendEffectOverRoot
		{
			get
			{
				return gmp.blendEffectOverRoot;
			}
		}

		public Transform additiveEffectOverRoot
		{
			get
			{
				return gmp.additiveEffectOverRoot;
			}
		}

		public GameObject mapEffBlendPrefab
		{
			get
			{
				return gmp.mapEffBlendPrefab;
			}
		}

		public GameObject mapEffAdditivePrefab
		{
			get
			{
				return gmp.mapEffAdditivePrefab;
			}
		}

		public GameObject mapEffSubtractionPrefab
		{
			get
			{
				return gmp.mapEffSubtractionPrefab;
			}
		}

		/// <summary>
		/// Forwards to the owner's queue, so effects created during loading get the same deferred
		/// insertion as runtime ones.
		/// </summary>
		public void AddEffect(EffectBase effect)
		{
			gmp.AddEffect(effect);
		}

		public Transform mapEffectBackRoot
		{
			get
			{
				return gmp.mapEffectBackRoot;
			}
		}

		public Transform mapEffectFloorRoot
		{
			get
			{
				return gmp.mapEffectFloorRoot;
			}
		}

		public Transform mapEffectFrontRoot
		{
			get
			{
				return gmp.mapEffectFrontRoot;
			}
		}

		public GameObject mapEffectPrefab
		{
			get
			{
				return gmp.mapEffectPrefab;
			}
		}
	}

	/// <summary>
	/// Set by Preload; until then FixedUpdate does nothing.
	/// </summary>
	private StoryEventPlayer player;

	[SerializeField]
	private Transform root;

	[SerializeField]
	private Transform mapEffectBackRoot;

	[SerializeField]
	private Transform mapEffectFloorRoot;

	[SerializeField]
	private Transform mapEffectFrontRoot;

	[SerializeField]
	private Transform charaRoot;

	[SerializeField]
	private Transform mapInCharaRoot;

	[SerializeField]
	private GameObject mapEffectPrefab;

	[SerializeField]
	private GameObject mapObjSortPrefab;

	public Transform blendEffectUnderRoot;

	public Transform additiveEffectUnderRoot;

	public Transform blendEffectOverRoot;

	public Transform additiveEffectOverRoot;

	public GameObject mapEffBlendPrefab;

	public GameObject mapEffAdditivePrefab;

	public GameObject mapEffSubtractionPrefab;

	public GameObject charaAnimEffectPrefab;

	public Map map;

	/// <summary>
	/// Created only when the section uses a map and its info loaded; it stays null otherwise, which
	/// Unload checks.
	/// </summary>
	private MapLoader mapLoder;

	private List<EffectBase> effects = new List<EffectBase>();

	/// <summary>
	/// Effects added through AddEffect wait here and are merged into effects only after the update
	/// loop, so adding during an effect's MyUpdate does not change the list being enumerated.
	/// </summary>
	private List<EffectBase> newEffects = new List<EffectBase>();

	/// <summary>
	/// Z spacing between consecutive sorted objects; see the depth formula in
	/// FixedUpdateMapEffects.
	/// </summary>
	public float mapItemOffset = 10f;

	private List<EnvEffect> mapEffects = new List<EnvEffect>();

	private List<MapObjSort> mapObjSorts = new List<MapObjSort>();

	/// <summary>
	/// Always true, so the map never holds back the story's progress.
	/// </summary>
	public bool isDone
	{
		get
		{
			return true;
		}
	}

	public IEnumerator Preload(StoryEventPlayer player)
	{
		this.player = player;
		GlobalObject go = GlobalObject.instance;
		// The map texture is hidden first, so a section without a map leaves it invisible after
		// the early exit.
		this.map.mapUiTexture.alpha = 0f;
		if (!player.CurrentSection.gameMap.use)
		{
			yield break;
		}
		this.map.mapUiTexture.alpha = 1f;
		this.map.mapId = player.CurrentSection.gameMap.id;
		MapInfo mapInfos = null;
		yield return base.StartCoroutine(go.LoadMapInfo(this.map.mapId, delegate(MapInfo x)
		{
			mapInfos = x;
		}));
		// A missing map id leaves mapInfos null. The exception is routed through the player's
		// error reporting, which records and rethrows it, so the loader is never built with null
		// info.
		player.CatchException(delegate
		{
			if (mapInfos == null)
			{
				throw new System.Exception("[StoryEventGameMapPlayer.Preload] MapInfoの読み込みに失敗. 原因:MapIDに対応するデータが見つからない MapID:" + this.map.mapId);
			}
		});
		this.mapLoder = new MapLoader(new MapLoaderAdaptor(this, player, mapInfos));
		yield return base.StartCoroutine(this.mapLoder.Load(this));
		// Objects the loader created under root are moved onto this component's layer so that the
		// story camera renders them.
		this.root.gameObject.SetLayerRecursively(base.gameObject.layer);
	}

	public void Unload(StoryEventPlayer player)
	{
		if (this.mapLoder != null)
		{
			this.mapLoder.Unload();
		}
	}

	/// <summary>
	/// The map needs no per-frame script, wait or skip handling; its animation runs in FixedUpdate
	/// instead.
	/// </summary>
	public void Process(StoryEventPlayer player)
	{
	}

	public void OnProgress(StoryEventPlayer player)
	{
	}

	public void OnWait(StoryEventPlayer player)
	{
	}

	public void OnSkip(StoryEventPlayer player)
	{
	}

	public void ForceSkip()
	{
	}

	private void FixedUpdate()
	{
		if (this.player == null)
		{
			return;
		}
		// Effects freeze in every phase but Playing, including while the player is still loading
		// or unloading.
		if (this.player.phase != StoryEventPlayer.Phase.Playing)
		{
			return;
		}
		this.FixedUpdateMapEffects();
	}

	private void FixedUpdateMapEffects()
	{
		foreach (EnvEffect mapEffect in this.mapEffects)
		{
			mapEffect.MyFixedUpdate();
		}
		// Finished effects are collected and removed after the loop, because removing from effects
		// while enumerating it would throw.
		List<EffectBase> removedEffects = new List<EffectBase>();
		foreach (EffectBase effect in this.effects)
		{
			bool isRunning = effect.MyUpdate();
			// Only effects flagged isAutoRemove are destroyed when MyUpdate reports they stopped;
			// the others stay and keep being updated.
			if (effect.isAutoRemove && !isRunning)
			{
				removedEffects.Add(effect);
				UnityEngine.Object.DestroyObject(effect.gameObject);
			}
		}
		foreach (EffectBase effect in removedEffects)
		{
			this.effects.Remove(effect);
		}
		this.effects.AddRange(this.newEffects);
		this.newEffects.Clear();
		int sortIndex = 0;
		List<Manager.SortObject> sortObjects = new List<Manager.SortObject>();
		// Positions are reset from mapPosition with Y flipped before the sort keys are read, so
		// sorting uses the current map position rather than last frame's.
		foreach (MapObjSort mapObjSort in this.mapObjSorts)
		{
			mapObjSort.transform.localPosition = mapObjSort.mapPosition.FlipY();
		}
		foreach (EffectBase effect in this.effects)
		{
			// The sort key is the Y position minus a per-object offset, so that objects with a
			// different footprint sort by their base line rather than their pivot.
			sortObjects.Add(new Manager.SortObject(sortIndex++, effect.transform.localPosition.y - effect.sortDeltaY, effect.transform));
		}
		foreach (MapObjSort mapObjSort in this.mapObjSorts)
		{
			sortObjects.Add(new Manager.SortObject(sortIndex++, mapObjSort.transform.localPosition.y - mapObjSort.baseLine, mapObjSort.transform));
		}
		sortObjects.Sort(new Manager.CompareSortObject());
		for (int i = 0; i < sortObjects.Count; i++)
		{
			Manager.SortObject sortObject = sortObjects[i];
			// Z is assigned by sorted index. With 3 objects and mapItemOffset 10, index 0 gets
			// -5-(2*10)=-25, index 1 gets -15, and index 2, the last sorted, gets -5.
			sortObject.transform.localPosition = sortObject.transform.localPosition.SetZ(-5f - (float)(sortObjects.Count - 1 - i) * this.mapItemOffset);
		}
	}

	/// <summary>
	/// Null effects are ignored; others are queued in newEffects until the next FixedUpdate merges
	/// them.
	/// </summary>
	public void AddEffect(EffectBase effect)
	{
		if (effect == null)
		{
			return;
		}
		this.newEffects.Add(effect);
	}
}
