/*
 * Holds a plate's fixed 120×300 size, texture reference and unit id.
 */
using UnityEngine;

public class UnitPlate : MonoBehaviour {
	public const int width = 120;
	public const int height = 300;

	[SerializeField]
	UITexture uiTexture;
	[SerializeField]
	public int unitId = -1;

	void OnValidate() {
	}				
}
