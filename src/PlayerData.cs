/*
 * Defines the player tuning data stored in a prefab. PlayerParam is the component that carries one
 * PlayerParamInfo, and its static helpers give the asset and binary paths. PlayerParamInfo holds
 * limits, display colors and name tables with bounds-checked lookups, plus per-rank curves kept as
 * a list of RankRange. Each RankRange holds three Exponent curves, for exp, stamina and cost.
 * GetValue finds the range that contains a rank and asks that range's Exponent for the value at
 * the rank's position inside it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// ====================================================
// ragnadragoon プレイヤー保存データ
// ====================================================

//----------------------------
// プレイヤーデータ読み込みコンポーネント
//----------------------------
public class PlayerParam : MonoBehaviour
{
    public PlayerParamInfo playerParamInfo = new PlayerParamInfo();
    
	public static string GetAssetDir()
	{
		return "Assets/SourceResources/PlayerData/";
	}

	public static string GetAssetBinDir()
	{
        return "Assets/ImportAssets/PlayerDataBin/";
	}
	
	public static string GetAssetPath()
	{
		return GetAssetDir()+"PlayerParam.prefab";
    }

    public static string GetBinName()
    {
        return "PlayerDataBin/playerParam";
    }
}

[Serializable]
public class RankRange
{
    public int startRank;
    public int endRank;
    public Exponent expParam         = new Exponent();
    public Exponent staminaParam     = new Exponent();
    public Exponent costParam        = new Exponent();

    /// <summary>
    /// Type 0 is exp, 1 stamina and 2 cost, matching GetExp, GetStamina and GetCost; any other
    /// value falls back to expParam.
    /// </summary>
    public Exponent this[int type]
    {
        get {
            switch (type) {
            case 0:
                return expParam;
            case 1:
                return staminaParam;
            case 2:
                return costParam;
            }
            return expParam;
        }
    }

    public RankRange Clone()
    {
        // The three curves are cloned so the copy can be edited without changing this range.
        RankRange temp      = (RankRange)MemberwiseClone();
        temp.expParam       = expParam.Clone();
        temp.staminaParam   = staminaParam.Clone();
        temp.costParam      = costParam.Clone();
        return temp;
    }
}

//----------------------------
// プレイヤーパラメータ
//----------------------------
[Serializable]
public class PlayerParamInfo
{
    public int maxMemberSlot;
    public int maxFriendSlot;
    public int maxMailSolt;
    public int maxFriendPoint;
    public int maxMoney;
    public int maxGem;
    public int maxBiscuitGem;
    public int maxTeam; // パーティ上限
    public int maxBattleTeam; // 同時バトル可能数
    public int maxArenaTeam; // アリーナ同時バトル可能数
    public int maxBt;
    public int maxFriendApplyCount; // 申請の許容数
    public int maxFriendRequestCount; // 申込みされる数

    public int maxAuraBookCount;

	//---------------------------------
	// RJ制限値
	//---------------------------------
	public int maxLimitPoint		= 99999999;

    //---------------------------------
    // 表示時のカラーリング
    //---------------------------------
    public Color32[] attrColors;   // 属性毎
    public Color32[] typeColors;   // 属性毎

    public String[] typeNamesJP;
    public String[] typeNamesUS;
    public String[] attrNamesJP;
    public String[] attrNamesUS;
    public String[] rareNamesJP;
    public String[] rareNamesUS;
    
    public String[] speedNames;
    public int[] aspFrames;

    //---------------------------------
    // RJ業務 パラメータ
    //---------------------------------
    public int secondPerStamina		= 60;
	public int	secondPerArenaTicket= 3600;			// 1時間でひとつ
    public int mixRingPerLevel      = 100;      // レベルに応じてどのくらいリングを消費するか
    public int ultimateEvoRingCoef  = 100;      // 終末進化ズレ
    public int degDefaultRing       = 100;      // 強化　最低必要リング
    public int friendPointPerGacha  = 100;      // ガチャ200円ごとにフレポ
    public int gemPerRareGacha      = 5;        // ガチャ1回ごとにリアガチャの確率を何%上げるか
    public int gemPerEventGacha     = 5;        // ガチャ1回ごとにイベントガチャの確率を何%上げるか

    /// <summary>
    /// Expected in ascending rank order: GetValue takes the first range whose endRank covers the
    /// rank, and maxRank reads the last entry, so the list must not be empty.
    /// </summary>
    public List<RankRange>  rankRanges = new List<RankRange>();

    public int stunInvalidFrame;

    public int shakePower = 1000 * 0x3C00 / 1000;
    public int shakeResist = 1000 * 102 / 1000;
    public int shakeSpring = 1000 * 448 / 1000;

    public int resurrectRateDead = 20;
    public int resurrectRateAlive = 20;
    
    //----------------------------------
    // ゲーム開始チュートリアル
    //----------------------------------
    public string[] skillSeriesNameJP;
    public string[] skillSeriesNameUS;
    public string[] leaderSkillSeriesNameJP;
    public string[] leaderSkillSeriesNameUS;
    public string[] groupNamesJP;
    public string[] groupNamesUS;

    // キャラ分離
    public int healerRate = 10;
    public int healerAllRate = 5;

    //----------------------------------
    // チュートリアルバトルデータ
    //----------------------------------
    public BattleTutorialStage[] battleTutorialStages;

    //----------------------------------
    // クリスタルミックス
    //----------------------------------
    public CrystalMix crystalMix;

	//---------------------------------
	// レン合成 実行可能か
	//---------------------------------
	public bool enableRenMix = false;

    //----------------------------------
    // メソッド
    //----------------------------------
    public int		maxRank {			get { return rankRanges[ rankRanges.Count - 1 ].endRank; }}
    
    public int GetExp(int rank)
    {
        return GetValue(0, rank);
    }

    public int GetStamina(int rank)
    {
        return GetValue(1, rank);
    }

    public int GetCost(int rank)
    {
        return GetValue(2, rank);
    }
    
    /// <summary>
    /// Walks the ranges in order and converts the rank to a 1-based level inside the first range
    /// whose endRank is at least the rank. Example: a range from 11 to 20 and rank 15 ask its curve
    /// for level 5. A rank above every endRank returns 0.
    /// </summary>
    public int GetValue(int type, int rank)
    {
        for( int i=0; i<rankRanges.Count; ++i ) {
            RankRange rr = rankRanges[ i ];
            if( rank <= rr.endRank ) {
                return rr[ type ].GetValue( rank - rr.startRank + 1 );
            }
        }
        return 0;
    }

    public Color GetAttrColor( int attr )
    {
        // Indexes outside the table give gray instead of throwing.
        if( attr < 0 || attr >= attrColors.Length ) return Color.gray;
        return attrColors[ attr ].ToColor();
    }
    public Color GetTypeColor( int type )
    {
        if( type < 0 || type >= typeColors.Length ) return Color.gray;
        return typeColors[ type ].ToColor();
    }

    /// <summary>
    /// The unsuffixed name getters here and below return the JP table; an index outside a table
    /// gives "?".
    /// </summary>
    public string GetTypeName( int index )
    {
        return GetTypeNameJP( index );
    }
    public string GetTypeNameJP( int index )
    {
        return index < 0 || index >= typeNamesJP.Length ? "?" : typeNamesJP[ index ];
    }
    public string GetTypeNameUS( int index )
    {
        return index < 0 || index >= typeNamesUS.Length ? "?" : typeNamesUS[ index ];
    }

    public string GetAttrName( int index )
    {
        return GetAttrNameJP( index );
    }
    public string GetAttrNameJP( int index )
    {
        return index < 0 || index >= attrNamesJP.Length ? "?" : attrNamesJP[ index ];
    }
    public string GetAttrNameUS( int index )
    {
        return index < 0 || index >= attrNamesUS.Length ? "?" : attrNamesUS[ index ];
    }

    public string GetRareName( int index )
    {
        return GetRareNameJP( index );
    }
    public string GetRareNameJP( int index )
    {
        return index < 0 || index >= rareNamesJP.Length ? "?" : rareNamesJP[ index ];
    }
    public string GetRareNameUS( int index )
    {
        return index < 0 || index >= rareNamesUS.Length ? "?" : rareNamesUS[ index ];
    }

    public string GetSpeedName( int index )
    {
        // Unlike the name getters, this clamps the index, so a negative index gives the first
        // entry and a too-large one the last; GetAspFrames does the same.
        return speedNames[ Mathf.Clamp( index, 0, speedNames.Length - 1 ) ];
    }

    public string GetSkillSeriesName( int index ) {
        return GetSkillSeriesNameJP( index );
    }
    public string GetSkillSeriesNameJP( int index ) {
        return index < 0 || index >= skillSeriesNameJP.Length ? "?" : skillSeriesNameJP[ index ];
    }
    public string GetSkillSeriesNameUS( int index ) {
        return index < 0 || index >= skillSeriesNameUS.Length ? "?" : skillSeriesNameUS[ index ];
    }

    public string GetLeaderSkillSeriesName( int index ) {
        return GetLeaderSkillSeriesNameJP( index );
    }
    public string GetLeaderSkillSeriesNameJP( int index ) {
        return index < 0 || index >= leaderSkillSeriesNameJP.Length ? "?" : leaderSkillSeriesNameJP[ index ];
    }
    public string GetLeaderSkillSeriesNameUS( int index ) {
        return index < 0 || index >= leaderSkillSeriesNameUS.Length ? "?" : leaderSkillSeriesNameUS[ index ];
    }

    public string GetGroupNames( int index ) {
        return GetGroupNamesJP( index );
    }
    public string GetGroupNamesJP( int index ) {
        return index < 0 || index >= groupNamesJP.Length ? "?" : groupNamesJP[ index ];
    }
    public string GetGroupNamesUS( int index ) {
        return index < 0 || index >= groupNamesUS.Length ? "?" : groupNamesUS[ index ];
    }

    public int GetAspFrames( int index )    { return aspFrames[ Mathf.Clamp( index, 0, aspFrames.Length - 1 ) ]; }

    /// <summary>
    /// Each letter A to Z sets type bit 1 to 26, each digit 1 to 9 sets attribute bit 1 to 9, and
    /// other characters are ignored. A mask left at 0 becomes ~0, meaning every type or attribute.
    /// Example: "B3" gives typeMask 4 and attrMask 8, while "B" alone gives attrMask ~0.
    /// </summary>
    public static void MakeFilterMask( string filter, out int typeMask, out int attrMask )
    {
        typeMask = 0;
        attrMask = 0;

        if( filter == null ) filter = string.Empty;
        for( int i = 0; i < filter.Length; i++ ) {
            char c = filter[ i ];
            // + binds tighter than &, so the shift amount is (1 + c - 'A') & 31.
            if( 'A' <= c && c <= 'Z' ) typeMask |= 1 << ( 1 + c - 'A' & 31 );
            if( '1' <= c && c <= '9' ) attrMask |= 1 << ( 1 + c - '1' & 31 );
        }

        if( typeMask == 0 ) typeMask = ~0;
        if( attrMask == 0 ) attrMask = ~0;
    }
    /// <summary>
    /// ~0 from MakeFilterMask is negative, so such a mask fails its &gt; 0 test and is left out of
    /// the text; two ~0 masks give an empty string.
    /// </summary>
    public string MakeFilterText( int typeMask, int attrMask )
    {
        if( typeMask >= 0 || attrMask >= 0 ) {
            List<string> t = new List<string>();
            
            {
                if( typeMask > 0 ) {
                    List<string> buf = new List<string>();
                    for( int i = 1; i <= 31; i++ ) {
                        if( ( typeMask & ( 1 << i ) ) != 0 ) buf.Add( GetTypeNameJP( i ) );
                    }
                    t.Add( string.Join( "と", buf.ToArray() ) + "タイプ" );
                }
            }
            {
                if( attrMask > 0 ) {
                    List<string> buf = new List<string>();
                    for( int i = 1; i < 31; i++ ) {
                        if( ( attrMask & ( 1 << i ) ) != 0 ) {
                            string item = GetAttrNameJP( i );
                            // Example: attrMask 8 yields GetAttrNameJP(3) followed by 系, while
                            // index 7 takes 属性 instead.
                            if( i == 7 ) {
                                item += "属性";
                            } else {
                                item += "系";
                            }
                            buf.Add( item );
                        }
                    }
                    t.Add( string.Join( "と", buf.ToArray() ) );
                }
            }
            
            return string.Join( "と", t.ToArray() );
        }
        return string.Empty;
    }

    public PlayerParamInfo Clone()
    {
        // MemberwiseClone shares reference fields, so the arrays below are copied and each
        // RankRange and crystalMix are cloned; each of those must be non-null for this to succeed.
        PlayerParamInfo temp = (PlayerParamInfo)MemberwiseClone();
        {
            temp.attrColors     = (Color32[])attrColors.Clone();

            temp.typeNamesJP    = (string[])typeNamesJP.Clone();
            temp.typeNamesUS    = (string[])typeNamesUS.Clone();
            temp.attrNamesJP    = (string[])attrNamesJP.Clone();
            temp.attrNamesUS    = (string[])attrNamesUS.Clone();
            temp.rareNamesJP    = (string[])rareNamesJP.Clone();
            temp.rareNamesUS    = (string[])rareNamesUS.Clone();
            
            temp.speedNames     = (string[])speedNames.Clone();

            temp.skillSeriesNameJP = (string[])skillSeriesNameJP.Clone();
            temp.skillSeriesNameUS = (string[])skillSeriesNameUS.Clone();
            temp.leaderSkillSeriesNameJP = (string[])leaderSkillSeriesNameJP.Clone();
            temp.leaderSkillSeriesNameUS = (string[])leaderSkillSeriesNameUS.Clone();
            temp.groupNamesJP = (string[])groupNamesJP.Clone();
            temp.groupNamesUS = (string[])groupNamesUS.Clone();

            temp.rankRanges     = new List<RankRange>();
            for( int i=0; i<rankRanges.Count; ++i ) {
                temp.rankRanges.Add( rankRanges[ i ].Clone() );
            }
            temp.crystalMix     = crystalMix.Clone();
        }
        return temp;
    }
}

[Serializable]
public class ExponentParam
{
    public int s = 1;
    public int e = 1;
    public int p = 0;

    public ExponentParam() {}
    public ExponentParam( int s, int e, int p ) {
        this.s = s;
        this.e = e;
        this.p = p;
    }

    public override string ToString()
    {
        return string.Format( "s={0},e={1},p={2}", s, e, p );
    }
    public ExponentParam Clone()
    {
        return (ExponentParam)MemberwiseClone();
    }
    
    public static bool operator != ( ExponentParam l, ExponentParam r ) { return !( l == r ); }
    public static bool operator == ( ExponentParam l, ExponentParam r ) { return l.s == r.s && l.e == r.e && l.p == r.p; }
}
[Serializable]
public class Exponent
{
    public int startValue   = 1;
    public int endValue     = 9999;
    public int maxLevel     = 99;
    public int power        = 0;
    public int step         = 1;
    public int round        = 1;
    public bool plusOne     = false;

    public Exponent() {}
    public Exponent( int startValue, int endValue, int maxLevel, int power, int step, int round, bool plusOne ) {
        this.startValue = startValue;
        this.endValue = endValue;
        this.maxLevel = maxLevel;
        this.power = power;
        this.step = step;
        this.round = round;
        this.plusOne = plusOne;
    }

    public Exponent Clone()
    {
        return (Exponent)MemberwiseClone();
    }
    
    /// <summary>
    /// Maps a level onto a curve from startValue at level 1 to endValue at maxLevel, using fixed
    /// point where 1.0 is 2^30. Example: startValue 10, endValue 50, maxLevel 5 and level 3 give
    /// position 0.5; power 0 then gives 30, while power 128 squares the position to 0.25 and gives
    /// 20.
    /// </summary>
    public int GetValue( int level )
    {
        // With one level or fewer, the position below would divide by zero or less, so the start
        // value is returned.
        if( maxLevel <= 1 ) return startValue;

        // Floors the level to a multiple of step, then clamps it into 1..maxLevel; with step 5,
        // level 7 becomes 5 and level 3 becomes 0 and then 1.
        level = level / step * step;
        level = Mathf.Clamp( level, 1, maxLevel );

        const long MaxValue = 1073741824;

        // The position is a fraction of 2^30, and the product is taken in long so it cannot
        // overflow int.
        long u = ( level - 1 ) * MaxValue / ( maxLevel - 1 );
        // A negative power mirrors the curve: the position and the result are both flipped, so the
        // bend moves to the other end.
        if( power < 0 ) u = MaxValue - u;
        // The exponent uses the same fixed point, 1 plus |power|/128, so power 0 is linear and
        // power 128 squares the position.
        long p = MaxValue + ( (long)Mathf.Abs( power ) * ( 1 << 23 ) );
        
        long v = powi( u, p );
        if( power < 0 ) v = MaxValue - v;

        int end = endValue;
        // plusOne shrinks the curve by maxLevel - 1 and adds level - 1 back, so the value still
        // reaches endValue at maxLevel while each level adds one on top of the curve.
        if( plusOne ) end -= maxLevel - 1;

        int value = startValue + (int)( ( ( end - startValue ) * v ) >> 30 );
        if( plusOne ) value += level - 1;
        // Floors to a multiple of round, then clamps between start and end, whichever way the
        // curve runs.
        value = ( value / round ) * round;

        if( startValue < endValue ) {
            value = Mathf.Clamp( value, startValue, endValue );
        } else {
            value = Mathf.Clamp( value, endValue, startValue );
        }

        return value;
    }

    /// <summary>
    /// The integer part n of p gives f^n by repeated fixed-point multiplication, and the fraction m
    /// blends linearly between f^n and f^(n+1). Example: p of 1.5 returns the midpoint of f and f
    /// squared. GetValue always passes p of at least 1, so n is at least 1.
    /// </summary>
    static long powi( long f, long p )
    {
        int n   = (int)( p >> 30 );
        long m  = p & ( ( 1 << 30 ) - 1 );

        long a = f;
        for( int i = 1; i < n; ++i ) a = ( a * f ) >> 30;

        long x = ( a * f ) >> 30;
        long t = ( ( a * ( ( 1L << 30 ) - m ) ) + ( x * m ) ) >> 30;

        return t;
    }
}
