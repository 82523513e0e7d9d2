using UnityEngine;

public class CutIn2 : ClipEventBase
{
	const int whiteOutFrame = 57;
	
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

	string skillName = string.Empty;

	Chara skillChara;

	bool isDoubleSkill;

	bool enable6link = true;

	CharaAnimEffect[] effects = new CharaAnimEffect[3];

	UILabel[] words = new UILabel[WORDS_MAX];

	UILabel[] paramWords = new UILabel[WORDS_MAX];

	UILabel[] secondParamWords = new UILabel[WORDS_MAX];

	static Vector3 reflectTypeIconSubOffset = new Vector3(0f, -10f, -1f);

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

	int coopWhiteOut = 0;

	public void StartCoopWhiteOut()
	{
		coopWhiteOut = 1;
	}

	public bool IsStart6link
	{
		get
		{
			// This is true from the first frame after the in phase, when the combo effects begin.
			return frame >= InFrame + 1;
		}
	}

	void Start()
	{
		for (int i = 0; i < words.Length; i++)
		{
			// These are fixed pools of WORDS_MAX labels per line. Longer parameter text is cut to
			// this length, and skill-name letters beyond the pool are never shown.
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
		// This overrides the field initializer, so the combo timing applies only after
		// Create6linkEffect is called. OutFrame and therefore the total length depend on it.
		enable6link = false;
		isShortCut = false;
		isDispAllWords = false;
		SetActive(false);
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		if (!isShortCut)
		{
			if (enable6link)
			{
				// The combo effects spawn on exact frame numbers right after the in phase. A frame
				// that is skipped or repeated would miss an effect or spawn it twice.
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
		// An effect is destroyed and its slot cleared as soon as MyUpdate returns false. This runs
		// even in the short version and after the combo flag is cleared.
		for (int i = 0; i < effects.Length; i++)
		{
			if(effects[i] && !effects[i].MyUpdate())
			{
				Destroy(effects[i].gameObject);
				effects[i] = null;
			}
		}
	}

	void Update()
	{
		if (isShortCut)
		{
			if (frame < 0)
			{
			}
			else if (frame <= InFrame)
			{
				// The short version hides the art and effects and shows only the name and
				// parameter text.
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
				int outPhaseFrame = Mathf.Min(frame - InFrame, OutFrame);
				float fadeOutAlpha = ClampLerp(12, 1f, 18, 0f, outPhaseFrame);
				charaTexture.color = new Color(1f, 1f, 1f, 0f);
				shadowTexture.color = new Color(0f, 0f, 0f, 0f);
				radiationSprite.color = GetRadiationSpriteColor(0f);
				yellowSprite.color = new Color(1f, 1f, 1f, 0f);
				nameShadowSprite.color = new Color(1f, 1f, 1f, fadeOutAlpha);
				SetSkillName(InFrame, fadeOutAlpha);
			}
			UpdateActive();
			if (frame >= 0 && frame < TotalFrame)
			{
				// The scroll offset repeats every 10 animation frames. For example, animFrame 7
				// gives 7 * 505 * 1.5 / 10 = 530.25.
				float lineScrollOffset = (float)(animFrame % 10 * 505) * 1.5f / 10f;
				lineTransform.localPosition = new Vector3(320f, -320f + lineScrollOffset, lineTransform.localPosition.z);
			}
			else
			{
				if (frame >= 0)
				{
					enable6link = false;
				}
				// -1 marks the cut-in as idle. Every block above skips frames below zero.
				frame = -1;
			}
			return;
		}
		if (coopWhiteOut > 0)
		{
			coopWhiteOut++;
		}
		int coopWhiteOutCount = coopWhiteOut;
		// This counter starts at 1 and advances once per rendered Update, not with frame. Zero
		// means the coop white-out was never started, so the yellow sprite stays hidden.
		yellowSpriteCoop.color = new Color(1f, 1f, 1f, (coopWhiteOutCount == 0) ? 0f : ClampLerp(9, 1f, InFrame - 48, 0f, coopWhiteOutCount));
		yellowSpriteCoop.transform.localScale = new Vector3(ClampLerp(0, 414f, 9, 2000f, coopWhiteOutCount), 1200f, 1f);
		upCharaTextureCoop.color = new Color(1f, 1f, 1f, ClampLerp(22, 1f, 34, 0f, coopWhiteOutCount));
		if (frame < 0)
		{
		}
		else if (frame <= InFrame)
		{
			// The art is sized from its texture divided by cardImageScale. Without a texture the
			// size is zero, which keeps the hidden textures from drawing anything.
			Vector2 charaSize = ((charaTexture.mainTexture == null) ? default(Vector2) : new Vector2((float)charaTexture.mainTexture.width, (float)charaTexture.mainTexture.height) / ImageScale.cardImageScale);
			int inPhaseFrame = frame;
			fadeSprite.color = new Color(0f, 0f, 0f, ClampLerp(0, 0f, 8, 0.85f, inPhaseFrame));
			backSprite.transform.localPosition = new Vector3(320f, ClampLerp(0, -640f, 7, -320f, inPhaseFrame), backSprite.transform.localPosition.z);
			backSprite.transform.localScale = new Vector3(ClampLerp(0, 50f, 7, 1000f, inPhaseFrame), ClampLerp(0, 50f, 7, 508f, inPhaseFrame), 1f);
			backSprite.color = new Color(1f, 1f, 1f, 1f);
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
			float charaAlpha = ClampLerp(56, 0f, whiteOutFrame, 1f, inPhaseFrame);
			Vector2 charaPosition = new Vector2(320f, -320f + ClampLerp(7, -700f, 15, 0f, inPhaseFrame));
			charaTexture.transform.localPosition = new Vector3(charaPosition.x, charaPosition.y, charaTexture.transform.localPosition.z);
			charaTexture.transform.localScale = new Vector3(charaSize.x, charaSize.y, 1f);
			charaTexture.color = new Color(1f, 1f, 1f, charaAlpha);
			charaPosition += shadowSlide;
			shadowTexture.transform.localPosition = new Vector3(charaPosition.x, charaPosition.y, shadowTexture.transform.localPosition.z);
			shadowTexture.transform.localScale = new Vector3(charaSize.x, charaSize.y, 1f);
			shadowTexture.color = new Color(0f, 0f, 0f, 0.5f * charaAlpha);
			// The top art fades in while the frame is below 36 and fades out after that.
			upCharaTexture.color = new Color(1f, 1f, 1f, (inPhaseFrame >= 36) ? ClampLerp(40, 1f, 52, 0f, inPhaseFrame) : ClampLerp(10, 0f, 22, 1f, inPhaseFrame));
			upCharaTexture.transform.localPosition = new Vector3(0f, ClampLerp(12, 0f, 48, 110f, inPhaseFrame), 0f);
			// The radiation stays hidden until the in phase passes whiteOutFrame and then appears
			// at full alpha.
			radiationSprite.color = GetRadiationSpriteColor((frame <= whiteOutFrame) ? 0f : 1f);
			// The yellow sprite stays invisible before frame 48, while its width grows between
			// frames 48 and whiteOutFrame.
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
			// The frame is clamped to OutFrame so the out animation holds its final state until
			// TotalFrame ends.
			int outPhaseFrame = Mathf.Min(frame - InFrame, OutFrame);
			if (enable6link)
			{
				whiteFadeSprite.color = new Color(1f, 1f, 1f, ClampLerp(1, 1f, WORDS_MAX, 0f, outPhaseFrame));
				whiteFadeSprite2.color = new Color(1f, 1f, 1f, (outPhaseFrame >= (whiteOutFrame - 9)) ? ClampLerp(whiteOutFrame + 3, 1f, 68, 0f, outPhaseFrame) : 0f);
				// With the combo effect the regular out timeline is pushed back by whiteOutFrame -
				// 22 = 35 frames, so the white flashes play first. The longer OutFrame (76 instead
				// of 26) leaves room for this shift: 76 - 35 = 41, which still reaches the
				// fade-out end at 26.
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
			// This steps through the three poses every 4 animation frames. Entries 1 and 2 share
			// the same flip; only entry 2 also rotates by -90 degrees.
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

	void SetActive(bool active)
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (isShortCut)
		{
			// The short version never shows its own panel or the front panel, only the coop panel
			// and the letters.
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

	void SetLetters(int f)
	{
		float slide = ClampLerp(-22, -1f, 22, 1f, f);
		// An even power loses the sign, so Sign restores it. This keeps letters entering from one
		// side and leaving by the other. For example, f = -11 gives -0.5, then -0.0625, which is
		// an offset of -75.
		slide = Mathf.Pow(slide, 4f) * Mathf.Sign(slide);
		lettersTransform.localPosition = new Vector3(320f, -320f + slide * 1200f, 0f);
	}

	void SetSkillName(int baseFrame, float alpha)
	{
		bool flag;
		if(skillName.Length > 0)
		{
			flag = false;
		}
		else
		{
			flag = true;
		}
		float num = 40f;
		float num2 = 570f;
		for (int i = 0; i < words.Length; i++)
		{
			UILabel uilabel = words[i];
			// Each letter starts 3 frames after the previous one, from frame 14. With WORDS_MAX =
			// 16 the last slot starts at frame 14 + 45 = 59.
			int num3 = baseFrame - 14 - i * 3;
			if (i >= skillName.Length || num3 < 0)
			{
				uilabel.color = new Color(1f, 1f, 1f, 0f);
			}
			else
			{
				uilabel.color = new Color(skillNameColor.r, skillNameColor.g, skillNameColor.b, skillNameColor.a * alpha);
				uilabel.text = skillName.Substring(i, 1);
				uilabel.transform.localPosition = new Vector3(320f + ((float)i - (float)(skillName.Length - 1) * 0.5f) * num, 0f, -1f);
				float num4 = ClampLerp(0, 1f, 18, 0f, num3);
				// The letter starts at 40 + 570 = 610 and shrinks quadratically to its resting
				// size of 40.
				float num5 = num + num2 * Mathf.Pow(num4, 2f);
				uilabel.transform.localScale = new Vector3(num5, num5, 1f);
				if (i == skillName.Length - 1 && num4 == 0f)
				{
					flag = true;
				}
			}
		}
		bool flag7;
		bool flag8;
		// The out flags decide whether the small sub-icon is drawn under each counter icon.
		SkillEffectReflect.IconType skillReflectIconType = Manager.inctance.GetSkillReflectIconType(out flag7);
		SkillEffectReflect.IconType secondSkillReflectIconType = Manager.inctance.GetSecondSkillReflectIconType(out flag8);
		ApplyReflectIconType(reflectTypeIcon, reflectTypeIconSub, flag7, alpha, skillReflectIconType);
		ApplyReflectIconType(reflectTypeIcon2, reflectTypeIconSub2, flag8, alpha, secondSkillReflectIconType);
		Vector3 vector = Vector3.zero;
		Vector3 vector2 = Vector3.zero;
		// Two visible icons are spread symmetrically around the offset. A single icon sits exactly
		// at the offset.
		if (reflectTypeIcon.enabled && reflectTypeIcon2.enabled)
		{
			vector.x = (vector2.x = reflectTypeIconsXOffset);
			vector.x -= reflectTypeIconsXDistance * 0.5f;
			vector2.x += reflectTypeIconsXDistance * 0.5f;
		}
		else
		{
			vector.x = (vector2.x = reflectTypeIconsXOffset);
		}
		
		string text2 = Manager.inctance.GetSkillParamText(skillChara, false);
		string text3 = Manager.inctance.GetSkillParamText(skillChara, true);
		bool c = string.IsNullOrEmpty(text3) == false;
		
		// A non-empty second parameter line means three text lines, so the icons use the
		// three-line height.
		if(c)
		{
			vector.y = (vector2.y = reflectTypeIconsYWhen3Lines);
		}
		else
		{
			vector.y = (vector2.y = reflectTypeIconsYWhen2Lines);
		}
		reflectTypeIcon.transform.localPosition = vector;
		reflectTypeIconSub.transform.localPosition = vector + reflectTypeIconSubOffset;
		reflectTypeIcon2.transform.localPosition = vector2;
		reflectTypeIconSub2.transform.localPosition = vector2 + reflectTypeIconSubOffset;
		string text4 = (text2 == null) ? string.Empty : text2.Substring(0, Mathf.Min(text2.Length, WORDS_MAX));
		bool flag9;
		if(text4 !=null && text4.Length > 0)
		{
			flag9 = false;
		}
		else
		{
			flag9 = true;
		}
		
		Vector2 vector3 = paramWords[0].font.CalculatePrintedSize(text4, paramWords[0].supportEncoding, paramWords[0].symbolStyle);
		// This scales glyph widths so a line renders 38 units tall. The total width includes 2
		// units of spacing per character, and the line is centered on x = 320.
		float num6 = 38f / vector3.y;
		float num7 = vector3.x * num6 + (float)((float)text4.Length * 2.0f);
		float num8 = 320f - num7 * 0.5f;
		for (int i = 0; i < paramWords.Length; i++)
		{
			UILabel uilabel2 = paramWords[i];
			int num9 = baseFrame - 14 - i * 3;
			if (i >= text4.Length || num9 < 0)
			{
				uilabel2.color = new Color(1f, 1f, 1f, 0f);
			}
			else
			{
				uilabel2.color = new Color(skillNameColor.r, skillNameColor.g, skillNameColor.b, skillNameColor.a * alpha);
				uilabel2.text = text4.Substring(i, 1);
				Vector2 vector4 = uilabel2.font.CalculatePrintedSize(uilabel2.text, uilabel2.supportEncoding, uilabel2.symbolStyle);
				float num10 = vector4.x * num6 + 2f;
				
				// The cursor moves half a glyph before placing the letter and half after it, so
				// each letter is centered in its own slot.
				num8 += num10 * 0.5f;
				uilabel2.transform.localPosition = new Vector3(num8, -40f, -1f);
				num8 += num10 * 0.5f;
				float num11 = ClampLerp(0, 1f, 18, 0f, num9);
				float num12 = num + num2 * Mathf.Pow(num11, 2f);
				uilabel2.transform.localScale = new Vector3(num12, num12, 1f);
				if (i == text4.Length - 1 && num11 == 0f)
				{
					flag9 = true;
				}
			}
		}
		string text6 = (text3 == null) ? null : text3.Substring(0, Mathf.Min(text3.Length, WORDS_MAX));
		bool flag11;
		if(text6 !=null && text6.Length > 0)
		{
			flag11 = false;
		}
		else
		{
			flag11 = true;
		}
		
		// A null second line disables its labels. An empty string keeps them enabled but fully
		// transparent.
		if(text6 == null)
		{
			for (int j = 0; j < secondParamWords.Length; j++)
			{
				UILabel uilabel3 = secondParamWords[j];
				uilabel3.enabled = false;
			}
		}
		else
		{
			Vector2 vector5 = secondParamWords[0].font.CalculatePrintedSize(text6, secondParamWords[0].supportEncoding, secondParamWords[0].symbolStyle);
			float num13 = 38f / vector5.y;
			float num14 = vector5.x * num13 + (float)((float)text6.Length * 2.0f);
			float num15 = 320f - num14 * 0.5f;

			for (int k = 0; k < secondParamWords.Length; k++)
			{
				UILabel uilabel4 = secondParamWords[k];
				uilabel4.enabled = true;
				int num16 = baseFrame - 14 - k * 3;
				if (k >= text6.Length || num16 < 0)
				{
					uilabel4.color = new Color(1f, 1f, 1f, 0f);
				}
				else
				{
					uilabel4.color = new Color(skillNameColor.r, skillNameColor.g, skillNameColor.b, skillNameColor.a * alpha);
					uilabel4.text = text6.Substring(k, 1);
					Vector2 vector6 = uilabel4.font.CalculatePrintedSize(uilabel4.text, uilabel4.supportEncoding, uilabel4.symbolStyle);
					float num17 = vector6.x * num13 + 2f;
					
					num15 += num17 * 0.5f;
					uilabel4.transform.localPosition = new Vector3(num15, -80f, -1f);
					num15 += num17 * 0.5f;
					
					float num18 = ClampLerp(0, 1f, 18, 0f, num16);
					float num19 = num + num2 * Mathf.Pow(num18, 2f);
					uilabel4.transform.localScale = new Vector3(num19, num19, 1f);

					if (k == text6.Length - 1 && num18 == 0f)
					{
						flag11 = true;
					}
				}
			}
		}
		// True only when every line has either no text or its last letter has finished shrinking.
		// The flags are set per call, so this reflects the current baseFrame.
		isDispAllWords = (flag && flag9 && flag11);
	}

	/// <summary>
	/// An icon type with no case here leaves the sprite's previous state unchanged. The sub sprite
	/// is still updated.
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

	public Color GetRadiationSpriteColor(float alpha)
	{
		Color result = new Color(1f, 1f, 1f, alpha);
		if (IsDoubleEffect())
		{
			result = result.SetRGBA(130, 255, 255, (int)(alpha * 255f));
		}
		return result;
	}

	bool IsDoubleEffect()
	{
		// The double effect applies only when a double character uses its double skill.
		return(skillChara != null) && skillChara.isDoubleCharacter && (isDoubleSkill == true);
	}
}
