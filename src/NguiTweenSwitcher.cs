/*
 * Stores an inspector-set Transform and include-children flag; nothing else.
 */
using UnityEngine;

public class NguiTweenSwitcher : MonoBehaviour
{
    [SerializeField] private Transform m_Transform;
    [SerializeField] private bool m_IncludeChild;
}
