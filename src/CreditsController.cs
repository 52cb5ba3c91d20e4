using System;
using UnityEngine;

/*
 * The credits scroller of the options panel.
 */
public class CreditsController : MonoBehaviour
{
    public void ScrollInitializer()
    {
        throw new NotImplementedException();
    }
}
