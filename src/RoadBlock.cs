/*
 * Clicking this object's collider blocks coin interaction and explains the reason in a generic
 * popup. Okay and close both restore interaction.
 */
using UnityEngine;
using ALLETOR.GuiManager;

public class RoadBlock : MonoBehaviour
{
    public string why;

    void OnPopupClose()
    {
        PlatformCoin.interactable = true;
    }

    private void OnMouseUpAsButton()
    {
        PlatformCoin.interactable = false;

        // The same action is used for okay and close, so either way of dismissing the popup
        // re-enables PlatformCoin.
        var ok = new System.Action(OnPopupClose);

        GuiPanelManager.Instance.OpenPopup("GenericPopup",
            GenericMessageData.New()
                .Header("THE ROAD IS BLOCKED")
                .Message(why)
                .Okay(ok)
                .Closeable(ok)
                .ToDictionary());
    }
}
