using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/*
 * A selector that cycles through a list of values (languages, quality presets), showing the
 * current one's name and reporting each change.
 */
public class CycleThroughButton : MonoBehaviour
{
    public Text dynamicText;

    public void Initialize<T>(List<T> items, List<string> shownNames, int selected, Action<T> onChanged)
    {
        throw new NotImplementedException();
    }
}
