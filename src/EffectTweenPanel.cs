/*
 * Counts FixedUpdate steps and deactivates the object once the count reaches m_lifeFrame; a value
 * of zero or less never deactivates it.
 */
using UnityEngine;

/// <summary>
/// 指定フレーム経過後にオブジェクトを非アクティブにします。
/// </summary>
public class EffectTweenPanel : MonoBehaviour {

	/// <summary>
	/// 生存フレーム数.0以下なら無期限.
	/// </summary>
	public int m_lifeFrame;

	[SerializeField]
	private int m_frame;

	
	void Start () {
	
	}
	
	void FixedUpdate ()
	{
		m_frame++;

		if(0 < m_lifeFrame && m_lifeFrame <= m_frame)
		{
			gameObject.SetActive(false);
		}
	}
}
