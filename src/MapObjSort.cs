using UnityEngine;

/// <summary>
/// SortYの設定を考慮したMapObject
/// </summary>
public class MapObjSort : MonoBehaviour
{
    /// <summary>
    /// The image drawn for this object.
    /// </summary>
    public UITexture objTexture;            // 画像

    public Vector2      mapPosition;        // マップ上の座標
    public float        baseLine;
}
