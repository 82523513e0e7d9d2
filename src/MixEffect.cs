/*
 * Destroys its own GameObject whenever its private Destroy method is called.
 */
using UnityEngine;

public class MixEffect : MonoBehaviour
{
	private void Destroy()
	{
		Destroy( gameObject );
	}
}
