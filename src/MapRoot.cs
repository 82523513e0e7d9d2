using UnityEngine;

/// <summary>
/// マップ画面のルート
/// </summary>
public class MapRoot : MonoBehaviour
{
}
