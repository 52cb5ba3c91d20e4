/*
 * Keeps the background under the ball: each LateUpdate, once a camera and ball exist, it moves to
 * the ball's X and Z at either the camera's height or its own. The isEditor flag from Initialize
 * switches the camera and ball lookups between the editor controllers and the game. Initialize
 * also spawns the ground, and Start links the flare object to Bloom.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Background : MonoBehaviour
{
    public bool followCameraHeight = true;
    public GameObject flarePosObject;

    public GameObject ground;
    /// <summary>
    /// Only the horizontal footprint is kept: collider bounds of 40×2×60 give (40, 0, 60).
    /// </summary>
    [HideInInspector] public Vector3 groundSize = Vector3.one;
    [HideInInspector] private GameObject myGround;
    public GameObject Ground { get { return myGround; } }

    private float height;

    private bool isEditor;
    public void Initialize(bool isEditor)
    {
        this.isEditor = isEditor;
        // Destroying the previous copy first lets Initialize be called again without leaving an
        // old ground behind.
        if (myGround != null)
            Destroy(myGround);
        if (ground != null)
        {
            myGround = Instantiate(ground);
            myGround.transform.position = Vector3.zero;
            myGround.transform.rotation = Quaternion.identity;
            // The ground prefab needs a BoxCollider on itself or on a child.
            Vector3 size = myGround.GetComponentInChildren<BoxCollider>().bounds.size;
            groundSize = new Vector3(size.x, 0, size.z);
        }
    }

    private void Start()
    {
        if(flarePosObject != null)
        {
            StartCoroutine(SetFlareNode());
        }
    }

    IEnumerator SetFlareNode()
    {
        // Polls once per frame until a camera is found, since none may exist yet at Start.
        while (!GetMainCamera())
        {
            yield return null;
        }
        Bloom bloom = GetMainCamera().GetComponent<Bloom>();
        if (bloom)
        {
            bloom.flareNode = flarePosObject;
        }
    }

    private void LateUpdate()
    {
        if (GetMainCamera() && ExistsBall())
        {
            height = followCameraHeight ? GetMainCamera().transform.position.y : this.transform.position.y;
            this.transform.position = new Vector3(GetBallPosition().x, height, GetBallPosition().z);
        }
    }

    private Camera GetMainCamera()
    {
        return isEditor ? Level3DEditorController.Instance.cameraController.GetComponentInChildren<Camera>() : Camera.main;
    }

    private bool ExistsBall()
    {
        return isEditor ? LevelEditorController.Instance != null : GameController.Instance != null && GameController.Instance.ballController != null && GameController.Instance.ballController.ball != null;
    }

    private Vector3 GetBallPosition()
    {
        return isEditor ? LevelEditorController.Instance.GetWorldCoordsForPosition(Level2DEditorController.Instance.LastSelectedPosition).position : GameController.Instance.ballController.ball.transform.position;
    }
}
