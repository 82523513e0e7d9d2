/*
 * Holds a serialized UIAtlas reference on a prefab and has no behaviour.
 */
using UnityEngine;

public class WebViewPrefabAtlasLinker : MonoBehaviour {
    [SerializeField] UIAtlas m_webviewAtlas;
}
