/*
 * Holds one serialized sprite reference and defines no behaviour.
 */
using UnityEngine;

public class AutoMarker : MonoBehaviour {

    [SerializeField]
    private UISprite m_AutoMarker;

}
