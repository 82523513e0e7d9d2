/*
 * Keeps one web view prefab instance parked under this loader and lends it to other UI roots.
 * Start builds it if it is missing. Call copies a target root's layer onto it, and Return restores
 * the parking layer. Both wait one frame before their callback so the layer change shows in
 * rendering. Call and Return need m_webview, which only the callback-only CreateWindow sets.
 */
using UnityEngine;
using System.Collections;

public class WebViewPrefabLoader : MonoBehaviour
{
    private const int WEBVIEW_LAYER = 14;
    [SerializeField] GameObject m_webviewPrefab;
    GameObject m_webview;

    //--------------------------------------------
    //シングルトン
    static WebViewPrefabLoader _instance;
    /// <summary>
    /// Lazily finds the first loader in the scene and caches it; it stays null if none exists.
    /// </summary>
    public static WebViewPrefabLoader Instance
    {
        get
        {
            if (_instance == null) { _instance = FindObjectOfType(typeof(WebViewPrefabLoader)) as WebViewPrefabLoader; }
            return _instance;
        }
    }
    //--------------------------------------------
    public void CreateWindow(Transform setRoot, System.Action callBack)
    {
        StartCoroutine(Create(setRoot, callBack));
    }

    IEnumerator Create(Transform setRoot, System.Action callBack)
    {
        // This overload attaches the prefab under setRoot and never stores it in m_webview, so
        // Call and Return do not act on it.
        var obj = setRoot.gameObject.AddChild(m_webviewPrefab);
        while (obj == null)
        {
            yield return null;
        }
        if (callBack != null) { callBack(); }
    }
    //--------------------------------------------
    public void CreateWindow(System.Action callback)
    {
        StartCoroutine(Create(callback));
    }

    IEnumerator Create(System.Action callback)
    {
        var obj = Instantiate(m_webviewPrefab) as GameObject;
        obj.transform.parent = transform;
        obj.transform.localPosition = Vector3.zero;
        // It is parked at one hundredth scale on the loader's layer, while Return later sets the
        // scale to one rather than back to this value.
        obj.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        obj.layer = WEBVIEW_LAYER;
        m_webview = obj;
        while (m_webview == null)
        {
            yield return null;
        }
        if (callback != null) { callback(); }
    }
    //--------------------------------------------
    public void Call(Transform setRoot, System.Action callback)
    {
        StartCoroutine(CallCoroutine(setRoot, callback));
    }

    IEnumerator CallCoroutine(Transform setRoot, System.Action callback)
    {
        // Only the layer taken from setRoot remains after this method, because the parent is set
        // back to the loader before the one-frame wait.
        m_webview.transform.parent = setRoot;
        m_webview.layer = setRoot.gameObject.layer;
        m_webview.transform.localPosition = Vector3.zero;
        m_webview.transform.localScale = Vector3.one;

        //layerを入れ替えたことをレンダリングで反映させるためにコルーチン終了ではなくyield送りに
        m_webview.transform.parent = transform;
        yield return null;
        if (callback != null) { callback(); }
    }
    //--------------------------------------------
    public void Return(System.Action callback = null)
    {
        StartCoroutine(ReturnCoroutine(callback));
    }

    IEnumerator ReturnCoroutine(System.Action callback)
    {
        m_webview.layer = WEBVIEW_LAYER;
        m_webview.transform.localPosition = Vector3.zero;
        m_webview.transform.localScale = Vector3.one;

        //layerを入れ替えたことをレンダリングで反映させるためにコルーチン終了ではなくyield送りに
        yield return null;
        if (callback != null) { callback(); }
    }

    //--------------------------------------------
    void Start()
    {
        if (m_webview == null)
        {
            CreateWindow(null);
        }
    }
}
