/*
 * Builds one row per editor action from the loaded profile, showing the action's key shortcut and
 * its Unity input choice, and writes every edit straight back through ProfileManager. Opening the
 * panel subscribes to the static row double-click event, and closing it unsubscribes. A
 * double-click opens the press-key popup, whose accept callback stores the new combination and
 * rebuilds all rows. Dropdown changes and text edits are saved as soon as they happen, with no
 * separate confirm step.
 */
using System;
using System.Collections.Generic;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;

public class EditKeysPopup : GiuPanel {

    List<ShortcutListElement> list;

    [SerializeField]
    private ShortcutListElement listElementPrefab;

    [SerializeField]
    private GameObject parentOfListelements;

    /// <summary>
    /// Filled by Refresh. The row listeners read these fields when an edit fires, so they see the
    /// lists as they are at that moment.
    /// </summary>
    List<LevelEditorInputManager.UserActionWithUnityInput> unityInputs;
    List<LevelEditorInputManager.UserActionWithKey> keys;
    protected internal override void OnOpened(Dictionary<object, object> messages = null)
    {
        base.OnOpened(messages);
        // The event is static, so the handler must be removed in OnWillClosed or a closed panel
        // would keep receiving double-clicks.
        ShortcutListElement.OnDoubleClick += this.OnDoubleClick;



        Refresh();

    }

    /// <summary>
    /// Rebuilds the rows from scratch. It runs when the panel opens and after each accepted key
    /// change.
    /// </summary>
    void Refresh() {
        var children = new List<GameObject>();


        // Children are gathered first and destroyed afterwards, not during the walk over the
        // transform.
        foreach (Transform child in parentOfListelements.transform)
        {
            children.Add(child.gameObject);
        }
        children.ForEach(child => Destroy(child));

        // Loads the profile on first use so the two lists below come from a loaded profile.
        if (!ProfileManager.Instance.Loaded)
        {
            ProfileManager.Instance.LoadProfile();
        }

        keys = ProfileManager.Instance.profile.userActionsWithKeys;
        unityInputs = ProfileManager.Instance.profile.userActionsWithUnityInputs;
        // Dropdown labels in enum order, so an option's index is the position of its input type in
        // Enum.GetValues.
        var names = new List<string>();
        foreach (EditorInputType action in Enum.GetValues(typeof(EditorInputType)))
        {
            names.Add(action.ToString());
        }


        // i counts only the rows actually created, so None takes no index; OnDoubleClick maps it
        // back with index + 1.
        int i = 0;
        foreach (LevelEditorActionType action in Enum.GetValues(typeof(LevelEditorActionType)))
        {


            if (action != LevelEditorActionType.None)
        {
            ShortcutListElement el = Instantiate(listElementPrefab, parentOfListelements.transform, false);
                
            // Below, an entry whose actionType is None is treated as "no binding of this kind for
            // the action".
            LevelEditorInputManager.UserActionWithKey key = keys.Find(a => a.actionType == action);
                LevelEditorInputManager.UserActionWithUnityInput unityInput = unityInputs.Find(a => a.actionType == action);
                // Looks the bindings up again when editing ends instead of reusing key and
                // unityInput, so the current stored combinations are used. The typed text is saved
                // with whichever binding exists.
                el.otherData.onEndEdit.AddListener(input =>
                {
                    LevelEditorInputManager.UserActionWithKey key2 = keys.Find(a => a.actionType == action);
                    LevelEditorInputManager.UserActionWithUnityInput unityInput2 = unityInputs.Find(a => a.actionType == action);
                    if (key2.actionType != LevelEditorActionType.None)
            {
                        ProfileManager.Instance.SetKeyForAction(key2.actionType, key2.keyCodeCombination, input);
                    }
                    if (unityInput2.actionType != LevelEditorActionType.None)
                    {
                        ProfileManager.Instance.SetUnityInputForAction(unityInput2.actionType, unityInput2.inputCombination, input);
                    }
                });
            el.text.text = action.ToString();
            el.unityInputDropdown.AddOptions(new List<string>(names));
            // Only the first input type of the stored combination is shown in the dropdown.
            if (unityInput.actionType != LevelEditorActionType.None)
            { 
                    el.otherData.text = unityInput.otherData;
                    el.unityInputDropdown.value = names.IndexOf(unityInput.inputCombination.inputTypes[0].ToString());
            }
            // Each choice saves a combination holding just that one input type, cast directly from
            // the option index, with "dontchange" as the text argument.
            el.unityInputDropdown.onValueChanged.AddListener(val =>
            {
                    ProfileManager.Instance.SetUnityInputForAction(action, new LevelEditorInputManager.InputCombination { inputTypes = new List<EditorInputType> { (EditorInputType)val } }, "dontchange");
                });
            // If a key binding exists, its otherData replaces the text set from the Unity input
            // above.
            if (key.actionType != LevelEditorActionType.None)
            {
                el.otherData.text = key.otherData;
                el.keyText.text = key.keyCodeCombination.ToString();
            }
            else
            {
                el.keyText.text = "None";
            }
            // With enum values None, A, B the rows get index 0 for A and 1 for B.
            el.index = i;
            i++;
        }
        }
    }
    /// <summary>
    /// Only the stored profile is reset; rows already shown are not rebuilt here.
    /// </summary>
    public void ResetToDefault() {
        ProfileManager.Instance.ResetProfile();
    }

    protected internal override void OnWillClosed(string id) {
        base.OnWillClosed(id);
        ShortcutListElement.OnDoubleClick -= this.OnDoubleClick;

    }

    public void OnDoubleClick(ShortcutListElement e) {

        // Turns the row index back into an action by position. Row 0 maps to the enum value at
        // position 1, which matches while None is the first value.
        var dict = new Dictionary<object, object>{
            {PressKeyPopup.ACTION_TO_MODIFY, Enum.GetValues(typeof(LevelEditorActionType)).GetValue(e.index+1)},
            {PressKeyPopup.ACCEPT_DELEGATE, (Action<LevelEditorActionType,LevelEditorInputManager.KeyCodeCombination>)OnKeyPopupClosed}
        };
        GuiPanelManager.Instance.OpenPopup("LevelEditor/Press Button Popup", dict);
    }

    /// <summary>
    /// Accept callback of the press-key popup. It stores the combination with "dontchange" as text,
    /// then rebuilds the rows so the new key shows.
    /// </summary>
    void OnKeyPopupClosed(LevelEditorActionType action, LevelEditorInputManager.KeyCodeCombination combo) {
        ProfileManager.Instance.SetKeyForAction(action, combo,"dontchange");
        Refresh();
    }

}
