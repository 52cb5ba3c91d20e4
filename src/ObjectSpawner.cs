/*
 * On Awake, instantiates the assigned prefab as a child of this object, applies the local position
 * and scale set in the inspector, and copies this object's layer onto the root of the instance.
 */
using UnityEngine;

public class ObjectSpawner : MonoBehaviour
{
    /// <summary>
    /// The prefab to instantiate
    /// </summary>
    public GameObject prefabToInstantiate;

    /// <summary>
    /// The desired local position of the instance
    /// </summary>
    public Vector3 localPosition;

    /// <summary>
    /// The desired local scale of the instance
    /// </summary>
    public Vector3 localScale;

    void Awake()
    {
        GameObject instance = Instantiate(prefabToInstantiate);
        // Parenting happens first so the local values that follow are measured in this object's
        // space.
        instance.transform.SetParent(transform);
        instance.transform.localPosition = localPosition;
        instance.transform.localScale = localScale;
        instance.layer = gameObject.layer;
    }
}
