/*
 * Popup that shows a localized message chosen by the "type" entry of its messages. "comingsoon",
 * "rareadlimit" and "watchadlimit" map to three text keys; any other type leaves messageText
 * unchanged.
 */
using System.Collections.Generic;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;

public class MessagePopup : GiuPanel
{
    public Text messageText;

    protected internal override void OnOpened(Dictionary<object, object> messages = null)
    {
        base.OnOpened(messages);
        // Opening requires a messages dictionary that contains a "type" key.
        string messageType=messages["type"].ToString();
        if (messageType.Equals("comingsoon"))
        {
            messageText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("ComingSoon");
        }
        else if (messageType.Equals("rareadlimit")){
           messageText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("RareVideo");
        }

        else if (messageType.Equals("watchadlimit")){
           messageText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("WatchAdLimit");
        }
    }
}
