
/// <summary>
/// Maps TEXT_ID values to display strings. MaxLevel returns a fixed literal, and every other named
/// value is looked up in homeStringList on the shared GlobalObject.
/// </summary>
public class HomeStringWrapper : UnityEngine.MonoBehaviour
{
    public enum TEXT_ID
	{
		Cost,
		MaxLevel,
		Nen1_Ky,
		Nen2_He,
		Nen3_Ho,
		Nen4_Gu,
		Nen5_So,
		Nen6_To,
		Nen7_Mu,
	}

    /// <summary>
    /// Bracketed hex color tags in the markup form that NGUI labels read, used to wrap label text.
    /// </summary>
    public const string MAX_LV_COLOR    = "[ffa500]";
    public const string WHITE_COLOR     = "[ffffff]";

    public static string GetString(TEXT_ID id)
    {
        GlobalObject instance = GlobalObject.instance;
        switch (id)
        {
			case TEXT_ID.Cost:	
            {
				return instance.homeStringList.GetString(HomeUnitDetailEnum.Wrapper_Cost);
			}
            case TEXT_ID.MaxLevel:
            {
                return "MAX";
            }
            case TEXT_ID.Nen1_Ky:
            {
				return instance.homeStringList.GetString(HomeUnitDetailEnum.Wrapper_NenKy);
			}
			case TEXT_ID.Nen2_He:
            {
				return instance.homeStringList.GetString(HomeUnitDetailEnum.Wrapper_NenHe);
			}
			case TEXT_ID.Nen3_Ho:
            {
				return instance.homeStringList.GetString(HomeUnitDetailEnum.Wrapper_NenHo);
			}
			case TEXT_ID.Nen4_Gu:
            {
				return instance.homeStringList.GetString(HomeUnitDetailEnum.Wrapper_NenGu);
			}
			case TEXT_ID.Nen5_So:
            {
				return instance.homeStringList.GetString(HomeUnitDetailEnum.Wrapper_NenSo);
			}
			case TEXT_ID.Nen6_To:
            {
				return instance.homeStringList.GetString(HomeUnitDetailEnum.Wrapper_NenTo);
			}
			case TEXT_ID.Nen7_Mu:
            {
				return instance.homeStringList.GetString(HomeUnitDetailEnum.Wrapper_NenMu);
			}
        }
        // Reached only for values outside the enum's named members, such as a cast integer; these
        // fall back to the Wrapper_NenTest entry.
        return instance.homeStringList.GetString(HomeUnitDetailEnum.Wrapper_NenTest);

    }
}
