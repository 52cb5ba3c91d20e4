/*
 * Holds a list of MyToggle members and the current selection; the toggles themselves call
 * DeselectAll and set selected when chosen.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyToggleGroup : MonoBehaviour
{
    [SerializeField] protected List<MyToggle> toggles;
    public MyToggle selected;

    /// <summary>
    /// Gives -1 when nothing is selected or the selected toggle is not in the list.
    /// </summary>
    public int SelectionIndex { get { return toggles.IndexOf(selected); } }

    public void Add(MyToggle t)
    {
        t.group = this;
        toggles.Add(t);
    }

    public MyToggle GetSelected()
    {
        return selected;
    }

    public virtual void DeselectAll()
    {
        for (int i = 0; i < toggles.Count; i++)
        {
            toggles[i].Deselect();
        }
        selected = null;
    }

    public void Clear()
    {
        // Clear does not call Deselect, so removed toggles keep their colour and isOn state.
        selected = null;
        toggles.Clear();
    }
}
