/*
 * Loads a map into the destination described by an IDestinationAdaptor, and creates and removes
 * the objects that belong to it. Load runs as a coroutine: it initializes the map from its info
 * and background info, reloads textures only when the background changes, then compares the old
 * and new object and effect lists to drop cache entries that are no longer needed, and finally
 * builds sort objects and environment effects. The CreateCharaAnimEffect overloads all lead to one
 * that instantiates the effect, sets its atlas and action, and registers it with the adaptor.
 * Flash and Unload destroy what loading created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class MapLoader
{
    public enum DriverType
    {
        Main,
        StoryEvent,
    }

    /// <summary>
    /// Gives the loader everything it reads or writes about the destination: map identity and data,
    /// prefabs, scene roots and effect lists. Load both reads and writes prevMapBgId, so a later
    /// load with the same background skips reloading textures.
    /// </summary>
    public interface IDestinationAdaptor
    {
        DriverType driverType { get; }

        IDestinationAdaptor prevAdaptor { get; }

        GlobalObject go { get; }
        int mapId { get; }

        // 現在のstoryIdから参照
        MapInfo mapInfo { get; }
        EnemySetData enemySetData { get; }

        Map map { get; }
        int prevMapBgId { get; set; }
        Transform charaRoot { get; }
        GameObject charaAnimEffectPrefab { get; }
        Transform mapInCharaRoot { get; }
        GameObject mapObjSortPrefab { get; }

        List<EnvEffect> mapEffects { get; set; }

        List<MapObjSort> mapObjSorts { get; set; }

        Transform blendEffectUnderRoot { get; }
        Transform additiveEffectUnderRoot { get; }
        Transform blendEffectOverRoot { get; }
        Transform additiveEffectOverRoot { get; }

        GameObject mapEffBlendPrefab { get; }
        GameObject mapEffAdditivePrefab { get; }
        GameObject mapEffSubtractionPrefab { get; }

        Transform mapEffectBackRoot { get; }
        Transform mapEffectFloorRoot { get; }
        Transform mapEffectFrontRoot { get; }
        GameObject mapEffectPrefab { get; }

        void AddEffect(EffectBase effect);
    }

    private IDestinationAdaptor adaptor;

    public MapLoader(IDestinationAdaptor adaptor)
    {
        this.adaptor = adaptor;
    }

    private MapLoader prevMapLoader;

    /// <summary>
    /// True only when a previous loader exists and targets the same mapId as this one.
    /// </summary>
    private bool loadAsFlyweight
    {
        get
        {
            return (this.prevMapLoader != null) && (this.prevMapLoader.adaptor.mapId == this.adaptor.mapId);
        }
    }

    /// <summary>
    /// Must be started with StartCoroutine; each nested step is started on the same coroutineRunner
    /// and awaited in turn. Throws when mapInfo or the loaded MapBgInfo is null.
    /// </summary>
    public IEnumerator Load(MonoBehaviour coroutineRunner)
    {
        adaptor.map.mapId = adaptor.mapId;

        MapInfo mapInfo = adaptor.mapInfo;
        if (mapInfo == null)
            throw new NullReferenceException("MapLoader is not support Null Map.");

        // 次の情報が生成される前に取得しておき差分を求める
        List<MapObj> oldMapObjList = new List<MapObj>(adaptor.map.mapObjList);
        List<EnvEff> oldMapEnvEffectList = new List<EnvEff>(adaptor.map.mapEffList);

        MapBgInfo mapBgInfo = null;
        // The callback assigns mapBgInfo. If it never delivers a value, mapBgInfo stays null and
        // the throw below is reached.
        yield return coroutineRunner.StartCoroutine(adaptor.go.LoadMapBgInfo(mapInfo.mapBgId, x => mapBgInfo = x));
        if (mapBgInfo == null)
            throw new NullReferenceException("MapLoader is not support Null MapBgInfo.");

        try
        {
            adaptor.map.Init(mapInfo, mapBgInfo, adaptor.enemySetData, adaptor.driverType);
        }
        catch (Exception) { throw; }

        // For example, if the previous background id is 3 and the new one is 3, textures are kept;
        // if the new one is 4, UpdateTexture is awaited.
        if (adaptor.prevMapBgId != adaptor.mapInfo.mapBgId)
        {
            //texture群を読み込む
            yield return coroutineRunner.StartCoroutine(adaptor.map.UpdateTexture());
        }

        adaptor.prevMapBgId = adaptor.mapInfo.mapBgId;

		// Checked once per frame until the unload finishes, so the comparison below starts after
		// it is done.
		AsyncOperation aop = Resources.UnloadUnusedAssets();
		while(!aop.isDone)
		{
			yield return null;
		}

        List<MapObj> nextMapObjList = new List<MapObj>(adaptor.map.mapObjList);
        Dictionary<int, GlobalObject.CacheMapObject> removeObjList = new Dictionary<int, GlobalObject.CacheMapObject>();
        Dictionary<int, GlobalObject.CacheMapObject> removeEffList = new Dictionary<int, GlobalObject.CacheMapObject>();
        foreach (MapObj obj in oldMapObjList)
        {
            // Entries match on both mapObjId and isEffect, so an object and an effect that share
            // an id count as different entries. An entry is queued only if it is missing from the
            // new map and still has a cache entry.
            MapObj target = nextMapObjList.Find(x => (x.mapObjId == obj.mapObjId) && (x.isEffect == obj.isEffect));
            if (target != null)
                continue;

            GlobalObject.CacheMapObject removeTarget = adaptor.go.cacheMapObjects.Find(x => (x.mapObjId == obj.mapObjId) && (x.isEffect == obj.isEffect));
            if (removeTarget == null)
                continue;

            if (obj.isEffect)
            {
                // The ContainsKey guard keeps Add from throwing when the old list repeats an id.
                if (!removeEffList.ContainsKey(obj.mapObjId))
                    removeEffList.Add(obj.mapObjId, removeTarget);
            }
            else
            {
                if (!removeObjList.ContainsKey(obj.mapObjId))
                    removeObjList.Add(obj.mapObjId, removeTarget);
            }
        }

        List<EnvEff> nextMapEnvEffectList = new List<EnvEff>(adaptor.map.mapEffList);
        foreach (EnvEff eff in oldMapEnvEffectList)
        {
            // Environment effects match on id alone, and their cache entries go into
            // removeObjList, so the loop below also destroys their EnvEffect instances.
            EnvEff target = nextMapEnvEffectList.Find(x => (x.mapObjId == eff.mapObjId));
            if (target != null)
                continue;

            GlobalObject.CacheMapObject removeTarget = adaptor.go.cacheMapObjects.Find(x => (x.mapObjId == eff.mapObjId));
            if (removeTarget == null)
                continue;

            if (!removeObjList.ContainsKey(eff.mapObjId))
                removeObjList.Add(eff.mapObjId, removeTarget);
        }

        foreach (GlobalObject.CacheMapObject obj in removeObjList.Values)
        {
            if (obj == null)
                continue;

            // FindAll returns a separate list, which allows removing items from mapEffects inside
            // the loop. The scene instances are destroyed before the cache entry is cleared.
            List<EnvEffect> envEffects = adaptor.mapEffects.FindAll(x => (x.envEff.mapObjId == obj.mapObjId));
            foreach (EnvEffect mapEffect in envEffects)
            {
                GameObject.DestroyObject(mapEffect.gameObject);
                adaptor.mapEffects.Remove(mapEffect);
            }

            obj.Clear();
            adaptor.go.cacheMapObjects.Remove(obj);
        }

        // For effect-type map objects only the cache entry is cleared and dropped; no EnvEffect
        // instances are destroyed.
        foreach (GlobalObject.CacheMapObject obj in removeEffList.Values)
        {
            if (obj == null)
                continue;
            
            obj.Clear();
            adaptor.go.cacheMapObjects.Remove(obj);
        }
        // Sort objects are built first and environment effects second, and each step is awaited
        // before the next starts.
        yield return coroutineRunner.StartCoroutine(CreateMapObjSorts(coroutineRunner));
        yield return coroutineRunner.StartCoroutine(CreateEnvEffects(coroutineRunner));
    }

    /// <summary>
    /// These overloads fill in defaults: white colour, a null action that is resolved later to the
    /// first animation action, and a baseLine of 50.
    /// </summary>
    public CharaAnimEffect CreateCharaAnimEffect(Vector3 position, int id, float baseLine = 50)
    {
        return this.CreateCharaAnimEffect(position, id, Color.white, null, baseLine);
    }

    public CharaAnimEffect CreateCharaAnimEffect(Vector3 position, int id, Color color, float baseLine = 50)
    {
        return this.CreateCharaAnimEffect(position, id, color, null, baseLine);
    }

    public CharaAnimEffect CreateCharaAnimEffect(Vector3 position, int id, string action, float baseLine = 50)
    {
        return this.CreateCharaAnimEffect(position, id, Color.white, action, baseLine);
    }

    /// <summary>
    /// Returns null when there is no EffectInfo for the id. Under and Over use the blend root for
    /// Blend and the additive root for any other blend type; every other layer type uses
    /// mapInCharaRoot. For example, Over with Sub goes under additiveEffectOverRoot.
    /// </summary>
    public CharaAnimEffect CreateCharaAnimEffect(Vector3 position, int id, Color color, string action, float baseLine = 50)
    {
        EffectInfo info = this.adaptor.go.GetEffectCharaInfo(id);
        if (info == null)
            return null;

        Transform parent;
        if (info.layerType == EffectInfo.LayerType.Under)
            parent = (info.blendType == EffectInfo.BlendType.Blend) ? this.adaptor.blendEffectUnderRoot : this.adaptor.additiveEffectUnderRoot;
        else if (info.layerType == EffectInfo.LayerType.Over)
            parent = (info.blendType == EffectInfo.BlendType.Blend) ? this.adaptor.blendEffectOverRoot : this.adaptor.additiveEffectOverRoot;
        else
            parent = this.adaptor.mapInCharaRoot;

        GameObject prefab = this.adaptor.charaAnimEffectPrefab;

        return this.CreateCharaAnimEffect(position, id, color, action, prefab, parent, baseLine);
    }

    /// <summary>
    /// Does not require an EffectInfo up front; when none exists, the atlas is left as the prefab
    /// set it.
    /// </summary>
    public CharaAnimEffect CreateCharaAnimEffect(Vector3 position, int id, Color color, string action, GameObject prefab, Transform parent, float baseLine)
    {
        CharaAnimEffect effect = GameObjectExtension.Instantiate<CharaAnimEffect>(prefab, parent, position.FlipY());
        // The layer is taken from mapInCharaRoot and applied to all children, whatever parent was
        // chosen.
        effect.gameObject.SetLayerRecursively(this.adaptor.mapInCharaRoot.gameObject.layer);

        if (effect.sprite != null)
        {
            EffectInfo info = this.adaptor.go.GetEffectCharaInfo(id);
            if (info != null)
            {
                switch (info.blendType)
                {
                    case EffectInfo.BlendType.Blend:
                        effect.sprite.atlas = this.adaptor.go.atlasBlend;
                        break;
                    case EffectInfo.BlendType.Add:
                        effect.sprite.atlas = this.adaptor.go.atlasAdditive;
                        break;
                    case EffectInfo.BlendType.Sub:
                        effect.sprite.atlas = this.adaptor.go.atlasSubtraction;
                        break;
                    // Blend types not listed here fall back to the subtraction atlas.
                    default:
                        effect.sprite.atlas = this.adaptor.go.atlasSubtraction;
                        break;
                }
            }
        }

        // A null action becomes the first action in the effect's animation data. If that data is
        // missing, null is passed on to Init.
        if (action == null)
        {
            CharaAnim2 moveData = this.adaptor.go.GetEffectCharaAnim2(id);
            if (moveData != null)
                action = moveData.actions[0].name;
        }

        effect.Init(id, action, color, baseLine, CharaAnimEffect.Usage.MapEffect);

        // Registering the effect hands it to the adaptor, which stores it as the destination
        // decides.
        this.adaptor.AddEffect(effect);

        return effect;
    }

    /// <summary>
    /// Returns null when there is no EffectInfo. Single effects get the prefab for their blend
    /// type, with subtraction as the fallback; all others share charaAnimEffectPrefab.
    /// </summary>
    private GameObject GetCharaAnimEffectPrefab(int id)
    {
        GameObject prefab;
        EffectInfo info = this.adaptor.go.GetEffectCharaInfo(id);
        if (info == null)
            return null;
        if (info.isSingle)
        {
            switch (info.blendType)
            {
                case EffectInfo.BlendType.Blend:
                    prefab = this.adaptor.mapEffBlendPrefab;
                    break;
                case EffectInfo.BlendType.Add:
                    prefab = this.adaptor.mapEffAdditivePrefab;
                    break;
                case EffectInfo.BlendType.Sub:
                    prefab = this.adaptor.mapEffSubtractionPrefab;
                    break;
                default:
                    prefab = this.adaptor.mapEffSubtractionPrefab;
                    break;
            }
        }
        else
        {
            prefab = this.adaptor.charaAnimEffectPrefab;
        }

        return prefab;
    }

    /// <summary>
    /// Destroys only the sort objects. Cache entries, environment effects and textures stay in
    /// place, unlike with Unload.
    /// </summary>
    public void Flash()
    {
        foreach (MapObjSort objSort in this.adaptor.mapObjSorts)
        {
            GameObject.DestroyObject(objSort.gameObject);
        }
        this.adaptor.mapObjSorts.Clear();
    }

    public void Unload()
    {
        foreach (MapObjSort objSort in this.adaptor.mapObjSorts)
        {
            GameObject.DestroyObject(objSort.gameObject);
        }
        this.adaptor.mapObjSorts.Clear();

        // Each cache entry is cleared before the list is emptied.
        foreach (GlobalObject.CacheMapObject obj in this.adaptor.go.cacheMapObjects)
        {
            obj.Clear();
        }
        this.adaptor.go.cacheMapObjects.Clear();
        
        foreach (EnvEffect mapEffect in this.adaptor.mapEffects)
        {
            GameObject.DestroyObject(mapEffect.gameObject);
        }
        this.adaptor.mapEffects.Clear();

        // Textures are unloaded last, after every object and effect using them has been destroyed.
        this.adaptor.go.UnloadMapEffTextureAll();
        this.adaptor.go.UnloadMapObjTextureAll();
    }
}
