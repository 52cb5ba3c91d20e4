/*
 * Size helpers for RectTransform.
 */
using UnityEngine;

/// <summary>
/// Height of the rect in its own local space, before any parent scaling.
/// </summary>
public static class RectTransformExtensions
{
    public static float GetHeight(this RectTransform rectTransform)
    {
        return rectTransform.rect.height;
    }
}
