// Stand-in for NGUI's UIAnchor: the object that anchors UI to a screen side (nothing moves on screen here).
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
}
