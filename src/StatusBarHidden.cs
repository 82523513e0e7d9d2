/// <summary>
/// On enable, writes a status-bar state into ApplicationChrome from two serialized settings: Hidden
/// when HideStatusBar is set, otherwise Visible for the Default and Opaque styles and
/// TranslucentOverContent for Translucent. Unity calls OnEnable when this asset is loaded.
/// </summary>
public class StatusBarHidden : UnityEngine.ScriptableObject {
    [UnityEngine.SerializeField]
    bool HideStatusBar;

    [UnityEngine.SerializeField]
    Style style;
    enum Style{ Default, Translucent, Opaque }
  
public StatusBarHidden ()
{
}

    void OnEnable()
    {   
        if(!HideStatusBar)
        {
            switch (style) 
            {
                case Style.Default:
                case Style.Opaque:
                    ApplicationChrome.statusBarState =  ApplicationChrome.States.Visible; 
                    break;
                case Style.Translucent:
                    ApplicationChrome.statusBarState =  ApplicationChrome.States.TranslucentOverContent; 
                    break;
            }
        }
        else
        {
            ApplicationChrome.statusBarState =  ApplicationChrome.States.Hidden;
        }
    }
}
