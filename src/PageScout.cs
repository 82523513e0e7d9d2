/*
 * Scout gacha page: CheckValid always returns true, so it appears in every layout. Campaign state
 * comes from Scout-category banners; while one runs the page shows the campaign sprite, a
 * countdown and the Scout banners' textures, otherwise the BaseScout banners' textures. OnUpdate
 * calls the reload callback when that state or its event id set changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class PageScout : GachaPageBase
{
    public PageScout(Transform cacheTransform) : base(cacheTransform)
    {
        SetMarkerName(MarkerType.None);
    }

    public override void OnUpdate()
    {
        var data = CheckEvent();
        if (data.isValid)
        {
            GachaPageData.LimitTimeLabel.text = LimitTimeText(data.closeTime);
        }

        // A flip in validity, or a changed id array while valid, triggers the reload callback;
        // staying without a campaign does not.
        bool isEvent = data.isValid;
        if (m_isValid == isEvent)
        {
            if (isEvent == false)
            {
                return;
            }
        
            if (IsChangeEvent(data.eventIds) == false)
            {
                return;
            }
        }

        if (ReloadFunction != null)
        {
            ReloadFunction();
        }

        m_isValid = isEvent;
        m_openIds = data.eventIds;
    }

    public override void NewsReloading()
    {
        base.NewsReloading();

        var data = CheckEvent();

        // Storing the state here sets the baseline OnUpdate compares against, so the next frame
        // does not report the same campaign as a change.
        m_isValid = CheckEvent().isValid;
        var endDate = data.closeTime;
        m_openIds = data.eventIds;
        List<byte[]> list = new List<byte[]>();
        // Outside the tutorial, banners of a running Scout campaign replace the BaseScout ones;
        // each valid content adds all its byte rows in order. In the tutorial the list stays
        // empty.
        if (TutorialController.instance.isTutorial == false)
        {
            if (m_isValid)
            {
                foreach (var item in GlobalObject.instance.campaignGachaBanner.GetContents(CampaignGachaBannerData.GachaCategory.Scout))
                {
                    if (item.isValid(TimeUtil.GetNowTime()))
                    {
                        foreach (var row in item.BytesList)
                        {
                            if (list != null)
                            {
                                list.Add(row);
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (var item in GlobalObject.instance.campaignGachaBanner.GetContents(CampaignGachaBannerData.GachaCategory.BaseScout))
                {
                    if (item.isValid(TimeUtil.GetNowTime()))
                    {
                        foreach (var row in item.BytesList)
                        {
                            if (list != null)
                            {
                                list.Add(row);
                            }
                        }
                    }
                }
            }
        }

        GachaPageData.Effecter.SetDrawTextures(list.ToArray());
        GachaPageData.Effecter.Initialize();

        // Campaign sprite and countdown are shown only while a Scout campaign is valid.
        GachaPageData.CampaignSprite.gameObject.SetActive(m_isValid);
        GachaPageData.LimitTimeLabel.gameObject.SetActive(m_isValid);
        if (m_isValid == false)
        {
            return;
        }
        GachaPageData.LimitTimeLabel.text = LimitTimeText(endDate);
    }

    /// <summary>
    /// Always true, so IsReload always includes this page's bit, 1, in the enabled mask.
    /// </summary>
    public override bool CheckValid()
    {
        return true;
    }

    public override CampaignCheckData CheckEvent()
    {
        return CheckCampaign(CampaignGachaBannerData.GachaCategory.Scout);
    }

    public override int ID
    {
        get
        {
            // The Scout page uses the Point bit; CreateCampaignFreeCode has no case for it and
            // returns -1, while CreateCampaignOmakeCode maps it to 221.
            return (int)InternalId.Point;
        }
    }
}
