/*
 * Re-parents a transform and resets its local position, rotation and scale.
 */
using UnityEngine;

public static class BetterSetParent
{
    public static void SetParentAndZero(Transform child, Transform parent)
    {
        child.SetParent(parent, false);
        child.localPosition = Vector3.zero;
        child.localRotation = Quaternion.identity;
        child.localScale = Vector3.one;
    }
}
