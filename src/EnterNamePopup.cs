/*
 * Asks for a name and hands it to a callback supplied by the caller, rejecting names found in an
 * optional list. Callers pass the callback, a default text and the rejected names in the message
 * dictionary under the three static keys. A missing key, or a value of another type, is ignored.
 */
using System;
using System.Collections.Generic;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class EnterNamePopup : GiuPanel
{
    /// <summary>
    /// Keys a caller must use in the message dictionary when opening this popup.
    /// </summary>
    public static string OKAY_DELEGATE = "OKAY_DELEGATE";
    public static string DEFAULT_STRING = "DEFAULT_STRING";
    public static string BAD_NAMES = "YOU_GIVE_LOVE_A_BAD_NAME";
    List<string> bad_names;
    [SerializeField]
    private Text text;
    [SerializeField]
    private Text warnings;
    private Action<string> OnOkay = new Action<string>((a) => { }); 
    protected internal override void OnOpened(Dictionary<object, object> messages = null)
    {
        base.OnOpened(messages);
        // Clears everything from an earlier opening, so no callback, text or name list carries
        // over.
        OnOkay = null;
        text.text = "";
        bad_names = null;
        warnings.text = "";
        if (messages!=null)
        {

            object o;
            messages.TryGetValue(OKAY_DELEGATE, out o);
            if (o is Action<string>)
            {
                OnOkay = o as Action<string>;
            }
            o = null;

            messages.TryGetValue(DEFAULT_STRING, out o);
            if (o is string)
            {
                text.text = o as string;
            }
            o = null;

            messages.TryGetValue(BAD_NAMES, out o);
            if (o is List<string>)
            {
                bad_names = o as List<string>;
            }
            o = null;
        }
    }

    /// <summary>
    /// Without a rejected-name list any text is accepted, even empty. Otherwise a listed name keeps
    /// the popup open with a warning. Callers here add "" to the list, so an empty name also gets
    /// the "already exists" message.
    /// </summary>
    public void OnOkayClick()
    {
        
        if (bad_names == null)
        {
            if (OnOkay != null)
            {
                OnOkay(text.text);
            }
            GuiPanelManager.Instance.ClosePopup("LevelEditor/Enter Name Popup");
            
        }
        else
        {
        if (!bad_names.Contains(text.text))
        {
                if (OnOkay != null)
                {
                    OnOkay(text.text);
                }
                GuiPanelManager.Instance.ClosePopup("LevelEditor/Enter Name Popup");
                
            }
            else
        {
            warnings.text = "This level already exists!";
        }

        }


    }

}
