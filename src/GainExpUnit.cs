/*
 * Animates one member's experience gain. Setup loads the member's level and exp along with the
 * amount to add. StartGainExp then has Update add one point per frame, or the whole rest at once
 * after SkipGainExp. Each level reached pauses in a LevelUp phase that shows stat gains until the
 * panel's tweens stop. Phases run None, Setuped, GainExp, LevelUp back to GainExp, and then End.
 * Start must run before Setup because it creates the unit whose tables give exp and stats, and
 * SetMemberInfo must come before Setup.
 */
using UnityEngine;

public class GainExpUnit : MonoBehaviour {
	public UILabel expLabel;
	public HBar expHBar;
	public UILabel gainExpLabel;
	public Transform characterAnchor;
	public GameObject mUnitPrefab;
	public GameObject levelUp;
	public UILabel gainHpLabel;
	public UILabel gainAtkLabel;
	public UILabel gainRecLabel;
	public UILabel gainSpdLabel;
	
	private Phase phase = Phase.None;
	private HomeManager hm;
	private MemberInfo memberInfo;
	private MUnit unit;
	private Attacker chara;
	private UITweener[] tweens;
	
	private int gainExp;
	private int currentLevel;
	private int currentExp;
	private int currentGainExp;
	private int currentHp;
	private int currentAtk;
	private int currentRec;
	private int currentSpd;
	/// <summary>
	/// Once SkipGainExp sets this, it stays true, so every later GainExp frame spends the whole
	/// remainder at once.
	/// </summary>
	private bool isSkip;
	
	private void Start ()
	{
		phase = Phase.None;
		hm = HomeManager.Instance as HomeManager;
		
		unit = hm.InstantiateObject<MUnit>(mUnitPrefab, transform, Vector3.zero);
		
		tweens = levelUp.GetComponentsInChildren<UITweener>();
		levelUp.gameObject.SetActive(false);
		
		isSkip = false;
	}
	
	
	private void Update ()
	{
		// rotationAnim rises by 4096 each frame, so after OnLevelUp resets it to 0 the turn takes
		// 16 frames to reach 65536; after that the direction stays Down.
		if(chara != null)
		{
			chara.frame++;
			chara.SetIdleAnim(chara.frame);
			chara.dir = Dir16.Down;
			if (chara.rotationAnim < 65536) {
				chara.rotationAnim += 4096;
				chara.dir = (Dir16)chara.rotationAnim;
			}
		}
		
		switch(phase)
		{
			case Phase.GainExp:
				if(gainExp > 0)
				{
					if(isSkip)
					{
						// Each pass adds at most what the current level still needs, so the loop
						// stops when gainExp hits 0, which CheckMaxLevel also forces at the cap.
						// The level-up panel then shows once, with stat gains summed over every
						// level passed.
						bool isLevelUped = false;
						while(gainExp > 0)
						{
							if(UpdateExp(gainExp))
							{
								isLevelUped = true;
							}
						}
						if(isLevelUped)
						{
							OnLevelUp();
							ChangePhase(Phase.LevelUp);
						}
					}
					else
					{
						// Adds one point per frame, so a gain of 50 takes about 50 frames plus any
						// level-up pauses.
						if(UpdateExp(1))
						{
							OnLevelUp();
							ChangePhase(Phase.LevelUp);
						}
					}
				}
				else
				{
					ChangePhase(Phase.End);
				}
				break;
			case Phase.LevelUp:
				if(!UpdateLevelUp())
				{
					levelUp.gameObject.SetActive(false);
					ChangePhase(Phase.GainExp);
				}
				break;
			case Phase.End:
				break;
		}
	}
	
	
	public bool IsActive()
	{
		return gameObject.activeSelf;
	}
	
	
	public void SetActive(bool value)
	{
		gameObject.SetActive(value);
	}
	
	
	public void SetMemberInfo(MemberInfo memberInfo)
	{
		this.memberInfo = memberInfo;
	}
	
	
	public MemberInfo GetMemberInfo()
	{
		return this.memberInfo;
	}
	
	
	public int GetUnitId()
	{
		if(memberInfo != null)
		{
			return memberInfo.unitId;
		}
		return 0;
	}
	
	
	public bool IsDoubleCharacterSub
	{
		get {return memberInfo != null && memberInfo.selfPairId > 0;}
	}
	
	
	/// <summary>
	/// The stats are taken as a snapshot here so that OnLevelUp can show the difference.
	/// UpdateExp(0) only draws the starting bar and label.
	/// </summary>
	public void Setup(int gainExp, Attacker attacker)
	{
		unit.SetCharaType(memberInfo.IsDoubleCharacterSub(), memberInfo.unitId);
		unit.level = memberInfo.level;
		this.chara = attacker;
		this.gainExp = gainExp;
		currentLevel = memberInfo.level;
		currentExp = memberInfo.exp;
		currentGainExp = 0;
		currentHp = GetHp();
		currentAtk = GetAtk();
		currentRec = GetRec();
		currentSpd = GetSpd();
		
		UpdateExp(0);
		
		ChangePhase(Phase.Setuped);
	}
	
	
	public void Destroy()
	{
		if(chara != null)
		{
			Object.Destroy(chara.gameObject);
			chara = null;
		}
	}
	
	
	public bool IsSetuped()
	{
		return phase == Phase.Setuped;
	}
	
	
	public void StartGainExp()
	{
		ChangePhase(Phase.GainExp);
	}
	
	
	/// <summary>
	/// Adds at most gainExp points, capped by the exp left in the current level, and returns true
	/// only when that exactly fills the level. For example, if a level needs 100 and exp is 99,
	/// outExp is 1, so adding 1 raises the level and resets exp to 0.
	/// </summary>
	private bool UpdateExp(int gainExp)
	{
		bool isLevelUped = false;
		
		if(!CheckMaxLevel())
		{
			int restExp;
			int needExp = unit.unit.GetExp(currentLevel);
			int outExp = needExp - currentExp;
			
			// Stored exp can already exceed the need. With a need of 100 and exp of 250, exp
			// becomes 150 at the next level, and this repeats while the next need is still
			// smaller.
			if(outExp < 0)
			{
				while(needExp < currentExp)
				{
					currentExp -= needExp;
					currentLevel++;
					needExp = unit.unit.GetExp(currentLevel);
				}
				unit.level = currentLevel;
				outExp = needExp - currentExp;
			}
			
			if(gainExp > outExp)
			{
				restExp = outExp;
			}
			else
			{
				restExp = gainExp;
			}
			
			if(gainExp > 0)
			{
				// This local shadows the field. The field keeps the running total that the label
				// shows with a leading plus.
				int currentGainExp = 0;
				if(restExp > this.gainExp)
				{
					currentGainExp = this.gainExp;
					this.gainExp = 0;
				}
				else
				{
					currentGainExp = restExp;
					this.gainExp -= restExp;
				}
				
				this.currentExp += currentGainExp;
				this.currentGainExp += currentGainExp;
				
				if(currentGainExp == outExp)
				{
					isLevelUped = true;
					this.currentLevel += 1;
					this.currentExp = 0;
					unit.level = currentLevel;
				}
			}
		}
		
		expHBar.value = (float)currentExp/(float)unit.unit.GetExp(currentLevel);
		gainExpLabel.text = currentGainExp <= 0 ? (currentGainExp.ToString()) : ("+" + currentGainExp.ToString());
		return isLevelUped;
	}
	
	
	/// <summary>
	/// At the cap, zeroing gainExp ends both exp loops in Update, and the exp widgets are hidden.
	/// </summary>
	private bool CheckMaxLevel()
	{
		bool isMaxLevel = currentLevel == unit.unit.maxLevel;
		
		if(isMaxLevel)
		{
			gainExp = 0;
			currentExp = 0;
			currentGainExp = 0;
		}
		
		expLabel.gameObject.SetActive(!isMaxLevel);
		expHBar.gameObject.SetActive(!isMaxLevel);
		gainExpLabel.gameObject.SetActive(!isMaxLevel);
		
		return isMaxLevel;
	}
	
	
	public bool IsEnd()
	{
		return phase == Phase.End;
	}
	
	
	public void SkipGainExp()
	{
		isSkip = true;
	}
	
	
	private void ChangePhase(Phase phase)
	{
		this.phase = phase;
	}
	
	
	/// <summary>
	/// Gains are the stats at the new level minus the last snapshot, and the snapshot is then moved
	/// forward. The tweens restart from the beginning and rotationAnim goes back to 0, which
	/// replays the spin, so chara must be set.
	/// </summary>
	private void OnLevelUp()
	{
		hm.pageGainExpInDeck.PlayLevelUpSe();
		
		int gHp = GetHp() - currentHp;
		int gAtk = GetAtk() - currentAtk;
		int gRec = GetRec() - currentRec;
		int gSpd = GetSpd() - currentSpd;
		
		currentHp = GetHp();
		currentAtk = GetAtk();
		currentRec = GetRec();
		currentSpd = GetSpd();
		
		gainHpLabel.text = gHp <= 0 ? "0" : ("+" + gHp.ToString());
		gainAtkLabel.text = gAtk <= 0 ? "0" : ("+" + gAtk.ToString());
		gainRecLabel.text = gRec <= 0 ? "0" : ("+" + gRec.ToString());
		gainSpdLabel.text = gSpd <= 0 ? "0" : ("+" + gSpd.ToString());
		
		levelUp.gameObject.SetActive(true);
		foreach(UITweener tween in tweens)
		{
			tween.ResetStart();
			tween.Reset();
			tween.Play(true);
		}
		
		chara.rotationAnim = 0;
	}
	
	
	/// <summary>
	/// Returns true while any tween is still enabled. With no tweens it returns false at once, so
	/// the LevelUp phase lasts a single frame.
	/// </summary>
	private bool UpdateLevelUp()
	{
		bool isLevelUp = false;
		if(tweens.Length > 0)
		{
			foreach(UITweener tween in tweens)
			{
				if(tween.enabled)
				{
					isLevelUp = true;
					break;
				}
			}
		}
		
		if(!isLevelUp)
		{
			levelUp.gameObject.SetActive(false);
		}
		
		return isLevelUp;
	}
	
	
	private int GetHp()
	{
		return unit.unit.GetHp(currentLevel);
	}
	
	
	private int GetAtk()
	{
		return unit.unit.GetAtk(currentLevel);
	}
	
	
	private int GetRec()
	{
		return unit.unit.GetRsp(currentLevel);
	}
	
	
	private int GetSpd()
	{
		return unit.unit.GetAsp(currentLevel);
	}
	
	
	private enum Phase {
		None
		, Setuped
		, GainExp
		, LevelUp
		, End
	};
}
