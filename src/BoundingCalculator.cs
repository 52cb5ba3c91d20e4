/*
 * Holds three midpoint vectors and an accessory type, and Start does nothing.
 */
using UnityEngine;

public class BoundingCalculator : MonoBehaviour
{
    public Vector3 midHat, midFace, midHand;
    private Bounds full;
    public AccesoryType accType;

    private void Start()
    {
    }
}
