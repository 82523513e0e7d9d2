/*
 * Eases a button's scale each frame toward a target picked by its state: a small popup scale when
 * disabled, a sine pulse when normal and an enlarged scale while pressed. Disable and Enable also
 * switch the collider, and Enable snaps the scale small so the button grows back in.
 */
using UnityEngine;

public class BootTitleStartButtonAnimation : MonoBehaviour
{
	public Transform tweenTarget = null;
	public UIWidget widgets = null;

	public float loopTime = 2.5f;
	public Vector3 popupScale = new Vector3(0.01f, 0.01f, 0.01f);
	public Vector3 loopScale = new Vector3(0.05f, 0.05f, 0.05f);
	public Vector3 pressedScale = new Vector3(1.2f, 1.2f, 1.2f);

	public float duration = 0.2f;

	public State state = State.Normal;
	public enum State
	{
		Disable = 0,
		Normal = 1,
		Pressed = 2,
	}

	void Start()
	{
	}

	void Update()
	{
		if(state == State.Disable)
		{
			// duration is the fraction Lerp moves each frame, not a time in seconds.
			tweenTarget.localScale = Vector3.Lerp(tweenTarget.localScale, popupScale, duration);
		}

		if(state == State.Normal)
		{
			// The pulse runs from 1 to 1 + 2 × loopScale once every loopTime seconds of real time.
			Vector3 loopDest = Vector3.one + loopScale * (1+Mathf.Sin(Time.realtimeSinceStartup*2*Mathf.PI/loopTime));
			tweenTarget.localScale = Vector3.Lerp(tweenTarget.localScale, loopDest, duration);
		}
		else if(state == State.Pressed)
		{
			tweenTarget.localScale = Vector3.Lerp(tweenTarget.localScale, pressedScale, duration);
		}
	}

	public void Disable()
	{
		state = State.Disable;
		GetComponent<Collider>().enabled = false;
	}

	public void Enable()
	{
		state = State.Normal;
		GetComponent<Collider>().enabled = true;
		tweenTarget.localScale = popupScale;
	}

	void OnPress(bool isPressed)
	{
		if(enabled && state != State.Disable)
		{
			if(isPressed)
			{
				state = State.Pressed;
			}
			else
			{
				state = State.Normal;
			}
		}
	}

	void OnHover(bool isOver)
	{
		if(enabled)
		{
		}
	}
	
	void OnValidate()
	{
		if(tweenTarget == null)
		{
			tweenTarget = transform;
		}
	}
}
