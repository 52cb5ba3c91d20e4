/*
 * The camera's bloom post effect, with its flare node.
 */
using UnityEngine;

public class Bloom : MonoBehaviour
{
    public bool enableBloom = true;
    public GameObject flareNode;
}
