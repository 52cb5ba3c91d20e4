/*
 * Moves a group of objects along the first spline in splines, each starting a small gap behind the
 * previous one, and turns them to face along the spline. Each frame their relative positions grow
 * by speed times frame time until they reach 1. With waitForAll, the whole group is activated
 * together, each object is hidden at the end, and the group restarts once all are hidden. Without
 * it, each object jumps back to its own start offset.
 */
using System.Collections.Generic;
using UnityEngine;
using FluffyUnderware.Curvy;

public class MoveOnCurvySpline : MonoBehaviour
{
    [Header("Write the start gap between objects")]
    public float gapObjects = 0.01f;

    [Header("Turn the objects on spline?")]
    public bool turnOnSpline = true;

    [Header("Write the speed of the floors")]
    public float speed = 3f;

    [Header("Whait for out all of the objects?")]
    public bool waitForAll = true;

    [Header("Write your objects")]
    public List<GameObject> objectsToMove;

    [Space(5)]
    public List<CurvySpline> splines;
    List<GameObject> objOut = new List<GameObject>();

    List<float> posOnSpline = new List<float>();
    bool objectsActivated;

    void Start()
    {
        // Start offsets grow by gapObjects per index. With 0.01 and three objects they are 0, 0.01
        // and 0.02.
        for (int i = 0; i < objectsToMove.Count; i++)
        {
            posOnSpline.Add(i * gapObjects);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // objOut holds the objects still travelling. An empty list with objectsActivated false
        // means the previous round is over.
        if (objOut.Count <= 0 && !objectsActivated)
        {
            if (waitForAll)
            {
                for (int i = 0; i < objectsToMove.Count; i++)
                {
                    posOnSpline[i] = i * gapObjects;
                    objOut.Add(objectsToMove[i]);
                    objectsToMove[i].SetActive(true);
                }
                if (objOut.Count >= objectsToMove.Count)
                {
                    objectsActivated = true;
                }
            }
        }

        for (int i = 0; i < objectsToMove.Count; i++)
        {
            if (posOnSpline[i] < 1f)
            {
                // With speed 3 at 60 frames per second, a step is about 0.05, so a run takes about
                // 20 frames.
                posOnSpline[i] += Time.deltaTime * speed;
                objectsToMove[i].transform.position = splines[0].Interpolate(posOnSpline[i]);

                if (turnOnSpline)
                {
                    Vector3 tangent = splines[0].GetTangent(posOnSpline[i]);
                    Vector3 worldRotation = objectsToMove[i].transform.rotation.eulerAngles;

                    // Only the yaw follows the tangent, taken from its x and z parts. The existing
                    // pitch and roll are kept.
                    objectsToMove[i].transform.rotation = Quaternion.Euler(worldRotation.x, Mathf.Atan2(tangent.x, tangent.z) * Mathf.Rad2Deg, worldRotation.z);
                }
            }
            else
            {
                if (waitForAll)
                {
                    objOut.Remove(objectsToMove[i]);
                    objectsToMove[i].SetActive(false);

                    if (objOut.Count <= 0)
                    {
                        objectsActivated = false;
                    }
                }
                else
                {
                    posOnSpline[i] = i * gapObjects;
                }
            }
        }
    }
}
