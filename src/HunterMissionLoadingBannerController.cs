/// <summary>
/// Loads banners by integer id through ReferenceCountManager and unloads them only while the
/// manager exists, using the id's decimal text as the reference name.
/// </summary>
public class HunterMissionLoadingBannerController : LoadingController
{
	protected override void InternalLoad(int id)
	{
		ReferenceCountManager.LoadHxMBanner(id, OnLoad);
	}

	protected override void InternalUnload(int id)
	{
		if(ReferenceCountManager.IsExist ())
		{
			ReferenceCountManager.UnloadHxMBanner(id);
		}
	}

	protected override string GetReferenceName(int id)
	{
		return id.ToString();
	}
	
	protected override void SetFunction()
	{
	}
}
