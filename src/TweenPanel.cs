/*
 * Destroys its GameObject after lifeFrame physics steps; a lifeFrame of zero or less keeps the
 * object.
 */
using UnityEngine;

public class TweenPanel : MonoBehaviour
{
	[SerializeField]
	private int frame = 0;
	public int lifeFrame = 0;

	void Start()
	{
	}

	void FixedUpdate()
	{
		this.frame++;

		if (0 < lifeFrame) {
			if (lifeFrame <= frame) {
				Destroy (gameObject);
			}
		}
	}
}
