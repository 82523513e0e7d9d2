using System.Collections.Generic;
using UnityEngine;

public partial class HomeBannerManager : MonoBehaviour
{
	/// <summary>
	/// 表示できるバナーがあるか (UpdateBanner で作った有効リストが空でない)
	/// </summary>
	private bool IsExistEnableBanner ()
	{
		return m_ActiveBannerList.Count > 0;
	}
}
