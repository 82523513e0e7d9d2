/*
 * Card loader that loads and unloads card bins by id through ReferenceCountManager. Unloading is
 * skipped when that manager singleton no longer exists. The reference name is the last path
 * segment of the card texture asset name.
 */
using UnityEngine;

public class LoadingCardController : LoadingController
{
	protected override void InternalLoad(int id)
	{
		ReferenceCountManager.LoadCardBin(id, OnLoad);
	}
	protected override void InternalUnload(int id)
	{
		if (false == CYSAREX.Singleton<ReferenceCountManager>.IsExist()) { return; }

		ReferenceCountManager.UnloadCardBin(id);
	}

	protected override string GetReferenceName(int id)
	{
		var reference = go.GetTextureAssetName(GlobalObject.TextureNamesType.Card, id);
		var files = reference.Split('/');
		// For example, "a/b/c" gives "c"; a name with no '/' is returned whole.
		return files[files.Length - 1];
	}

	protected override void SetFunction()
	{
	}
}
