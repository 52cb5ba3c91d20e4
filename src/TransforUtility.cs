/*
 * Sets a transform's object and all its descendants to the named layer, recursing depth-first
 * through the children.
 */
using UnityEngine;

public static class TransforUtility
{
    public static void ChangeLayersRecursively(this Transform trans, string name)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(name);
        foreach (Transform child in trans)
        {
            child.ChangeLayersRecursively(name);
        }
    }
}
