/*
 * Makes a button into a wrap-around selector. Each click moves to the next item in list, shows the
 * string at the same index in listString, and passes the item to the action. Both lists must share
 * indices.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class CycleThrough<T>
{
    Text dynamicText;

    Action<T> onCycle = delegate { };

    List<T> list;
    List<string> listString;

    Button button;
    T selected;

    public CycleThrough(Text dynamicText, Button button, List<T> list, List<string> listString, int selectedIndex, Action<T> action)
    {
        // Removing earlier listeners means that building a new selector for the same button
        // replaces the old one instead of firing both.
        button.onClick.RemoveAllListeners();
        this.dynamicText = dynamicText;
        this.button = button;
        this.list = list;
        this.listString = listString;
        this.selected = list[selectedIndex];
        this.onCycle = action;

        button.onClick.AddListener(Cycle);
    }

    void Cycle()
    {
        selected = list.NextOf(selected);
        int index = list.IndexOf(selected);
        dynamicText.text = listString[index];
        onCycle(selected);
    }
}

public static class Helper
{
    /// <summary>
    /// Wraps to the start: with 3 items and item at index 2, it returns index 0. An item not in the
    /// list gives IndexOf −1, so this also returns the first item.
    /// </summary>
    public static T NextOf<T>(this IList<T> list, T item)
    {
        return list[(list.IndexOf(item) + 1 == list.Count) ? 0 : list.IndexOf(item) + 1];
    }
}
