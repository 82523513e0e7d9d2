/// <summary>
/// Holds a pending present notice: Set stores a mail count and message from ResBonusGacha, and
/// CheckNewPresent stays true until Apply writes the count to playerInfo.numNewMails, resets it to
/// -1 and returns the message.
/// </summary>
public class PresentInfo
{
    private const int INVALID = -1;
    
    public PresentInfo()
    {
        Reset();
    }

    public bool CheckNewPresent()
    {
        return NumPresent != INVALID;
    }

    public void Set(ResBonusGacha res)
    {
        this.NumPresent = res.mails;
        this.Info = res.msg;
    }

    public string Apply(GlobalObject go)
    {
        go.playerInfo.numNewMails = this.NumPresent;
        
        Reset();

        return this.Info;
    }

    private void Reset()
    {
        this.NumPresent = PresentInfo.INVALID;
    }

    private int NumPresent { get; set; }
    private string Info { get; set; }
}
