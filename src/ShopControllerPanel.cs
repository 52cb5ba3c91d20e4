/*
 * Shop panel that only passes its open message to the base panel.
 */
using System.Collections.Generic;
using ALLETOR.GuiManager;

public class ShopControllerPanel : GiuPanel
{
    protected internal override void OnOpened(Dictionary<object, object> messages = null)
    {
        base.OnOpened(messages);
    }
}
