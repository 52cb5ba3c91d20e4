/*
 * A toolbar button that shows its root object when clicked and hides it when deselected, with
 * optional image recolouring and on/off animator states. A click first has the parent
 * ToolbarController deselect every item. It then activates this item and records its root as the
 * controller's active toolbar.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Can switch on/off a specified toolbar child.
/// Required: A clickable UI gameObject with a button controller
/// </summary>
[RequireComponent(typeof(Button))]
public class ToolbarItem : MonoBehaviour
{
    Button btn;
    public GameObject root;

    ToolbarController controller;
    Image img;

    public bool needAnimatedState;
    public string onStateName;
    public string offStateName;
    Animator anim;

    public bool needColoring = true;

    // Use this for initialization
    void Awake()
    {
        img = GetComponent<Image>();
        btn = GetComponent<Button>();
        btn.onClick.AddListener(OnClick);
        controller = GetComponentInParent<ToolbarController>();
        // The controller's list is thus filled by its children's Awake calls, ahead of the
        // controller's Start, which attaches the index listeners.
        controller.toolbarButtons.Add(this);
        if (needAnimatedState)
        {
            // anim is fetched only when needAnimatedState is true at Awake, and the Play calls
            // below rely on the same flag.
            anim = GetComponent<Animator>();
        }
    }

    public void Select()
    {
        OnClick();
    }

    void OnClick()
    {
        // Deactivate also deselects this item, so its root is hidden and set back to white before
        // being shown and coloured again below.
        controller.Deactivate();
        root.SetActive(true);
        controller.activeToolbarButton = root.gameObject;

        if (needColoring)
        {
            img.color = Color.blue;
        }
        if (needAnimatedState)
        {
            anim.Play(onStateName);
        }

    }

    public void Deselect()
    {
        root.SetActive(false);

        if (needColoring)
        {
            img.color = Color.white;
        }
        if (needAnimatedState)
        {
            anim.Play(offStateName);
        }
    }
}
