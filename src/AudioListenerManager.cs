/*
 * Keeps the single audio listener holder attached to a camera, starting on the GUI camera in
 * Awake.
 */
using ALLETOR.GuiManager;
using UnityEngine;

public class AudioListenerManager : MonoBehaviour
{

    public static AudioListenerManager Instance
    {
        get
        {
            return instance;
        }
    }

    private static AudioListenerManager instance;

    public GameObject lastAudioListenerCamera;

    // Use this for initialization
    void Awake()
    {
        instance = this;
        SetTargetCam(GuiCamera.Instance.guiCamera.gameObject);
    }

    /// <summary>
    /// Reparents without keeping world position, then zeroes the offset so the listener sits on the
    /// camera.
    /// </summary>
    public void SetTargetCam(GameObject camera)
    {
        transform.SetParent(camera.transform, false);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }
}
