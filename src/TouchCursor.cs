/*
 * Shows a ring at each new single-finger touch that then grows and fades out. Start builds a ring
 * sprite, generating a 64x64 texture when none is assigned, and finds or adds a SpriteRenderer.
 * Update moves the object to a touch that has just begun, converting its screen point through
 * VirtualResolution. It then animates scale and alpha from the time of the last touch.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class TouchCursor : MonoBehaviour
{
	[SerializeField]
	VirtualResolution virtualResolution;
	[SerializeField]
	SpriteRenderer spriteRenderer;
	[SerializeField]
	Texture2D texture;

	private float depth = -5000.0f;
	private Sprite sprite;
	/// <summary>
	/// Set far in the past, so before any touch the fade has already finished and the ring is
	/// invisible.
	/// </summary>
	private float lastTouchTime = -999f;

	void Start()
	{
		if (this.texture == null)
		{
			this.texture = new Texture2D(64, 64);
			this.texture.name = "[Generated] in " + this.GetType() + ".cs";
			TextureDrawer.Fill (
				this.texture,
				delegate (int x, int y) {
					Gradient gradient = new Gradient ();
					gradient.SetKeys (
						new GradientColorKey[]{
							new GradientColorKey(Color.white, 0.0f),
							new GradientColorKey(Color.white, 1.0f),
						},
						new GradientAlphaKey[]{
							new GradientAlphaKey(1.0f, 0.0f),
							new GradientAlphaKey(0.0f, 0.05f),
							new GradientAlphaKey(0.25f, 0.25f),
							new GradientAlphaKey(1.0f, 0.45f),
							new GradientAlphaKey(0.0f, 0.5f),
						}
					);

					// Alpha depends on distance from the centre. It is opaque in the middle and
					// clear by 0.05, then rises to opaque at 0.45 and drops to clear at 0.5, which
					// draws a dot inside a ring; corners beyond 0.5 stay clear.
					return gradient.Evaluate ((new Vector2 (x / 64.0f - 0.5f, y / 64.0f - 0.5f)).magnitude);
				}
			);
			this.texture.Apply ();
		}
		sprite = Sprite.Create(
			this.texture,
			new Rect (0.0f, 0.0f, this.texture.width, this.texture.height),
			new Vector2 (0.5f, 0.5f)
		);

		if (spriteRenderer == null) {
			spriteRenderer = GetComponent<SpriteRenderer> ();
		}
		if (spriteRenderer == null) {
			spriteRenderer = gameObject.AddComponent<SpriteRenderer> ();
		}
		spriteRenderer.sprite = sprite;
	}

	void OnDestory()
	{
		if (this.texture != null)
		{
			Destroy (this.texture);
			this.texture = null;
		}
	}

	void Update()
	{
		if (this.virtualResolution == null) {
			return;
		}

		bool isDown = false;
		Vector3 touchPosition = Vector3.zero;

		// Only an exact single touch in its Began phase moves the cursor, and frames with several
		// touches are ignored.
		if (Input.touchCount == 1) {
			Touch touch = Input.touches [0];

			if (touch.phase == TouchPhase.Began) {
				isDown = true;
				touchPosition = touch.position;
			}
		}
		
		if (isDown) {
			touchPosition = this.virtualResolution.GetMousePosition (touchPosition);
			touchPosition.z = this.depth;
			
			gameObject.transform.localPosition = touchPosition;
			this.spriteRenderer.color = Color.white;

			this.lastTouchTime = Time.time;
		}

		
		float time = Time.time - lastTouchTime;
		// Example: 0.165 seconds after a touch, t is 0.5, so scale is 150 and alpha is 0.5; from
		// 0.33 seconds on they stay at 200 and 0.
		float t = Mathf.Clamp01(time / 0.33f);

		gameObject.transform.localScale = Vector3.one * (t + 1.0f) * 100.0f;


		float alpha = 1.0f - t;
		spriteRenderer.color = new Color (1.0f, 1.0f, 1.0f, alpha);
	}
}
