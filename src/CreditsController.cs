using UnityEngine;
using UnityEngine.UI;

/*
 * The credits scroller of the options panel: each open starts it again from the top.
 */
public class CreditsController : MonoBehaviour
{
    public ScrollRect scrollRect;

    public void ScrollInitializer()
    {
        scrollRect.verticalNormalizedPosition = 1;
    }
}
