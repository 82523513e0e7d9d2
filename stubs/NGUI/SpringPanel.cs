// Stand-in for NGUI's SpringPanel: the component that springs a panel to a target position (here it only exists).
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
}
