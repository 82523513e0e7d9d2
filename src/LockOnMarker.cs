/*
 * Draws a lock-on marker over a target character as three phases: Off hides it, On shrinks it into
 * place, ToOff spins the outer ring and returns to Off after 60 ticks. The SetTarget methods
 * switch phases, MyFixedUpdate advances the tick counter and rotations, and Update turns them into
 * rotation, scale, position and alpha.
 */
using UnityEngine;

public class LockOnMarker : MonoBehaviour {
	//------------------------------------------------------------------------
	public UISprite insideSprite;
	public UISprite outsideSprite;
	/// <summary>
	/// Rotations are in units of 65536 per full turn.
	/// </summary>
	public int insideRot;
	public int outsideRot;
	//------------------------------------------------------------------------
	private Phase phase;
	private int phaseFrame;
	//------------------------------------------------------------------------
	private Chara targetChara;
	//------------------------------------------------------------------------
	public bool isFakeLock{ get; set; }
	//------------------------------------------------------------------------
	private enum Phase {
		Off,
		On,
		ToOff,
	}
	
	//------------------------------------------------------------------------
	public bool SetTargetOn(Chara chara, bool fakeLockOn = false)
	{
		bool result = false;
		// Restarts the animation and returns true only for a new phase, a new target, or a fake
		// lock becoming real; a real lock turning fake does not restart it.
		if ((phase != Phase.On) || (targetChara != chara) || (isFakeLock != fakeLockOn && !fakeLockOn)) {
			this.targetChara = chara;
			this.phaseFrame = 0;
			result = true;
			this.insideSprite.spriteName = (!chara.isAttacker) ? "Target_Inside2" : "Target_Inside";
			this.outsideSprite.spriteName = (!chara.isAttacker) ? "Target_Outside2" : "Target_Outside";
		}
		phase = Phase.On;
		this.isFakeLock = fakeLockOn;
		return result;
	}
	
	//------------------------------------------------------------------------
	public void SetTargetOff() {
		phase = Phase.Off;
	}
	
	//------------------------------------------------------------------------
	public void SetTargetToOff() {
		if (phase == Phase.On) {
			phase = Phase.ToOff;
			phaseFrame = 0;
		}

	}
	
	//------------------------------------------------------------------------
	void Start() {
		insideRot = Rnd.Range(0, 65536);
	}
	
	//------------------------------------------------------------------------
	public void MyFixedUpdate() {
		// 546 units is about 3 degrees, so the inner ring turns once in about 120 ticks.
		insideRot -= 546;
		phaseFrame++;
		if (phase == Phase.On) {
			outsideRot = 0;
		} else if (phase == Phase.ToOff) {
			if (phaseFrame > 60) {
				phase = Phase.Off;
				targetChara = null;
			}
			if (phaseFrame < 30) {
				// The outer ring slows as it spins: tick 1 adds 1450 units, tick 29 adds 50.
				outsideRot += (30 - phaseFrame) * 50;
			}
		}
		if ((targetChara != null) && !targetChara.isAlive) {
			phase = Phase.Off;
			targetChara = null;
		}
	}
	
	//------------------------------------------------------------------------
	void Update() {
		if (phase == Phase.Off) {
			insideSprite.color = outsideSprite.color = new Color(0, 0, 0, 0);
			return;
		}
		
		// Masking with 65535 wraps any value, including the negatives insideRot reaches, into one
		// turn.
		insideSprite.transform.localEulerAngles = new Vector3(0f, 0f, (insideRot & 65535) * 360f / 65536f);
		outsideSprite.transform.localEulerAngles = new Vector3(0f, 0f, (outsideRot & 65535) * 360f / 65536f);
		
		float scale = 1f;
		float alpha = 1f;
		if (this.isFakeLock) {
			alpha *= 0.5f;
		}
		if (phase == Phase.On) {
			// Tick 0 gives 1.5; tick 10 and later give 1.0.
			scale = Mathf.Clamp(1.5f - phaseFrame * 0.5f / 10f, 1f, 2.0f);
		} else if (phase == Phase.ToOff) {
			scale = 3f - 2f * Mathf.Pow(Mathf.Clamp(phaseFrame * 0.1f, 0f, 1f), 0.5f);
			// Integer clamp: alpha is 0 on tick 0 and 1 afterwards, replacing the fake-lock
			// halving.
			alpha = Mathf.Clamp(phaseFrame * 4, 0, 1);
		}
		// targetChara is set whenever the phase is not Off, since it is cleared only together with
		// switching to Off.
		transform.localPosition = targetChara.mapPosition.FlipY();
		transform.localScale = new Vector3(scale, scale, 1f);
		
		insideSprite.color = outsideSprite.color = new Color(1, 1, 1, alpha);
	}

}
