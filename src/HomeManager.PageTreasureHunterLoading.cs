/*
 * Loading page for the treasure hunter scene. Start clears the frame counter and picks a phase:
 * Start if SceneTreasureHunterLoader reports it has started, otherwise Wait.
 */
using UnityEngine;

public partial class HomeManager
{
  public partial class PageTreasureHunterLoading : Home.PageBase
  {
    private const int WAIT_FRAME = 18;
    private Phase phase;
    private int transitFrame;

    public PageTreasureHunterLoading(HomeManager hm, Transform root)
      : base(hm, root)
    {

    }

    //! 遷移確認
    public override bool isOnTransitMode(TransitMode transitMode)
    {
      return transitMode == TransitMode.TreasureHunterLoading;
    }

    //! メッセージ
    public override string GetMessage()
    {
      return "";
    }

    //! 開始
    public override void Start()
    {
      base.Start();
      ResetTransitFrame();
      ResetPhase();
    }

    private void ResetTransitFrame()
    { 
      transitFrame = 0;
    }

    private void ResetPhase()
    {
      if(SceneTreasureHunterLoader.IsStarted())
      {
        SetPhase(Phase.Start);
      }
      else
      {
        SetPhase(Phase.Wait);
      }
    }

    /// <summary>
    /// Entering Start shows the loading dialog, turns on the dialog collider, disables tabs and
    /// refreshes the back button; any other phase is only recorded.
    /// </summary>
    private void SetPhase(Phase _phase)
    {
      phase = _phase;
      if( Phase.Start == phase )
      {
        SetOn();
      }
    }

    private void SetOn()
    {
      hm.sceneLoadingDialog.Enabled();
      hm.dialogCollider.enabled = true;
      hm.isTabEnabled = false;
      hm.UpdateBackButtonEnable();
    }
  }
}
