/*
 * Owns a list of ToolbarItem buttons, which each item adds itself to in Awake, and turns their
 * clicks into an onToolbarClicked index event. Deactivate deselects every item and can then select
 * one. ToolbarItem calls it on each click, so only the clicked item's root stays active.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class ToolbarController : MonoBehaviour
{
    public List<ToolbarItem> toolbarButtons;
    public System.Action<int> onToolbarClicked = (a) => { };

    [HideInInspector] public GameObject activeToolbarButton;

    // Use this for initialization
    void Start()
    {
        int i = 0;
        foreach (var tb in toolbarButtons)
        {
            // Copying the counter into j gives each listener its own index; capturing i directly
            // would make every button report the final count.
            int j = i;
            tb.GetComponent<Button>().onClick.AddListener(() => { OnButtonClick(j); });
            i++;
        }
    }

    void OnButtonClick(int i)
    {
        onToolbarClicked(i);
    }

    /// <summary>
    /// Hides and switches off all the toolbar buttons
    /// </summary>
    public void Deactivate(int indexOfSelected = -1)
    {
        for (int i = 0; i < toolbarButtons.Count; i++)
        {
            toolbarButtons[i].Deselect();
        }
        if (indexOfSelected != -1)
        {
            // Select calls back into Deactivate before it activates the item, so the loop above
            // runs again; an index outside the list throws.
            toolbarButtons[indexOfSelected].Select();
        }
    }

    void OnEnable()
    {
        Deactivate(-1);
    }

    public GameObject GetActiveToolbar()
    {
        return activeToolbarButton;
    }
}
