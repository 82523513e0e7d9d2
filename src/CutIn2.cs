/*
 * Plays a frame-driven skill cut-in: a character image slides in over a background, stripes,
 * lines, a radiation sprite and a yellow flash, while the skill name and up to two parameter lines
 * are spelled out letter by letter, with optional reflect-type icons. Callers pass the texture and
 * skill data through the Set methods. Start builds the letter labels and hides the panels. Each
 * Update reads the inherited frame and animFrame counters and poses every element for the in-phase
 * or the out-phase. Once frame reaches TotalFrame, Update hides everything and sets frame to -1.
 * FixedUpdate spawns and advances the combo effects when enable6link is set, and isShortCut
 * reduces the show to the name lines alone.
 */
using UnityEngine;

public class CutIn2 : ClipEventBase
{
	/// <summary>
	/// Frame of the in-phase at which the radiation sprite switches on and the yellow flash reaches
	/// full size. It also shifts the out-phase timeline when the 6-link chain is on.
	/// </summary>
	const int whiteOutFrame = 57;
	
	/// <summary>
	/// Number of letter labels per text row, and so the most characters a parameter line can show.
	/// Some timing windows also use it as a frame number.
	/// </summary>
	const int WORDS_MAX = 16;

	public UISprite fadeSprite;

	public UISprite backSprite;

	public Transform lettersTransform;

	public Transform stripesTransform;

	public Transform lineTransform;

	public UISprite lineSprite;

	public UISprite lineSprite2;

	public UISprite radiationSprite;

	public UITexture shadowTexture;

	public UITexture charaTexture;

	public UITexture upCharaTexture;

	public UISprite yellowSprite;

	public UISprite yellowSpriteCoop;

	public UISprite nameShadowSprite;

	public Transform nameRoot;

	public UISprite reflectTypeIcon;

	public UISprite reflectTypeIconSub;

	public UISprite reflectTypeIcon2;

	public UISprite reflectTypeIconSub2;

	/// <summary>
	/// Centre X shared by the two reflect-type icons. When both icons are shown they sit half of
	/// reflectTypeIconsXDistance to either side of it.
	/// </summary>
	public float reflectTypeIconsXOffset;

	public float reflectTypeIconsXDistance;

	public float reflectTypeIconsYWhen2Lines;
	
	public float reflectTypeIconsYWhen3Lines;

	public GameObject cutInWordPrefab;

	public UISprite whiteFadeSprite;

	public UISprite whiteFadeSprite2;

	public bool isShadowEnable;

	public Vector2 shadowSlide;

	public Color skillNameColor;

	public UIPanel coopFrontPanel;

	public UIPanel frontPanel;

	public UITexture upCharaTextureCoop;

	public Transform effectRoot;

	public GameObject charaAnimEffectPrefab;

	public bool isShortCut;

	public bool isDispAllWords;

	/// <summary>
	/// Text spelled out on the first row. Each character takes one label from words, so characters
	/// past the sixteenth are never shown.
	/// </summary>
	string skillName = string.Empty;

	Chara skillChara;

	/// <summary>
	/// Together with skillChara, selects the cyan-tinted colours of the double-effect variant (see
	/// IsDoubleEffect).
	/// </summary>
	bool isDoubleSkill;

	/// <summary>
	/// Start overwrites this initializer with false, and Update clears it again when a run ends. It
	/// must therefore be set through Create6linkEffect after Start, once for each run.
	/// </summary>
	bool enable6link = true;

	/// <summary>
	/// Up to three live combo effects, one slot per spawn frame. FixedUpdate advances each one and
	/// frees the slot when it finishes.
	/// </summary>
	CharaAnimEffect[] effects = new CharaAnimEffect[3];

	UILabel[] words = new UILabel[WORDS_MAX];

	UILabel[] paramWords = new UILabel[WORDS_MAX];

	UILabel[] secondParamWords = new UILabel[WORDS_MAX];

	/// <summary>
	/// Places each reflect sub-icon 10 units below its main icon and one step nearer on Z.
	/// </summary>
	static Vector3 reflectTypeIconSubOffset = new Vector3(0f, -10f, -1f);

	/// <summary>
	/// Applies one texture to the main, up and shadow images and disables them when it is null. The
	/// shadow stays off while isShadowEnable is false. The skill data stored here drives
	/// SetSkillName and IsDoubleEffect.
	/// </summary>
	public void SetCharaTexture(Texture2D texture, string skillName, Chara skillChara, bool isDoubleSkill)
	{
		charaTexture.mainTexture = texture;
		charaTexture.enabled = (texture != null);
		if (isShadowEnable)
		{
			shadowTexture.mainTexture = texture;
			shadowTexture.enabled = (texture != null);
		}
		else
		{
			shadowTexture.enabled = false;
		}
		upCharaTexture.mainTexture = texture;
		upCharaTexture.enabled = (texture != null);
		this.skillName = skillName;
		this.skillChara = skillChara;
		this.isDoubleSkill = isDoubleSkill;
	}

	public void SetChara(string skillName, Chara skillChara, bool isDoubleSkill)
	{
		this.skillName = skillName;
		this.skillChara = skillChara;
		this.isDoubleSkill = isDoubleSkill;
	}

	public void SetSkillName(string skillName)
	{
		this.skillName = skillName;
	}

	public void SetCharaTextureCoop(Texture2D texture)
	{
		upCharaTextureCoop.mainTexture = texture;
		upCharaTextureCoop.enabled = (texture != null);
	}

	/// <summary>
	/// Turns on the 6-link chain for the current run. That lengthens OutFrame from 26 to 76 and
	/// lets FixedUpdate spawn the combo effects after frame 80.
	/// </summary>
	public void Create6linkEffect()
	{
		enable6link = true;
	}

	public override int InFrame
	{
		get
		{
			return 80;
		}
	}

	/// <summary>
	/// Length of the out-phase. The 50 extra frames in 6-link mode make room for the combo effects
	/// and the second white fade.
	/// </summary>
	public override int OutFrame
	{
		get
		{
			if (enable6link)
			{
				return 76;
			}
			return 26;
		}
	}

	/// <summary>
	/// 0 means idle. Once StartCoopWhiteOut sets it to 1, Update increments it every call, so the
	/// first value it animates with is 2. Only Start resets it.
	/// </summary>
	int coopWhiteOut = 0;

	public void StartCoopWhiteOut()
	{
		coopWhiteOut = 1;
	}

	/// <summary>
	/// True from frame 81 on, which is the first frame past the in-phase and the frame where
	/// FixedUpdate spawns the first combo effect.
	/// </summary>
	public bool IsStart6link
	{
		get
		{
			return frame >= InFrame + 1;
		}
	}

	/// <summary>
	/// Creates 16 labels for each of the three rows under nameRoot and resets the run flags. It
	/// then hides the panels, so the cut-in stays invisible until a frame drives it.
	/// </summary>
	void Start()
	{
		for (int i = 0; i < words.Length; i++)
		{
			words[i] = cutInWordPrefab.Instantiate<UILabel>(nameRoot);
		}
		for (int i = 0; i < paramWords.Length; i++)
		{
			paramWords[i] = cutInWordPrefab.Instantiate<UILabel>(nameRoot);
		}
		for (int i = 0; i < secondParamWords.Length; i++)
		{
			secondParamWords[i] = cutInWordPrefab.Instantiate<UILabel>(nameRoot);
		}
		coopWhiteOut = 0;
		enable6link = false;
		isShortCut = false;
		isDispAllWords = false;
		SetActive(false);
	}

	/// <summary>
	/// In 6-link mode, spawns the combo effects at frames 81, 86 and 113 with Z values -1, 0 and
	/// -2, which sets their draw depth. The first spawn also plays the combo sound.
	/// </summary>
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		if (!isShortCut)
		{
			if (enable6link)
			{
				if (frame == InFrame + 1)
				{
					Vector3 position = new Vector3(320f, 320f, -1f);
					CharaAnimEffect comboEffect = charaAnimEffectPrefab.Instantiate<CharaAnimEffect>(effectRoot, position.FlipY());
					if (comboEffect != null)
					{
						comboEffect.sprite.atlas = GlobalObject.instance.atlasBlend;
						comboEffect.Init(5051, "cutin1", Color.white, 0f, CharaAnimEffect.Usage.CutIn);
					}
					effects[0] = comboEffect;
					GlobalObject.instance.PlaySe("skillcombo");
				}
				if (frame == InFrame + 6)
				{
					Vector3 position = new Vector3(320f, 320f, 0f);
					CharaAnimEffect comboEffect = charaAnimEffectPrefab.Instantiate<CharaAnimEffect>(effectRoot, position.FlipY());
					if (comboEffect != null)
					{
						comboEffect.sprite.atlas = GlobalObject.instance.atlasBlend;
						comboEffect.Init(5051, "cutin2", Color.white, 0f, CharaAnimEffect.Usage.CutIn);
					}
					effects[1] = comboEffect;
				}
				if (frame == InFrame + 33)
				{
					Vector3 position = new Vector3(320f, 320f, -2f);
					CharaAnimEffect comboEffect = charaAnimEffectPrefab.Instantiate<CharaAnimEffect>(effectRoot, position.FlipY());
					if (comboEffect != null)
					{
						comboEffect.sprite.atlas = GlobalObject.instance.atlasBlend;
						comboEffect.Init(5052, "idle", Color.white, 0f, CharaAnimEffect.Usage.CutIn);
					}
					effects[2] = comboEffect;
				}
			}
		}
		// Each effect advances once per fixed step. When MyUpdate returns false, the effect is
		// destroyed and its slot is cleared. Unity's object truth test skips empty or already
		// destroyed slots.
		for (int i = 0; i < effects.Length; i++)
		{
			if(effects[i] && !effects[i].MyUpdate())
			{
				Destroy(effects[i].gameObject);
				effects[i] = null;
			}
		}
	}

	/// <summary>
	/// The frame counter picks the branch: a negative frame means idle, 0 to InFrame is the
	/// in-phase, and anything above is the out-phase.
	/// </summary>
	void Update()
	{
		// The short-cut mode keeps every image transparent and animates only the name shadow and
		// the letter rows. It returns early, so the co-op flash and the radiation pose are never
		// updated in this mode.
		if (isShortCut)
		{
			if (frame < 0)
			{
			}
			else if (frame <= InFrame)
			{
				int inPhaseFrame = frame;
				fadeSprite.color = new Color(0f, 0f, 0f, 0f);
				charaTexture.color = new Color(1f, 1f, 1f, 0f);
				shadowTexture.color = new Color(0f, 0f, 0f, 0f);
				radiationSprite.color = GetRadiationSpriteColor(0f);
				yellowSprite.color = new Color(1f, 1f, 1f, 0f);
				nameShadowSprite.color = new Color(1f, 1f, 1f, ClampLerp(12, 0f, 20, 1f, inPhaseFrame));
				SetSkillName(inPhaseFrame, 1f);
				whiteFadeSprite.color = new Color(0f, 0f, 0f, 0f);
				whiteFadeSprite2.color = new Color(0f, 0f, 0f, 0f);
			}
			else
			{
				// The out-phase frame is capped at OutFrame, so later frames hold the last pose.
				int outPhaseFrame = Mathf.Min(frame - InFrame, OutFrame);
				float fadeOutAlpha = ClampLerp(12, 1f, 18, 0f, outPhaseFrame);
				charaTexture.color = new Color(1f, 1f, 1f, 0f);
				shadowTexture.color = new Color(0f, 0f, 0f, 0f);
				radiationSprite.color = GetRadiationSpriteColor(0f);
				yellowSprite.color = new Color(1f, 1f, 1f, 0f);
				nameShadowSprite.color = new Color(1f, 1f, 1f, fadeOutAlpha);
				// Passing InFrame keeps the letters at their final in-phase layout while alpha
				// fades them.
				SetSkillName(InFrame, fadeOutAlpha);
			}
			UpdateActive();
			if (frame >= 0 && frame < TotalFrame)
			{
				// Scrolls the line strip in steps of 75.75 units that repeat every 10 animation
				// frames. For example, animFrame 13 gives 3 * 505 * 1.5 / 10 = 227.25, and the
				// maximum, at remainder 9, is 681.75.
				float lineScrollOffset = (float)(animFrame % 10 * 505) * 1.5f / 10f;
				lineTransform.localPosition = new Vector3(320f, -320f + lineScrollOffset, lineTransform.localPosition.z);
			}
			else
			{
				// Ends the run. The 6-link flag is cleared only when the run actually finished,
				// and frame -1 parks the cut-in in the idle branch.
				if (frame >= 0)
				{
					enable6link = false;
				}
				frame = -1;
			}
			return;
		}
		if (coopWhiteOut > 0)
		{
			coopWhiteOut++;
		}
		int coopWhiteOutCount = coopWhiteOut;
		// The co-op flash is hidden while the counter is 0. Its alpha uses the window from frame 9
		// to InFrame - 48 (32), and its width uses the window from frame 0 to 9, going from 414 to
		// 2000.
		yellowSpriteCoop.color = new Color(1f, 1f, 1f, (coopWhiteOutCount == 0) ? 0f : ClampLerp(9, 1f, InFrame - 48, 0f, coopWhiteOutCount));
		yellowSpriteCoop.transform.localScale = new Vector3(ClampLerp(0, 414f, 9, 2000f, coopWhiteOutCount), 1200f, 1f);
		upCharaTextureCoop.color = new Color(1f, 1f, 1f, ClampLerp(22, 1f, 34, 0f, coopWhiteOutCount));
		if (frame < 0)
		{
		}
		else if (frame <= InFrame)
		{
			// Card size in UI units: the texture's pixel size divided by the card image scale. A
			// null texture gives a zero scale, which hides the image.
			Vector2 charaSize = ((charaTexture.mainTexture == null) ? default(Vector2) : new Vector2((float)charaTexture.mainTexture.width, (float)charaTexture.mainTexture.height) / ImageScale.cardImageScale);
			int inPhaseFrame = frame;
			fadeSprite.color = new Color(0f, 0f, 0f, ClampLerp(0, 0f, 8, 0.85f, inPhaseFrame));
			backSprite.transform.localPosition = new Vector3(320f, ClampLerp(0, -640f, 7, -320f, inPhaseFrame), backSprite.transform.localPosition.z);
			backSprite.transform.localScale = new Vector3(ClampLerp(0, 50f, 7, 1000f, inPhaseFrame), ClampLerp(0, 50f, 7, 508f, inPhaseFrame), 1f);
			backSprite.color = new Color(1f, 1f, 1f, 1f);
			// The argument runs from -80 to 0 across the in-phase, so the letter block comes in
			// from below and is centred at frame 80.
			SetLetters(inPhaseFrame - InFrame);
			stripesTransform.localPosition = new Vector3(320f, -320f + ClampLerp(0, -1500f, WORDS_MAX, 1500f, inPhaseFrame), 0f);
			if (IsDoubleEffect())
			{
				Color lineColor = default(Color);
				lineColor = lineColor.SetRGBA(13, 202, 255, (int)(ClampLerp(14, 0f, 24, 1f, inPhaseFrame) * 255f));
				lineSprite.color = lineColor;
				Color lineColor2 = default(Color);
				lineColor2 = lineColor2.SetRGBA(43, 217, 255, (int)(ClampLerp(14, 0f, 24, 1f, inPhaseFrame) * 255f));
				lineSprite2.color = lineColor2;
			}
			else
			{
				lineSprite.color = (lineSprite2.color = new Color(1f, 1f, 1f, ClampLerp(14, 0f, 24, 1f, inPhaseFrame)));
			}
			// The character's alpha window spans frames 56 to 57, right next to whiteOutFrame,
			// while its position animates from frame 7 to 15.
			float charaAlpha = ClampLerp(56, 0f, whiteOutFrame, 1f, inPhaseFrame);
			Vector2 charaPosition = new Vector2(320f, -320f + ClampLerp(7, -700f, 15, 0f, inPhaseFrame));
			charaTexture.transform.localPosition = new Vector3(charaPosition.x, charaPosition.y, charaTexture.transform.localPosition.z);
			charaTexture.transform.localScale = new Vector3(charaSize.x, charaSize.y, 1f);
			charaTexture.color = new Color(1f, 1f, 1f, charaAlpha);
			charaPosition += shadowSlide;
			shadowTexture.transform.localPosition = new Vector3(charaPosition.x, charaPosition.y, shadowTexture.transform.localPosition.z);
			shadowTexture.transform.localScale = new Vector3(charaSize.x, charaSize.y, 1f);
			shadowTexture.color = new Color(0f, 0f, 0f, 0.5f * charaAlpha);
			// From frame 36 on, the up texture switches from its fade-in window (10 to 22) to its
			// fade-out window (40 to 52).
			upCharaTexture.color = new Color(1f, 1f, 1f, (inPhaseFrame >= 36) ? ClampLerp(40, 1f, 52, 0f, inPhaseFrame) : ClampLerp(10, 0f, 22, 1f, inPhaseFrame));
			upCharaTexture.transform.localPosition = new Vector3(0f, ClampLerp(12, 0f, 48, 110f, inPhaseFrame), 0f);
			// The radiation sprite shows nothing until the frame passes whiteOutFrame and then
			// shows at full alpha.
			radiationSprite.color = GetRadiationSpriteColor((frame <= whiteOutFrame) ? 0f : 1f);
			// The yellow flash stays hidden before frame 48. Its scale uses the window from frame
			// 48 to 57 and its alpha the window from 57 to InFrame.
			yellowSprite.color = new Color(1f, 1f, 1f, (inPhaseFrame >= 48) ? ClampLerp(whiteOutFrame, 1f, InFrame, 0f, inPhaseFrame) : 0f);
			yellowSprite.transform.localScale = new Vector3(ClampLerp(48, 414f, whiteOutFrame, 2000f, inPhaseFrame), 1200f, 1f);
			nameShadowSprite.color = new Color(1f, 1f, 1f, ClampLerp(12, 0f, 20, 1f, inPhaseFrame));
			SetSkillName(inPhaseFrame, 1f);
			whiteFadeSprite.color = new Color(0f, 0f, 0f, 0f);
			whiteFadeSprite2.color = new Color(0f, 0f, 0f, 0f);
		}
		else
		{
			Vector2 charaSize = ((charaTexture.mainTexture == null) ? default(Vector2) : new Vector2((float)charaTexture.mainTexture.width, (float)charaTexture.mainTexture.height) / ImageScale.cardImageScale);
			int outPhaseFrame = Mathf.Min(frame - InFrame, OutFrame);
			// In 6-link mode two white fades are driven on the raw out-phase frame: the second one
			// starts at frame 48. The frame is then reduced by 35, so the regular out animation
			// starts 35 frames later. For example, raw 20 becomes -15 and raw 35 becomes 0.
			if (enable6link)
			{
				whiteFadeSprite.color = new Color(1f, 1f, 1f, ClampLerp(1, 1f, WORDS_MAX, 0f, outPhaseFrame));
				whiteFadeSprite2.color = new Color(1f, 1f, 1f, (outPhaseFrame >= (whiteOutFrame - 9)) ? ClampLerp(whiteOutFrame + 3, 1f, 68, 0f, outPhaseFrame) : 0f);
				outPhaseFrame -= whiteOutFrame - 22;
			}
			fadeSprite.color = new Color(0f, 0f, 0f, ClampLerp(20, 0.85f, 26, 0f, outPhaseFrame));
			backSprite.transform.localPosition = new Vector3(320f, ClampLerp(20, -320f, 26, 640f, outPhaseFrame), backSprite.transform.localPosition.z);
			backSprite.transform.localScale = new Vector3(1000f, ClampLerp(20, 508f, 26, 508f, outPhaseFrame), 1f);
			SetLetters(outPhaseFrame);
			stripesTransform.localPosition = new Vector3(320f, -320f + ClampLerp(8, -1500f, 24, 1500f, outPhaseFrame), 0f);
			if (IsDoubleEffect())
			{
				Color lineColor = default(Color);
				lineColor = lineColor.SetRGBA(13, 202, 255, (int)(ClampLerp(WORDS_MAX, 1f, 26, 0f, outPhaseFrame) * 255f));
				lineSprite.color = lineColor;
				Color lineColor2 = default(Color);
				lineColor2 = lineColor2.SetRGBA(43, 217, 255, (int)(ClampLerp(WORDS_MAX, 1f, 26, 0f, outPhaseFrame) * 255f));
				lineSprite2.color = lineColor2;
			}
			else
			{
				lineSprite.color = (lineSprite2.color = new Color(1f, 1f, 1f, ClampLerp(WORDS_MAX, 1f, 26, 0f, outPhaseFrame)));
			}
			// The character is held at its centred resting position during the out-phase and only
			// fades.
			Vector2 charaPosition = new Vector2(320f, -320f);
			float fadeOutAlpha = ClampLerp(12, 1f, 18, 0f, outPhaseFrame);
			charaTexture.transform.localPosition = new Vector3(charaPosition.x, charaPosition.y, charaTexture.transform.localPosition.z);
			charaTexture.transform.localScale = new Vector3(charaSize.x, charaSize.y, 1f);
			charaTexture.color = new Color(1f, 1f, 1f, fadeOutAlpha);
			charaPosition += shadowSlide;
			shadowTexture.transform.localPosition = new Vector3(charaPosition.x, charaPosition.y, shadowTexture.transform.localPosition.z);
			shadowTexture.transform.localScale = new Vector3(charaSize.x, charaSize.y, 1f);
			shadowTexture.color = new Color(0f, 0f, 0f, 0.5f * fadeOutAlpha);
			upCharaTexture.color = new Color(1f, 1f, 1f, 0f);
			radiationSprite.color = GetRadiationSpriteColor(fadeOutAlpha);
			yellowSprite.color = new Color(1f, 1f, 1f, 0f);
			nameShadowSprite.color = new Color(1f, 1f, 1f, fadeOutAlpha);
			SetSkillName(InFrame, fadeOutAlpha);
		}
		UpdateActive();
		if (frame >= 0 && frame < TotalFrame)
		{
			float lineScrollOffset = (float)(animFrame % 10 * 505) * 1.5f / 10f;
			lineTransform.localPosition = new Vector3(320f, -320f + lineScrollOffset, lineTransform.localPosition.z);
			// Cycles the radiation pose every 4 animation frames. Frames 0–3 use pose 0 (upright),
			// 4–7 use pose 1 (flipped vertically) and 8–11 use pose 2 (flipped and turned -90
			// degrees). The cycle then repeats.
			int poseIndex = animFrame / 4 % 3;
			Vector3[] poseScales = new Vector3[]
			{
				new Vector3(1f, 1f, 1f),
				new Vector3(1f, -1f, 1f),
				new Vector3(1f, -1f, 1f)
			};
			Vector3 poseScale = poseScales[poseIndex];
			radiationSprite.transform.localScale = new Vector3(poseScale.x * 640f, poseScale.y * 640f, 1f);
			float[] poseAngles = new float[]
			{
				0f,
				0f,
				-90f
			};
			radiationSprite.transform.localEulerAngles = new Vector3(0f, 0f, poseAngles[poseIndex]);
		}
		else
		{
			if (frame >= 0)
			{
				enable6link = false;
			}
			frame = -1;
		}
	}

	/// <summary>
	/// In short-cut mode the main panel and the front panel stay off and only the co-op panel and
	/// the name root follow active. Otherwise all four follow active.
	/// </summary>
	void SetActive(bool active)
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (isShortCut)
		{
			panel.enabled = false;
			coopFrontPanel.gameObject.SetActive(active);
			frontPanel.gameObject.SetActive(panel.enabled);
			nameRoot.gameObject.SetActive(active);
		}
		else
		{
			panel.enabled = active;
			coopFrontPanel.gameObject.SetActive(panel.enabled);
			frontPanel.gameObject.SetActive(panel.enabled);
			nameRoot.gameObject.SetActive(panel.enabled);
		}
	}

	void UpdateActive()
	{
		bool active = frame >= 0 && frame < TotalFrame;
		SetActive(active);
	}

	bool IsActive
	{
		get
		{
			return frame >= 0 && frame < TotalFrame;
		}
	}

	/// <summary>
	/// Raising the clamped value to the fourth power, with its sign kept, makes the move slow near
	/// the centre and fast near the ends. For example, a value of -0.5 becomes -0.0625, which
	/// places the letters 75 units below centre.
	/// </summary>
	void SetLetters(int f)
	{
		float slide = ClampLerp(-22, -1f, 22, 1f, f);
		slide = Mathf.Pow(slide, 4f) * Mathf.Sign(slide);
		lettersTransform.localPosition = new Vector3(320f, -320f + slide * 1200f, 0f);
	}

	/// <summary>
	/// Lays out three rows: the skill name at Y 0, the first parameter text at Y -40 and the second
	/// at Y -80. Letter i of each row starts 14 + 3*i frames after baseFrame, so the third letter
	/// starts at frame 20. The method also places the reflect icons and sets isDispAllWords.
	/// </summary>
	void SetSkillName(int baseFrame, float alpha)
	{
		// An empty name counts as done at once. Otherwise the row is done only when its last
		// letter has finished shrinking.
		bool isNameDone;
		if(skillName.Length > 0)
		{
			isNameDone = false;
		}
		else
		{
			isNameDone = true;
		}
		float letterRestSize = 40f;
		float letterExtraSize = 570f;
		for (int i = 0; i < words.Length; i++)
		{
			UILabel letter = words[i];
			int letterFrame = baseFrame - 14 - i * 3;
			if (i >= skillName.Length || letterFrame < 0)
			{
				letter.color = new Color(1f, 1f, 1f, 0f);
			}
			else
			{
				letter.color = new Color(skillNameColor.r, skillNameColor.g, skillNameColor.b, skillNameColor.a * alpha);
				letter.text = skillName.Substring(i, 1);
				// Centres the name on X 320 with a fixed 40-unit pitch. For a five-letter name the
				// letters sit at 240, 280, 320, 360 and 400.
				letter.transform.localPosition = new Vector3(320f + ((float)i - (float)(skillName.Length - 1) * 0.5f) * letterRestSize, 0f, -1f);
				float shrink = ClampLerp(0, 1f, 18, 0f, letterFrame);
				// Each letter starts large and settles at 40 units: shrink 1 gives 40 + 570 = 610,
				// shrink 0.5 gives 182.5, and shrink 0 gives 40.
				float letterScale = letterRestSize + letterExtraSize * Mathf.Pow(shrink, 2f);
				letter.transform.localScale = new Vector3(letterScale, letterScale, 1f);
				if (i == skillName.Length - 1 && shrink == 0f)
				{
					isNameDone = true;
				}
			}
		}
		bool isReflector;
		bool isSecondReflector;
		SkillEffectReflect.IconType skillReflectIconType = Manager.inctance.GetSkillReflectIconType(out isReflector);
		SkillEffectReflect.IconType secondSkillReflectIconType = Manager.inctance.GetSecondSkillReflectIconType(out isSecondReflector);
		ApplyReflectIconType(reflectTypeIcon, reflectTypeIconSub, isReflector, alpha, skillReflectIconType);
		ApplyReflectIconType(reflectTypeIcon2, reflectTypeIconSub2, isSecondReflector, alpha, secondSkillReflectIconType);
		Vector3 iconPosition = Vector3.zero;
		Vector3 iconPosition2 = Vector3.zero;
		// When both icons show, they split around the shared offset. For example, an offset of 100
		// and a distance of 60 give X 70 and 130. When only one icon or none shows, both stay at
		// the offset.
		if (reflectTypeIcon.enabled && reflectTypeIcon2.enabled)
		{
			iconPosition.x = (iconPosition2.x = reflectTypeIconsXOffset);
			iconPosition.x -= reflectTypeIconsXDistance * 0.5f;
			iconPosition2.x += reflectTypeIconsXDistance * 0.5f;
		}
		else
		{
			iconPosition.x = (iconPosition2.x = reflectTypeIconsXOffset);
		}
		
		string fullParamText = Manager.inctance.GetSkillParamText(skillChara, false);
		string fullSecondParamText = Manager.inctance.GetSkillParamText(skillChara, true);
		bool hasSecondParam = string.IsNullOrEmpty(fullSecondParamText) == false;
		
		// A second parameter line moves the icons to the Y meant for three text lines.
		if(hasSecondParam)
		{
			iconPosition.y = (iconPosition2.y = reflectTypeIconsYWhen3Lines);
		}
		else
		{
			iconPosition.y = (iconPosition2.y = reflectTypeIconsYWhen2Lines);
		}
		reflectTypeIcon.transform.localPosition = iconPosition;
		reflectTypeIconSub.transform.localPosition = iconPosition + reflectTypeIconSubOffset;
		reflectTypeIcon2.transform.localPosition = iconPosition2;
		reflectTypeIconSub2.transform.localPosition = iconPosition2 + reflectTypeIconSubOffset;
		// A null text becomes empty, and a longer one is cut to 16 characters so each character
		// gets its own label.
		string paramText = (fullParamText == null) ? string.Empty : fullParamText.Substring(0, Mathf.Min(fullParamText.Length, WORDS_MAX));
		bool isParamDone;
		if(paramText !=null && paramText.Length > 0)
		{
			isParamDone = false;
		}
		else
		{
			isParamDone = true;
		}
		
		Vector2 paramSize = paramWords[0].font.CalculatePrintedSize(paramText, paramWords[0].supportEncoding, paramWords[0].symbolStyle);
		// Scales glyphs so the row's printed height maps to 38 units. The row width adds 2 units
		// of spacing per character and is centred on 320. For example, a printed size of 100 x 19
		// gives scale 2, and five characters give width 210, so the row starts at X 215.
		float paramGlyphScale = 38f / paramSize.y;
		float paramWidth = paramSize.x * paramGlyphScale + (float)((float)paramText.Length * 2.0f);
		float paramX = 320f - paramWidth * 0.5f;
		for (int i = 0; i < paramWords.Length; i++)
		{
			UILabel paramLetter = paramWords[i];
			int letterFrame = baseFrame - 14 - i * 3;
			if (i >= paramText.Length || letterFrame < 0)
			{
				paramLetter.color = new Color(1f, 1f, 1f, 0f);
			}
			else
			{
				paramLetter.color = new Color(skillNameColor.r, skillNameColor.g, skillNameColor.b, skillNameColor.a * alpha);
				paramLetter.text = paramText.Substring(i, 1);
				Vector2 letterPrintedSize = paramLetter.font.CalculatePrintedSize(paramLetter.text, paramLetter.supportEncoding, paramLetter.symbolStyle);
				float letterWidth = letterPrintedSize.x * paramGlyphScale + 2f;
				
				// Each letter advances by half its own width before and after it is placed, so
				// letters of different widths are centred in their own slots without overlapping.
				paramX += letterWidth * 0.5f;
				paramLetter.transform.localPosition = new Vector3(paramX, -40f, -1f);
				paramX += letterWidth * 0.5f;
				float shrink = ClampLerp(0, 1f, 18, 0f, letterFrame);
				float letterScale = letterRestSize + letterExtraSize * Mathf.Pow(shrink, 2f);
				paramLetter.transform.localScale = new Vector3(letterScale, letterScale, 1f);
				if (i == paramText.Length - 1 && shrink == 0f)
				{
					isParamDone = true;
				}
			}
		}
		string secondParamText = (fullSecondParamText == null) ? null : fullSecondParamText.Substring(0, Mathf.Min(fullSecondParamText.Length, WORDS_MAX));
		bool isSecondParamDone;
		if(secondParamText !=null && secondParamText.Length > 0)
		{
			isSecondParamDone = false;
		}
		else
		{
			isSecondParamDone = true;
		}
		
		// A null second text disables every label of the third row. An empty but non-null text
		// leaves them enabled yet fully transparent.
		if(secondParamText == null)
		{
			for (int j = 0; j < secondParamWords.Length; j++)
			{
				UILabel secondParamLetter = secondParamWords[j];
				secondParamLetter.enabled = false;
			}
		}
		else
		{
			Vector2 secondParamSize = secondParamWords[0].font.CalculatePrintedSize(secondParamText, secondParamWords[0].supportEncoding, secondParamWords[0].symbolStyle);
			float secondParamGlyphScale = 38f / secondParamSize.y;
			float secondParamWidth = secondParamSize.x * secondParamGlyphScale + (float)((float)secondParamText.Length * 2.0f);
			float secondParamX = 320f - secondParamWidth * 0.5f;

			for (int k = 0; k < secondParamWords.Length; k++)
			{
				UILabel secondParamLetter = secondParamWords[k];
				secondParamLetter.enabled = true;
				int letterFrame = baseFrame - 14 - k * 3;
				if (k >= secondParamText.Length || letterFrame < 0)
				{
					secondParamLetter.color = new Color(1f, 1f, 1f, 0f);
				}
				else
				{
					secondParamLetter.color = new Color(skillNameColor.r, skillNameColor.g, skillNameColor.b, skillNameColor.a * alpha);
					secondParamLetter.text = secondParamText.Substring(k, 1);
					Vector2 letterPrintedSize = secondParamLetter.font.CalculatePrintedSize(secondParamLetter.text, secondParamLetter.supportEncoding, secondParamLetter.symbolStyle);
					float letterWidth = letterPrintedSize.x * secondParamGlyphScale + 2f;
					
					secondParamX += letterWidth * 0.5f;
					secondParamLetter.transform.localPosition = new Vector3(secondParamX, -80f, -1f);
					secondParamX += letterWidth * 0.5f;
					
					float shrink = ClampLerp(0, 1f, 18, 0f, letterFrame);
					float letterScale = letterRestSize + letterExtraSize * Mathf.Pow(shrink, 2f);
					secondParamLetter.transform.localScale = new Vector3(letterScale, letterScale, 1f);

					if (k == secondParamText.Length - 1 && shrink == 0f)
					{
						isSecondParamDone = true;
					}
				}
			}
		}
		// Set only when every non-empty row has its last letter at rest, so it stays false during
		// the letter stagger.
		isDispAllWords = (isNameDone && isParamDone && isSecondParamDone);
	}

	/// <summary>
	/// The sub-icon follows isReflector alone, whatever the type. The main icon gets a
	/// type-specific sprite and alpha, None hides it, and a type missing from the switch leaves it
	/// as it was.
	/// </summary>
	void ApplyReflectIconType(UISprite iconSprite, UISprite isonSubSprite, bool isReflector, float alpha, SkillEffectReflect.IconType type)
	{
		isonSubSprite.enabled = isReflector;
		isonSubSprite.alpha = alpha;
		SkillEffectReflect.IconType iconType = type;
		switch (iconType)
		{
		case SkillEffectReflect.IconType.Attack:
			iconSprite.enabled = true;
			iconSprite.spriteName = "iconCounter1_Attack_b";
			iconSprite.alpha = alpha;
			return;
		case SkillEffectReflect.IconType.ParamDown:
			iconSprite.enabled = true;
			iconSprite.spriteName = "iconCounter2_Change_b";
			iconSprite.alpha = alpha;
			return;
		case SkillEffectReflect.IconType.Poison:
			iconSprite.enabled = true;
			iconSprite.spriteName = "iconCounter3_Poison_b";
			iconSprite.alpha = alpha;
			return;
		case SkillEffectReflect.IconType.Paralyze:
			iconSprite.enabled = true;
			iconSprite.spriteName = "iconCounter4_Paralysis_b";
			iconSprite.alpha = alpha;
			return;
		case SkillEffectReflect.IconType.Curse:
			iconSprite.enabled = true;
			iconSprite.spriteName = "iconCounter5_Curse_b";
			iconSprite.alpha = alpha;
			return;
		case SkillEffectReflect.IconType.Seal:
			iconSprite.enabled = true;
			iconSprite.spriteName = "iconCounter6_Sealed_b";
			iconSprite.alpha = alpha;
			return;
		case SkillEffectReflect.IconType.ParamUp:
			iconSprite.enabled = true;
			iconSprite.spriteName = "iconCounter10_Buff_b";
			iconSprite.alpha = alpha;
			return;
		case SkillEffectReflect.IconType.ReflectNormal:
			iconSprite.enabled = true;
			iconSprite.spriteName = "iconCounter9_NormalAttack_b";
			iconSprite.alpha = alpha;
			return;
		case SkillEffectReflect.IconType.Range:
			iconSprite.enabled = true;
			iconSprite.spriteName = "iconCounter11_Spread_b";
			iconSprite.alpha = alpha;
			return;
		case SkillEffectReflect.IconType.None:
			iconSprite.enabled = false;
			return;
		}
	}

	/// <summary>
	/// Returns white with the given alpha. The double effect replaces the colour with the
	/// components 130, 255, 255, with the alpha converted to the same 0–255 scale.
	/// </summary>
	public Color GetRadiationSpriteColor(float alpha)
	{
		Color result = new Color(1f, 1f, 1f, alpha);
		if (IsDoubleEffect())
		{
			result = result.SetRGBA(130, 255, 255, (int)(alpha * 255f));
		}
		return result;
	}

	/// <summary>
	/// True only when a skill character is set, that character is a double character, and the
	/// current skill was marked as a double skill.
	/// </summary>
	bool IsDoubleEffect()
	{
		return(skillChara != null) && skillChara.isDoubleCharacter && (isDoubleSkill == true);
	}
}
