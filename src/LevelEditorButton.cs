/*
 * A toolbar button that turns a click into one of the level editor's input actions, and shows a
 * tooltip. A click raises the action's activated event and then its deactivated event straight
 * away, so it acts like a press and a release. In Awake the button registers itself with the main
 * GUI controller and makes the button interactable again after each level load. The tooltip is
 * instantiated on first use, and its text is the first tooltip listed for the action.
 */
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button), typeof(GuiButton))]
public class LevelEditorButton : MonoBehaviour
{
    #region Fields

    [SerializeField] private bool needLoadedLevel = true; 
    public LevelEditorActionType actionType;
    Button button;
    [SerializeField] private GameObject toolTipPrefab;
    private GameObject toolTip;
    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(this.OnClick);
        button.interactable = true;

        LevelEditorController.Instance.onLevelLoadedEvent += this.OnLevelLoaded;
        // Registers this button in the main GUI controller's button list.
        LevelEditorMainGuiController.Instance.editorBtns.Add(this);
    }
    #endregion

    #region Eventhandler

    private void OnLevelLoaded(Level level)
    {
        button.interactable = true;
    }
    #endregion

    #region PublicMethods

    public void OnClick()
    {
        LevelEditorInputManager.Instance.onEditorActionActivatedEvent(this.actionType);
        // Deactivation follows right after activation, so actions that track a held state, such as
        // the camera drag, end with the click.
        LevelEditorInputManager.Instance.onEditorActionDeactivatedEvent(this.actionType);
    }

    public void ShowTooltip()
    {
        if (toolTip == null)
        {
            this.CreateToolTip();
        }
        
        toolTip.SetActive(true);
    }

    public void HideTooltip()
    {
        // Creates the tooltip even when hiding, so its object exists afterwards in a hidden state.
        if (toolTip == null)
        {
            this.CreateToolTip();
        }
        
        toolTip.SetActive(false);
    }
    #endregion

    #region HelperMethods

    private void CreateToolTip()
    {
        toolTip = Instantiate(toolTipPrefab, transform, false);

        var tooltips = LevelEditorInputManager.Instance.Tooltip(actionType);
        // Falls back to "-" when the action has no tooltip entries.
        string toolTipText = tooltips.First == null ? "-" : tooltips.First.Value;

        // Expects the tooltip prefab's first child to carry a Text component.
        toolTip.transform.GetChild(0).GetComponent<Text>().text = toolTipText;
    }
    #endregion
}
