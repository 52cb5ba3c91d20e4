/*
 * Lists saved levels for recovery, with a search box that hides rows whose name does not start
 * with the typed text. The flow matches the open-file popup. OnOpened reads the okay callback, the
 * delete callback and the name list, rebuilds the rows and registers their toggles with the group.
 * The chosen name is looked up in levelNames by the group's selection index. It also keeps its own
 * list of live rows for the filter. Listeners for the search field and the static double-click
 * event are added on open and removed in OnWillClosed.
 */
using ALLETOR.GuiManager;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RecoverPopup : GiuPanel {


    public static string OKAY_DELEGATE = "OKAY_DELEGATE";
    public static string LIST_OF_OPTIONS = "LIST_OF_OPTIONS";
    public static string DELETE_DELEGATE = "DELETE_DELEGATE";

    [SerializeField]
    FileListElement listElementPrefab;

    [SerializeField]
    GameObject parentOfListelements;

    [SerializeField]
    InputField search;

    MyToggleGroup group;
    List<string> levelNames;
    Action<string> OnOkay = (string a) => { }, OnDelete = (string a) => { };

    /// <summary>
    /// Rows built by the latest open, kept in step with deletions so OnSearchChange only touches
    /// existing rows.
    /// </summary>
    List<FileListElement> list = new List<FileListElement>();

    protected internal override void OnOpened(Dictionary<object, object> messages = null) {
        base.OnOpened(messages);
        group = GetComponent<MyToggleGroup>();
        if(messages != null) {
            object tmp;
            messages.TryGetValue(OKAY_DELEGATE, out tmp);
            if(tmp is Action<string>) {
                OnOkay = tmp as Action<string>;
            }

            tmp = null;
            messages.TryGetValue(LIST_OF_OPTIONS, out tmp);
            if(tmp is List<string>) {
                levelNames = tmp as List<string>;
            }

            tmp = null;
            messages.TryGetValue(DELETE_DELEGATE, out tmp);
            if(tmp is Action<string>) {
                OnDelete = tmp as Action<string>;
            }

            tmp = null;
        }

        //Destruir primero los anteriores
        List<GameObject> children = new List<GameObject>();
        foreach(Transform child in parentOfListelements.transform) children.Add(child.gameObject);
        children.ForEach(child => Destroy(child));
        // Cleared together with the destroyed children, so the filter never reaches rows from an
        // earlier open.
        list.Clear();

        FileListElement.OnDoubleClick += OnDoubleClick;
        //Luego crear los nuevos
        for(int i = 0; i < levelNames.Count; i++) {
            FileListElement element = GameObject.Instantiate(listElementPrefab, parentOfListelements.transform, false);
            list.Add(element);
            element.text.text = levelNames[i];
            // The row leaves list before it is destroyed, so a later search does not call
            // SetActive on a destroyed object.
            element.deleteButton.onClick.AddListener(() => {
                if(OnDelete != null) {
                    OnDelete(element.text.text);
                    list.Remove(element);
                    Destroy(element.gameObject);
                }
            });

            group.Add(element.toggle);
        }

        // Paired with RemoveListener in OnWillClosed, so repeated opens do not stack handlers.
        search.onValueChanged.AddListener(OnSearchChange);
    }

    /// <summary>
    /// Case-sensitive prefix match: the query "Lev" shows "Level1" and hides "level2" and
    /// "MyLevel".
    /// </summary>
    void OnSearchChange(string query) {
        for(int i = 0; i < list.Count; i++) {
            if(list[i].text.text.StartsWith(query)) {
                list[i].gameObject.SetActive(true);
            } else {
                list[i].gameObject.SetActive(false);
            }
        }

    }

    protected internal override void OnWillClosed(string id) {
        base.OnWillClosed(id);
        group.Clear();
        search.onValueChanged.RemoveListener(OnSearchChange);

        FileListElement.OnDoubleClick -= OnDoubleClick;
    }

    public void OnDoubleClick(FileListElement e) {
        if(OnOkay != null) {
            // Hiding rows through the search changes neither the group nor levelNames, so the
            // index still matches the full name list.
            OnOkay(levelNames[group.SelectionIndex]);
        }
        Close();
    }

    public void OnOkayClick() {
        if(OnOkay != null) {
            OnOkay(levelNames[group.SelectionIndex]);
        }
    }
}
