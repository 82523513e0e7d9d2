using UnityEngine;

namespace LorriRix.Gacha {
/// <summary>
/// Static logging switch: each method returns early when isLogTrue is false and otherwise does
/// nothing with its message. EffectAssetLoader turns logging off in OnAwake.
/// </summary>
public class EffectLog {

	private static bool	m_isLogTrue = true;
	public static bool	isLogTrue{ get{ return m_isLogTrue; } set{ m_isLogTrue = value; } }

	public static void	Log( string log ){
		if( !m_isLogTrue ){
			return;
		}
	}

	public static void LogWarning( string log ){
		if( !m_isLogTrue ){
			return;
		}
	}

	public static void LogError( string log ){
		if( !m_isLogTrue ){
			return;
		}
	}
}

}
