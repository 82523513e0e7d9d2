/*
 * Serializable holder of LimitedAuraParamData that can be built either empty or from a
 * LimitedAuraParamAsset.
 */
using UnityEngine;

/// <summary>LimitedAuraパラメータクラス</summary>
[System.Serializable]
public class LimitedAuraParamBin
{
	/// <summary>Limitedパラメータ</summary>
	public LimitedAuraParamData limitedAuraParamData = new LimitedAuraParamData();
	
	[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1053" )]
	public LimitedAuraParamBin(){}
	[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1053" )]
	public LimitedAuraParamBin( LimitedAuraParamAsset asset ){
		// A null asset leaves the freshly built defaults in place. Otherwise this object refers to
		// the asset's own data object rather than a copy, so changes through either one show in
		// both.
		if( asset != null ){
			limitedAuraParamData = asset.limitedAuraParamData;
		}
	}


}
