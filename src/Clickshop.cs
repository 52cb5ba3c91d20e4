/*
 * Opening the shop shows the "MessagePopup" panel with type "comingsoon" through the GUI panel
 * manager, and ending the shop does nothing.
 */
using System.Collections.Generic;
using ALLETOR;
using ALLETOR.GuiManager;
using UnityEngine;

public class Clickshop: MonoBehaviour
{
    public void Onclickshop()
    {

        GuiPanelManager.Instance.OpenPopup("MessagePopup",new Dictionary<object, object>
        {
            {"type","comingsoon"}
        });

    }
    public void EndshopPanel()
    {
    }
}
