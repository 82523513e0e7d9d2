/*
 * Shows and hides a navigator card with a balloon by switching the isOn flag of the Tween on the
 * same object, and loads the card image through a lazily created loading controller. Awake routes
 * the tween's tween-in callback to the balloon, Start applies any show request made earlier, and
 * OnDisable unloads the current card.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HunterMissionNavigator : MonoBehaviour
{
    private LoadingController m_LoadCardController = null;

	[SerializeField]
	private Transform m_NaviCardRoot = null;
	[SerializeField]
	private UITexture m_CardTexture = null;
	[SerializeField]
	private UISprite m_LoadingSprite = null;

	[SerializeField]
	private HomeNavigatorBalloon m_NaviBalloon = null;

	/// <summary>
	/// Requested visibility; Start copies it to the tween, so an OnShow before Start still takes
	/// effect.
	/// </summary>
	private bool isShow = false;

	public Tween tween;

	private void Awake()
	{
		Tween t = GetComponent<Tween>();
		t.callWhenTweenIn = TweenInBalloon;
	}
	
	void Start()
	{
		this.tween = GetComponent<Tween>();

		this.tween.isOn = this.isShow;
	}

	public bool CheckLoadCard(int cardId)
	{
		return Loader.CurrentId == cardId;
	}
	
	public void OnLoad(int cardId, Vector2 pos)
	{
		Loader.Load(cardId);
	
		// Moves only x and y and keeps the root's z.
		this.m_NaviCardRoot.transform.localPosition = new Vector3(pos.x, pos.y, this.m_NaviCardRoot.transform.localPosition.z);

    }

    void OnDisable()
    {
        // Reading Loader creates the controller if it does not exist yet.
        Loader.Unload(Loader.CurrentId);
    }
	
	public void OnShow()
	{
		//If in tutorial, do not display this navigator
		if(!TutorialController.isReady || !TutorialController.instance.isTutorial)
		{
			this.isShow = true;

			if (this.tween != null && this.tween.isOn == false)
			{
				this.tween.isOn = true;

				// The balloon is hidden when the tween turns on; TweenInBalloon, set as
				// callWhenTweenIn in Awake, starts it again.
				m_NaviBalloon.DispBalloon(false);
			}
		}
	}
	
	public void OnHide()
	{
		m_NaviBalloon.DispBalloon(false);

		this.isShow = false;

		if (this.tween != null)
		{
			this.tween.isOn = false;
		}
	}

	public void TweenInBalloon()
	{
		m_NaviBalloon.BegineTween();
	}

	public void TweenOutBalloon()
	{
		m_NaviBalloon.FinishTween();
	}

	public void SetText(string text)
	{
		m_NaviBalloon.SetText (text);
	}
	
    public void OnChangeDisplay(bool isDisp)
    {
        if (isDisp)
        {
            this.OnShow();
        }
        else
        {
            this.OnHide();
        }
    }

	public void OnBalloonHide()
	{
		m_NaviBalloon.DispBalloon(false);
	}

    private LoadingController Loader
    {
        get
        {
            if (this.m_LoadCardController == null)
            {
                this.m_LoadCardController = LoadingController.Create<LoadingCardController>(
                    this.gameObject, this.m_LoadingSprite, this.m_CardTexture);
                // Created once and then reused by every load, check and unload.
                this.m_LoadCardController.AlphaRate = 0.25f;
            }

            return this.m_LoadCardController;
        }
    }

}
