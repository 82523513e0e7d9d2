/*
 * Holds inspector-assigned references to a character's flipped shadow texture and its transforms.
 */
using UnityEngine;

public class CharaShadow : MonoBehaviour {

	public UITexture flipShadow;
	public Transform flipShadowRoot;
	public Transform flipShadowAnimTransform;

}
