/*
 * Serializable holder for a single string ckey, which is empty unless the constructor sets it.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class PlayerSystemData {
	public string ckey = string.Empty;

	public PlayerSystemData ()
	{
	}

	public PlayerSystemData (string _ckey)
	{
		this.ckey = _ckey;
	}
}
