/*
 * Spawns an effect prefab under a root transform and tracks whether it is still showing. Play adds
 * and activates an instance and marks the state as playing. Update sets it back to None once the
 * root has no children left. DestroyEffect removes every child under the root.
 */
using UnityEngine;

public class EffectPlayer : MonoBehaviour
{
	public enum Stat
	{
		None,
		Play,
	}

	/// <summary>
	/// 【Effectカキ`
	/// </summary>
	[SerializeField]
	private GameObject m_effectPrefab;

	/// <summary>
	/// 【Effectの鹰筏俊
	/// </summary>
	[SerializeField]
	Transform m_effectRoot;
	private Stat m_effectState;
	/// <summary>
	/// 【Effect衰E竞悉胜
	/// </summary>
	void Update()
	{
		if (!IsPlaying()) { return; }

		// The state stays Play while any child remains under the root, however it was added.
		if (m_effectRoot.childCount > 0) { return; }

		m_effectState= Stat.None;
	}

	/// <summary>
	/// 【Effect_
	/// </summary>
	public void Play()
	{
		// Effect苎榨
		GameObject effetObj = ConversionNGUITools.AddChild(m_effectRoot.gameObject, m_effectPrefab);
		effetObj.SetActive(true);
		
		// The instance is given this object's layer, so it is drawn by whatever draws this object.
		effetObj.SetLayerRecursively(gameObject.layer);
		
		// 状Bを更新
		m_effectState = Stat.Play;
	}

	/// <summary>
	/// 【Effect耍郅荐
	/// </summary>
	public void DestroyEffect()
	{
		if (m_effectRoot.childCount <= 0) return;

		// Children are destroyed from the last index down to the first.
		for (int childIndex = m_effectRoot.childCount - 1; childIndex >= 0; --childIndex)
		{
			// Effectが养郅匹蓼瑜W表iがEffectのオブジェクトを削除していくのでZ方向はみない
			Destroy(m_effectRoot.GetChild(childIndex).gameObject);
		}
	}

	/// <summary>
	/// 【Effectҡ
	/// </summary>
	/// <returns>【Effectfгよ氦扦Δrtrue</returns>
	public bool IsPlaying()
	{
		return (m_effectState == Stat.Play);
	}
}
