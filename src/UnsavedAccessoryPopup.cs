/*
 * A GiuPanel subclass that adds nothing and only gives this popup its own type.
 */
using ALLETOR.GuiManager;

public class UnsavedAccessoryPopup : GiuPanel
{
}
