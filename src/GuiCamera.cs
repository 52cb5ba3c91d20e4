/*
 * Holds the camera that renders the UI.
 */
using UnityEngine;

public class GuiCamera : MonoBehaviour
{
    public static GuiCamera Instance { get; private set; }

    public Camera guiCamera;

    private void Awake()
    {
        Instance = this;
    }
}
