using System;
using UnityEngine;

/*
 * The lock on a world-map level coin, which breaks apart when the level unlocks.
 */
public class LockDestruct : MonoBehaviour
{
    public void Destruct(float delay)
    {
        throw new NotImplementedException();
    }
}
