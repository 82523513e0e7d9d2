/*
 * Keeps a list of hunter-mission campaign records built from ResCampaignHxM resources. It answers
 * which campaigns are active now for a mission category or a single mission, and when they end.
 * The public checks funnel into the private ValidCampaign, which drops records not valid at
 * TimeUtil.GetNowTime(). It then matches by mission id when one is given (id >= 0), or otherwise
 * by the record's own campaign kind for the category. ExistMissionCampaigns and
 * ExistCategoryCampaign pair each matching campaign id with the earliest end date from
 * LimitCampaignShortTime, and AddCampaigns only appends to the shared record list.
 */
using System;
using System.Collections.Generic;

public class CampaignHunterMissionManager
{
    /// <summary>
    /// Every query scans this list in insertion order; records sharing an extrasId are kept side by
    /// side, not merged.
    /// </summary>
    private List<CampaignHunterMission> campaignList = new List<CampaignHunterMission>();

    public CampaignHunterMissionManager()
    {

    }

    public CampaignHunterMissionManager( ResCampaignHxM[] res )
    {
        AddCampaigns( res );
    }

    public void AddCampaigns( ResCampaignHxM[] res )
    {
        if ( campaignList == null )
        {
            campaignList = new List<CampaignHunterMission>();
        }

        // A null res throws when enumerated and an empty array adds nothing; repeated calls append
        // again, so loading the same resources twice duplicates records.
        foreach ( ResCampaignHxM extras in res )
        {
            campaignList.Add( new CampaignHunterMission( extras ) );
        }
    }

    /// <summary>
    /// 指定したIDのキャンペーンが開催しているかを調べる
    /// </summary>
    public bool ValidCampaign( int extrasId, int category, int id )
    {
        // Narrows to the records that ExistExtrasId accepts for extrasId before the shared time
        // and category check, so the result is true only if one of them is active now and matches
        // the category and mission.
        List<CampaignHunterMission> tmpCampaignList = new List<CampaignHunterMission>();

        foreach ( CampaignHunterMission data in campaignList )
        {
            if ( data.ExistExtrasId( extrasId ) == false )
            {
                continue;
            }

            tmpCampaignList.Add( data );
        }

        return ValidCampaign( tmpCampaignList, category, id ).Length > 0;
    }

    /// <summary>
    /// 指定したカテゴリに対応したミッション中にキャンペーン対象ミッションとして存在するかを調べる
    /// </summary>
    public bool ValidCampaign( int category, int id )
    {
        // Same check over every record, whatever its campaign id.
        return ValidCampaign( campaignList, category, id ).Length > 0;
    }

    /// <summary>
    /// [1]
    /// </summary>
    private int[] ValidCampaign( List<CampaignHunterMission> list, int category, int id )
    {
        // This local shadows the field of the same name; here it collects result ids, while the
        // records come from list.
        List<int> campaignList = new List<int>();

        foreach ( CampaignHunterMission data in list )
        {
            // The clock is read again for each record, and a record that fails IsValid is skipped
            // before any category test.
            if ( data.IsValid( TimeUtil.GetNowTime() ) == false )
            {
                continue;
            }

            // A non-negative id matches by mission through the three-argument IsExistCampaign; a
            // negative id, such as the -1 from ExistCategoryCampaign, uses the two-argument
            // overload that tests the record's own extrasId against the category.
            if ( id >= 0 )
            {
                if ( IsExistCampaign( data, category, id ) )
                {
                    // One entry per matching record, so two active records with the same extrasId
                    // put that id in the array twice.
                    campaignList.Add( ( int )data.extrasId );
                }
            }
            else
            {
                if ( IsExistCampaign( data, category ) )
                {
                    campaignList.Add( ( int )data.extrasId );
                }
            }
        }

        return campaignList.ToArray();
    }

    /// <summary>
    /// [2]
    /// </summary>
    public Dictionary<int, int> ExistMissionCampaigns( int category, int id )
    {
        Dictionary<int, int> tmpCampaignList = new Dictionary<int, int>();

        int[] extrasIds = ValidCampaign( campaignList, category, id );

        foreach ( int extrasId in extrasIds )
        {
            // A repeated id from ValidCampaign writes the same key again with the same value, so
            // each id appears once; the value is the earliest end among active records with that
            // id that list the mission.
            tmpCampaignList[ extrasId ] = LimitCampaignShortTime( extrasId, category, id );
        }

        return tmpCampaignList;
    }

    /// <summary>
    /// [3]
    /// </summary>
    public Dictionary<int, int> ExistCategoryCampaign( int category )
    {
        Dictionary<int, int> tmpCampaignList = new Dictionary<int, int>();

        // Passing -1 forces the category-level match, which ignores mission ids.
        int[] extrasIds = ValidCampaign( campaignList, category, -1 );

        foreach ( int extrasId in extrasIds )
        {
            // The value is the earliest end over active records with the id, whatever missions
            // they list.
            tmpCampaignList[ extrasId ] = LimitCampaignShortTime( extrasId, category );
        }

        return tmpCampaignList;
    }

    /// <summary>
    /// [4]
    /// 指定したカテゴリに対応したミッションリストがキャンペーンの対象なのかを調べる
    /// </summary>
    private bool IsExistCampaign( CampaignHunterMission data, int category, int id )
    {
        // Only the four listed categories can match; any other category value falls through to the
        // final false.
        switch ( ( HunterMissionType )category )
        {
            case HunterMissionType.Subdue:
                if ( data.ExistSubdue( id ) )
                {
                    return true;
                }
                break;
            case HunterMissionType.BodyGuard:
                if ( data.ExistBodyGuard( id ) )
                {
                    return true;
                }
                break;
            case HunterMissionType.Defense:
                if ( data.ExistDefense( id ) )
                {
                    return true;
                }
                break;
            case HunterMissionType.Limited:
                if ( data.ExistLimited( id ) )
                {
                    return true;
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// [4]
    /// 指定したカテゴリに対応したキャンペーンIDが存在するかを調べる
    /// </summary>
    private bool IsExistCampaign( CampaignHunterMission data, int category )
    {
        List<CampaignExtrasId> extrasIds = new List<CampaignExtrasId>();

        // Each category maps to its five campaign kinds, so a record whose extrasId is
        // HxMDefenseCostDown matches only Defense; for an unlisted category the list stays empty
        // and Contains returns false.
        switch ( ( HunterMissionType )category )
        {
            case HunterMissionType.BodyGuard:
                extrasIds.Add( CampaignExtrasId.HxMBodyGuardAuraDown );
                extrasIds.Add( CampaignExtrasId.HxMBodyGuardCostDown );
                extrasIds.Add( CampaignExtrasId.HxMBodyGuardExpUp );
                extrasIds.Add( CampaignExtrasId.HxMBodyGuardMoneyUp );
                extrasIds.Add( CampaignExtrasId.HxMBodyGuardLimitPointUp );
                break;
            case HunterMissionType.Defense:
                extrasIds.Add( CampaignExtrasId.HxMDefenseAuraDown );
                extrasIds.Add( CampaignExtrasId.HxMDefenseCostDown );
                extrasIds.Add( CampaignExtrasId.HxMDefenseExpUp );
                extrasIds.Add( CampaignExtrasId.HxMDefenseMoneyUp );
                extrasIds.Add( CampaignExtrasId.HxMDefenseLimitPointUp );
                break;
            case HunterMissionType.Limited:
                extrasIds.Add( CampaignExtrasId.HxMLimitedAuraDown );
                extrasIds.Add( CampaignExtrasId.HxMLimitedCostDown );
                extrasIds.Add( CampaignExtrasId.HxMLimitedExpUp );
                extrasIds.Add( CampaignExtrasId.HxMLimitedMoneyUp );
                extrasIds.Add( CampaignExtrasId.HxMLimitedLimitPointUp );
                break;
            case HunterMissionType.Subdue:
                extrasIds.Add( CampaignExtrasId.HxMSubdueAuraDown );
                extrasIds.Add( CampaignExtrasId.HxMSubdueCostDown );
                extrasIds.Add( CampaignExtrasId.HxMSubdueExpUp );
                extrasIds.Add( CampaignExtrasId.HxMSubdueMoneyUp );
                extrasIds.Add( CampaignExtrasId.HxMSubdueLimitPointUp );
                break;
        }

        return extrasIds.Contains( data.extrasId );
    }

    /// <summary>
    /// (1)
    /// 指定したIDのキャンペーンが終了期間までにもっている最長日時を取得する
    /// </summary>
    public int LimitCampaignLongTime( int extrasId, int category, int id )
    {
        // -1 stands for no record found yet; category and id take no part in the result.
        int endDate = -1;

        // This loop never checks IsValid, so ended and future records also count. The result is
        // the latest end date among records with the id, e.g. ends 120 and 300 give 300.
        foreach ( CampaignHunterMission data in campaignList )
        {
            if ( data.ExistExtrasId( extrasId ) == false )
            {
                continue;
            }

            if ( endDate < 0 || endDate < data.endDate )
            {
                endDate = data.endDate;
            }
        }

        return endDate;
    }

    /// <summary>
    /// (2)
    /// 指定したIDのキャンペーンの終了期間までに任務が終了する、
    /// 条件を満たしたミッションを取得する
    /// </summary>
    public int LimitCampaignShortTime( int extrasId, int category, int id )
    {
        // Takes the earliest end date among records with the ID that also list the mission, e.g.
        // ends 300 and 120 give 120. Only records active now are considered, so an ended or
        // future record cannot set the result. -1 means none matched.
        int endDate = -1;

        foreach ( CampaignHunterMission data in campaignList )
        {
            if ( data.ExistExtrasId( extrasId ) == false || data.IsValid( TimeUtil.GetNowTime() ) == false )
            {
                continue;
            }

            // For a category outside the four cases the switch does nothing, so the record is kept
            // with no mission filter.
            switch ( ( HunterMissionType )category )
            {
                case HunterMissionType.Subdue:
                    if ( data.ExistSubdue( id ) == false )
                    {
                        // This continue applies to the foreach, so the record is skipped before it
                        // can update the end date.
                        continue;
                    }
                    break;
                case HunterMissionType.BodyGuard:
                    if ( data.ExistBodyGuard( id ) == false )
                    {
                        continue;
                    }
                    break;
                case HunterMissionType.Defense:
                    if ( data.ExistDefense( id ) == false )
                    {
                        continue;
                    }
                    break;
                case HunterMissionType.Limited:
                    if ( data.ExistLimited( id ) == false )
                    {
                        continue;
                    }
                    break;
            }

            if ( endDate < 0 || endDate > data.endDate )
            {
                endDate = data.endDate;
            }
        }

        return endDate;
    }

    /// <summary>
    /// (3)
    /// 指定したIDのキャンペーンが終了期間までに有効（キャンペーン対象ミッションが存在する）
    /// 場合、終了期間を返す
    /// </summary>
    public int LimitCampaignShortTime( int extrasId, int category )
    {
        // Like the overload above but without a mission filter: the earliest end over all records
        // with the ID that are active now, or -1 if none.
        int endDate = -1;

        foreach ( CampaignHunterMission data in campaignList )
        {
            if ( data.ExistExtrasId( extrasId ) == false || data.IsValid( TimeUtil.GetNowTime() ) == false )
            {
                continue;
            }
            if ( endDate < 0 || endDate > data.endDate )
            {
                endDate = data.endDate;
            }
        }

        return endDate;
    }
}
