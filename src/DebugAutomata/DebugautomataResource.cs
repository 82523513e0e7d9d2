/*
 * Unity asset that stores a serialized list of EventBlock entries named downloadAging; its
 * OnValidate hook has an empty body.
 */
using UnityEngine;

namespace DebugAutomata
{
    public class DebugautomataResource : ScriptableObject
    {
        [SerializeField]
        public System.Collections.Generic.List<EventBlock> downloadAging = new System.Collections.Generic.List<EventBlock>();

        private void OnValidate()
        {
        }
    }
}
