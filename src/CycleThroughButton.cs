/*
 * A selector that cycles through a list of values (languages, quality presets), showing the
 * current one's name and reporting each change. It hands its own Button to a CycleThrough, which
 * drops the button's earlier listeners, so each Initialize replaces the previous selector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CycleThroughButton : MonoBehaviour
{
    public Text dynamicText;

    public void Initialize<T>(List<T> items, List<string> shownNames, int selected, Action<T> onChanged)
    {
        new CycleThrough<T>(dynamicText, GetComponent<Button>(), items, shownNames, selected, onChanged);
    }
}
