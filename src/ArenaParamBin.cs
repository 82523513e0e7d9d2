/*
 * Wraps ArenaParamData for binary storage, taking the asset's instance by reference; a null asset
 * keeps a fresh default.
 */
using UnityEngine;

[System.Serializable]
public class ArenaParamBin
{
	public ArenaParamData arenaParamData  = new ArenaParamData();

	public	ArenaParamBin()
	{}

	public	ArenaParamBin(ArenaParamAsset asset)
	{
		if(asset != null)
		{
			arenaParamData	= asset.arenaParamData;
		}
	}
}
