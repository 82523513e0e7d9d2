/*
 * Preload coroutines that warm texture caches before a map switch. LoadLocationSequence fetches
 * the map's background info, then loads one after another: effect textures for effect objects,
 * object textures for Sort and BackSort objects, and object textures for each environment effect.
 * This is the same selection CreateMapObjSorts and CreateEnvEffects use. LoadMarutai and LoadCutin
 * end immediately without yielding anything.
 */
using System.Collections;
using UnityEngine;

public partial class MapLoader
{
    /// <summary>
    /// 丸タイ（出口・リーダー・VIP）の種類ごとの事前読み込み。種類ごとに一度だけ呼ばれる。
    /// 丸タイの表示（HPバー・名札）はアトラスのスプライトで、VIP のキャラ画像はマップごとに LoadMap が読むので、
    /// 種類単位で先に読むアセットは無い。
    /// </summary>
    public IEnumerator LoadMarutai(MonoBehaviour coroutineRunner, MapInfo.Marutai marutai)
    {
        yield break;
    }

    /// <summary>
    /// マップの背景（マップオブジェクトと演出）のテクスチャを先に読み込んでおく。
    /// マップ切り替え時の Load でテクスチャ待ちが起きないようにするためで、読み込んだものは
    /// GlobalObject のテクスチャキャッシュに残る（要らなくなれば Load / Unload が解放する）。
    /// </summary>
    public IEnumerator LoadLocationSequence(MonoBehaviour coroutineRunner, MapInfo mapInfo)
    {
        if (mapInfo == null)
            yield break;

        MapBgInfo mapBgInfo = null;
        // mapBgInfo is set by the callback. If it is still null after the load, there is nothing
        // to preload.
        yield return coroutineRunner.StartCoroutine(this.adaptor.go.LoadMapBgInfo(mapInfo.mapBgId, x => mapBgInfo = x));
        if (mapBgInfo == null)
            yield break;

        foreach (MapObj mapObj in mapBgInfo.mapObjList)
        {
            // Effect objects are checked before the layer, matching the order used when objects
            // are created.
            if (mapObj.isEffect)
            {
                yield return coroutineRunner.StartCoroutine(this.adaptor.go.LoadMapEffTextureCoroutine(mapObj.mapObjId));
            }
            else if (mapObj.layer == (int)MapObj.Layer.Sort || mapObj.layer == (int)MapObj.Layer.BackSort)
            {
                yield return coroutineRunner.StartCoroutine(this.adaptor.go.LoadMapObjTextureCoroutine(mapObj.mapObjId));
            }
        }
        foreach (EnvEff envEff in mapBgInfo.envEffList)
        {
            // Every environment effect is loaded, including ones that CreateEnvEffects would skip
            // as already present.
            yield return coroutineRunner.StartCoroutine(this.adaptor.go.LoadMapObjTextureCoroutine(envEff.mapObjId));
        }
    }

    /// <summary>
    /// マップごとのカットインの事前読み込み。ボスのカットイン画像はステージ単位（StageInfo.bossCutinImageId）で
    /// Manager が読み、スキルのカットインはデッキのカード画像を使うので、マップ単位で読むものは無い。
    /// </summary>
    public IEnumerator LoadCutin(MonoBehaviour coroutineRunner, MapInfo mapInfo)
    {
        yield break;
    }
}
