/*
 * Stores the tips, each a texture with a title and body text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Tips : MonoBehaviour{
	[SerializeField]
	public List<Tip>	tips = new List<Tip>();

}
[Serializable]
public class Tip{
	public Texture	texture;
	public string	titleLabel;
	public string	infoLabel;


}
