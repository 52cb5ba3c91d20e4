/*
 * A button-driven toggle that belongs to a MyToggleGroup. A click deselects every toggle in the
 * group, records this one as the group's selection and tints the button image. group has to be set
 * before Select runs.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class MyToggle : MonoBehaviour
{
    protected Button btn;
    public bool isOn;
    public Color selected;
    public Color normal;

    public MyToggleGroup group;

    protected virtual void Awake()
    {
        btn = GetComponent<Button>();
        isOn = false;
        btn.onClick.AddListener(Select);
    }

    public virtual void Select()
    {
        // Deselecting all, including this toggle, before marking this one leaves exactly one
        // toggle on.
        group.DeselectAll();
        group.selected = this;
        if (btn != null && btn.image != null)
        {
            btn.image.color = selected;
        }
        isOn = true;
    }

    public virtual void Deselect()
    {
        if (btn != null && btn.image != null)
        {
            btn.image.color = normal;
        }
        isOn = false;
    }
}
