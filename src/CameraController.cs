using System;
using System.Collections;
using UnityEngine;

/*
 * The game camera rig that follows the ball.
 */
public class CameraController : MonoBehaviour
{
    public Camera gameCamera;
    public Vector3 cameraOffset;
    public Vector3 ballPosOffset;
    [HideInInspector] public Scenes scene;

    public IEnumerator Initialize()
    {
        throw new NotImplementedException();
    }

    public void CameraLerpPos(Vector3 cameraOffset, Vector3 ballPosOffset, int speed)
    {
        throw new NotImplementedException();
    }
}
