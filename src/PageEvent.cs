/*
 * Event gacha page: it counts as enabled only while some Event-category banner content is valid,
 * so IsReload adds or removes it as campaigns start and end. NewsReloading stores the current
 * campaign state and loads the valid banners' byte rows into the page Effecter, and OnUpdate
 * compares later states against that stored state to call the reload callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class PageEvent : GachaPageBase
{
    public PageEvent(Transform cacheTransform) : base(cacheTransform)
    {
        SetMarkerName(MarkerType.None);
    }

    public override void OnUpdate()
    {
        // The countdown label is rewritten every frame while the campaign runs.
        var data = CheckEvent();
        if (data.isValid)
        {
            GachaPageData.LimitTimeLabel.text = LimitTimeText(data.closeTime);
        }
        bool isEvent = data.isValid;
        // The callback fires when validity flipped, or when still valid but the event id array
        // changed, such as {5} becoming {5, 6}; nothing fires while it stays invalid.
        if(m_isValid == isEvent)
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

        // Storing the new state after the callback keeps it from firing again on the next frame.
        m_isValid = isEvent;
        m_openIds = data.eventIds;
    }

    public override void NewsReloading()
    {
        base.NewsReloading();

        var data = CheckEvent();

        m_isValid = data.isValid;
        var closeTime = data.closeTime;
        m_openIds = data.eventIds;
        List<byte[]> list = new List<byte[]>();
        // During the tutorial, or with no running event, an empty texture array is passed and the
        // Effecter is still initialised.
        if (TutorialController.instance.isTutorial == false && m_isValid)
        {
            foreach (var item in GlobalObject.instance.campaignGachaBanner.GetContents(CampaignGachaBannerData.GachaCategory.Event))
            {
                if (item.isValid(TimeUtil.GetNowTime()))
                {
                    foreach(var row in item.BytesList)
                    {
                        if (list != null)
                        {
                            list.Add(row);
                        }
                    }
                }
            }
        }

        GachaPageData.Effecter.SetDrawTextures(list.ToArray());
        GachaPageData.Effecter.Initialize();

        GachaPageData.LimitTimeLabel.gameObject.SetActive(m_isValid);

        if (m_isValid == false)
        {
            return;
        }
        GachaPageData.LimitTimeLabel.text = LimitTimeText(closeTime);
    }

    public override bool CheckValid()
    {
        return (CheckEvent().isValid);
    }

    public override CampaignCheckData CheckEvent()
    {
        return CheckCampaign(CampaignGachaBannerData.GachaCategory.Event);
    }

    public override int ID
    {
        get
        {
            return (int)InternalId.Event;
        }
    }
}
