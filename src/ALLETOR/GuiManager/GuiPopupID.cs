using System;

namespace ALLETOR.GuiManager
{
    /*
     * A popup id picked in the inspector (one of the names in GuiPopups).
     */
    [Serializable]
    public class GuiPopupID
    {
        public string id;
    }
}
