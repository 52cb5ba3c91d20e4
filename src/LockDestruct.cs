/*
 * The lock on a world-map level coin, which breaks off when the level unlocks: Destruct removes it
 * once the delay (the coin's unlock animation) has passed.
 */
using System.Collections;
using UnityEngine;

public class LockDestruct : MonoBehaviour
{
    public void Destruct(float delay)
    {
        StartCoroutine(DestructAfter(delay));
    }

    IEnumerator DestructAfter(float delay)
    {
        yield return new WaitForSeconds(delay);
        gameObject.SetActive(false);
    }
}
