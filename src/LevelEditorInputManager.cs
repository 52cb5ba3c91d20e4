/*
 * Turns raw keyboard keys and input-manager buttons and axes into editor actions. Bindings come
 * from a profile: PopulateDictionaries, attached to ProfileManager.OnProfileChanged in Awake,
 * copies the profile's binding lists and rebuilds the lookup dictionaries and per-frame state.
 * Each frame Update polls the keys and input types used by bindings and appends pressed ones, in
 * order, to pressedButtons or activeInputs. That ordered list is looked up as a combination, and a
 * match passes the selected-module filter before OnEditorActionActivated runs the action's
 * UnityEvent and starts auto-repeat timing. A release ends one active action, and switching module
 * or regaining focus drops all held state.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Events;
using System.Text;
public class LevelEditorInputManager : MonoBehaviour
{
    
    private static LevelEditorInputManager instance;
    /// <summary>
    /// Returns the instance set in Awake, or searches the scene for one if accessed before Awake
    /// has run.
    /// </summary>
    public static LevelEditorInputManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<LevelEditorInputManager>();
            }

            return instance;
        }
    }
    /// <summary>
    /// A key binding: holding keyCodes in this order triggers actionType, and otherData is passed
    /// to onEditorActionActivatedWithOtherdata.
    /// </summary>
    [Serializable]
    public struct UserActionWithKey
    {
        public LevelEditorActionType actionType;
        public KeyCodeCombination keyCodeCombination;
        [Tooltip("optional")]
        public string otherData;

        /// <summary>
        /// Copies with a fresh key list so edits to this copy's keys do not reach the list of the
        /// struct it was copied from.
        /// </summary>
        public UserActionWithKey(UserActionWithKey other)
        {
            this.actionType = other.actionType;
            this.keyCodeCombination = new KeyCodeCombination(new List<KeyCode>(other.keyCodeCombination.keyCodes));
            this.otherData = other.otherData;
        }
    }

    [Serializable]
    public struct UserActionWithUnityInput
    {
        public LevelEditorActionType actionType;
        public InputCombination inputCombination;
        [Tooltip("optional")]
        public string otherData;

        /// <summary>
        /// As with UserActionWithKey, the inputTypes list is duplicated so the copy owns its own
        /// list.
        /// </summary>
        public UserActionWithUnityInput(UserActionWithUnityInput other)
        {
            this.actionType = other.actionType;
            this.inputCombination = new InputCombination(new List<EditorInputType>(other.inputCombination.inputTypes));
            this.otherData = other.otherData;
        }
    }

    /// <summary>
    /// Used as a dictionary key, so Equals and GetHashCode both depend on order: LeftControl then Z
    /// is a different key from Z then LeftControl.
    /// </summary>
    [Serializable]
    public struct KeyCodeCombination
    {
        public List<KeyCode> keyCodes;

        public KeyCodeCombination(List<KeyCode> keyCodes)
        {
            // Stores the given list itself, not a copy, so later changes to the caller's list
            // change this combination too.
            this.keyCodes = keyCodes;
        }

        /// <summary>
        /// Checks lengths, then compares element by element; obj must be a KeyCodeCombination or
        /// the cast throws.
        /// </summary>
        public override bool Equals(object obj)
        {
            KeyCodeCombination other = (KeyCodeCombination)obj;
            if (this.keyCodes.Count != other.keyCodes.Count)
            {
                return false;
            }

            for (int i = 0; i < other.keyCodes.Count; i++)
            {
                if (this.keyCodes[i] != other.keyCodes[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Alternately adds and subtracts each code weighted by a power of 600, so position affects
        /// the hash: for codes a, b, c the result is a - 600·b + 360000·c. Equal combinations give
        /// equal hashes, as Equals requires.
        /// </summary>
        public override int GetHashCode()
        {
            int id = 0;
            for (int i = 0; i < keyCodes.Count; i++)
            {
                if (i % 2 == 0)
                {
                    id += (int)keyCodes[i] * (int)Mathf.Pow(600, i);
                }
                else
                {
                    id -= (int)keyCodes[i] * (int)Mathf.Pow(600, i);
                }
            }
            return id;
        }
        /// <summary>
        /// Joins code names with "+" and no spaces, e.g. LeftControl+Z; Tooltip shows these
        /// strings.
        /// </summary>
        public override string ToString()
        {
            return string.Join("+", keyCodes.ConvertAll(c => c.ToString()).ToArray());
        }
    }
    [Serializable]
    public struct InputCombination
    {
        public List<EditorInputType> inputTypes;
        public InputCombination(List<EditorInputType> inputTypes)
        {
            this.inputTypes = inputTypes;
        }
        /// <summary>
        /// Same ordered comparison as KeyCodeCombination.Equals, applied to inputTypes.
        /// </summary>
        public override bool Equals(object obj)
        {
            InputCombination other = (InputCombination)obj;
            if (this.inputTypes.Count != other.inputTypes.Count)
            {
                return false;
            }

            for (int i = 0; i < other.inputTypes.Count; i++)
            {
                if (this.inputTypes[i] != other.inputTypes[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same alternating base-600 weighting as KeyCodeCombination, applied to the enum values of
        /// the input types.
        /// </summary>
        public override int GetHashCode()
        {
            int id = 0;
            for (int i = 0; i < inputTypes.Count; i++)
            {
                if (i % 2 == 0)
                {
                    id += (int)inputTypes[i] * (int)Mathf.Pow(600, i);
                }
                else
                {
                    id -= (int)inputTypes[i] * (int)Mathf.Pow(600, i);
                }
            }
            return id;
        }
        /// <summary>
        /// Puts " + " before every entry except the first by checking whether the builder is still
        /// empty, so [A, B] becomes "A + B".
        /// </summary>
        public override string ToString()
        {
            StringBuilder text = new StringBuilder("");
            foreach (EditorInputType type in inputTypes)
            {
                text.Append((text.ToString() != "" ? " + " : "") + type.ToString());
            }
            return text.ToString();
        }
    }
    /// <summary>
    /// Marks an action for auto-repeat: while it stays active, Update re-fires it whenever more
    /// than updateTime seconds have passed since it last fired.
    /// </summary>
    [Serializable]
    public struct AutomaticallyPressedAction
    {
        public LevelEditorActionType actionType;
        public float updateTime;
   

        public AutomaticallyPressedAction(LevelEditorActionType actionType, float updateTime)
        {
            this.actionType = actionType;
            this.updateTime = updateTime;
        }
        /// <summary>
        /// Hashes by action type only.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)actionType;
        }
    }
    /// <summary>
    /// Serializable so ActionDefinition.method can be stored with the component.
    /// </summary>
    [Serializable]
    public class Event : UnityEvent { }
    /// <summary>
    /// Serialized source lists. PopulateDictionaries overwrites the two binding lists with copies
    /// of the profile's lists and indexes the other four by type into the dictionaries below.
    /// </summary>
    public List<UserActionWithKey> userActionsWithKeys;
    public List<UserActionWithUnityInput> userActionsWithUnityInputs;
    public List<ActionDefinition> actionDefinitionList;
    public List<ActionEnableModules> actionEnableModules;
    public List<AutomaticallyPressedAction> automaticallyPressedActionList;
    public List<EditorInputDefinition> inputDefinitionList;
    /// <summary>
    /// Lookup tables that PopulateDictionaries replaces with new instances on every profile change,
    /// so outside code should read them through these fields rather than keep a dictionary
    /// reference.
    /// </summary>
    public Dictionary<KeyCodeCombination, UserActionWithKey> userActionWithKeyDictionary;
    public Dictionary<InputCombination, UserActionWithUnityInput> userActionWithUnityInputDictionary;

    public Dictionary<LevelEditorActionType, ActionDefinition> actionDefinitionDictionary;
    public Dictionary<LevelEditorActionType, List<SelectedModule>> actionEnableModuleDictionary;
    public Dictionary<EditorInputType, EditorInputDefinition> inputDefinitionDictionary;
    public Dictionary<LevelEditorActionType, float> automaticallyPressedDictionary;

    /// <summary>
    /// Set by StartKeyAssignment and cleared by OnGUI when a captured key is released; while true,
    /// OnGUI records key events into assigningKeys, and Update keeps processing bindings meanwhile.
    /// </summary>
    public bool listenEveryKeyAndAssign = false;

    private SelectedModule selectedModule;
    /// <summary>
    /// Delegates start with empty lambdas so they can be invoked without a null check; Awake
    /// attaches the manager's own handlers to the activate and deactivate ones.
    /// </summary>
    public System.Action<LevelEditorActionType> onEditorActionActivated = (LevelEditorActionType a) => { };
    public System.Action<LevelEditorActionType> onEditorActionDeactivated = (LevelEditorActionType a) => { };
    /// <summary>
    /// Raised from OnButtonPressed with the binding's otherData, without the selected-module check
    /// that guards onEditorActionActivated.
    /// </summary>
    public System.Action<LevelEditorActionType, string> onEditorActionActivatedWithOtherdata = (LevelEditorActionType a, string b) => { };
    /// <summary>
    /// Holds the module that was selected before the latest ChangeSelectedInputModule call, even
    /// when that call left the module unchanged.
    /// </summary>
    private SelectedModule lastSelectedModule = SelectedModule.None;
    public System.Action<SelectedModule, SelectedModule> onChangedSelectedInputModule = (SelectedModule a, SelectedModule b) => { };
    public System.Action<KeyCodeCombination> OnKeyAssigned = (KeyCodeCombination a) => { };
    public System.Action<KeyCodeCombination> OnKeyChanged = (KeyCodeCombination a) => { };

    public SelectedModule LastSelectedModule
    {
        get
        {
            return lastSelectedModule;
        }
    }

    public SelectedModule SelectedModule
    {
        get
        {
            return selectedModule;
        }
    }


    /// <summary>
    /// Actions currently held active; adding skips duplicates and deactivation removes every copy.
    /// </summary>
    private List<LevelEditorActionType> activeActionList;
    /// <summary>
    /// Union of every key and input type used by any binding; Update polls only these.
    /// </summary>
    private List<KeyCode> listenedKeyCodes;
    private List<EditorInputType> listenedInputTypes;

    /// <summary>
    /// Internal relays from Update to the OnButton and OnInpute handlers attached in Awake.
    /// </summary>
    private System.Action<KeyCode> onButtonPressed = (KeyCode a) => { };
    private System.Action<KeyCode> onButtonReleased = (KeyCode a) => { };
    private System.Action<EditorInputType> onInputeActivated = (EditorInputType a) => { };
    private System.Action<EditorInputType> onInputeDeactivated = (EditorInputType a) => { };



    /// <summary>
    /// Keys and inputs currently held, in press order; combinations are matched against this order.
    /// </summary>
    private List<KeyCode> pressedButtons;
    private List<EditorInputType> activeInputs;

    /// <summary>
    /// Last fire time of each auto-repeat action that is currently active.
    /// </summary>
    private Dictionary<LevelEditorActionType, float> activeActionActivatedTimeDictionary;

    /// <summary>
    /// Definition of the most recently activated action that has one; a release that matches no
    /// active binding deactivates this action instead.
    /// </summary>
    private LevelEditorInputManager.ActionDefinition lastActionDefinition;
    /// <summary>
    /// Combination being captured in OnGUI during key assignment.
    /// </summary>
    private LevelEditorInputManager.KeyCodeCombination assigningKeys;

    /// <summary>
    /// Converts the mouse position to a world point at root's depth, taken as root's world z minus
    /// the camera's, e.g. camera at z = -10 and root at z = 0 give 10 units in front of the camera.
    /// </summary>
    public static Vector3 GetPointerPositionInScreen(Transform root, Camera myCamera)
    {
        float positionZInCamera = root.position.z - myCamera.transform.position.z;
        Vector3 mousePos = Input.mousePosition;
        return myCamera.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, positionZInCamera));
    }

    /// <summary>
    /// The old module is passed first and the new one second because arguments are evaluated left
    /// to right, before and after the assignment. Held keys and active actions are cleared without
    /// deactivation events, so an action held in the old module does not stay active in the new
    /// one.
    /// </summary>
    public void ChangeSelectedInputModule(SelectedModule module)
    {
        lastSelectedModule = selectedModule;
        if (selectedModule == module)
        {
            return;
        }
        ClearInputs();
        onChangedSelectedInputModule(selectedModule, selectedModule = module);
    }

    /// <summary>
    /// True while the action is in activeActionList, that is between its activation and its
    /// deactivation or a ClearInputs.
    /// </summary>
    public bool ActiveAction(LevelEditorActionType actionType)
    {
        return activeActionList.Contains(actionType);
    }
    /// <summary>
    /// Throws KeyNotFoundException if the action has no ActionDefinition.
    /// </summary>
    public Event GetEventWithActionType(LevelEditorActionType actionType)
    {
        return actionDefinitionDictionary[actionType].method;
    }
    /// <summary>
    /// Collects the display string of every key and input combination bound to the action, key
    /// bindings first; the list is empty if nothing is bound.
    /// </summary>
    public LinkedList<string> Tooltip(LevelEditorActionType actionType)
    {
        LinkedList<string> tooltip = new LinkedList<string>();
        foreach (UserActionWithKey actionWithKey in userActionWithKeyDictionary.Values)
        {
            if (actionWithKey.actionType == actionType)
            {
                tooltip.AddLast(actionWithKey.keyCodeCombination.ToString());
            }
        }
        foreach (UserActionWithUnityInput actionWithUnityInput in userActionWithUnityInputDictionary.Values)
        {
            if (actionWithUnityInput.actionType == actionType)
            {
                tooltip.AddLast(actionWithUnityInput.inputCombination.ToString());
            }
        }
        return tooltip;
    }
    /// <summary>
    /// Public entry points that apply the selected-module filter before raising the activation or
    /// deactivation delegates.
    /// </summary>
    public void onEditorActionActivatedEvent(LevelEditorActionType actionType)
    {
        if (EnambleActionTypeInSelectedModule(actionType))
        {
            this.onEditorActionActivated(actionType);
        }
    }
    public void onEditorActionDeactivatedEvent(LevelEditorActionType actionType)
    {
        if (EnambleActionTypeInSelectedModule(actionType))
        {
            this.onEditorActionDeactivated(actionType);
        }
    }

    /// <summary>
    /// An action with no ActionEnableModules entry is enabled in every module; one with an entry is
    /// enabled only while SelectedModule is in its list, so an empty list disables it everywhere.
    /// </summary>
    private bool EnambleActionTypeInSelectedModule(LevelEditorActionType actionType)
    {
        bool actionEnabled = false;
        if (actionEnableModuleDictionary.ContainsKey(actionType))
        {
            foreach (SelectedModule module in actionEnableModuleDictionary[actionType])
            {
                if (this.SelectedModule == module)
                {
                    actionEnabled = true;
                    break;
                }
            }
        }
        else
        {
            actionEnabled = true;
        }
        return actionEnabled;
    }
    /// <summary>
    /// Handler for ProfileManager.OnProfileChanged. It replaces the binding lists with copies of
    /// the profile's lists, recreates every dictionary and runtime list, which drops held keys and
    /// active actions, and then indexes the inspector lists.
    /// </summary>
    private void PopulateDictionaries(List<UserActionWithKey> keys,List<UserActionWithUnityInput> uinputs)
    {
        this.userActionsWithKeys.Clear();
        for (int i = 0; i < keys.Count; i++)
        {
            this.userActionsWithKeys.Add(new UserActionWithKey(keys[i]));
        }
        this.userActionsWithUnityInputs.Clear();
        for (int i = 0; i < uinputs.Count; i++)
        {
            this.userActionsWithUnityInputs.Add(new UserActionWithUnityInput(uinputs[i]));
        }
      
        userActionWithKeyDictionary = new Dictionary<KeyCodeCombination, UserActionWithKey>();
        userActionWithUnityInputDictionary = new Dictionary<InputCombination, UserActionWithUnityInput>();
        actionDefinitionDictionary = new Dictionary<LevelEditorActionType, ActionDefinition>();
        actionEnableModuleDictionary = new Dictionary<LevelEditorActionType, List<SelectedModule>>();
        inputDefinitionDictionary = new Dictionary<EditorInputType, EditorInputDefinition>();
        automaticallyPressedDictionary = new Dictionary<LevelEditorActionType, float>();

        activeActionActivatedTimeDictionary = new Dictionary<LevelEditorActionType, float>();
        activeActionList = new List<LevelEditorActionType>();
        listenedKeyCodes = new List<KeyCode>();
        listenedInputTypes = new List<EditorInputType>();

        pressedButtons = new List<KeyCode>();
        activeInputs = new List<EditorInputType>();

        // A duplicate combination makes Add throw; the error is logged, the first binding keeps
        // the combination, and the duplicate's keys are still added to listenedKeyCodes.
        foreach (UserActionWithKey current in this.userActionsWithKeys)
        {
            try
            {
                userActionWithKeyDictionary.Add(current.keyCodeCombination, current);
            }
            catch
            {
                Logger.LogError("Ugyanazt a billentyű kombinációt használtad két helyen! ("+current.keyCodeCombination.ToString()+")");
            }
            foreach (KeyCode code in current.keyCodeCombination.keyCodes)
            {
                if (!listenedKeyCodes.Contains(code))
                {
                    listenedKeyCodes.Add(code);
                }
            }
        }
        foreach (UserActionWithUnityInput current in this.userActionsWithUnityInputs)
        {
            try
            {
                userActionWithUnityInputDictionary.Add(current.inputCombination, current);
            }
            catch
            {
                Logger.LogError("Ugyanazt az input kombinációt használtad két helyen!");
            }
            foreach (EditorInputType type in current.inputCombination.inputTypes)
            {
                if (!listenedInputTypes.Contains(type))
                {
                    listenedInputTypes.Add(type);
                }
            }
        }
        // These Adds have no catch: an action or input type listed twice throws and stops the
        // remaining lists from being indexed.
        foreach (ActionDefinition actionDefinition in actionDefinitionList)
        {
            actionDefinitionDictionary.Add(actionDefinition.actionType, actionDefinition);
        }
        foreach (ActionEnableModules actionEnableModule in actionEnableModules)
        {
            actionEnableModuleDictionary.Add(actionEnableModule.actionType, actionEnableModule.modules);
        }
        foreach (EditorInputDefinition inputDefinition in inputDefinitionList)
        {
            inputDefinitionDictionary.Add(inputDefinition.inputType, inputDefinition);
        }
        foreach (AutomaticallyPressedAction pressedAction in automaticallyPressedActionList)
        {
            automaticallyPressedDictionary.Add(pressedAction.actionType, pressedAction.updateTime);
        }
    }
    /// <summary>
    /// Update and the handlers read listenedKeyCodes and the dictionaries, which exist only after
    /// PopulateDictionaries, so it must run through OnProfileChanged before the first Update.
    /// </summary>
    void Awake()
    {
        instance = this;
        ProfileManager.Instance.OnProfileChanged += PopulateDictionaries;
        ProfileManager.Instance.LoadProfile();
        onButtonPressed += OnButtonPressed;
        onButtonReleased += OnButtonReleased;
        onInputeActivated += OnInputeActivated;
        onInputeDeactivated += OnInputeDeactivated;
        onEditorActionActivated += OnEditorActionActivated;
        onEditorActionDeactivated += OnEditorActionDeactivated;
    }
    /// <summary>
    /// Only the first activation of an auto-repeat action stores its time; a further activation
    /// while it is still active leaves the stored time alone, and Update resets it on each repeat.
    /// </summary>
    private void OnEditorActionActivated(LevelEditorActionType actionType)
    {
        if (actionDefinitionDictionary.ContainsKey(actionType))
        {
            lastActionDefinition = actionDefinitionDictionary[actionType];
        }
        if (!activeActionList.Contains(actionType))
        {
            activeActionList.Add(actionType);
        }
        if (actionDefinitionDictionary.ContainsKey(actionType))
        {
            GetEventWithActionType(actionType).Invoke();
        }

        if (automaticallyPressedDictionary.ContainsKey(actionType))
        {
            if (!activeActionActivatedTimeDictionary.ContainsKey(actionType))
            {
                this.activeActionActivatedTimeDictionary.Add(actionType, Time.time);
            }
        }

    }
    /// <summary>
    /// Removes every occurrence of the action, which also ends its auto-repeat.
    /// </summary>
    private void OnEditorActionDeactivated(LevelEditorActionType actionType)
    {
        while (activeActionList.Remove(actionType)) ;
        while (activeActionActivatedTimeDictionary.Remove(actionType)) ;
    }
    
    /// <summary>
    /// Starts a fresh capture with a new list; OnGUI fills it until the first release of a captured
    /// key.
    /// </summary>
    public void StartKeyAssignment()
    {
        assigningKeys = new LevelEditorInputManager.KeyCodeCombination();
        this.assigningKeys.keyCodes = new List<KeyCode>();
        this.listenEveryKeyAndAssign = true;
    }

    /// <summary>
    /// OnGUI can run several times per frame with different events; only key events that are not
    /// mouse drags are handled. KeyDown adds each new key once and reports the partial combination
    /// through OnKeyChanged; KeyUp of a captured key ends the capture.
    /// </summary>
    private void OnGUI()
    {
        if (listenEveryKeyAndAssign)
        {

            UnityEngine.Event e = UnityEngine.Event.current;
            if (e != null)
            {
                if (e.keyCode != KeyCode.None && e.rawType != EventType.MouseDrag)
                {
                    Logger.Log(string.Join("+", (assigningKeys.keyCodes.ConvertAll(c => c.ToString()).ToArray())),Color.cyan);
                    if (e.rawType == EventType.KeyDown)
                    {
                        if (!assigningKeys.keyCodes.Contains(e.keyCode))
                        {
                            assigningKeys.keyCodes.Add(e.keyCode);
                            if (OnKeyChanged != null)
                            {
                                OnKeyChanged(assigningKeys);
                            }
                        }
                    }
                    else if (e.rawType == EventType.KeyUp)
                    {
                        if (assigningKeys.keyCodes.Contains(e.keyCode))
                        {
                            this.listenEveryKeyAndAssign = false;
                            if (OnKeyAssigned != null)
                            {
                                OnKeyAssigned(assigningKeys);
                            }
                            // The list is cleared right after OnKeyAssigned returns, and the
                            // struct handed to it shares this list, so a receiver must copy
                            // keyCodes if it keeps them.
                            assigningKeys.keyCodes.Clear();
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Resets held inputs and active actions without raising any deactivation events or
    /// UnityEvents.
    /// </summary>
    private void ClearInputs()
    {
        pressedButtons.Clear();
        activeInputs.Clear();

        activeActionList.Clear();
        activeActionActivatedTimeDictionary.Clear();
    }

    /// <summary>
    /// Only keys that appear in some binding are polled; other keys never reach pressedButtons.
    /// </summary>
    void Update()
    {
        foreach (KeyCode keyCode in listenedKeyCodes)
        {
            if (Input.GetKeyDown(keyCode))
            {
                onButtonPressed(keyCode);
            }
            else if (Input.GetKeyUp(keyCode))
            {
                onButtonReleased(keyCode);
            }
        }
        foreach (EditorInputType type in listenedInputTypes)
        {
            if (inputDefinitionDictionary.ContainsKey(type))
            {
                switch (inputDefinitionDictionary[type].inputMode)
                {
                    case EditorInputMode.Button:

                        if (Input.GetButtonDown(inputDefinitionDictionary[type].id))
                        {
                            onInputeActivated(type);
                        }
                        else if (Input.GetButtonUp(inputDefinitionDictionary[type].id))
                        {
                            onInputeDeactivated(type);
                        }
                        break;
                    // Axis modes fire an activation and an immediate deactivation in the same
                    // frame, for every frame the axis stays on that side of zero, so bound actions
                    // act as one-frame pulses rather than held actions.
                    case EditorInputMode.AxisIsGreaterThanZero:
                        if (Input.GetAxis(inputDefinitionDictionary[type].id) > 0)
                        {
                            onInputeActivated(type);
                            onInputeDeactivated(type);
                        }
                        break;
                    case EditorInputMode.AxisIsLessThanZero:
                        if (Input.GetAxis(inputDefinitionDictionary[type].id) < 0)
                        {
                            onInputeActivated(type);
                            onInputeDeactivated(type);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        // Due actions are gathered first and updated afterwards so the dictionary is not changed
        // while it is enumerated. Example: with updateTime 0.2 and a last fire at 1.0, the first
        // frame with Time.time past 1.2 re-fires the action and stores the new time.
        List<LevelEditorActionType> actions = new List<LevelEditorActionType>();
        foreach (KeyValuePair<LevelEditorActionType,float> pair in this.activeActionActivatedTimeDictionary)
        {
            if(pair.Value + automaticallyPressedDictionary[pair.Key] < Time.time)
            {
                actions.Add(pair.Key);
            }
        }
        foreach (LevelEditorActionType type in actions)
        {
            this.activeActionActivatedTimeDictionary[type] = Time.time;
            // The stored time is reset even when the module filter then blocks the event.
            this.onEditorActionActivatedEvent(type);
        }

    }

    /// <summary>
    /// The combination wraps pressedButtons itself, so the lookup matches the exact ordered set of
    /// held listened keys: holding LeftControl then pressing Z matches a [LeftControl, Z] binding,
    /// while an extra held key prevents any match.
    /// </summary>
    private void OnButtonPressed(KeyCode keyCode)
    {
        pressedButtons.Add(keyCode);
        KeyCodeCombination keyCodeCombination = new KeyCodeCombination(pressedButtons);
        if (userActionWithKeyDictionary.ContainsKey(keyCodeCombination))
        {
            onEditorActionActivatedEvent(userActionWithKeyDictionary[keyCodeCombination].actionType);
            try
            {
                // Subscriber exceptions are logged so they do not escape into Update's key loop.
                onEditorActionActivatedWithOtherdata(userActionWithKeyDictionary[keyCodeCombination].actionType, userActionWithKeyDictionary[keyCodeCombination].otherData);
            }
            catch(Exception e)
            {
                Logger.Log(e);
            }
        }
    }
    /// <summary>
    /// Every copy of the key is removed; if more than three keys are still counted as held, the
    /// list is reset.
    /// </summary>
    private void OnButtonReleased(KeyCode keyCode)
    {
        while (pressedButtons.Remove(keyCode)) ;
        if (pressedButtons.Count > 3)
        {
            pressedButtons.Clear();
        }
        // Deactivates the first active action that has a binding containing the released key, then
        // returns at once, so activeActionList is not enumerated further after it changes. If no
        // such action exists, the last action with a definition is deactivated instead.
        foreach (LevelEditorActionType actionType in activeActionList)
        {
            foreach (KeyValuePair<KeyCodeCombination, UserActionWithKey> pair in userActionWithKeyDictionary)
            {
                if (pair.Value.actionType == actionType)
                {
                    if (pair.Key.keyCodes.Contains(keyCode))
                    {
                        onEditorActionDeactivatedEvent(actionType);
                        return;
                    }
                }
            }
        }
        onEditorActionDeactivatedEvent(lastActionDefinition.actionType);
    }
    /// <summary>
    /// Mirrors OnButtonPressed for input-manager inputs, but without the otherData delegate.
    /// </summary>
    private void OnInputeActivated(EditorInputType inputType)
    {
        activeInputs.Add(inputType);
        InputCombination inputCombination = new InputCombination(activeInputs);
        if (userActionWithUnityInputDictionary.ContainsKey(inputCombination))
        {
            onEditorActionActivatedEvent(userActionWithUnityInputDictionary[inputCombination].actionType);
        }
    }
    /// <summary>
    /// Mirrors OnButtonReleased for input-manager inputs, with the same reset above three held
    /// inputs and the same fallback to lastActionDefinition.
    /// </summary>
    private void OnInputeDeactivated(EditorInputType inputType)
    {
        while (activeInputs.Remove(inputType)) ;
        if (activeInputs.Count > 3)
        {
            activeInputs.Clear();
        }

        foreach (LevelEditorActionType actionType in activeActionList)
        {
            foreach (KeyValuePair<InputCombination, UserActionWithUnityInput> pair in userActionWithUnityInputDictionary)
            {
                if (pair.Value.actionType == actionType)
                {
                    if (pair.Key.inputTypes.Contains(inputType))
                    {
                        onEditorActionDeactivatedEvent(actionType);
                        return;
                    }
                }
            }
        }
        onEditorActionDeactivatedEvent(lastActionDefinition.actionType);
    }

    /// <summary>
    /// On regaining focus, held keys and active actions are dropped, since releases that happened
    /// while unfocused may not have been seen by Update.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            ClearInputs();
        }
    }



    /// <summary>
    /// Links an action to the UnityEvent run on each of its activations.
    /// </summary>
    [Serializable]
    public struct ActionDefinition
    {
        public LevelEditorActionType actionType;
        public Event method;
    }

    /// <summary>
    /// Modules in which an action is allowed; see EnambleActionTypeInSelectedModule.
    /// </summary>
    [Serializable]
    public struct ActionEnableModules
    {
        public LevelEditorActionType actionType;
        public List<SelectedModule> modules;
    }

    /// <summary>
    /// How an EditorInputType is read from the input manager: id is the button or axis name passed
    /// to Input.GetButtonDown, GetButtonUp or GetAxis, and inputMode selects which test Update
    /// applies.
    /// </summary>
    [Serializable]
    public struct EditorInputDefinition
    {
        public EditorInputType inputType;
        public EditorInputMode inputMode;
        public string id;
    }
}
