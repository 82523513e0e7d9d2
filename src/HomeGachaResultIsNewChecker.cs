/*
 * Keeps a scene-wide table of "is new" flags keyed by instance ID. Add records flags, where a
 * later true replaces an earlier value but a later false never does. GetIsNew reports a flag and
 * clears it after reporting true. Instance falls back to FindObjectOfType when Awake has not run
 * yet or the object was destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using LorriRix.Gacha;

public class HomeGachaResultIsNewChecker : MonoBehaviour
{
	private Dictionary<int, bool> m_isNewList;

	private void Awake()
	{
		m_isNewList = new Dictionary<int, bool> ();
		m_instance = this;
	}
	private static HomeGachaResultIsNewChecker m_instance = null;
	public static HomeGachaResultIsNewChecker Instance
	{
		get
		{
			if (m_instance == null)
				m_instance = FindObjectOfType(typeof(HomeGachaResultIsNewChecker)) as HomeGachaResultIsNewChecker;
			return m_instance;
		}
	}
	private void OnDestroy()
	{
		m_instance = null;	
	}

	///データクリア
    public void Reset()
	{
		m_isNewList.Clear ();
		m_isNewList = new Dictionary<int, bool> ();
	}

	/// 追加
	/// あるオブジェクトのState引数を
	/// 引数がtrueの場合上書きしてしまう実験
    /// <param name="key">Instance ID.</param>
    /// <param name="value">Is new.</param>
	public void Add(int key, bool value)
	{
		if (!m_isNewList.ContainsKey(key)) {
			m_isNewList.Add(key, value);
		} else {
			if(value == true)
			m_isNewList [key] = value;
		}
	}
	
	///取得
	public bool GetIsNew(int key)
	{
		bool isReturn = false;
		// A key that was never added throws KeyNotFoundException.
		isReturn = m_isNewList[key];
		EffectLog.Log ("isReturn -> " + isReturn);
		if (isReturn)
		{
			m_isNewList [key] = false;
		}
		return isReturn;
	}
}
