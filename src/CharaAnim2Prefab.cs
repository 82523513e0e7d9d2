/*
 * Unity asset that holds one CharaAnim2 value as a ScriptableObject.
 */
using UnityEngine;

public class CharaAnim2Prefab : ScriptableObject 
{
	public CharaAnim2 data;
}
