/*
 * A one-button dialog that stores the caller's object and reports OK back to it by message.
 */
using System;
using UnityEngine;


public class GenericDialog : TransitDialog
{
    public UISprite bgSprite;
    public GameObject target;



    public void Open(MonoBehaviour _target, string title, string info)
    {
        target = _target.gameObject;
        SetOn(_target, Type.None);
        SetString(title, info);
    }


    protected override void OnPressInputBackKey()
    {
        OnPressGenericDialogOk();
    }

    private void OnPressGenericDialogOk()
    {
        // Open always uses Type.None, so OK reaches target; other types go to OnPressOk.
        if (m_Type == Type.None)
        {
            target.SendMessage("OnPressGenericDialogOk");
        }
        else
        {
            OnPressOk();
        }
    }
}
