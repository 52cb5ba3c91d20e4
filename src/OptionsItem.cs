using System;
using UnityEngine;

/*
 * An on/off row of the options panel; a click raises onClickAction.
 */
public class OptionsItem : MonoBehaviour
{
    public Action onClickAction = () => { };

    public bool IsOn
    {
        get { throw new NotImplementedException(); }
    }

    public void Initialize(bool isOn)
    {
        throw new NotImplementedException();
    }
}
