/*
 * Creates a map's sorted objects, effect objects and environment effects as coroutines that yield
 * on texture loads, started through a caller-supplied MonoBehaviour. Each texture loaded here is
 * recorded in go.cacheMapObjects by AddCacheMapObject and flagged by isEffect, so an object
 * texture and an effect texture with the same ID are separate entries. CreateMapObjSorts walks
 * mapObjList once: it hands effect objects to CreateMapObjEffect and instantiates MapObjSort for
 * the Sort and BackSort layers. CreateEnvEffects skips environment effects already in mapEffects
 * and instantiates the rest. Created objects are appended to adaptor.mapObjSorts and
 * adaptor.mapEffects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class MapLoader
{
    /// <summary>
    /// キャラと前後関係をソートするマップオブジェクト（Sort / BackSort レイヤー）と、
    /// エフェクト化されたマップオブジェクト（isEffect）を作る。
    /// 使ったテクスチャはキャッシュ（cacheMapObjects）に登録し、次のマップで要らなくなったら Load が解放する。
    /// </summary>
    private IEnumerator CreateMapObjSorts(MonoBehaviour coroutineRunner)
    {
        foreach (MapObj mapObj in this.adaptor.map.mapObjList)
        {
            // The effect check comes before the layer check, so an effect object on a Sort layer
            // becomes an effect, not a MapObjSort.
            if (mapObj.isEffect)
            {
                // Yielding on the nested coroutine makes each object finish before the next one
                // starts, so objects are created in list order.
                yield return coroutineRunner.StartCoroutine(this.CreateMapObjEffect(coroutineRunner, mapObj));
                continue;
            }

            if (mapObj.layer != (int)MapObj.Layer.Sort && mapObj.layer != (int)MapObj.Layer.BackSort)
                continue;

            Texture2D texture = null;
            // A cache hit skips loading entirely.
            GlobalObject.CacheMapObject cache = this.adaptor.go.GetCacheMapObject(mapObj.mapObjId);
            if (cache != null)
            {
                texture = cache.objTex;
            }
            else
            {
                // The coroutine fetches the texture and LoadMapObjTexture then reads it. If it
                // comes back null, the object is skipped and nothing is cached.
                yield return coroutineRunner.StartCoroutine(this.adaptor.go.LoadMapObjTextureCoroutine(mapObj.mapObjId));
                texture = this.adaptor.go.LoadMapObjTexture(mapObj.mapObjId);
                if (texture == null)
                    continue;
                this.AddCacheMapObject(mapObj.mapObjId, false, texture);
            }

            MapObjSort objSort = GameObjectExtension.Instantiate<MapObjSort>(this.adaptor.mapObjSortPrefab, this.adaptor.mapInCharaRoot);
            // Puts the whole object on the character root's layer.
            objSort.gameObject.SetLayerRecursively(this.adaptor.mapInCharaRoot.gameObject.layer);
            objSort.mapPosition = new Vector2(mapObj.x, mapObj.y);
            objSort.baseLine = mapObj.baseLine;
            // Without an objTexture, the object is still placed and registered, just with no
            // image.
            if (objSort.objTexture != null)
            {
                objSort.objTexture.mainTexture = texture;
                // 画像はマップオブジェクト用の倍率で作られているので、表示サイズに戻す。底辺中央を足元にする
                objSort.objTexture.pivot = UIWidget.Pivot.Bottom;
                // For example, a 200x100 texture with a scale of 2 gives (100, 50), or (-100, 50)
                // when flipped.
                objSort.objTexture.transform.localScale = new Vector3(
                    texture.width / ImageScale.mapObjImageScale * (mapObj.isFlip ? -1f : 1f),
                    texture.height / ImageScale.mapObjImageScale, 1f);
            }
            objSort.transform.localPosition = objSort.mapPosition.FlipY();
            this.adaptor.mapObjSorts.Add(objSort);
        }
    }

    /// <summary>
    /// エフェクト化されたマップオブジェクトをマップ演出として置く。レイヤーで親を選ぶ（Sort はキャラと並べる）。
    /// 演出はマップがある間ずっと残す。
    /// </summary>
    private IEnumerator CreateMapObjEffect(MonoBehaviour coroutineRunner, MapObj mapObj)
    {
        yield return coroutineRunner.StartCoroutine(this.adaptor.go.LoadMapEffTextureCoroutine(mapObj.mapObjId));
        // Only one effect entry is cached per ID, even when several objects share that ID.
        if (this.adaptor.go.cacheMapObjects.Find(x => (x.mapObjId == mapObj.mapObjId) && x.isEffect) == null)
        {
            this.AddCacheMapObject(mapObj.mapObjId, true, this.adaptor.go.LoadMapEffTexture(mapObj.mapObjId));
        }

        GameObject prefab = this.GetCharaAnimEffectPrefab(mapObj.mapObjId);
        // Without a prefab nothing is placed, but the texture stays cached.
        if (prefab == null)
            yield break;

        Transform parent;
        switch ((MapObj.Layer)mapObj.layer)
        {
            case MapObj.Layer.Back:
                parent = this.adaptor.mapEffectBackRoot;
                break;
            case MapObj.Layer.Floor:
                parent = this.adaptor.mapEffectFloorRoot;
                break;
            case MapObj.Layer.Front:
                parent = this.adaptor.mapEffectFrontRoot;
                break;
            default:
                // Sort, and any layer not listed, goes under the character root.
                parent = this.adaptor.mapInCharaRoot;
                break;
        }

        // An empty action string becomes null.
        string action = string.IsNullOrEmpty(mapObj.action) ? null : mapObj.action;
        CharaAnimEffect effect = this.CreateCharaAnimEffect(new Vector3(mapObj.x, mapObj.y, 0f), mapObj.mapObjId, Color.white, action, prefab, parent, mapObj.baseLine);
        effect.isAutoRemove = false;
        if (mapObj.isFlip)
        {
            Vector3 scale = effect.transform.localScale;
            // Mirrors by negating only the x scale.
            effect.transform.localScale = new Vector3(-scale.x, scale.y, scale.z);
        }
    }

    /// <summary>
    /// マップの環境演出（EnvEff）を作る。前のマップから残っている同じ演出は作り直さない。
    /// テクスチャは EnvEffect.Init が同期で取るので、先に読み込んでおく。
    /// </summary>
    private IEnumerator CreateEnvEffects(MonoBehaviour coroutineRunner)
    {
        List<EnvEff> envEffList = this.adaptor.map.mapEffList;
        for (int i = 0; i < envEffList.Count; i++)
        {
            EnvEff envEff = envEffList[i];
            // Counts as existing only when the ID, layer, x and y all match.
            EnvEffect exists = this.adaptor.mapEffects.Find(x =>
                (x.envEff.mapObjId == envEff.mapObjId) && (x.envEff.layer == envEff.layer) &&
                (x.envEff.x == envEff.x) && (x.envEff.y == envEff.y));
            if (exists != null)
                continue;

            yield return coroutineRunner.StartCoroutine(this.adaptor.go.LoadMapObjTextureCoroutine(envEff.mapObjId));
            // Cached as a non-effect entry, the same kind CreateMapObjSorts uses.
            if (this.adaptor.go.cacheMapObjects.Find(x => x.mapObjId == envEff.mapObjId && !x.isEffect) == null)
            {
                this.AddCacheMapObject(envEff.mapObjId, false, this.adaptor.go.LoadMapObjTexture(envEff.mapObjId));
            }

            Transform parent;
            switch ((EnvEff.Layer)envEff.layer)
            {
                case EnvEff.Layer.Back:
                    parent = this.adaptor.mapEffectBackRoot;
                    break;
                case EnvEff.Layer.Front:
                    parent = this.adaptor.mapEffectFrontRoot;
                    break;
                default:
                    // Any layer other than Back or Front goes to the floor root.
                    parent = this.adaptor.mapEffectFloorRoot;
                    break;
            }

            EnvEffect mapEffect = GameObjectExtension.Instantiate<EnvEffect>(this.adaptor.mapEffectPrefab, parent);
            if (mapEffect == null)
                continue;
            mapEffect.gameObject.SetLayerRecursively(parent.gameObject.layer);
            // 同じレイヤー内では後のものほど手前に描く
            mapEffect.Init(envEff, -i);
            this.adaptor.mapEffects.Add(mapEffect);
        }
    }

    /// <summary>
    /// Does no duplicate check of its own, so callers look up the cache first.
    /// </summary>
    private void AddCacheMapObject(int mapObjId, bool isEffect, Texture2D texture)
    {
        GlobalObject.CacheMapObject cache = new GlobalObject.CacheMapObject();
        cache.mapObjId = mapObjId;
        cache.isEffect = isEffect;
        cache.objTex = texture;
        this.adaptor.go.cacheMapObjects.Add(cache);
    }
}
