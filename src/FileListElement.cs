/*
 * One clickable row in a level list. Two clicks less than one second apart raise the static
 * OnDoubleClick event with this row.
 */
using ALLETOR;
using System;
using UnityEngine;
using UnityEngine.UI;

public class FileListElement : MonoBehaviour {

    public static Action<FileListElement> OnDoubleClick = (FileListElement a) => { };

    public MyToggle toggle;
    public Text text;
    public Button deleteButton;
    float timeOfClick;

    void Awake() {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    void OnDestroy() {
        GetComponent<Button>().onClick.RemoveListener(OnClick);
    }

    void OnClick() {
        // Each click resets the time: clicks at 5.0, 5.7 and 6.5 fire the event on the second and
        // third click.
        if(Time.time - timeOfClick < 1f) {
            if(OnDoubleClick != null) {
                OnDoubleClick(this);
            }
        }

        timeOfClick = Time.time;
    }
}
