/*
 * An on/off row of the options panel. A click on its button flips the state, shows onObject or
 * offObject to match, then raises onClickAction, so handlers read the new IsOn.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OptionsItem : MonoBehaviour
{
    public Action onClickAction = () => { };

    public Button button;
    public GameObject onObject;
    public GameObject offObject;

    private bool isOn;

    public bool IsOn
    {
        get { return isOn; }
    }

    private void Awake()
    {
        button.onClick.AddListener(OnClick);
    }

    public void Initialize(bool isOn)
    {
        this.isOn = isOn;
        onObject.SetActive(isOn);
        offObject.SetActive(!isOn);
    }

    private void OnClick()
    {
        Initialize(!isOn);
        onClickAction();
    }
}
