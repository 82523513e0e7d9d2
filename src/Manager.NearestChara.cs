using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CYSAREX;
#if UNITY_IPHONE
#endif

//////////////////////////////////////////////////////////////////////////////

// カード位置マネージャ
// FrameLogic 内の FrameMove, UpdateMapItems も参照
public partial class Manager : MonoBehaviour
{
    #region ChangeMaintenance
    public bool isConnecting
    {
        get { return this._isConnecting; }
        set { this._isConnecting = value; }
    }
    #endregion

	//==================================================================================

	private static void backTitle()
	{
		Manager.inctance.ToTitle();
	}

	private void ToTitle()
	{
		Application.LoadLevel("NetSwitcher");
	}

    private void ToStore()
    {
        Application.OpenURL(GlobalObject.instance.infoLinks.GetLinks(InfoLinks.Key.store));
    }

    private void ToSupport()
    {
        Application.OpenURL("http://support.example/contact");
    }

    #region Manager.DialogBug
    public static void PurchaseDialogWindow(string _title, string _info)
    {
        var _dialog = Manager.dialogInstance;
        _dialog.tween.isOn = true;
        _dialog.titleLabel.text = _title;
        _dialog.infoLabel.text = "[FFFFFF]" + _info;
        Manager.isEvent = false;
    } 
    #endregion

    #region Manager.EULA
    public void OpenEulaProxy(AppNet.Phase EulaPhase, ConnectManager.BackState backState = ConnectManager.BackState.None)
    {
        if (this.isConnecting || this.isDialogTweensActive)
            return;

        this.connectManager.Start(new ConnectTypeEula(EulaPhase), backState);
    }

    public IEnumerator OpenEulaWindow(AppNet.Phase EulaPhase)
	{
        this.isConnecting = true;

		go.net.StartEula(EulaPhase);

        var lockObj = "(Lock)Eula " + this;
        go.net.lockAppNet = lockObj;
        while (go.net.phase != AppNet.Phase.Finished && go.net.phase != AppNet.Phase.Error)
        {
            yield return null;
        }
        go.net.lockAppNet = null;

        var EulaWindow = EulaTween.GetComponent<EulaWindow>();
        EulaWindow.activeChilds(true);

        string mes = string.Empty;

        if (go.net.phase == AppNet.Phase.Error)
        {
            mes = go.homeStringList.GetString(HomeGenericDialogEnum.Mes_FailedGetData);
        }
        else
        {
            mes = (EulaPhase == AppNet.Phase.Eula) ? go.net.eText[EulaPhase].title + "\n\n" : string.Empty;
            mes += go.net.eText[EulaPhase].body;
            EulaManager.Instance.SetEulaLabel(mes, EulaPhase, base.gameObject);

            this.OpenPage(this.shopDialog, this.EulaTween);
        }

        this.isConnecting = false;
	}
    #endregion

	//--------------------------------------------------------------- デッキ情報　アクセサ
	public List<Defender> aliveDefenders
	{
		get
		{
			List<Defender> ret = new List<Defender>();
			foreach (var defender in defenders)
			{
				if(isArena && defender.isVip){continue;}
				if(defender.isOnMap && defender.isAlive){ ret.Add(defender); }
			}
			return ret;
		}
	}

    #region ScenarioDead
    private List<Defender> deadDefenders
    {
		get
		{
			List<Defender> ret = new List<Defender>();
			foreach (var defender in defenders)
			{
				if (defender.isVip) { continue; }
				if (!defender.isAlive) { ret.Add(defender); }
			}
			return ret;
		}
    }
    #endregion

	public List<Defender> aliveDefendersAll
	{
		get
		{
			List<Defender> ret = new List<Defender>();
			foreach (Defender defender in defenders)
			{
				if(isArena && defender.isVip){continue;}
				if(defender.isAlive) { ret.Add(defender);}
			}
			return ret;
		}
	}
	//--------------------------------------------------------------- マップ情報　アクセサ
	public List<Attacker> getAttackers{get{ return attackers;}}

	//--------------------------------------------------------------- 座標による抽出メソッド系

	// 指定座標から見て一番近い攻撃者抽出
	private Attacker GetNearestAttacker(Vector2 position, float minDist, int typeMask = -1, int attrMask = -1)
	{
		Attacker ret = null;
		float minSqrDist = minDist;
		foreach (Attacker attacker in attackers)
		{
			if(! IsSkillTarget(attacker, typeMask, attrMask)) continue;
			float dist = (attacker.mapPosition - position).magnitude;
			if(dist < minSqrDist)
			{
				minSqrDist 	= dist;
				ret 		= attacker;
			}
		}
		return ret;
	}
	
	// 指定座標から見て一番近い攻撃者抽出（特定のキャラは除く）
	private Attacker GetNearestAttackerWithoutChara(Vector2 position, float minDist, Attacker without, bool isAlive = false, int typeMask = -1, int attrMask = -1)
	{
		Attacker ret = null;
		float minSqrDist = minDist;
		foreach (Attacker attacker in attackers)
		{
			if(! IsSkillTarget(attacker, typeMask, attrMask)) continue;
			if(attacker == without) continue;
			if(isAlive && ! attacker.isAlive) continue;
			float dist = (attacker.mapPosition - position).magnitude;
			if(dist < minSqrDist)
			{
				minSqrDist 	= dist;
				ret 		= attacker;
			}
		}
		return ret;
	}

	// 指定座標から見て一番近い攻撃者抽出（指定座標から指定範囲のみ）
	private Attacker GetNearestAttackerInRange(Vector2 position, float minDist, Vector2 center, float radius, int typeMask = -1, int attrMask = -1)
	{
		Attacker ret = null;
		float minSqrDist = minDist;
		foreach (Attacker attacker in attackers)
		{
			if(! IsSkillTarget(attacker, typeMask, attrMask)) continue;
			if ((attacker.mapPosition - center).magnitude < radius)
			{
				float dist = (attacker.mapPosition - position).magnitude;
				if(dist < minSqrDist)
				{
					minSqrDist 	= dist;
					ret 		= attacker;
				}
			}
		}
		return ret;
	}
	
	// キャラに一番近いキャラを割り出す
	private Chara GetNearestCharaTouchCollision(Vector2 position, Defender self, float minDist = 80)
	{
        Chara ret = null;
		float minSqrDist = minDist;

        if(! isDisableCharaStat(BattleTutorial.DisableCharaStat.LockEnemy))
		foreach (Attacker attacker in attackers)
		{
            var dist       = (attacker.touchCollisionPosition - position).magnitude;
			if(dist < minSqrDist)
			{
				minSqrDist 	= dist;
				ret 		= attacker;
			}
		}
		
        if(self != null && ! isDisableCharaStat(BattleTutorial.DisableCharaStat.LockFriend))
        {
            if(self.isVip && ! map.isPossibleAttackVip) return null;
            foreach (Defender attacker in defenders)
            {
                if ( attacker == self ) continue;
                if ( attacker.isVip && ! map.isPossibleAttackVip ) continue;
                if (attacker.isOnMap)
                {
                    var dist       = (attacker.touchCollisionPosition - position).magnitude;
                    if(dist < minSqrDist)
                    {
                        minSqrDist 	= dist;
                        ret 		= attacker;
                    }
                }
            }
        }
		
		return ret;
	}

	// 指定座標から見て一番近い指定タイプの味方を割り出す
	private Defender GetNearestDefenderType(Vector2 position, float minDist, int type)
	{
		// バグ回避のため、もっとも離れた座標を指定
		minDist = 2000;
		if(type != -1)
		{
			int typeMask = type ;
			Defender ret = GetNearestDefender(position, minDist, true, true, -1, -1, typeMask);
			if(ret != null) return ret;
		}
		return GetNearestDefender(position, minDist, true, true);
	}
	
	// 指定座標から見て一番HP量が少ない攻撃者抽出
	private Attacker GetWeakenAttacker(Vector2 position, float minDist, int typeMask = -1)
	{
		minDist = Mathf.Pow( minDist ,2);
		Attacker ret 		= null;
		int minHp 			= int.MaxValue;
		float minSqrDist 	= 0;
		foreach (Attacker attacker in attackers)
		{
			if(! IsSkillTarget(attacker, typeMask)) continue;
			
			float sqrDist = (attacker.mapPosition - position).sqrMagnitude;
			if(sqrDist >= minDist) continue;
			if(attacker.hp > minHp) continue;
			if(attacker.hp == minHp && sqrDist > minSqrDist) continue;
			
			minHp		= attacker.hp;
			minSqrDist	= sqrDist;
			ret			= attacker;
		}
		return ret;
	}
	
	// 指定座標から見て一番HP量が少ない味方を抽出
	private Defender GetWeakenDefender(Vector2 position, float minDist, int typeMask = -1)
	{
		minDist = Mathf.Pow( minDist ,2);
		Defender ret 		= null;
		int minHp 			= int.MaxValue;
		float minSqrDist 	= 0;
		foreach (Defender defender in aliveDefenders)
		{
			if(! IsSkillTarget(defender, typeMask)) continue;
			
			float sqrDist = (defender.mapPosition - position).sqrMagnitude;
			if(sqrDist >= minDist) continue;
			if(defender.hp > minHp) continue;
			if(defender.hp == minHp && sqrDist > minSqrDist) continue;
			
			minHp		= defender.hp;
			minSqrDist	= sqrDist;
			ret			= defender;
		}
		return ret;
	}
	
	// 指定座標から見て最HP量が多い味方を抽出
	private Defender GetHighHpDefender(Vector2 position, float minDist, int typeMask = -1)
	{
		minDist = Mathf.Pow( minDist ,2);
		Defender ret 		= null;
		int maxHp 			= 0;
		float minSqrDist 	= 0;
		foreach (Defender defender in aliveDefenders)
		{
			if(! IsSkillTarget(defender, typeMask)) continue;
			
			float sqrDist = (defender.mapPosition - position).sqrMagnitude;
			if(sqrDist >= minDist) continue;
			if(defender.hp < maxHp) continue;
			if(defender.hp == maxHp && sqrDist > minSqrDist) continue;
			
			maxHp		= defender.hp;
			minSqrDist	= sqrDist;
			ret			= defender;
		}
		return ret;
	}

	// 指定座標から見て最大HPが一番低い味方を抽出
	private Defender GetLowMaxHpDefender(Vector2 position, float minDist, int typeMask = -1)
	{
		minDist = Mathf.Pow( minDist ,2);
		Defender ret 		= null;
		int minMaxHp 			= int.MaxValue;
		float minSqrDist 	= 0;
		foreach (Defender defender in aliveDefenders)
		{
			if(! IsSkillTarget(defender, typeMask)) continue;
			
			float sqrDist = (defender.mapPosition - position).sqrMagnitude;
			if(sqrDist >= minDist) continue;
			if(defender.maxHp > minMaxHp) continue;
			if(defender.maxHp == minMaxHp && sqrDist > minSqrDist) continue;
			
			minMaxHp		= defender.maxHp;
			minSqrDist	= sqrDist;
			ret			= defender;
		}
		return ret;
	}

	// 指定座標から見て一番近い待機中の攻撃者抽出
	private Attacker GetNearestWaitAttacker(Vector2 position, float minDist)
	{
		Attacker ret = null;
		float minSqrDist = minDist;
		foreach (Attacker attacker in waitAttackers)
		{
			float dist = (attacker.mapPosition - position).magnitude;
			if(dist < minSqrDist)
			{
				minSqrDist	= dist;
				ret			= attacker;
			}
		}
		return ret;
	}

	// 指定座標から見て一番近い味方抽出
	// isVipがtrueならプレイヤーを選択
	private Defender GetNearestDefender(Vector2 position, float minDist, bool isVipEnable = true, bool isAlive = false, int typeMask = -1, int attrMask = -1, int type = -1)
	{
		Defender ret = null;
		float minSqrDist = minDist;
		foreach (Defender defender in aliveDefenders)
		{
			if(type != -1)
			{
				if(defender.type != type) continue;
			}
			if(! IsSkillTarget(defender, typeMask, attrMask)) continue;
			if(! isVipEnable && defender.isVip) continue;
			if(isAlive && ! defender.isAlive) continue;
			float dist = (defender.mapPosition - position).magnitude;
			if(dist < minSqrDist)
			{
				minSqrDist 	= dist;
				ret 		= defender;
			}
		}
		return ret;
	}
	
	// 指定座標から見て一番近い味方抽出（特定のキャラは除く）
	// isVipがtrueならプレイヤーを選択
	private Defender GetNearestDefenderWithoutChara(Vector2 position, float minDist, List<Defender> withoutDefenders, bool isVipEnable = true, bool isAlive = false, int typeMask = -1, int attrMask = -1)
	{
		Defender ret = null;
		float minSqrDist = minDist;
		foreach (Defender defender in aliveDefenders)
		{
			if(! IsSkillTarget(defender, typeMask, attrMask)) continue;
			bool isContinue = false;
			foreach (Defender withoutDefender in withoutDefenders)
			{
				if(defender == withoutDefender) isContinue = true;
			}
			if(isContinue) continue;
			if(! isVipEnable && defender.isVip) continue;
			if(isAlive && ! defender.isAlive) continue;
			float dist = (defender.mapPosition - position).magnitude;
			if(dist < minSqrDist)
			{
				minSqrDist 	= dist;
				ret 		= defender;
			}
		}
		return ret;
	}

	// 指定座標から見て一番近い味方抽出（指定座標から指定範囲のみ）
	// isVipがtrueならプレイヤーを選択
	private Defender GetNearestDefenderInRange(Vector2 position, float minDist,  Vector2 center, float radius, bool isVipEnable = true, int typeMask = -1, int attrMask = -1)
	{
		Defender ret = null;
		float minSqrDist = minDist;
		foreach (Defender defender in aliveDefenders)
		{
			if(! IsSkillTarget(defender, typeMask, attrMask)) continue;
			if(! isVipEnable && defender.isVip) continue;
			if((defender.mapPosition - center).magnitude < radius)
			{
				float dist = (defender.mapPosition - position).magnitude;
				if(dist < minSqrDist)
				{
					minSqrDist 	= dist;
					ret 		= defender;
				}
			}
		}
		return ret;
	}

	// 指定座標から見て一番近い味方抽出（指定座標から指定範囲のみ）
	// isVipがtrueならプレイヤーを選択
	// 指定maskの状態異常を持つキャラクターがいた時の重みの優先度で扱われる
	private Defender GetNearestDefenderInRange(Vector2 position, float minDist, Vector2 center, float radius, int mask, bool isVipEnable = true, int typeMask = -1, int attrMask = -1)
	{
		Defender ret = null;
		float minSqrDist = minDist;
		foreach (Defender defender in aliveDefenders)
		{
			if(! IsSkillTarget(defender, typeMask, attrMask)) continue;
			if(! isVipEnable && defender.isVip) continue;
			if((defender.mapPosition - center).magnitude < radius)
			{
				float dist = (defender.mapPosition - position).magnitude;
				if(dist < minSqrDist)
				{
					int effectFlag = 0;
					foreach (SkillEffect effect in defender.skillEffects)
					{
						if(effect is SkillEffectPoison)		effectFlag |= (int)Skill.Mask.Poison;
						if(effect is SkillEffectParalyze)	effectFlag |= (int)Skill.Mask.Paralyze;
						if(effect is SkillEffectCurse)		effectFlag |= (int)Skill.Mask.Curse;
						if(effect is SkillEffectSeal)		effectFlag |= (int)Skill.Mask.Seal;
					}
					if((mask & effectFlag) != 0)
					{
						minSqrDist 	= dist;
						ret 		= defender;
					}
				}
			}
		}
		return ret;
	}
	
	// 指定した番号に対応する味方の抽出
	private Defender GetOrderedDefender(int order)
	{
		List<Defender> defenders = aliveDefenders;
		if(defenders.Count == 0) return null;
		return defenders[(order & int.MaxValue) % defenders.Count];
	}
	
	// 味方キャラクターから見た内部壁を生成
	private void CreateInternalWall(Attacker attacker)
	{
		attacker.internalWall.Clear();
		IVector2 intPosition = attacker.mapIntPosition;
		foreach (Defender defender in aliveDefenders)
		{
			int yMin = 0, yMax = 0;
			Map.ToIntPositionRangeY(defender.mapPosition.y, ref yMin, ref yMax);
			if(yMin <= intPosition.y && intPosition.y <= yMax)
			{
				int x = (defender.mapPosition.x - attacker.mapPosition.x) > 0 ? 10 : 0;
				for (int y = yMin; y <= yMax; y++)
				{
					int v = x << 16 | y;
					if(! attacker.internalWall.Contains(v)) attacker.internalWall.Add(v);
				}
			}
			int xMin = 0, xMax = 0;
			Map.ToIntPositionRangeX(defender.mapPosition.x, ref xMin, ref xMax);
			if(xMin <= intPosition.x && intPosition.x <= xMax)
			{
				int y = (defender.mapPosition.y - attacker.mapPosition.y) > 0 ? 10 : 0;
				for (int x = xMin; x <= xMax; x++)
				{
					int v = x << 16 | y;
					if(! attacker.internalWall.Contains(v)) attacker.internalWall.Add(v);
				}
			}
		}
	}
	
	// 脱出口を生成
	private void CreateEscapeZone()
	{
		for(int x = 1; x <= 9; x++)
		{
			escapeZone.Add(new IVector2(x, 10));
		}
		for(int y = 1; y <= 9; y++)
		{
			escapeZone.Add(new IVector2(0, y));
			escapeZone.Add(new IVector2(10, y));
		}
	}
	
	// 脱出口のうち、指定座標から一番近い座標を返す
	// ただし、味方の内部壁に含まれる座標は返さない
	private IVector2 GetNearestEscapeZone(Vector2 position, List<int> internalWall)
	{
		IVector2 ret = IVector2.zero;
		float minSqrDist = 2000;
		foreach (IVector2 iv in escapeZone)
		{
			if(! Map.isFloor(map.GetMap(iv.x, iv.y))) continue;
			if(internalWall.Contains(iv.x << 16 | iv.y)) continue;
			float dist = (Map.ToPosition(iv) - position).magnitude;
			if(dist < minSqrDist)
			{
				minSqrDist	= dist;
				ret			= iv;
			}
		}
		
		// 残っていなければ適当な値を返却
		if(ret.x == 0) ret.x--;
		else if(ret.x == 10) ret.x++;
		else if(ret.y == 0) ret.y--;
		else if(ret.y == 10) ret.y++;
		return ret;
	}
	
	// マップの端で角を除いたもののうち、指定座標から一番近い座標を返す
	private IVector2 GetNearestExitWithoutCorner(Vector2 position, float minDist)
	{
		IVector2 ret = IVector2.zero;
		float minSqrDist = minDist;
		foreach (IVector2 iv in map.exits)
		{
			// 四隅は回避
			if(iv.x == 0 && iv.y == 0) continue;
			if(iv.x == 0 && iv.y == 10) continue;
			if(iv.x == 10 && iv.y == 0) continue;
			if(iv.x == 10 && iv.y == 10) continue;
			float dist = (Map.ToPosition(iv) - position).magnitude;
			if(dist < minSqrDist)
			{
				minSqrDist	= dist;
				ret			= iv;
			}
		}
		
		// 残っていなければ適当な値を返却
		if(ret.x == 0) ret.x--;
		else if(ret.x == 10) ret.x++;
		else if(ret.y == 0) ret.y--;
		else if(ret.y == 10) ret.y++;
		return ret;
	}

    //--------------------------------------

    private void UpdateMapItems()
    {
        foreach (MapItem mapItem in mapItems)
        {
            Vector2 position    = mapItem.mapPosition;
            Vector2 scale       = new Vector2(1, 1);
            float alpha         = 1;
            switch(mapItem.stat)
            {
				case MapItem.Stat.Appear:
					float s = Mathf.Sin(Mathf.PI * mapItem.statFrame / 30) + 1;
					scale = new Vector2(s, s);
					break;
				case MapItem.Stat.Idle:
					break;
				case MapItem.Stat.Open:
					float s2 = 1 + mapItem.statFrame / 30f;
					scale = new Vector2(s2, s2);
					float y = (float)mapItem.statFrame * 2;
					position.y -= y;
					break;
				case MapItem.Stat.Disappear:
					alpha = 1 - mapItem.statFrame / 30f;
					break;
            }
			mapItem.transform.localPosition = position.FlipY();
			mapItem.transform.localScale = scale + new Vector2(0.0001f, 0.0001f); // Flushコールバック処理により表示切替になるので回避
			mapItem.itemSprite.color = new Color(1, 1, 1, alpha);
		}
    }

    private MapItem GetSomeMapItem(MapItem.Stat stat)
    {
		foreach (MapItem mapItem in mapItems)
		{
			if(mapItem.stat == stat) return mapItem;
		}
		return null;
	}
	
    private string CreateMapSkillName()
    {
        StringBuilder ret = new StringBuilder();
        foreach (Skill skill in mapSkillList)
        {
            ret.AppendLine(skill.explanationJP);
        }
        return ret.ToString();
    }

    private void CreateMapSkill()
    {
        mapSkillList.Clear();
        foreach (int id in mapInfos[mapIndex].mapSkill)
        {
            if (! go.IsExistSkill(id)) continue;
            Skill skill = go.GetSkill(id);
            if (! IsApplyMapSkillAny(skill)) continue;
            mapSkillList.Add(skill);
        }
    }
    
    // 特攻キャラクターにのみ適用される効果を適応させる
    private void ApplyTokkouSkill(Defender defender)
    {
		Skill skill = defender.autoSkill;
		if(skill != null)
		{
			List<SkillEffect> newSkillEffects = new List<SkillEffect>();
			// 特攻キャラクター効果以外を持つスキルエフェクトを再登録
			foreach (SkillEffect se in defender.skillEffects)
			{
				if(se._isAutoSkill == SkillEffect.AutoType.Tokkou) continue;
				newSkillEffects.Add(se);
			}
			defender.skillEffects = newSkillEffects;
			ApplyAutoSkill(defender, skill, SkillEffect.AutoType.Tokkou);
		}
    }

    //--------------------------------------------------------------------------------------- マップスキル関係
    private bool IsApplyMapSkillAny(Skill skill)
    {
        return IsApplyMapSkillAttacker(skill) || IsApplyMapSkillDefender(skill);
    }

    private bool IsApplyMapSkillDefender(Skill skill)
    {
        return skill.targetType == global::Skill.TargetType.Chara || skill.targetType == global::Skill.TargetType.Defender;
    }

    private bool IsApplyMapSkillAttacker(Skill Skill)
    {
        return Skill.targetType == global::Skill.TargetType.Chara || Skill.targetType == global::Skill.TargetType.Attacker;
    }

    //--------------------------------------------------------------------------------------- キャラクター交代

    // デッキフェイズ移行
    public void ChangeDeckPhase(DeckPhase deckPhase)
    {
        this.deckPhase = deckPhase;
        this.deckFrame = 0;
    }

    // 外部からキャラクター交代を要求
    public void ChangeSubMember(MemberInfo memberInfo)
    {
        reserveController.Initialize(ReserveMultiDeckController.Phase.One);
        reserveController.Add(selectDeckIcon.defender, memberInfo);
        ChangePhase(Phase.ChangeDeck);
        ChangeDeckPhase(DeckPhase.Back);
		waitCount = 0;
		waitMax = 0;
    }

    // キャラクター交代中アニメーション
    private void PlayPreChangeSubMember(Transform root)
    {
        if(deckFrame == 1)
        {
            go.PlaySe1Shot("character_change");
        }
        int t = deckFrame;
        root.transform.localPosition = Vector3.Lerp(Vector3.zero, Vector3.down * SlideChangeDeckDisntance, (float)t / (float)ChangeDeckFrame);
    }

    // キャラクター交代から交代までのアニメーション
    private void PlayChangeFromCurrentToSub(ReserveMultiDeck member, Transform root)
    {
        Defender defender = member.defender;
        MemberInfo sub = member.subMember;
        
        // キャラチェンジ時の初期化処理（パーティインデックスを登録する必要がある）
        InitDefenderParam(defender, sub);
        
        // 交代時の初期化処理
        InitDefenderDeckIcon(defender);
        Unit unit = null;
		if (sub.IsDoubleCharacterSub() )
		{
			unit = go.GetPairUnit(sub.unitId);
		}
		else
		{
			unit = go.GetUnit(sub.unitId);
		}
        defender.markIcon.type = (MarkIcon.Type)(MarkIcon.Type.Type1 + (unit.type - 1));
        SetCardImage(defender);
        
        // キャラクター交代
        RefreshDefender(defender);
        defender.SetAuto(isAutoBattle);
        ResetDefenderPositionToCurrent(defender);
        if (reserveController.IsAttr(ReserveMultiDeckController.Attr.ResetDeckPosition))
        {
            defender.skillPoint = defender.skillLimit;
        }
        int battleIndex = DeckIcon.ConvFromSlotIndexToBattleIndex(defender.deckIndex);
        if (reserveController.IsAttr(ReserveMultiDeckController.Attr.DeadCount))
        {
            deadDecks.Add(mainDecks[battleIndex]);
        }
        mainDecks[battleIndex] = sub;
        subDecks.RemoveAll(m => { return m != null && m.no == sub.no; });

        // SEと遷移
        UpdateChangeSubMember();
        go.PlaySe1Shot("character_change");
        root.transform.localPosition = Vector3.down * SlideChangeDeckDisntance;
    }

    // キャラクター交代後のアニメーション
    private void PlayAfterChangeSubMember(Transform root)
    {
        int t = deckFrame * 2 - ChangeDeckFrame;
        root.transform.localPosition = Vector3.Lerp(Vector3.down * SlideChangeDeckDisntance, Vector3.zero, (float)t / (float)ChangeDeckFrame);
    }
    
    private void FinishChangeSubMember(ReserveMultiDeck reserveMember, Transform root)
    {
        // 交代対象のデッキアイコンが存在し、死んでいるならば消す。
        DeckIcon deckIcon = GetDeckIcon(reserveMember.defender.deckIcon.slotIndex - 3);
        if(deckIcon != null && ! deckIcon.defender.isAlive)
        {
            DropDeckIcon(reserveMember.defender.deckIcon.slotIndex);
        }

        reserveMember.defender.supportAbilityAssists.Clear();
        SetDefenderAssist();

        reserveMember.defender.hp = reserveMember.defender.maxHp;
        root.transform.localPosition = Vector3.zero;
    }

    private bool IsExistSubMember()
    {
        return SubDeckCount > 0;
    }
    
    // デッキアイコンの交代アイコンの状態を更新
    private void UpdateChangeSubMember()
    {
        if(! isChangeSubDeck) return;
        foreach (Defender defender in defenders)
        {
            if(defender.isVip) continue;
            DeckIcon deckIcon = defender.deckIcon;
            if(deckIcon != null)
            {
                deckIcon.iconsRoot.gameObject.SetActive(true);
                deckIcon.subDeckChangeIconBg.SetActive(false);
            }
            if(defender.isAlive) continue;

            // 何も出せない
            DeckIcon.ChangeStatus status = DeckIcon.ChangeStatus.NG;
            if (defender.isDoubleCharacter)
            {
                Defender partner = GetPartnerDefender(defender);
                if (partner != null)
                {
                    if (partner.isDoubleCharacter)
                    {
                        if (!partner.isAlive && SubDeckCount != 0)
                        {
                            status = DeckIcon.ChangeStatus.OK;
                        }
                    }
                    else // ダブルキャラの一方が死亡した場合
                    {
                        if (deckIcon != null)
                        {
                            if (SubDeckCount != 0)
                            {
                                status = DeckIcon.ChangeStatus.NULL_OK;
                            }
                            else
                            {
                                status = DeckIcon.ChangeStatus.NULL_NG;
                            }
                        }
                    }
                }
            }
            else
            {
                if (SubDeckCount != 0)
                {
                    status = DeckIcon.ChangeStatus.OK;
                }
            }

            if (deckIcon != null) deckIcon.SetChange(status);
        }
    }

    #region ChangeMaintenance

    public void ConnectDebugPurchase(string _api, Dictionary<string, string> _paramList)
    {
        this.connectManager.Start(new ConnectTypeDebugPurchase(_api, _paramList));
    }

    #endregion

}
