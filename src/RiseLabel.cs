/*
 * Animates a floating text label through an external per-tick call to MyFixedUpdate, which moves,
 * scales and fades it and returns false once 60 ticks have passed.
 */
using UnityEngine;

public class RiseLabel : MonoBehaviour {
	public enum Type {
		Rise,
		Bound,
	}

	public enum ScaleType {
		Normal,
		ToBig,
		ToSmall,
	}

	public int frame;
	public Type type;
	public ScaleType scaleType = ScaleType.Normal;
	public Vector3 velocity;
	public float scale;
	public float targetScale;

	[SerializeField]
	private UILabel label;
	public UILabel Label {
		get { return label; }
	}
	public void SetLabel( string text, Color color ) {
		label.text = text;
		label.color = color;
	}

	public UISprite iconSprite;

	void Awake() {
		iconSprite.enabled = false;
	}

	public bool MyFixedUpdate()
	{
		frame++;
		switch( type ) {
		case Type.Rise: {
				transform.localPosition += velocity;
				break;
			}
		case Type.Bound: {
				velocity.y -= 0.2f;
				transform.localPosition += velocity;
				if( velocity.y < -4 ) {
					// Bound applies gravity of 0.2 per tick and rebounds at 75 percent once
					// falling faster than 4: velocity.y of -4.2 becomes 3.15.
					velocity.y *= -0.75f;
				}
				break;
			}
		}

		float scaleFactor = 1f;
		if( scaleType == ScaleType.ToBig ) {
			// ToBig is a parabola with its minimum of 1 at frame 30: frame 0 and frame 60 both
			// give 2.
			scaleFactor = Mathf.Clamp( 1+Mathf.Pow((frame-2*15)/(2*15f),2)*1f, 1, 5 );
		} else if( scaleType == ScaleType.ToSmall ) {
			scaleFactor = Mathf.Clamp( 1-Mathf.Pow((frame-2*15)/(2*15f),2)*0.5f, 0.01f, 1 );
		}
		scale = Mathf.Lerp( scale, targetScale, 0.2f );
		transform.localScale = new Vector3( scale*scaleFactor, scale*scaleFactor, 1 );

		Color col = label.color;
		// Opaque until frame 45, then 1 minus a square root: frame 48 gives about 0.55, and frame
		// 60 gives 0.
		col.a = 1-Mathf.Pow( Mathf.Clamp((frame-3*15)/(1*15f),0,1), 0.5f );
		label.color = col;

		if( iconSprite.enabled ) {
			iconSprite.color = new Color( 1, 1, 1, col.a );
		}

		return frame<4*15;
	}
}
