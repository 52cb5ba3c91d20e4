/*
 * The world map (level selection), on the world map panel: each time the panel opens it switches
 * the map's shader keyword on and refreshes every level coin (lock, percent, unlock effect); a
 * clicked open coin is played. The keyword goes off again when the panel closes.
 */
using UnityEngine;
using ALLETOR.GuiManager;

public class WorldMapController : MonoBehaviour
{
    public Vector3 offsetForPercent;

    public static void SetLayerRecursive(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform) SetLayerRecursive(child.gameObject, layer);
    }

    void Awake()
    {
        GetComponent<GuiAnimatorControlledByPanel>().onOpenedAction.AddListener(OnMapOpened);
    }

    void OnMapOpened()
    {
        Shader.EnableKeyword("WORLD_MAP");
        foreach (PlatformCoin coin in GetComponentsInChildren<PlatformCoin>())
        {
            coin.UpdateStatus();
        }
    }

    void OnDisable()
    {
        Shader.DisableKeyword("WORLD_MAP");
    }

    public void PlatformClicked(PlatformCoin coin)
    {
        coin.LoadLevel();
    }
}
