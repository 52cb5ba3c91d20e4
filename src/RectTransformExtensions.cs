using UnityEngine;

/*
 * Size helpers for RectTransform.
 */
public static class RectTransformExtensions
{
    public static float GetHeight(this RectTransform rectTransform)
    {
        return rectTransform.rect.height;
    }
}
