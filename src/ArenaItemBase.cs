/*
 * Fades a UIPanel in and out over frames. Awake picks the starting state from the panel's alpha.
 * Callers start a fade with SetShow or SetHide, or with the guarded OnShow and OnHide, and Update
 * then advances phase each frame until the fade ends. ForceShow and ForceHide jump straight to an
 * end state.
 */
using UnityEngine;

public class ArenaItemBase : MonoBehaviour {

    enum Fade : int
    {
        None = 0,
        In,
        Out,
        InEnd,      // 表示完了
        OutEnd,     // 非表示完了
    }

    UIPanel panel;
    Fade fade;

    float fadeSpeed;
    float fadeDelay;

    float phase;

    const float maxSteps = 1.75f;

    public virtual void Awake()
    {
        panel = GetComponent<UIPanel>();

        fade = (panel.alpha > 0f) ? Fade.InEnd : Fade.OutEnd;
        fadeSpeed = 0.05f;
        fadeDelay = 0f;
    }

    public virtual void Update()
    {
        if (fade == Fade.In || fade == Fade.Out)
        {
            // The step is scaled to the target frame rate: at speed 0.05 with one frame lasting
            // one target-rate frame, delta is 0.05, so the alpha ramp takes about 20 frames.
            float delta = fadeSpeed * ((Time.deltaTime * Application.targetFrameRate));
            delta = Mathf.Min(delta, delta * maxSteps);

            phase += delta;
            // Capping at 1 + delay gives a fade-in room to wait delay units before alpha starts
            // rising.
            phase = Mathf.Clamp(phase, 0f, 1f + delay);

            if (fade == Fade.In)
            {
                // Only a fade-in is delayed: with delay 0.5, alpha stays 0 until phase passes 0.5.
                float alpha = Mathf.Clamp01(phase - delay);
                // Squaring eases the fade: a linear alpha of 0.5 gives a panel alpha of 0.25.
                panel.alpha = alpha * alpha;

                if (alpha >= 1f)
                {
                    fade = Fade.InEnd;
                }
            }
            else if (fade == Fade.Out)
            {
                float alpha = Mathf.Clamp01(1f - phase);
                panel.alpha = alpha * alpha;

                if (alpha <= 0f)
                {
                    fade = Fade.OutEnd;
                }
            }
        }
    }

    public float speed
    {
        get
        {
            return fadeSpeed;
        }
        set
        {
            fadeSpeed = value;
        }
    }

    public float delay
    {
        get
        {
            return fadeDelay;
        }
        set
        {
            fadeDelay = value;
        }
    }

    public void SetShow()
    {
        phase = 0f;
        fade = Fade.In;
    }

    public void SetHide()
    {
        phase = 0f;
        fade = Fade.Out;
    }

	public void OnShow()
	{
		// Ignored while already fading in or fully shown, so repeated calls do not restart the
		// fade.
		if (fade == Fade.Out || fade == Fade.OutEnd)
		{
			phase = 0f;
			fade = Fade.In;
		}
	}

	public void OnHide()
	{
		if (fade == Fade.In || fade == Fade.InEnd)
		{
			phase = 0f;
			fade = Fade.Out;
		}
	}

    /// <summary>
    /// Sets the end state directly, so Update does no further work.
    /// </summary>
    public void ForceShow()
    {
        panel.alpha = 1f;
        fade = Fade.InEnd;
    }

    public void ForceHide()
    {
        panel.alpha = 0f;
        fade = Fade.OutEnd;
    }
}
