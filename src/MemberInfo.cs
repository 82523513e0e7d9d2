/*
 * Holds small data records for saved game state: a unit's stats, fixed party slots, multi-battle
 * decks, other users, friends, mail and aura book counts. MemberInfo can be built from a server
 * unit response, a battle defender or another user's shown unit. For double characters it asks
 * GlobalObject for unit master data, and a main unit can produce a sub copy tagged by selfPairId.
 * FriendInfo and FriendMailInfo extend UserInfo and reuse its ResFriend constructor. The Clone
 * methods let a caller edit a copy, but each one copies only the fields it handles.
 */
using UnityEngine;
using System;

// ====================================================
// ragne dragoon 状態保存用 構造体
// ====================================================


//----------------------------
// ユニット情報
//----------------------------
public class MemberInfo
{
    public int		no; // エディットメンバーの位置
    public int		unitId; // ユニットID
    public int		level; // レベル
    public int		exp; // 経験値
    public int      skillLevel = 1; // スキルレベル
    public int		plus; // オレンジピース(絆玉)
    public int		mixCount; // 合成回数
    public int		abilityLevel; // アクティブスキルレベル
    public int		lpt; // リミテッドオーラポイント
    /// <summary>
    /// Stays 0 for a normal unit; any value above 0 marks this record as the sub half of a double
    /// character, and MaxLevel and AbilityId then resolve the unit through it.
    /// </summary>
    public int		selfPairId = 0; // 自分自身の分離体
    public ParameterBoostData   boost   = new ParameterBoostData();

    public MemberInfo()
    {
    }
    public MemberInfo( int unitId, int level ) 
    {
        this.unitId = unitId;
        this.level = level;
    }
    public MemberInfo( Defender defender )
    {
        unitId = defender.unit.id;
        level = defender.level;
        skillLevel = defender.skillLevel;
        abilityLevel = defender.abilityLevel;
        lpt = defender.limitedAuraPoint;
        boost = defender.paramBoost;

        // A defender that is the sub half stores its own unit id here, which is what
        // IsDoubleCharacterSub tests.
        if (defender.isDoubleCharacterSub) selfPairId = defender.unit.id;
    }
    public MemberInfo( int no, int unitId, int level )
    {
        this.no = no;
        this.unitId = unitId;
        this.level = level;
    }
    public MemberInfo( ResUnit unit )
    {
        no = unit.no;
        unitId = unit.uid;
        level = unit.ulv;
        skillLevel = unit.uslv;
        exp = unit.uexp;
        mixCount = unit.mcnt;
        abilityLevel = unit.ablv;
        lpt = unit.lpt;
        boost = new ParameterBoostData( unit.bst );
    }
	/// <summary>
	/// Builds the member shown for another user, such as a friend's unit; no, exp, mixCount, plus
	/// and selfPairId stay 0, so the result is never a sub.
	/// </summary>
	public MemberInfo( UserInfo unit )
	{
		this.unitId = unit.unitId;
		this.level = unit.level;
		this.skillLevel = unit.skillLevel;
		this.abilityLevel = unit.abilityLevel;
        this.lpt = unit.lpt;
        this.boost = new ParameterBoostData( unit.bst );
	}

    // 複製.
    public MemberInfo Clone()
    {
        // MemberwiseClone copies every field; boost is then replaced by boost.Clone() so edits to
        // the copy's boost stay off the original.
        MemberInfo temp = (MemberInfo)MemberwiseClone();
        temp.boost = boost.Clone();
        return temp;
    }

    /// <summary>
    /// Returns a clone whose unitId and selfPairId both become the master's pairUnitId, so the
    /// clone reports IsDoubleCharacterSub; returns null when the unit is not found or is not a
    /// main. Example: main unit 100 with pairUnitId 101 gives a copy with unitId 101 and selfPairId
    /// 101 that keeps level, skill levels and boost.
    /// </summary>
    public MemberInfo CreateSub()
    {
        Unit mainu = GlobalObject.instance.GetUnit( unitId );
        if( mainu != null && mainu.IsDoubleCharacterMain )
        {
            MemberInfo m = Clone();
            m.unitId = mainu.pairUnitId;
            m.selfPairId = mainu.pairUnitId;
            return m;
        }
        return null;
    }
    
    //----------------------
    // データクリア
    //----------------------
    public void Reset()
    {
        no = -1;
        unitId = 0;
        level = 1;
        exp = 0;
        skillLevel = 0;
        plus = 0;
        mixCount = 0;
        abilityLevel = 0;
        lpt = 0;
        // A fresh boost object replaces the old one rather than clearing it in place.
        boost = new ParameterBoostData();
        selfPairId = 0;
    }

    //----------------------
    // ダブルキャラクター
    //----------------------
    public bool IsDoubleCharacterMain()
    {
        // The sub test comes first, so a record with selfPairId set never reports main, even when
        // its unitId's master data says main.
        if( IsDoubleCharacterSub() ) return false;
        return GlobalObject.instance.GetUnit( unitId ).IsDoubleCharacterMain;
    }
    public bool IsDoubleCharacterSub()
    {
        return selfPairId > 0;
    }
    public bool IsDoubleCharacter()
    {
        return IsDoubleCharacterSub() || IsDoubleCharacterMain();
    }

    //----------------------
    // ユニット毎の最大値参照
    //----------------------
    public int MaxLevel()
    {
        Unit unit;
        // A sub is looked up with GetUnitFromPairId(selfPairId) instead of GetUnit(unitId);
        // AbilityId below uses the same rule.
        if( IsDoubleCharacterSub() ) {
            unit = GlobalObject.instance.GetUnitFromPairId(selfPairId);
        } else {
            unit = GlobalObject.instance.GetUnit(unitId);
        }

        return unit.maxLevel;
    }
    public int[] AbilityId()
    {
        Unit unit;
        if( IsDoubleCharacterSub() ) {
            unit = GlobalObject.instance.GetUnitFromPairId(selfPairId);
        } else {
            unit = GlobalObject.instance.GetUnit(unitId);
        }

        return unit.abilityID;
    }
}

//---------------------------
//  パーティー  
//---------------------------
public class Deck
{
	/// <summary>
	/// Sized once to PlayerInfo.MAX_EDIT_MEMBER, so every Deck has the same length; operator ==
	/// relies on this when it walks lhs's length over rhs.
	/// </summary>
	public int[] deck = new int[PlayerInfo.MAX_EDIT_MEMBER];

	//---------------------------
	//  基本属性
	//---------------------------
	public Deck() {
	}
	
	//---------------------------
	//  ベースメソッド
	//---------------------------
	//--------------------------
	//  添え字アクセス
	//--------------------------
	public int this[int index] {
		get { return deck[index]; }
		set { deck[index] = value; }
	}

	//--------------------------
	//  長さ取得
	//--------------------------
	public int Length {
		get { return deck.Length; }
	}

	//--------------------------
	//  クリア
	//--------------------------
	public void Clear()
	{
		for( int i=0; i < deck.Length; i++ ) this[i] = 0;
    }

	//--------------------------
	// コピー
	//--------------------------
	public Deck Clone()
	{
		Deck temp = new Deck();
        for (int i = 0; i < deck.Length; i++)
        {
            temp[i] = this[i];
        }
		return temp;
	}


	//--------------------------
	// operators
	//--------------------------
	public static bool operator != (Deck lhs, Deck rhs)
	{
        return !(lhs == rhs);
    }
	public static bool operator == (Deck lhs, Deck rhs)
	{
        // The same reference, including both null, is equal, and exactly one null is unequal;
        // otherwise slots are compared in order and the first difference returns false.
        if( ReferenceEquals( lhs, rhs ) ) return true;
        if( ReferenceEquals( lhs, null ) || ReferenceEquals( rhs, null ) ) return false;
        for( int i = 0; i < lhs.deck.Length; ++i ) {
            if( lhs[i] != rhs[i] ) return false;
        }
        return true;
    }
}
//---------------------------
//  マルチデッキ  
//---------------------------
public class MultiDeck
{
	public int battleType;
    public int dungeonId;
    public int endDate;

	/// <summary>
	/// Sized by Create; SelectionDeckCount and WaitDeckCount report these lengths, and the Clear
	/// methods zero the entries without resizing.
	/// </summary>
	public int[] selectionDeckUnits;
	public int[] waitDeckUnits;

	//---------------------------
	//  作成  
	//---------------------------
	public static MultiDeck Create(int _battleType, int _dungeonId, int _selectionDeckCount, int _waitDeckCount, int _endDate=0)
	{
		MultiDeck multiDeck = new MultiDeck();
		multiDeck.battleType = _battleType;
        multiDeck.dungeonId = _dungeonId;
        multiDeck.selectionDeckUnits = new int[_selectionDeckCount];
		multiDeck.waitDeckUnits = new int[_waitDeckCount];
        // endDate defaults to 0, which IsValid treats as expired, so a lasting deck needs -1 or a
        // positive end time.
        multiDeck.endDate = _endDate;
		return multiDeck;
	}

	//---------------------------
	//  デッキクリア
	//---------------------------
	public void Clear()
	{
		SelectionDeckClear();
		WaitDeckClear();
	}
	public void SelectionDeckClear()
	{
        for (int i = 0; i < selectionDeckUnits.Length; ++i) {
            selectionDeckUnits[i] = 0;
        }
	}
	public void WaitDeckClear()
	{
		for( int i=0; i < waitDeckUnits.Length; i++ ) waitDeckUnits[i] = 0;
	}

	//---------------------------
	//  このデッキが存在するか
	//---------------------------
	public bool IsExist(int _dungeonId)
	{
		return this.dungeonId == _dungeonId;
	}

	public bool IsValid(int nowTime)
	{
        // -1 means no expiry, 0 or any other negative value means invalid, and a positive endDate
        // is valid while nowTime is below it. Example: endDate 1000 gives true at nowTime 999 and
        // false at 1000.
        return endDate == -1 || (0 < endDate && nowTime < endDate);
	}

    public bool IsBattleType( BattleType type )
    {
        return battleType == (int)type;
    }

	public int SelectionDeckCount
	{
		get { return selectionDeckUnits.Length; }
	}
	public int WaitDeckCount
	{
		get { return waitDeckUnits.Length; }
	}
}

//------------------------------------
//	他ユーザ情報
//------------------------------------
public class UserInfo
{
    public int      userId;     // ユーザID
    public string   name;   // ユーザ名
    public int      rank;   // ランク

	public int		unitId;	// ユニット
	public int		level;	// レベル
	public int		skillLevel;	// スキルレベル

    public int      friendCount;
    public int      maxFriendCount;

    public int      lastPlayTime;

    public int      abilityLevel; // アクティブスキルレベル
    public int      lpt; // リミテッドオーラポイント
    public int[]    bst; // パラ補正お守り

    public UserInfo()
    {
    }

    public UserInfo( ResFriend friend )
    {
		userId		= friend.uid;
		name		= friend.name;
		rank		= friend.rank;
		unitId		= friend.unit;
		level		= friend.ulv;
		skillLevel		= friend.uslv;
		friendCount	= friend.fnum;
		maxFriendCount	= friend.fmax;
        lastPlayTime = friend.acctime;
        abilityLevel = friend.ablv;
        lpt = friend.lpt;
        bst = friend.bst;
    }

    public void Reset()
    {
        // Placeholder values for an empty user: lastPlayTime becomes the current time and bst a
        // fresh ten-entry array.
        userId = -1;
        name = "no data";
        rank = 1;
        unitId = 0;
        level = 1;
        skillLevel = 0;
        friendCount = 0;
        maxFriendCount = 0;
        lastPlayTime = TimeUtil.GetNowTime();
        abilityLevel = 0;
        lpt = 0;
        bst = new int[ 10 ];
    }

    public UserInfo Clone()
    {
        // Only name gets a separate copy; bst is still the same array in both objects.
        UserInfo new_info = MemberwiseClone() as UserInfo;
        new_info.name = System.String.Copy(name);
        return new_info;
    }
}
//------------------------------------
//	フレンド情報
//------------------------------------
public class FriendInfo : UserInfo
{
	public bool		isProposing; // 申請中
	public bool		isJoin;      // 参加の有無
	public int		joinTime;

    public FriendInfo()
    {
    }

	public FriendInfo( ResFriend friend )
        : base( friend )
	{
		isProposing	= (friend.stat==1);
		isJoin		= (friend.join==1);
	}
    
	/// <summary>
	/// Builds a friend from a mail sender; isJoin and joinTime keep their defaults of false and 0.
	/// </summary>
	public FriendInfo( FriendMailInfo mail )
	{
        isProposing = false;
		userId		= mail.userId;
		name		= mail.name;
		rank		= mail.rank;
		unitId		= mail.unitId;
		level		= mail.level;
		skillLevel		= mail.skillLevel;
        abilityLevel    = mail.abilityLevel;
		friendCount	= mail.friendCount;
        maxFriendCount = mail.maxFriendCount;
        lastPlayTime = mail.lastPlayTime;
        lpt          = mail.lpt;
        bst          = mail.bst;
	}

	public bool IsJoin()
	{
		// True when the friend is not marked joined or has played since joinTime was recorded.
		// Example: with lastPlayTime 500, UpdateJoinTime sets joinTime to 500 and this returns
		// false; once lastPlayTime becomes 600 it returns true again.
		return (!isJoin || lastPlayTime > joinTime);
	}

	public void UpdateJoinTime()
	{
		isJoin      = true;
		joinTime    = lastPlayTime;
	}

    /// <summary>
    /// This hides UserInfo.Reset instead of overriding it, so a call through a UserInfo reference
    /// resets only the base fields.
    /// </summary>
    public void Reset()
    {
        base.Reset();

        isProposing = false;
        isJoin = false;
        joinTime = TimeUtil.GetNowTime();
    }
}

//------------------------------------
//	フレメール情報
//------------------------------------
public class FriendMailInfo : UserInfo
{
	public enum Type {
		News,
		FriendPropose,
		FriendMail,
	}
	
	public int		type;     // メール種類 
    public string   title;  // メールタイトル
    public string   message;  // メールテキスト
	public int		expire;   // メール削除時刻
	public bool		isOpened; // 開封したら true
	public bool		isProtect; // 保護ON なら、true
    public string   attach; // 添付情報

    public FriendMailInfo()
    {
        type = (int)Type.News;
    }

	public FriendMailInfo( ResFriend friend )
        : base( friend )
	{
        type = (int)Type.FriendPropose;
	}
}

//------------------------------------
//	オーラブック情報
//------------------------------------
public class AuraBookInfo
{
    public int      id;
    public int      possess;

    public AuraBookInfo()
    {
        Reset();
    }

	public AuraBookInfo( int id, int possess ) {
        this.id = id;
        this.possess = possess;
    }

    public AuraBookInfo( ResAuraBook book ) {
        this.id = book.bid;
        this.possess = book.amount;
    }

    public void Reset() {
        id = -1;
        possess = -1;
    }

    public bool IsValid()
    {
        // Only ids of 20000 and above count as valid, so a record reset to -1 fails.
        return id >= 20000;
    }
}
