using UnityEngine;

/*
 * The camera's bloom post effect, with its flare node.
 */
public class Bloom : MonoBehaviour
{
    public bool enableBloom = true;
    public GameObject flareNode;
}
