/*
 * Plate component holding a UI texture, a detection flag and an id that defaults to -1, with fixed
 * plate dimensions.
 */
using UnityEngine;

public class TalkPlate : MonoBehaviour
{
	public const int width = 256;
	public const int height = 267;

	[SerializeField]	UITexture	uiTexture;
	public bool detect;
	public int id = -1;

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
