/*
 * Captures a new key combination for one editor action. On open it reads the action and the accept
 * callback, subscribes to the input manager's key events and starts key assignment. Each change
 * updates the label, and the final combination goes to the callback. The popup then closes itself
 * by its panel path.
 */
using ALLETOR;
using ALLETOR.GuiManager;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static LevelEditorInputManager;

public class PressKeyPopup : GiuPanel {

    public static string ACTION_TO_MODIFY = "ACTION_TO_MODIFY";
    public static string ACCEPT_DELEGATE = "ACCEPT_DELEGATE";

    public Text keyText;

    System.Action<LevelEditorActionType, KeyCodeCombination> accept_delegate = (a, b) => {
    };
    LevelEditorActionType action;

    protected internal override void OnOpened(Dictionary<object, object> messages = null) {
        base.OnOpened(messages);
        if (messages != null) {
            // Indexed and cast directly, so when messages is given it must hold both keys and an
            // action of this type.
            action = (LevelEditorActionType)messages[ACTION_TO_MODIFY];
            Logger.Log("Action: " + action, Color.green);

            accept_delegate = messages[ACCEPT_DELEGATE] as Action<LevelEditorActionType, KeyCodeCombination>;
        }

        LevelEditorInputManager.Instance.OnKeyChanged += OnKeyChanged;
        LevelEditorInputManager.Instance.OnKeyAssigned += OnKeyAssigned;
        LevelEditorInputManager.Instance.StartKeyAssignment();



    }

    private void OnKeyAssigned(KeyCodeCombination combo) {
        // Escape pressed on its own becomes an empty combination, meaning no key, instead of
        // binding Escape.
        if(combo.keyCodes.Count == 1 && combo.keyCodes[0] == KeyCode.Escape) {
            accept_delegate(action, new KeyCodeCombination(new List<KeyCode>()));
        } else {
            accept_delegate(action, combo);
        }

        // Closes through the manager by path, which leads to OnWillClosed removing both
        // subscriptions.
        GuiPanelManager.Instance.ClosePopup("LevelEditor/Press Button Popup");

    }

    protected internal override void OnWillClosed(string id) {
        base.OnWillClosed(id);

        LevelEditorInputManager.Instance.OnKeyAssigned -= OnKeyAssigned;
        LevelEditorInputManager.Instance.OnKeyChanged -= OnKeyChanged;
    }

    void OnKeyChanged(KeyCodeCombination keys) {
        keyText.text = keys.ToString();
    }
}
