/*
 * Marks a camera with a layer number and the editor module it shows; FrameImageEffect compares
 * that module with the active one.
 */
using UnityEngine;

public class CameraWindow : MonoBehaviour
{
    public int layer;
    public SelectedModule module;
}
