/*
 * Exposes a single UISprite field and has no behaviour.
 */
using UnityEngine;

public class NaviSprite : MonoBehaviour
{
    public UISprite sprite;
}
