/*
 * Starts batching on every Batchable on the root and its active children, passing the culling
 * choice through.
 */
using UnityEngine;

public class BatchingUtility
{
    public static void Combine(GameObject rootObject, bool useCameraCulling = false)
    {
        Batchable[] batcheables = rootObject.GetComponentsInChildren<Batchable>();

        for (int i = 0; i < batcheables.Length; i++)
        {
            batcheables[i].StartBatching(useCameraCulling);
        }
    }
}
