/*
 * A list row for a keyboard shortcut that raises the shared static OnDoubleClick event when its
 * button is clicked twice within one second.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ShortcutListElement : MonoBehaviour
{
    /// <summary>
    /// Starting with an empty handler lets the event be raised with no subscribers.
    /// </summary>
    public static System.Action<ShortcutListElement> OnDoubleClick = (a) => { };

    public Text text, keyText;

    public InputField otherData;
    public Dropdown unityInputDropdown;
    public int index;
    private float timeOfClick;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnDestroy()
    {
        GetComponent<Button>().onClick.RemoveListener(OnClick);
    }

    void OnClick()
    {
        // timeOfClick starts at 0, so a first click within the first second of play also counts as
        // a double click.
        if (Time.time - timeOfClick < 1f)
        {
            if (OnDoubleClick != null)
                OnDoubleClick(this);
        }
        timeOfClick = Time.time;
    }
}
