/*
 * Holds a free-text note on a GameObject; the text starts empty.
 */
using UnityEngine;

public class DebugDescription : MonoBehaviour {
	public string text = string.Empty;
}
