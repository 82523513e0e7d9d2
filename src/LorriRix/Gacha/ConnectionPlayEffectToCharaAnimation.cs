/*
 * Serializable inspector entry that pairs an EventEffectBase with the name of an effect to call,
 * read through two read-only properties.
 */
using UnityEngine;

namespace LorriRix.Gacha
{
    [System.Serializable]
    public class ConnectionPlayEffectToCharaAnimation
    {
        [SerializeField]
        private EventEffectBase m_getTarget;
        [SerializeField]
        private string m_callEffect;

		public EventEffectBase TriggerTarget{ get{ return m_getTarget; } }
		public string CallEffect{ get{ return m_callEffect; } }
    }
}
