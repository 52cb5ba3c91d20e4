using System;

namespace ALLETOR.GuiManager
{
    /*
     * A panel id picked in the inspector (one of the names in GuiPanels).
     */
    [Serializable]
    public class GuiPanelID
    {
        public string id;
    }
}
