// Stand-in for UnityEngine's LayerMask: a 32-bit layer mask, and the project's layer names (built-in ones fixed, others given free user layers on first use).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		static readonly Dictionary<string, int> userLayers = new Dictionary<string, int>();

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int i = System.Array.IndexOf(layerNames, layerName);
			if (i >= 0) return i;
			lock (userLayers)
			{
				if (!userLayers.TryGetValue(layerName, out i))
				{
					i = 8 + userLayers.Count;
					if (i > 31) return -1;
					userLayers[layerName] = i;
				}
				return i;
			}
		}
	}
}
