/*
 * Holds two sprites placed below and above a map point.
 */
using UnityEngine;

public class MapPoint : MonoBehaviour
{
    public UISprite underSprite;    // 現在のポイントの下に配置するスプライト
    public UISprite overSprite;     // 現在のポイントの上に配置するスプライト
}
