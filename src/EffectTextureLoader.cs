/*
 * Chooses when texture loading is triggered: at Awake, at Start, or on an external Load call, each
 * going through ResourceLoad according to serialized flags. It can also start an asset-bundle
 * download of m_resourcePath at Awake.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// テクスチャ用ロードスクリプト
/// </summary>
public class EffectTextureLoader : MonoBehaviour
{
    /// <summary> リソースパス </summary>
    [SerializeField]
    string m_resourcePath;
    /// <summary> バンドル名 </summary>
    [SerializeField]
    string m_bundle_Name;
    /// <summary> スプライト名 </summary>
    [SerializeField]
    string m_sprite_Name;

    /// <summary> テクスチャロードフラグ </summary>
    [SerializeField]
    bool m_isTextureLoad = false;
    /// <summary> 起動時にロードをするのかフラグ </summary>
    [SerializeField]
    bool m_isAwakeLoad = false;
    /// <summary> 開始時にロードをするのかフラグ </summary>
    [SerializeField]
    bool m_isStartLoad = false;

    /// <summary>
    /// When set, Awake starts the download before it checks m_isAwakeLoad.
    /// </summary>
    [SerializeField]
    bool m_isAwakeDownload = false;

    //============================================================
    //<T>起動時処理</T>
    //<P>Unityが起動した時に実施されるコールバック関数</P>
    //============================================================
    void Awake()
    {
        if (m_isAwakeDownload)
        {
            // Awake does not wait for the download; its result is passed only to these two
            // handlers.
            LocalFile.AssetBundleCtl.CallbackOnSuccess onSuccess = assetBundle =>
            {
            };
            LocalFile.AssetBundleCtl.CallbackOnError onError = e =>
            {
            };
            LocalFile.AssetBundleCtl.Download(m_resourcePath, onSuccess, onError);
        }

        if (m_isAwakeLoad)
        {
            ResourceLoad();
        }
    }

    //============================================================
    //<T>開始時処理</T>
    //<P>Unityが開始した時に実施されるコルーチン関数</P>
    //============================================================
    void Start()
    {
        // Both flags can be set, in which case ResourceLoad runs once in Awake and again in Start.
        if (m_isStartLoad)
        {
            ResourceLoad();
        }
    }


    //============================================================
    //<T>呼び出し</T>
    //<P>外部スクリプトから呼び出された時に実施される関数</P>
    //============================================================
    public void Load()
    {

        // Runs whatever the Awake and Start flags say.
        ResourceLoad();


    }

    //============================================================
    //<T>リソースロード</T>
    //============================================================
    void ResourceLoad()
    {
    }

    IEnumerator AssetBundleLoad()
    {
        yield return null;
    }
}
