using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class PlayerConfirmDialog
{
	/// <summary>
	/// Kind of dialog; id is read against it.
	/// </summary>
	public int		type;		// SP/D/L/U
	public int		id;			// dungeon id  / love id / story
	public PlayerConfirmDialog()
	{
	}
	public PlayerConfirmDialog(int type, int id)
	{
		this.type = type;
		this.id = id;
	}
}
