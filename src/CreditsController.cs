/*
 * The credits scroller of the options panel: each open starts it again from the top.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsController : MonoBehaviour
{
    public ScrollRect scrollRect;

    public void ScrollInitializer()
    {
        scrollRect.verticalNormalizedPosition = 1;
    }
}
