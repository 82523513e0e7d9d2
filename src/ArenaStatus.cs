/*
 * Component that holds one label reference and does nothing per frame.
 */
using UnityEngine;

public class ArenaStatus : MonoBehaviour
{
	#region [Members]
	public UILabel attackPriorityLabel;
	#endregion

	#region [Protected]
	void Start()
	{
	}

	void Update()
	{
	}
	#endregion
}
