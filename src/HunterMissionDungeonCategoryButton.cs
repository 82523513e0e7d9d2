/*
 * Drives one dungeon category button: it decides from mission data whether the button can be
 * pressed, plays a press effect before notifying a target, and cycles campaign and emergency
 * notices in its header icon and footer label. SetDungeonData resets state, sets IsValid, finds
 * the soonest emergency limit and caches the category's campaign table. When there is something to
 * show, it installs UpdateDrawCampaign on m_effectUpdate, the delegate that Update calls every
 * frame. The notice loop runs Init, FadeIn, Keep, FadeOut, Reload and back to FadeIn; tween finish
 * callbacks move FadeIn to Keep and FadeOut to Reload, and Update moves the rest. A press adds
 * ButtonPressEffectUpdate to the same delegate until its effects end.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CYSAREX;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(UIButtonMessage))]
public class HunterMissionDungeonCategoryButton : MonoBehaviour
{
	#region Sub
	public enum CampaignType
	{
		Emergency,
		AuraHalf,
		JennyHalf,
		ExpTwice,
		JennyTwice,
		LimitPointTwice,
		None,
	}
	
	public enum EffectPhase
	{
		Init,
		FadeIn,
		Keep,
		FadeOut,
		Reload,
		None,
	}
	#endregion

	#region Constant
	
	/// <summary>
	/// These tweenGroup values split the tweens under the header icon and footer label into
	/// fade-in, fade-out and color sets.
	/// </summary>
	static readonly int TWEEN_FADE_IN = 1;
	static readonly int TWEEN_FADE_OUT = -1;
	static readonly int TWEEN_COLOR_EFFECT = 2;
	/// <summary>
	/// Seconds a notice stays in Keep before fading out.
	/// </summary>
	static readonly float ICON_KEEP_TIME = 3.0f;
	/// <summary>
	/// Used both to look up the press effect's info and animation and to start the effect.
	/// </summary>
	static readonly int BTN_PRESS_EFFECT_ID = 5060;
	#endregion

	#region Field
	[SerializeField]
	private GameObject m_sendTarget = null;
	[SerializeField]
	private UISprite m_backGround = null;
	
	[SerializeField]
	private UISprite m_headerIconSprite = null;
	[SerializeField]
	private UILabel m_footerLabel = null;
	
	[SerializeField]
	private Transform m_effectRoot = null;
	[SerializeField]
	private CharaAnimEffect m_effectPrefab = null;
	
	[SerializeField]
	private BoxCollider m_buttonCollider = null;
	[SerializeField]
	private List<TweenColor> m_effectColors = null;
	
	/// <summary>
	/// Maps campaign id to limit time as returned for the category; InitTask and ReloadLimitLabel
	/// look ids up here.
	/// </summary>
	private Dictionary<int, int> m_cacheCampaignDataList = new Dictionary<int, int>();
	
	/// <summary>
	/// Multicast delegate run by Update each frame; the notice loop and the press effect can both
	/// be attached at once.
	/// </summary>
	private System.Action m_effectUpdate;
	/// <summary>
	/// The notice now shown; None means the task list has not been built yet, so the next
	/// EffectUpdate builds it.
	/// </summary>
	private CampaignType m_updateStat = CampaignType.None;
	/// <summary>
	/// Notices to cycle through, with Emergency first when present.
	/// </summary>
	private List<CampaignType> m_effectTaskList = new List<CampaignType>();
	
	private EffectPhase m_effectPhase;
	
	/// <summary>
	/// Indexed by (int)CampaignType, so the order must follow Emergency through LimitPointTwice;
	/// None has no entry.
	/// </summary>
	private string[] headerIconSpriteNames =
	{
		"HM_text","MissionFont_5","MissionFont_12","MissionFont_6","MissionFont_7","MissionFont_13"
	};
	private System.Action m_btnEffectCallback;
	private bool m_isEmergency;
	
	/// <summary>
	/// Smallest non-negative limit among open emergency missions, or -1 when none was found.
	/// </summary>
	private int m_limitEmergency = -1;
	private UITweener[] m_campIconEffectTweens;
	private float m_effectUpdateTime;
	
	/// <summary>
	/// Last value passed to ButtonEnable.
	/// </summary>
	private bool m_enable;
	
	/// <summary>
	/// Running press effects; removeEffects holds finished ones until the loop over effects ends,
	/// because a List cannot change while foreach walks it.
	/// </summary>
	private List<EffectBase> effects = new List<EffectBase>();
	private List<EffectBase> removeEffects = new List<EffectBase>();
	
	/// <summary>
	/// The open emergency mission with the smallest limit.
	/// </summary>
	private HunterMissionData shortLimitGuerrillaMissionData;
	#endregion
	
	#region Property
	public HunterMissionType GetCategory
	{
		get;
		set;
	}
	public BoxCollider ButtonCollider
	{
		get
		{
			// RequireComponent guarantees a BoxCollider, so the lazy fetch finds one when the
			// field is unassigned.
			if (m_buttonCollider == null)
			{
				m_buttonCollider = GetComponent<BoxCollider>();
			}
			return m_buttonCollider;
		}
	}
	#endregion
	
	#region Method
	
	public void Init()
	{
		// Clears campaign and emergency state and drops every delegate from m_effectUpdate,
		// including a running press effect; IsValid and m_limitEmergency are left for
		// SetDungeonData to set.
		m_cacheCampaignDataList = new Dictionary<int, int>();
		m_effectUpdate = null;
		m_updateStat = CampaignType.None;
		m_effectTaskList = new List<CampaignType>();
		shortLimitGuerrillaMissionData = null;
		m_isEmergency = false;
	}
	
	private void Update()
	{
		if (m_effectUpdate != null)
		{
			m_effectUpdate();
		}
	}
	
	public bool IsValid
	{
		get;
		private set;
	}
	public void ButtonEnable(bool enable)
	{
		// IsValid is read only when the flag flips, so a change to IsValid alone does not reach
		// the collider.
		if (m_enable == enable)
		{
			return;
		}
		
		ButtonCollider.enabled = enable && IsValid;
		m_enable = enable;
	}
	public void SetDungeonData(HunterMissionList data)
	{
		Init();
		
		IsValid = false;
		// An empty or fully locked list leaves IsValid false and attaches no notice loop.
		if (data.dungeonList.Count <= 0)
		{
			return;
		}
		var obj = GlobalObject.instance;
		
		bool isValidUnlock = false;
		foreach (var mission in data.dungeonList)
		{
			if (!obj.IsHunterMissionOpenValid(data.type, mission.id))
			{
				continue;
			}
			isValidUnlock = true;
		}
		if (!isValidUnlock)
		{
			return;
		}
		IsValid = true;
		m_limitEmergency = -1;
		foreach (var mission in data.dungeonList)
		{
			if (!obj.IsHunterMissionOpenValid(data.type, mission.id))
			{
				continue;
			}
			// For each open emergency mission, keeps the smallest non-negative limit; limits 500
			// and 300 give 300 and that mission. A negative limit still marks the button as
			// emergency.
			if (mission.eventType == 1)
			{
				m_isEmergency = true;
				
				int limit = obj.GetHxMMissionLimit(data.type, mission.id);
				if (limit < 0)
				{
					continue;
				}
				if (m_limitEmergency < 0 || m_limitEmergency > limit)
				{
					m_limitEmergency = limit;
					this.shortLimitGuerrillaMissionData = mission;
				}
			}
		}
		
		m_cacheCampaignDataList = obj.GetHxMTopDrawCampaignData(data.type);
		
		// None makes the first UpdateDrawCampaign call build the task list.
		m_updateStat = CampaignType.None;
		if (!m_isEmergency && m_cacheCampaignDataList.Count <= 0)
		{
			ActiveCampaign(false);
			return;
		}
		ActiveCampaign(true);
		// Assigned rather than added, because Init has just cleared the delegate.
		m_effectUpdate = UpdateDrawCampaign;
	}
	
	public void SetTarget(GameObject eventTarget)
	{
		m_sendTarget = eventTarget;
	}
	public void SetButtonLayout(string bgName)
	{
		m_backGround.spriteName = bgName;
	}
	public void SetEffectRoot(GameObject root)
	{
		m_effectRoot = root.transform;
	}
	public void SetEffectColor(Color color)
	{
		if (m_effectColors.Count <= 0)
		{
			return;
		}
		foreach (var tweenColor in m_effectColors)
		{
			tweenColor.to = color;
		}
	}
	
	public bool IsValidGuerrillaMissionData()
	{
		return GetGuerrillaMissionData() != null;
	}
	public HunterMissionData GetGuerrillaMissionData()
	{
		return shortLimitGuerrillaMissionData;
	}
	private void OnPressButton()
	{
		// HomeManager.Instance.isEvent works as a shared lock: a press is ignored while it is set,
		// and it is cleared only when the press effect ends, just before OnPressSelectDungeon is
		// sent to m_sendTarget with this button.
		if (HomeManager.Instance.isEvent)
		{
			return;
		}
		HomeManager.Instance.isEvent = true;
		StartPressEffect(() => 
		{
			HomeManager.Instance.isEvent = false;
			m_sendTarget.SendMessage("OnPressSelectDungeon", this);
		});
	}
	
	private void StartPressEffect(System.Action callback)
	{
		// Stored for ButtonPressEffectUpdate, which calls it once no effects remain.
		m_btnEffectCallback = callback;
		AddButtonPressEffect();
		if (effects.Count <= 0)
		{
			callback();
		}
		m_effectUpdate += ButtonPressEffectUpdate;
	}
	
	private void AddButtonPressEffect()
	{
		var globalObject = GlobalObject.instance;
		// Created under m_effectRoot, which ButtonPressEffectUpdate moves onto the button each
		// frame.
		var effect = NGUITools.AddChild(m_effectRoot.gameObject, m_effectPrefab.gameObject).GetComponent<CharaAnimEffect>();
		EffectInfo info;
		if (effect.sprite != null)
		{
			info = globalObject.GetEffectCharaInfo(BTN_PRESS_EFFECT_ID);
			if (info != null)
			{
				// The blend atlas is used only when the effect has a sprite and effect info exists
				// for the id.
				effect.sprite.atlas = globalObject.atlasBlend;
			}
		}
		string star = string.Empty;
		
		CharaAnim2 info2 = globalObject.GetEffectCharaAnim2( BTN_PRESS_EFFECT_ID );
		if( info2 != null )
		{
			// The second action's name is passed to Init; without an animation the name stays
			// empty.
			star = info2.actions[1].name;
		}
		effect.Init(BTN_PRESS_EFFECT_ID, star, Color.white, 0f, CharaAnimEffect.Usage.Home);
		effects.Add(effect);
	}
	
	private void ButtonPressEffectUpdate()
	{
		var pos = this.transform.position;
		// Follows the button's x and y but keeps the root's own z.
		var newPos = new Vector3(pos.x, this.transform.position.y, m_effectRoot.position.z);
		m_effectRoot.position = newPos;
		foreach (var effect in effects)
		{
			var result = effect.MyUpdate();
			// Only auto-remove effects whose MyUpdate returned false are destroyed; the others
			// stay in the list.
			if (effect.isAutoRemove && !result)
			{
				removeEffects.Add(effect);
				Destroy(effect.gameObject);
			}
		}
		foreach (var effect in removeEffects)
		{
			effects.Remove(effect);
		}
		removeEffects.Clear();
		if (effects.Count > 0)
		{
			return;
		}
		// Once the list is empty, fires the callback and detaches itself, leaving any notice loop
		// attached.
		if (m_btnEffectCallback != null)
		{
			m_btnEffectCallback();
		}
		m_effectUpdate -= ButtonPressEffectUpdate;
	}
	
	private void ActiveCampaign(bool enabled)
	{
		m_headerIconSprite.enabled = enabled;
		m_footerLabel.enabled = enabled;
	}
	
	private void UpdateDrawCampaign()
	{
		EffectUpdate(m_updateStat);
	}
	
	/// <summary>
	/// Rebuilds the notice list: Emergency first when an open emergency mission exists, then each
	/// campaign type whose id for this category is a key in the cached table, in the order
	/// AuraHalf, JennyHalf, ExpTwice, JennyTwice, LimitPointTwice. These ids must match
	/// GetCampaignExtraId, or that notice's footer stays empty.
	/// </summary>
	private void InitTask()
	{
		m_effectTaskList = new List<CampaignType>();
		if (m_isEmergency)
		{
			m_effectTaskList.Add(CampaignType.Emergency);
		}
		switch (GetCategory)
		{
		case HunterMissionType.BodyGuard:
			if (m_cacheCampaignDataList.ContainsKey(1001)) {m_effectTaskList.Add(CampaignType.AuraHalf);}
			if (m_cacheCampaignDataList.ContainsKey(1002)) {m_effectTaskList.Add(CampaignType.JennyHalf);}
			if (m_cacheCampaignDataList.ContainsKey(1003)) {m_effectTaskList.Add(CampaignType.ExpTwice);}
			if (m_cacheCampaignDataList.ContainsKey(1004)) {m_effectTaskList.Add(CampaignType.JennyTwice);}
			if (m_cacheCampaignDataList.ContainsKey(2100)) {m_effectTaskList.Add(CampaignType.LimitPointTwice);}
			break;
		case HunterMissionType.Defense:
			if (m_cacheCampaignDataList.ContainsKey(1101)) {m_effectTaskList.Add(CampaignType.AuraHalf);}
			if (m_cacheCampaignDataList.ContainsKey(1102)) {m_effectTaskList.Add(CampaignType.JennyHalf);}
			if (m_cacheCampaignDataList.ContainsKey(1103)) {m_effectTaskList.Add(CampaignType.ExpTwice);}
			if (m_cacheCampaignDataList.ContainsKey(1104)) {m_effectTaskList.Add(CampaignType.JennyTwice);}
			if (m_cacheCampaignDataList.ContainsKey(2200)) {m_effectTaskList.Add(CampaignType.LimitPointTwice);}
			break;
		case HunterMissionType.Limited:
			if (m_cacheCampaignDataList.ContainsKey(1201)) {m_effectTaskList.Add(CampaignType.AuraHalf);}
			if (m_cacheCampaignDataList.ContainsKey(1202)) {m_effectTaskList.Add(CampaignType.JennyHalf);}
			if (m_cacheCampaignDataList.ContainsKey(1203)) {m_effectTaskList.Add(CampaignType.ExpTwice);}
			if (m_cacheCampaignDataList.ContainsKey(1204)) {m_effectTaskList.Add(CampaignType.JennyTwice);}
			if (m_cacheCampaignDataList.ContainsKey(2300)) {m_effectTaskList.Add(CampaignType.LimitPointTwice);}
			break;
		case HunterMissionType.Subdue:
			if (m_cacheCampaignDataList.ContainsKey(1301)) {m_effectTaskList.Add(CampaignType.AuraHalf);}
			if (m_cacheCampaignDataList.ContainsKey(1302)) {m_effectTaskList.Add(CampaignType.JennyHalf);}
			if (m_cacheCampaignDataList.ContainsKey(1303)) {m_effectTaskList.Add(CampaignType.ExpTwice);}
			if (m_cacheCampaignDataList.ContainsKey(1304)) {m_effectTaskList.Add(CampaignType.JennyTwice);}
			if (m_cacheCampaignDataList.ContainsKey(2400)) {m_effectTaskList.Add(CampaignType.LimitPointTwice);}
			break;
		}
		// The Init phase collects and stops the tweens and hides the icon before the first
		// fade-in.
		ChangeEffectPhase(EffectPhase.Init);
	}
	
	/// <summary>
	/// Moves m_updateStat to the next notice and wraps at the end. From None, FindIndex returns -1,
	/// so the first notice is chosen. With [Emergency, AuraHalf, ExpTwice] and ExpTwice shown,
	/// index 3 wraps to 0 and Emergency comes next.
	/// </summary>
	private void NextTask()
	{
		var cur = m_updateStat;
		var index = m_effectTaskList.FindIndex(obj => {
			return (obj == cur);
		});
		
		index = (int)Mathf.Repeat(index + 1, m_effectTaskList.Count);
		
		m_updateStat = m_effectTaskList[index];
	}
	
	/// <summary>
	/// Called each frame with the current notice. Only Init, Keep and Reload advance here; FadeIn
	/// and FadeOut wait for the tween finish callbacks.
	/// </summary>
	private void EffectUpdate(CampaignType phase)
	{
		switch(phase)
		{
		case CampaignType.None:
			{
				// Builds the list, picks the first notice and loads its icon and footer text
				// without waiting for a fade.
				InitTask();
				NextTask();
				ReloadIconTexture(m_updateStat);
				ReloadLimitLabel(m_updateStat);
				break;
			}
		default:
			{
				switch (m_effectPhase)
				{
				case EffectPhase.Init://キャッシュ/変数の初期化と表示アニメーションの開始
				{
					ChangeEffectPhase(EffectPhase.FadeIn);
					break;
				}
				case EffectPhase.Keep://表示キープ
				{
					// Counts from the 0 set on entering Keep; after three seconds the fade-out
					// starts.
					m_effectUpdateTime += Time.deltaTime;
					if (m_effectUpdateTime >= ICON_KEEP_TIME)
					{
						ChangeEffectPhase(EffectPhase.FadeOut);
					}
					break;
				}
				case EffectPhase.Reload://ロードはコールバックでされるのでチェンジのみ
				{
					ChangeEffectPhase(EffectPhase.FadeIn);
					break;
				}
				}
				break;
			}
		}
	}
	
	private void ChangeEffectPhase(EffectPhase phase)
	{
		m_effectPhase = phase;
		switch (phase)
		{
		case EffectPhase.Init:
		{
			// Caches every UITweener under the icon and the label; later phases pick them out by
			// tweenGroup.
			var list = new List<UITweener>();
			list.AddRange(m_headerIconSprite.GetComponentsInChildren<UITweener>());
			list.AddRange(m_footerLabel.GetComponentsInChildren<UITweener>());
			
			m_campIconEffectTweens = list.ToArray();
			foreach (var tween in m_campIconEffectTweens)
			{
				tween.enabled = false;
			}
			// Only the icon is made transparent here; the label keeps its alpha.
			m_headerIconSprite.alpha = 0f;
			break;
		}
		case EffectPhase.FadeIn:
		{
			foreach (var tween in m_campIconEffectTweens)
			{
				if (tween.tweenGroup == TWEEN_FADE_IN)
				{
					tween.ResetStart();
					tween.Reset();
					tween.Play(true);
					// Each fade-in tween reports its end to OnFinishedFadeIn on this object; with
					// several such tweens, the first call moves on and the rest find Keep already
					// set.
					tween.eventReceiver = this.gameObject;
					tween.callWhenFinished = "OnFinishedFadeIn";
				}
			}
			break;
		}
		case EffectPhase.Keep:
		{
			m_effectUpdateTime = 0f;
			break;
		}
		case EffectPhase.FadeOut:
		{
			foreach (var tween in m_campIconEffectTweens)
			{
				if (tween.tweenGroup == TWEEN_FADE_OUT)
				{
					tween.ResetStart();
					tween.Reset();
					tween.Play(true);
					tween.eventReceiver = this.gameObject;
					tween.callWhenFinished = "OnFinishedFadeOut";
				}
				if (tween.tweenGroup == TWEEN_COLOR_EFFECT)
				{
					// Color tweens run only during Keep; they stop here and start again in
					// OnFinishedFadeIn.
					tween.enabled = false;
				}
			}
			break;
		}
		case EffectPhase.Reload:
		{
			// The next notice is loaded while hidden after the fade-out; the next EffectUpdate
			// starts its fade-in.
			NextTask();
			ReloadIconTexture(m_updateStat);
			ReloadLimitLabel(m_updateStat);
			break;
		}
		}
	}
	
	private void ReloadIconTexture(CampaignType type)
	{
		m_headerIconSprite.spriteName = headerIconSpriteNames[(int)type];
		m_headerIconSprite.MakePixelPerfect();
	}
	
	/// <summary>
	/// Footer text is set only when a notice loads, so the remaining time shown does not count down
	/// while it is on screen.
	/// </summary>
	private void ReloadLimitLabel(CampaignType type)
	{
		string limit = string.Empty;
		switch(type)
		{
		case CampaignType.Emergency:
			{
				// Zero, or -1 when no usable limit was found, leaves the label empty.
				if(m_limitEmergency <= 0)
				{
					limit = string.Empty;
				}
				else
				{
					var now = TimeUtil.GetDateTimeUTC(TimeUtil.GetNowTime());
					var limitUtc = TimeUtil.GetDateTimeUTC(m_limitEmergency);
					limit = SetSpanTime(limitUtc - now);
				}
				break;
			}
		default:
			{
				var campaignId = GetCampaignExtraId(GetCategory, type);
				// Emergency is handled above and has no campaign id; an id missing from the table
				// clears the label and returns early.
				if (campaignId < 0 || !(m_cacheCampaignDataList.ContainsKey(campaignId)))
				{
					m_footerLabel.text = string.Empty;
					return;
				}
				
				var limitUnix = m_cacheCampaignDataList[campaignId];
				var now = TimeUtil.GetDateTimeUTC(TimeUtil.GetNowTime());
				var limitUtc = TimeUtil.GetDateTimeUTC(limitUnix);
				limit = SetSpanTime(limitUtc - now);
				break;
			}
		}
		m_footerLabel.text = limit;
	}
	
	/// <summary>
	/// Shows only the largest nonzero unit: 1 day 5 hours gives the day text with 1, and 2 hours 30
	/// minutes gives the hour text with 2. A span already past has non-positive parts, so it falls
	/// to the seconds text, where Mathf.Max shows 0; -90 seconds has Minutes -1 and Seconds -30.
	/// </summary>
	private string SetSpanTime(System.TimeSpan span)
	{
		var globalObject = GlobalObject.instance;
		string convertChar = string.Empty;
		if (span.Days > 0)
		{
			convertChar = string.Format(globalObject.homeStringList.GetString(HomeHunterMissionEnum.Button_RestDay), span.Days);
		}
		else if (span.Hours > 0)
		{
			convertChar = string.Format(globalObject.homeStringList.GetString(HomeHunterMissionEnum.Button_RestHour), span.Hours);
		}
		else if (span.Minutes > 0)
		{
			convertChar = string.Format(globalObject.homeStringList.GetString(HomeHunterMissionEnum.Button_RestMinute), span.Minutes);
		}
		else
		{
			convertChar = string.Format(globalObject.homeStringList.GetString(HomeHunterMissionEnum.Button_RestSecond), Mathf.Max(span.Seconds, 0));
		}
		return convertChar;
	}

	/// <summary>
	/// Maps a category and notice to the campaign id that InitTask checks; Emergency, None and
	/// other categories give -1.
	/// </summary>
	private int GetCampaignExtraId(HunterMissionType category, CampaignType type)
	{
		switch(category)
		{
		case HunterMissionType.BodyGuard:
			{
				switch(type)
				{
				case CampaignType.AuraHalf:
					return 1001;
				case CampaignType.JennyHalf:
					return 1002;
				case CampaignType.ExpTwice:
					return 1003;
				case CampaignType.JennyTwice:
					return 1004;
				case CampaignType.LimitPointTwice:
					return 2100;
				}
				break;
			}
		case HunterMissionType.Defense:
			{
				switch(type)
				{
				case CampaignType.AuraHalf:
					return 1101;
				case CampaignType.JennyHalf:
					return 1102;
				case CampaignType.ExpTwice:
					return 1103;
				case CampaignType.JennyTwice:
					return 1104;
				case CampaignType.LimitPointTwice:
					return 2200;
				}
				break;
			}
		case HunterMissionType.Limited:
			{
				switch(type)
				{
				case CampaignType.AuraHalf:
					return 1201;
				case CampaignType.JennyHalf:
					return 1202;
				case CampaignType.ExpTwice:
					return 1203;
				case CampaignType.JennyTwice:
					return 1204;
				case CampaignType.LimitPointTwice:
					return 2300;
				}
				break;
			}
		case HunterMissionType.Subdue:
			{
				switch(type)
				{
				case CampaignType.AuraHalf:
					return 1301;
				case CampaignType.JennyHalf:
					return 1302;
				case CampaignType.ExpTwice:
					return 1303;
				case CampaignType.JennyTwice:
					return 1304;
				case CampaignType.LimitPointTwice:
					return 2400;
				}
				break;
			}
		}
		return -1;
	}
	
	private void OnFinishedFadeIn()
	{
		// Ignores repeat calls from the other fade-in tweens.
		if (m_effectPhase == EffectPhase.Keep)
		{
			return;
		}
		
		ChangeEffectPhase(EffectPhase.Keep);
		foreach (var tween in m_campIconEffectTweens)
		{
			if (tween.tweenGroup != TWEEN_COLOR_EFFECT)
			{
				continue;
			}
			tween.enabled = true;
		}
	}
	
	private void OnFinishedFadeOut()
	{
		// Same guard, for the fade-out tweens.
		if (m_effectPhase == EffectPhase.Reload)
		{
			return;
		}
		
		ChangeEffectPhase(EffectPhase.Reload);
	}
	#endregion
}
