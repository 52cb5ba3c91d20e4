/*
 * Asks the user to confirm. It shows an optional message and runs the okay or cancel callback
 * given when it opened. A missing key or a value of the wrong type keeps the previous message and
 * callbacks. Neither button closes the popup by itself; a callback must do that if needed.
 */
using ALLETOR;
using ALLETOR.GuiManager;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SurePopup : GiuPanel {

    public static string OKAY_DELEGATE = "OKAY_DELEGATE";
    public static string CANCEL_DELEGATE = "CANCEL_DELEGATE";
    public static string MESSAGE = "MESSAGE";

    public Text msg;

    Action OnOkay = () => { }, OnCancel = () => { };

    protected internal override void OnOpened(Dictionary<object, object> messages = null) {
        base.OnOpened(messages);
        if(messages != null) {
            object tmp;
            messages.TryGetValue(OKAY_DELEGATE, out tmp);
            // The is check rejects null, so the default no-op stays in place unless a real Action
            // is passed.
            if(tmp is Action) {
                OnOkay = tmp as Action;
            }

            tmp = null;
            messages.TryGetValue(CANCEL_DELEGATE, out tmp);
            if(tmp is Action) {
                OnCancel = tmp as Action;
            }

            tmp = null;
            messages.TryGetValue(MESSAGE, out tmp);
            if(tmp is string) {
                msg.text = tmp as string;
            }

            tmp = null;
        }
    }

    public void OnOkayClick() {
        if(OnOkay != null) {
            OnOkay();
        }

    }

    public void OnCancelClick() {
        if(OnCancel != null) {
            OnCancel();
        }
    }
}
