/*
 * Fills a popup with one selectable row per level name and hands the chosen name back through the
 * caller's callback. OnOpened reads the okay callback, the delete callback and the name list from
 * the message dictionary. It then destroys the old rows, builds new ones and adds their toggles to
 * the group on the same object. A later double-click or okay press uses the group's selection
 * index to look the name up in levelNames. The shared static double-click event is subscribed on
 * open and dropped on close or destroy, so only an open popup answers it.
 */
using ALLETOR.GuiManager;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class OpenFilePopup : GiuPanel {

    List<FileListElement> list;
    [SerializeField]
    FileListElement listElementPrefab;

    [SerializeField]
    GameObject parentOfListelements;

    MyToggleGroup group;
    List<string> levelNames;

    /// <summary>
    /// The static event is not tied to this object's lifetime, so the handler is removed here as
    /// well as on close.
    /// </summary>
    void OnDestroy() {
        FileListElement.OnDoubleClick -= OnDoubleClick;
    }

    /// <summary>
    /// Keys for the OnOpened dictionary; a missing key or a value of the wrong type leaves the
    /// current value in place.
    /// </summary>
    public static string OKAY_DELEGATE = "OKAY_DELEGATE";
    public static string LIST_OF_OPTIONS = "LIST_OF_OPTIONS";
    public static string DELETE_DELEGATE = "DELETE_DELEGATE";

    /// <summary>
    /// No-op defaults; OnOpened replaces OnOkay only with a non-null value that passes the type
    /// check, and sets OnDelete to the message's callback or to null, so a list without one gets no
    /// delete listener.
    /// </summary>
    Action<string> OnOkay = (string a) => {
    }, OnDelete = (string a) => {
    };

    protected internal override void OnOpened(Dictionary<object, object> messages = null) {
        base.OnOpened(messages);
        group = GetComponent<MyToggleGroup>();
        if (messages != null) {
            object tmp;
            messages.TryGetValue(OKAY_DELEGATE, out tmp);
            if (tmp is Action<string>) {
                OnOkay = tmp as Action<string>;
            }

            tmp = null;
            messages.TryGetValue(LIST_OF_OPTIONS, out tmp);
            if (tmp is List<string>) {
                levelNames = tmp as List<string>;
            }

            tmp = null;
            messages.TryGetValue(DELETE_DELEGATE, out tmp);
            OnDelete = tmp as Action<string>;

            tmp = null;
        }

        //Destruir primero los anteriores
        List<GameObject> children = new List<GameObject>();
        // Children are collected into a list first, so the loop over the transform does not run
        // while objects are being destroyed.
        foreach (Transform child in parentOfListelements.transform) children.Add(child.gameObject);
        children.ForEach(child => Destroy(child));

        // Paired with the removal in OnWillClosed; opening twice without closing in between would
        // add the handler twice.
        FileListElement.OnDoubleClick += OnDoubleClick;
        //Luego crear los nuevos
        for (int i = 0; i < levelNames.Count; i++) {
            FileListElement element = GameObject.Instantiate(listElementPrefab, parentOfListelements.transform, false);

            element.text.text = levelNames[i];

            if (OnDelete != null) {
                // The lambda captures this row, so the delete callback gets the row's own text
                // rather than a name looked up by index.
                element.deleteButton.onClick.AddListener(() => {
                    OnDelete(element.text.text);
                    Destroy(element.gameObject);
                });
            }

            // Toggles are added in the same order as levelNames, which is what lets SelectionIndex
            // index into that list.
            group.Add(element.toggle);
        }
    }

    protected internal override void OnWillClosed(string id) {
        base.OnWillClosed(id);
        group.Clear();
        FileListElement.OnDoubleClick -= OnDoubleClick;
    }

    public void OnDoubleClick(FileListElement e) {
        if (OnOkay != null) {
            // Uses the group's current selection, not the row e that raised the event.
            OnOkay(levelNames[group.SelectionIndex]);
        }
        Close();
    }

    public void OnOkayClick() {
        if (OnOkay != null) {
            OnOkay(levelNames[group.SelectionIndex]);
        }
    }
}
