/*
 * An empty MonoBehaviour that wipe effects such as WipeWind derive from.
 */
using UnityEngine;

public class WipeBase : MonoBehaviour
{
}
