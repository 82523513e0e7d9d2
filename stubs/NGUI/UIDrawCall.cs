// Stand-in for NGUI's UIDrawCall: only its clipping modes (nothing is drawn).
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None,
		HardClip,
		AlphaClip,
		SoftClip,
	}
}
