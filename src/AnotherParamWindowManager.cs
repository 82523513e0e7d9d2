/*
 * Shows the level a unit would reach after merging the selected material units, using an arrow and
 * parameter panel beside the unit detail window. Start shows only the arrows and labels that match
 * the serialized DrawRootType and then hides both roots. SetAnotherParameter reveals the roots,
 * projects experience through the caller's Operation, and fills the progress bar and level label
 * while recording the Draw phase. A null or empty selection returns the window to the None phase.
 */
using UnityEngine;

/// <summary>
/// ユニット詳細ウィンドウのパラメータとは別ウィンドウの制御
/// </summary>
public class AnotherParamWindowManager : MonoBehaviour
{
    /// <summary>
    /// 表現フェーズ
    /// </summary>
    public enum DrawPhase
    {
        None,       // 矢印/(レベル/masterlabel)のステイタスOFFの場合！
        Draw,
    }

    public enum DrawRootType
    {
        Lv,
        Skill,
        All,
    }

    /// <summary>
    /// Called with the base unit; its return value is added to the unit's current experience as the
    /// experience gained from the merge.
    /// </summary>
    public delegate int Operation( Unit _baseUnit );

    [SerializeField]
    private Transform   m_ArrowRoot;
    [SerializeField]
    private Transform   m_ParameterRoot;
    [SerializeField]
    private GameObject  m_lvArrow;
    [SerializeField]
    private GameObject  m_skillLvArrow;

    [SerializeField]
    private UISprite m_allArrow ;

    [SerializeField]
    private UILabel     m_lvLabel;
    [SerializeField]
    private UILabel     m_skillLvLabel;

    [SerializeField]
    private Color       m_baseColor;
    [SerializeField]
    private Color       m_UpFontColor;
    [SerializeField]
    private Color       m_maxFontColor;

    [SerializeField]
    private MixHBar     m_mixHBar;

    [SerializeField]
    private DrawRootType m_drawRootType;

    public DrawRootType DrawRoot{
        get{
            return m_drawRootType;
        }
    }

    string LevelLabelFormat = "{0}{1}{2}/{3}";
    string SkillLevelLabelFormat = "{0}{1}";

    private DrawPhase m_drawPhase;

    public DrawPhase Phase{
        get{
            return m_drawPhase;
        }
    }

    private void ChangePhase( DrawPhase phase ){
        m_drawPhase = phase;
    }

    private void Start()
    {
        m_lvArrow       .gameObject.SetActive( DrawRoot == DrawRootType.Lv );
        m_skillLvArrow  .gameObject.SetActive( DrawRoot == DrawRootType.Skill );
        m_allArrow.gameObject.SetActive(DrawRoot == DrawRootType.All);

        m_lvLabel.gameObject.SetActive( ( DrawRoot == DrawRootType.Lv ) || ( DrawRoot == DrawRootType.All ) );
        m_skillLvLabel.gameObject.SetActive( (DrawRoot == DrawRootType.Skill) || (DrawRoot == DrawRootType.All));

        SetNone();
    }


    /// <summary>
    /// Arrow+Paramの合成後のパラメータを設定
    /// </summary>
    public void SetAnotherParameter( MemberInfo baseUnitInfo,
                                     MemberInfo[] selectUnits,
                                     Operation func )
    {
        if ( selectUnits == null ){
            SetNone();
            return;
        }
        if ( selectUnits.Length == 0 ){
            SetNone();
            return;
        }

        SetRootActive();

        Unit  baseUnit       = GlobalObject.instance.GetUnit(baseUnitInfo.unitId);

        // 規定値
        int   level      = baseUnitInfo.level;
        int   tmp_level  = level;
        int   levelMax   = baseUnit.maxLevel;
        int   tmpExp     = baseUnitInfo.exp;

        int addExp;
        addExp      = func(baseUnit);
        bool calc       = true;

        tmpExp  += addExp;


        //バー表示
        if ( m_mixHBar )
        {
            // The bar value is the projected total divided by the experience needed at the current
            // level, so it goes above 1 when the merge raises the level.
            var tmp = (float)tmpExp / (float)baseUnit.GetExp( tmp_level );
            m_mixHBar.EstimateValue = tmp;
        }


        //テキスト系
        while (calc)
        {
            // Experience is spent level by level until the remainder no longer covers the next
            // level or the cap is reached. Example: level 3 with 50 exp gains 200; needing 100 at
            // level 3 and 120 at level 4, the unit ends at level 5 with 30 exp, provided level 5
            // needs more than 30.
            if (
                    tmpExp < baseUnit.GetExp(tmp_level) ||
                    tmp_level >= levelMax)
            {
                calc = false;
                break;
            }
            tmpExp -= baseUnit.GetExp(tmp_level);
            ++tmp_level;
        }

        // flg1 means the cap was reached and flg2 means at least one level was gained; an already
        // capped unit with no gain shows MAX in the base colour.
        bool     flg1 = tmp_level == levelMax ;
        bool     flg2 = level < tmp_level ;

        // The level number takes the base colour when unchanged, the up colour when raised below
        // the cap, and the max colour at the cap. Each colour string loses its first two
        // characters and is wrapped in square brackets as an inline colour code, and the maximum
        // level always follows in the base colour.
        m_lvLabel    .text = string.Format( LevelLabelFormat,
                                            "[" + ( !flg2 ? m_baseColor.ToLabelString()     .Remove(0,2) :
                                                     !flg1 ? m_UpFontColor.ToLabelString()  .Remove(0,2) :
                                                     m_maxFontColor.ToLabelString()  .Remove(0,2) ) + "]" ,
                                            ( !flg1 ? tmp_level.ToString() : "MAX" ),
                                            "[" + m_baseColor.ToLabelString().Remove(0,2) + "]",
                                            levelMax.ToString() );

        // The skill label always shows 0 in the base colour.
        m_skillLvLabel    .text = string.Format( SkillLevelLabelFormat,
                                                 "[" + m_baseColor.ToLabelString().Remove(0,2) + "]" ,
                                                 "0" );
    }

    /// <summary>
    /// Sums GetMixExp for each unit looked up by id, passing that unit's own attribute and its
    /// selected level.
    /// </summary>
    int GetTotalExp( MemberInfo[] units )
    {
        var t_go    = GlobalObject.instance;
        int t_returnExp = 0;

        foreach( var unitInfo in units )
        {
            Unit t_unit  = t_go.GetUnit( unitInfo.unitId );

            t_returnExp  += t_unit.GetMixExp( t_unit.attr, unitInfo.level );
        }

        return t_returnExp;
    }

    /// <summary>
    /// ユニット選択が行われていない場合は表示を行わない
    /// </summary>
    private void SetNone()
    {
        m_ArrowRoot    .gameObject.SetActive( false );
        m_ParameterRoot.gameObject.SetActive( false );        
        if ( m_mixHBar ){
            m_mixHBar.EstimateValue = -1f;
        }

        ChangePhase(DrawPhase.None);
    }

    /// <summary>
    /// レベルの表示等を行う前に、表示ＯＮオブジェクトをアクティブにする
    /// </summary>
    private void SetRootActive()
    {
        m_ArrowRoot    .gameObject.SetActive( true );
        m_ParameterRoot.gameObject.SetActive( true ); 

        ChangePhase(DrawPhase.Draw);
    }
}
