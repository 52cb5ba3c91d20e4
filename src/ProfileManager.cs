/*
 * Lazily created singleton that owns the key-binding profile, keeps it as JSON in profile.json and
 * announces loads, saves and changes. LoadProfile must run before the setters, because they read
 * profile directly. With no saved contents it copies the input manager's default binding lists and
 * saves them at once. Each setter finds the entry for an action, then replaces, removes or appends
 * it. It then saves and passes both binding lists to OnProfileChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using static LevelEditorInputManager;

public class ProfileManager {

    /// <summary>
    /// No-op defaults, so subscribers can use += and the null checks only matter if a field is set
    /// to null.
    /// </summary>
    public System.Action OnProfileLoaded = () => {
    }, OnProfileSaved = () => {
    };
    public System.Action<List<UserActionWithKey>, List<UserActionWithUnityInput>> OnProfileChanged = (List<UserActionWithKey> a, List<UserActionWithUnityInput> b) => {
    };
    private const string profileFileName = "profile.json";
    private static ProfileManager instance = null;
    public static ProfileManager Instance {
        get {
            if(instance == null) {
                instance = new ProfileManager();
            }

            return instance;
        }
    }

    /// <summary>
    /// Null until LoadProfile or the default generation fills it.
    /// </summary>
    public Profile profile;
    bool loaded = false;
    public bool Loaded { get { return loaded; } }

    /// <summary>
    /// Deletes the saved file and reloads the editor scene, so a later LoadProfile that gets no
    /// contents rebuilds the defaults.
    /// </summary>
    public void ResetProfile() {
        FileManager.Remove(profileFileName, FileManager.DirectoryType.GameDirectory, FileManager.FileType.LevelEditorProfileSave);
        SceneManager.LoadScene("LevelEditor");
    }

    /// <summary>
    /// The "dontchange" default tells the method to keep the stored otherData instead of
    /// overwriting it.
    /// </summary>
    public void SetUnityInputForAction(LevelEditorActionType action, InputCombination combo, string otherData = "dontchange") {
        Logger.Log("SetUnityInputForAction " + action + " " + combo, Color.magenta);
        for(int i = 0; i < profile.userActionsWithUnityInputs.Count; i++) {
            if(profile.userActionsWithUnityInputs[i].actionType == action) {
                UserActionWithUnityInput userAction = profile.userActionsWithUnityInputs[i];
                // An input combination whose first type is empty removes the binding;
                // combo.inputTypes must hold at least one item.
                if(combo.inputTypes[0] == EditorInputType.empty) {
                    profile.userActionsWithUnityInputs.RemoveAt(i);
                } else {
                    userAction.otherData = otherData == "dontchange" ? userAction.otherData : otherData;
                    // A new list is built, so later edits to the caller's combo do not change the
                    // profile.
                    userAction.inputCombination = new InputCombination(new List<EditorInputType>(combo.inputTypes));
                    Logger.Log(combo.ToString(), Color.yellow);
                    // Written back by index, so the change lands even if the element type is a
                    // value type.
                    profile.userActionsWithUnityInputs[i] = userAction;
                }

                SaveProfile();
                if(OnProfileChanged != null) {
                    OnProfileChanged(profile.userActionsWithKeys, profile.userActionsWithUnityInputs);
                }
                // Only the first entry for this action is touched, and returning skips the append
                // below.
                return;
            }
        }

        UserActionWithUnityInput newUnityAction = new UserActionWithUnityInput();
        newUnityAction.actionType = action;
        // For a new entry "dontchange" leaves otherData at the value a new
        // UserActionWithUnityInput starts with.
        newUnityAction.otherData = otherData == "dontchange" ? newUnityAction.otherData : otherData;
        newUnityAction.inputCombination = new InputCombination(new List<EditorInputType>(combo.inputTypes));
        profile.userActionsWithUnityInputs.Add(newUnityAction);

        SaveProfile();
        if(OnProfileChanged != null) {
            OnProfileChanged(profile.userActionsWithKeys, profile.userActionsWithUnityInputs);
        }
    }

    public void SetKeyForAction(LevelEditorActionType action, KeyCodeCombination combo, string otherData = "dontchange") {
        Logger.Log("SetKeyForAction " + action + " " + combo, Color.magenta);
        for(int i = 0; i < profile.userActionsWithKeys.Count; i++) {
            if(profile.userActionsWithKeys[i].actionType == action) {
                UserActionWithKey userAction = profile.userActionsWithKeys[i];
                // An empty key list removes the binding; PressKeyPopup produces one when Escape is
                // pressed alone.
                if(combo.keyCodes.Count == 0) {
                    profile.userActionsWithKeys.RemoveAt(i);
                } else {
                    userAction.otherData = otherData == "dontchange" ? userAction.otherData : otherData;
                    userAction.keyCodeCombination = new KeyCodeCombination(new List<KeyCode>(combo.keyCodes));
                    Logger.Log(combo.ToString(), Color.yellow);
                    profile.userActionsWithKeys[i] = userAction;
                }

                SaveProfile();
                if(OnProfileChanged != null) {
                    OnProfileChanged(profile.userActionsWithKeys, profile.userActionsWithUnityInputs);
                }
                return;
            }
        }

        // No entry for this action exists yet, so one is appended with a copy of the keys.
        UserActionWithKey newaction = new UserActionWithKey();
        newaction.actionType = action;
        newaction.otherData = otherData == "dontchange" ? newaction.otherData : otherData;
        newaction.keyCodeCombination = new KeyCodeCombination(new List<KeyCode>(combo.keyCodes));
        profile.userActionsWithKeys.Add(newaction);

        SaveProfile();
        if(OnProfileChanged != null) {
            OnProfileChanged(profile.userActionsWithKeys, profile.userActionsWithUnityInputs);
        }
    }

    public void SaveProfile() {
        Logger.Log("SaveProfile", Color.magenta);
        // JsonUtility writes only fields that Unity can serialize, so only those survive a save
        // and load.
        string json = JsonUtility.ToJson(profile);
        Logger.Log("serialized profile");
        Logger.Log(json);
        FileManager.Save(profileFileName, json, FileManager.DirectoryType.GameDirectory, FileManager.FileType.LevelEditorProfileSave, true);
        if(OnProfileSaved != null) {
            OnProfileSaved();
        }
    }

    public void LoadProfile() {
        Logger.Log("LoadProfile", Color.magenta);

        string contents = FileManager.Load(profileFileName, FileManager.DirectoryType.GameDirectory, FileManager.FileType.LevelEditorProfileSave);
        // Missing or empty contents fall back to the defaults, which are saved straight away so
        // the next load finds a file.
        if(!String.IsNullOrEmpty(contents)) {
            profile = JsonUtility.FromJson<Profile>(contents);
        } else {
            GenerateDefaultProfileFromInputManager(LevelEditorInputManager.Instance);
            SaveProfile();
        }
 
        // Set before the events fire, so handlers already see Loaded as true.
        loaded = true;
        if(OnProfileLoaded != null) {
            OnProfileLoaded();
        }
        if(OnProfileChanged != null) {
            OnProfileChanged(profile.userActionsWithKeys, profile.userActionsWithUnityInputs);
        }
    }

    void GenerateDefaultProfileFromInputManager(LevelEditorInputManager mgr) {
        Logger.Log("GenerateDefaultProfileFromInputManager", Color.magenta);
        profile = new Profile();
        // New lists are made, so adding or removing profile entries leaves the manager's own lists
        // unchanged.
        profile.userActionsWithKeys = new List<UserActionWithKey>(mgr.userActionsWithKeys);
        profile.userActionsWithUnityInputs = new List<UserActionWithUnityInput>(mgr.userActionsWithUnityInputs);
        loaded = true;
    }


}
