/*
 * Holds a unit reference and exposes the global object.
 */
using UnityEngine;
public class TreasureHunterReserveIcon : MonoBehaviour
{
    public MUnit unit;

    void Awake()
    {
    }
    public GlobalObject Go { get { return GlobalObject.instance; } }
}
