/*
 * Sizes its RectTransform to the full screen width and to the height of its parent RectTransform.
 */
using ALLETOR.GuiManager;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class ScrollListTouchyToEdge : MonoBehaviour
{
    RectTransform r;
    RectTransform rParent;
    void Awake()
    {
        // Caches both transforms. This runs during Instantiate on an active object, so FitToScreen
        // can be called right after it.
        r = GetComponent<RectTransform>();
        rParent = transform.parent.GetComponent<RectTransform>();
    }

    public void FitToScreen()
    {
        r.sizeDelta = new Vector2(Screen.width, rParent.GetHeight());
    }

}
