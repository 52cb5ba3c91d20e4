/*
 * Test bodies of the level editor (scene 5): opening it, input by the key profile, selection,
 * placing and deleting tiles, their properties, copy and undo, key bindings, views and
 * screenshots, each driven through the host as a level designer would.
 */
using System.IO;
using System.Linq;
using ALLETOR.GuiManager;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public static partial class Scenarios
    {
        /// <summary>
        /// Prefix of the editor control panel's paths in the text that Show returns; the assertions
        /// join it with child names such as Palette, Info and Layer.
        /// </summary>
        private const string EditorPanel = "Canvas/Level Editor/Level Editor Controller Panel";
        /// <summary>
        /// Prefix of the property window's rows, each shown as "&lt;row&gt;/Value" followed by
        /// quoted text or, for numbers, a bracketed value such as [3].
        /// </summary>
        private const string PropertyRows = "Canvas/Viewports/Properties/Content";

        /// <summary>
        /// Starts the level editor scene by its Scenes number and waits once before handing the
        /// session back, so each scenario begins on a freshly loaded editor and chains its input
        /// onto the returned session.
        /// </summary>
        public static Session Editor()
        {
            var session = new Session();
            session.Start((int)Scenes.LevelEditor);
            session.Wait(1);
            return session;
        }

        /// <summary>The tap on the 2D view's cell (index, height).</summary>
        private static string EditorCell(int index, int height)
        {
            // Cells are 100 apart per index and 90 per height, from 100 and 450: cell (2, 1) gives
            // "tap 300 540" and (4, 2) gives "tap 500 630".
            return "tap " + (100 + 100 * index) + " " + (450 + 90 * height);
        }

        /// <summary>Focuses the 2D view and selects the cell.</summary>
        private static Session Focus2D(this Session session, int index, int height)
        {
            // The tap is sent twice because, as ClickFocusesThenSelects checks, the first tap on
            // an unfocused 2D view only gives it the input and the second selects; once focused, a
            // single tap selects.
            session.Type(EditorCell(index, height), EditorCell(index, height));
            return session;
        }

        private static TileData TileAt(int index, int height, int layer = 0)
        {
            // Layer defaults to 0, so the checks on layer 1 pass it explicitly.
            return LevelEditorController.Instance.GetTileDataWithPosition(new Position(index, height, layer));
        }

        private static Position[] EditorSelection()
        {
            // Sorting by index, then height lets assertions compare against a fixed array whatever
            // the selection order, e.g. taps on (3, 1) then (1, 1) come back as (1, 1), (3, 1).
            return Level2DEditorController.Instance.SelectedTiles.Select(t => t.position).OrderBy(p => p.index).ThenBy(p => p.height).ToArray();
        }

        private static Camera EditorCamera2D
        {
            // Looked up by path on every read, so each assertion sees the camera's current
            // position and size.
            get { return Session.Find("2D Editor/2D Camera").GetComponent<Camera>(); }
        }

        public static void EditorOpens()
        {
            string shown = Editor().Show();
            Assert.StartsWith("scene 5 LevelEditor", shown);
            Assert.Contains(EditorPanel + "/Palette/2D Basic(Clone)/Index(Clone): \"1\"", shown);
            Assert.Contains(EditorPanel + "/Palette/2D Checkpoint(Clone)/Caption: \"Check\"", shown);
            Assert.Contains(PropertyRows + "/Type/Value: \"Empty\"", shown);
            Assert.Contains(EditorPanel + "/Info: \"Name: \nSpline Name: null\nEnvironment name: \nLayer: 0\nLength: 0\nSelection: (0, 1, 0)\nPickups: 0\n\"", shown);
            // Opening the editor alone leaves the key profile file under persistentDataPath; the
            // rebinding scenarios read and change that profile.
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "SaveFiles/Profile/profile.json.bytes")));
        }

        public static void ClickFocusesThenSelects()
        {
            Session session = Editor();
            // Return before any view has the input places nothing: the selection stays at its
            // default (0, 1, 0), that cell stays Empty, and the tap that follows only moves the
            // input to the 2D view.
            session.Type("key Return", EditorCell(2, 1));
            Assert.Equal(SelectedModule.Editor2D, LevelEditorInputManager.Instance.SelectedModule);
            Assert.Equal(new Position(0, 1, 0), Level2DEditorController.Instance.LastSelectedPosition);
            Assert.Equal(TileType.Empty, TileAt(0, 1).type);
            // With the 2D view holding the input, one tap is enough to select.
            session.Type(EditorCell(2, 1));
            Assert.Equal(new Position(2, 1, 0), Level2DEditorController.Instance.LastSelectedPosition);
            // This tap moves the input from the 2D view to the 3D view.
            session.Type("tap 200 300");
            Assert.Equal(SelectedModule.Editor3D, LevelEditorInputManager.Instance.SelectedModule);
        }

        public static void SelectionShowsInTheInfo()
        {
            // From (1, 1), one step right and one up gives (2, 2); Length stays 0 since nothing
            // was placed.
            string shown = Editor().Focus2D(1, 1).Type("key RightArrow", "key UpArrow", "show");
            Assert.Contains("Length: 0\nSelection: (2, 2, 0)\n", shown);
        }

        public static void PlaceDeleteAndChangeLayer()
        {
            Session session = Editor().Focus2D(1, 1);
            // The palette click chooses Start and Return places it at (1, 1); Alpha5 then chooses
            // Spike by number and Return places it at (2, 1).
            session.Type("click Palette/2D Start(Clone)", "key Return", EditorCell(2, 1), "key Alpha5", "key Return");
            Assert.Equal(TileType.Start, TileAt(1, 1).type);
            Assert.Equal(TileType.Spike, TileAt(2, 1).type);
            Assert.Contains(PropertyRows + "/Type/Value: \"Spike\"", session.Show());
            session.Type("key Delete");
            Assert.Equal(TileType.Empty, TileAt(2, 1).type);
            // PageUp moves to layer 1 and two frames pass before the tap; Spike is still chosen,
            // so Return places it on layer 1 while layer 0 keeps its Start.
            string shown = session.Type("key PageUp", "frames 2", EditorCell(1, 1), "key Return", "show");
            Assert.Contains(EditorPanel + "/Layer: \"1\"", shown);
            Assert.Equal(TileType.Spike, TileAt(1, 1, 1).type);
            Assert.Equal(TileType.Start, TileAt(1, 1).type);
        }

        public static void EditTileProperties()
        {
            Session session = Editor().Focus2D(1, 1);
            // Each row edit writes to the tile just placed at the selected cell, so the order is
            // tap, number, Return, then the row; the State option 0 reads back as Left and the
            // Pickup option 2 as Point.
            session.Type("key Alpha9", "key Return", "type Checkpoint/Value 7", EditorCell(2, 1), "key Alpha8", "key Return", "type Growth/Value 3",
                EditorCell(3, 1), "key Alpha7", "key Return", "choose Moving/State 0", EditorCell(4, 1), "key Alpha1", "key Return", "choose Pickup/Value 2");
            Assert.Equal(7, TileAt(1, 1).checkpointData.checkpointValue);
            Assert.Equal(3, TileAt(2, 1).growingTileData.growHeight);
            Assert.Equal(MovingTileState.Left, TileAt(3, 1).movingTileData.state);
            Assert.Equal(PickupType.Point, TileAt(4, 1).pickupData.type);
            // Selecting (2, 1) again refills the rows from the stored tile, and the growing tile's
            // caption in the scene shows its height as well.
            string shown = session.Type(EditorCell(2, 1), "show");
            Assert.Contains(PropertyRows + "/Growth/Value: [3]", shown);
            Assert.Contains("Dynamic Tiles/2D VerticalGrowing(Clone)/Caption: \"3\"", shown);
            Assert.Contains(PropertyRows + "/Checkpoint/Value: [7]", session.Type(EditorCell(1, 1), "show"));
            // The property rows alternate their background colours: rows 0 and 2 match and row 1
            // differs.
            Transform rows = Object.FindObjectOfType<PropertyWindow>().GetComponent<ScrollRect>().content;
            Assert.NotEqual(rows.GetChild(0).GetComponent<Image>().color, rows.GetChild(1).GetComponent<Image>().color);
            Assert.Equal(rows.GetChild(0).GetComponent<Image>().color, rows.GetChild(2).GetComponent<Image>().color);
        }

        public static void CopyCutPasteUndoRedo()
        {
            Session session = Editor().Focus2D(1, 1);
            // Spike goes to (1, 1) and Start to (2, 1); each copy is pasted at the selected cell,
            // so (1, 1) copied onto (4, 1) gives a Spike and (2, 1) onto (5, 1) gives a Start.
            session.Type("key Alpha5", "key Return", EditorCell(2, 1), "key Alpha3", "key Return",
                EditorCell(1, 1), "key C", EditorCell(4, 1), "key V", EditorCell(2, 1), "key C", EditorCell(5, 1), "key V");
            Assert.Equal(TileType.Spike, TileAt(4, 1).type);
            Assert.Equal(TileType.Start, TileAt(5, 1).type);
            session.Type(EditorCell(1, 1), "key X", EditorCell(6, 1), "key V");
            Assert.Equal(TileType.Empty, TileAt(1, 1).type);
            Assert.Equal(TileType.Spike, TileAt(6, 1).type);
            // Undo runs newest first: the first Z takes back the paste at (6, 1), the second
            // restores the cut Spike at (1, 1), and Y redoes the cut; the paste at (5, 1) is
            // untouched throughout.
            session.Type("key Z", "frames 3");
            Assert.Equal(TileType.Empty, TileAt(6, 1).type);
            session.Type("key Z", "frames 3");
            Assert.Equal(TileType.Spike, TileAt(1, 1).type);
            session.Type("key Y", "frames 3");
            Assert.Equal(TileType.Empty, TileAt(1, 1).type);
            Assert.Equal(TileType.Start, TileAt(5, 1).type);
        }

        public static void RebindAKey()
        {
            Session session = Editor();
            // K opens the key editor; the first shortcut row is clicked twice, then P is pressed,
            // with waits between, which binds P to the first action,
            // CreateTileToSelectedPositions.
            session.Type("key K", "wait 1", "click EditKeysPopup/List/Shortcut(Clone)", "click EditKeysPopup/List/Shortcut(Clone)", "wait 1", "key P", "wait 1");
            Assert.Contains("Action: \"CreateTileToSelectedPositions\"\nCanvas/LevelEditor/EditKeysPopup/List/Shortcut(Clone)/Keys: \"P\"", session.Show());
            session.Type("click EditKeysPopup/Close", "wait 1");
            // With the popup closed, P places the default Basic tile, and the profile's first
            // entry holds P as its only key.
            session.Focus2D(1, 1).Type("key P", "key Return");
            Assert.Equal(TileType.Basic, TileAt(1, 1).type);
            Assert.Equal(new[] { KeyCode.P }, ProfileManager.Instance.profile.userActionsWithKeys[0].keyCodeCombination.keyCodes);
        }

        public static void RebindingKeptThenReset()
        {
            Session session = Editor();
            // Runs in the same data folder after RebindAKey, so the key editor opens with the
            // saved P binding.
            Assert.Contains("Keys: \"P\"", session.Type("key K", "wait 1", "show"));
            // Reset brings the action back to Return, seen on reopening the popup.
            string shown = session.Type("click EditKeysPopup/Reset", "wait 1", "key K", "wait 1", "show");
            Assert.Contains("Action: \"CreateTileToSelectedPositions\"\nCanvas/LevelEditor/EditKeysPopup/List/Shortcut(Clone)/Keys: \"Return\"", shown);
        }

        public static void ArrangeTheViews()
        {
            Session session = Editor().Focus2D(1, 1);
            // After Keypad6 pans and KeypadPlus zooms the 2D camera, the tap that used to hit (1,
            // 1) selects (3, 1).
            session.Type("key Keypad6", "key KeypadPlus", EditorCell(1, 1));
            Assert.Equal(new Vector3(768, 108, -10), EditorCamera2D.transform.position);
            Assert.Equal(186, EditorCamera2D.orthographicSize);
            Assert.Equal(new Position(3, 1, 0), Level2DEditorController.Instance.LastSelectedPosition);
            // Keypad5 puts the 2D camera back 100 units, from x 768 to 668; F5, the aspect choice
            // and F6 change the layout, moving the 2D viewport's rect to y ≈ 0.651.
            session.Type("key Keypad5", "key F5", "choose Aspect 1", "key F6");
            Assert.Equal(new Vector3(668, 108, -10), EditorCamera2D.transform.position);
            Assert.Equal(0.6511891f, EditorCamera2D.rect.y, 4);
            Camera camera3D = Object.FindObjectOfType<CameraController>().gameCamera;
            Rect view3D = camera3D.rect;
            // The 3D view keeps a 4:3 shape in pixels: width = screen height × rect height × 4 / 3
            // ÷ screen width; on 1920×1080 a rect height of 0.5 gives 1080 × 0.5 / 3 × 4 ÷ 1920 =
            // 0.375.
            Assert.Equal(Screen.height * view3D.height / 3 * 4 / Screen.width, view3D.width, 4);
            // The 3D view's camera zooms, moves and drags with the right button while its view has the input, and the 2D one stays.
            session.Type("tap 200 300", "key KeypadPlus", "hold Keypad6", "wait 1", "release Keypad6");
            Assert.Equal(58, camera3D.fieldOfView);
            Assert.Equal(new Vector3(406, 4, -12), camera3D.transform.position);
            Assert.Equal(new Vector3(668, 108, -10), EditorCamera2D.transform.position);
            session.Type("hold Mouse1", "tap 300 300", "frames 5", "release Mouse1");
            // Dragging with the right button shifts the 3D camera from x 406 to about 404, within
            // a tolerance of 1.
            Assert.Equal(404, camera3D.transform.position.x, 1);
            session.Type("key Keypad5");
            // Keypad5 with the 3D view holding the input resets only the 3D camera.
            Assert.Equal(new Vector3(6, 4, -12), camera3D.transform.position);
            // After F1 the Zoom In tooltip names its key, the View tab leaves Edit Tools out of
            // the dump, and Theme option 1 is Jungle.
            string shown = session.Type("key F1", "click Toolbar/View", "key Return", "choose Theme 1", "frames 2", "show");
            Assert.Contains(EditorPanel + "/View Tools/Zoom In/Tooltip(Clone)/Keys: \"KeypadPlus\"", shown);
            Assert.DoesNotContain("Edit Tools", shown);
            Assert.Equal(ThemeId.Jungle, LevelEditorController.Instance.ThemeID);
        }

        public static void ScreenshotOnF12()
        {
            Editor().Type("key F12");
            // Single requires exactly one file under Screenshots; its name ends with the
            // resolution and its first four bytes are the start of the PNG signature.
            string png = Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Screenshots")).Single();
            Assert.EndsWith(" 1920x1080.png", png);
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(png).Take(4));
        }

        public static void KeysRaiseActionsInTheirModules()
        {
            Session session = Editor().Focus2D(1, 1);
            session.Type("key KeypadPlus");
            // The scroll axis is set directly and a frame is run so it is read; with one
            // KeypadPlus and this scroll the 2D camera's size reaches 156.
            Input.SetAxis("Mouse ScrollWheel", 1);
            session.Frames(1);
            Assert.Equal(156, EditorCamera2D.orthographicSize);
            // A tap at (1700, 600) gives the control panel the input; there the same zoom key and
            // scroll leave the 2D camera at 156.
            session.Type("tap 1700 600", "key KeypadPlus");
            Input.SetAxis("Mouse ScrollWheel", 1);
            session.Frames(1);
            Assert.Equal(SelectedModule.ControlPanel, LevelEditorInputManager.Instance.SelectedModule);
            Assert.Equal(156, EditorCamera2D.orthographicSize);
            // Placing still works from the control panel and uses the selection (1, 1) kept from
            // the 2D view.
            session.Type("key Alpha9", "key Return");
            Assert.Equal(TileType.Checkpoint, TileAt(1, 1).type);
            // Back in the 2D view, Return held with LeftControl does not place, so (2, 1) stays
            // Empty.
            session.Focus2D(2, 1).Type("key Alpha8", "hold LeftControl", "key Return", "release LeftControl");
            Assert.Equal(TileType.Empty, TileAt(2, 1).type);
        }

        public static void SelectionAddsRectanglesAndArrows()
        {
            Session session = Editor().Focus2D(1, 1);
            // The Ctrl press is itself a free select under the pointer, and a free select of a selected cell takes it out.
            session.Type("hold LeftControl");
            // The pointer rests on (1, 1), the only selected cell, so the Ctrl press empties the
            // selection.
            Assert.Empty(EditorSelection());
            // With Ctrl held, (3, 1) is added, (2, 1) is added and then removed by its second tap,
            // and (1, 1) is added back.
            session.Type(EditorCell(3, 1), EditorCell(2, 1), EditorCell(2, 1), EditorCell(1, 1), "release LeftControl");
            Assert.Equal(new[] { new Position(1, 1), new Position(3, 1) }, EditorSelection());
            // Shift spans from the last selected cell (1, 1) to (4, 2): 4 indexes × 2 heights = 8
            // cells, which already hold (1, 1) and (3, 1).
            session.Type("hold LeftShift", EditorCell(4, 2));
            Assert.Equal(8, EditorSelection().Length);
            // A second Shift tap replaces the last rectangle.
            session.Type(EditorCell(2, 2), "release LeftShift");
            // The rectangle (1, 1)–(2, 2) gives 4 cells, plus the earlier (3, 1), 5 in all.
            Assert.Equal(new[] { new Position(1, 1), new Position(1, 2), new Position(2, 1), new Position(2, 2), new Position(3, 1) }, EditorSelection());
            // Ctrl with RightArrow moves the last cell (2, 2) to (3, 2) and keeps the others.
            session.Type("hold LeftControl", "key RightArrow", "release LeftControl");
            Assert.Equal(new[] { new Position(1, 1), new Position(1, 2), new Position(2, 1), new Position(3, 1), new Position(3, 2) }, EditorSelection());
            // A plain arrow drops the rest and selects the single cell one step left of (3, 2).
            session.Type("key LeftArrow");
            Assert.Equal(new[] { new Position(2, 2) }, EditorSelection());
        }

        public static void PlaceAndDeleteUndoneAndRedone()
        {
            Session session = Editor().Focus2D(1, 1);
            // Return fills all four cells of (1, 1)–(2, 2) with Basic; the next tap narrows the
            // selection to (2, 2) before Delete.
            session.Type("hold LeftShift", EditorCell(2, 2), "release LeftShift", "key Return", EditorCell(2, 2), "key Delete");
            Assert.Equal(new[] { TileType.Basic, TileType.Basic, TileType.Basic, TileType.Empty }, new[] { TileAt(1, 1).type, TileAt(1, 2).type, TileAt(2, 1).type, TileAt(2, 2).type });
            session.Type("key Z", "frames 3");
            Assert.Equal(TileType.Basic, TileAt(2, 2).type);
            // The second Z takes back the whole four-cell placement in one step.
            session.Type("key Z", "frames 3");
            Assert.Equal(TileType.Empty, TileAt(1, 1).type);
            session.Type("key Y", "frames 3", "key Y", "frames 3");
            Assert.Equal(TileType.Basic, TileAt(1, 1).type);
            Assert.Equal(TileType.Empty, TileAt(2, 2).type);
        }

        public static void ColumnsShiftAndDeleteOnTheirLayer()
        {
            Session session = Editor().Focus2D(1, 1);
            // Insert at (1, 1) opens an empty column there and shifts Start and Spike one index
            // right.
            session.Type("key Alpha3", "key Return", EditorCell(2, 1), "key Alpha5", "key Return", EditorCell(1, 1), "key Insert");
            Assert.Equal(new[] { TileType.Empty, TileType.Start, TileType.Spike }, new[] { TileAt(1, 1).type, TileAt(2, 1).type, TileAt(3, 1).type });
            session.Type("click Edit Tools/Shift Left");
            Assert.Equal(new[] { TileType.Start, TileType.Spike, TileType.Empty }, new[] { TileAt(1, 1).type, TileAt(2, 1).type, TileAt(3, 1).type });
            // On layer 1, Shift from (1, 0) to (1, 2) selects a column of three cells that Return
            // fills; Backspace clears that column on layer 1 only, so (1, 1) on layer 0 keeps its
            // Start.
            session.Type("key PageUp", "frames 2", EditorCell(1, 0), "hold LeftShift", EditorCell(1, 2), "release LeftShift", "key Return", EditorCell(1, 2), "key Backspace");
            Assert.Equal(new[] { TileType.Empty, TileType.Empty, TileType.Empty }, new[] { TileAt(1, 0, 1).type, TileAt(1, 1, 1).type, TileAt(1, 2, 1).type });
            Assert.Equal(TileType.Start, TileAt(1, 1).type);
        }

        public static void PasteTakesTheLatestCopy()
        {
            Session session = Editor().Focus2D(1, 1);
            session.Type("key V");
            Assert.Equal(TileType.Empty, TileAt(1, 1).type);
            // The rectangle (1, 1)–(2, 2) is pasted with (1, 1) landing on (5, 1), so offsets are
            // kept: Start at (5, 1), Spike at (6, 2), and the empty (1, 2) stays empty at (5, 2).
            session.Type("key Alpha3", "key Return", EditorCell(2, 2), "key Alpha5", "key Return", EditorCell(1, 1), "hold LeftShift", EditorCell(2, 2), "release LeftShift",
                "key C", EditorCell(5, 1), "key V");
            Assert.Equal(new[] { TileType.Start, TileType.Empty, TileType.Spike }, new[] { TileAt(5, 1).type, TileAt(5, 2).type, TileAt(6, 2).type });
            // Copying just (2, 2) replaces the earlier copy, so pasting on (5, 1) now puts a Spike
            // there.
            session.Type(EditorCell(2, 2), "key C", EditorCell(5, 1), "key V");
            Assert.Equal(TileType.Spike, TileAt(5, 1).type);
        }

        public static void PropertyRowsOnAMultiSelection()
        {
            Session session = Editor().Focus2D(1, 1);
            // Alpha2 places a tile with a Coin pickup and Alpha1 one without; the Ctrl press takes
            // (2, 1) out under the pointer, so the two taps leave both cells selected.
            session.Type("key Alpha2", "key Return", EditorCell(2, 1), "key Alpha1", "key Return", "hold LeftControl", EditorCell(1, 1), EditorCell(2, 1), "release LeftControl");
            // Selecting tiles with different pickups writes nothing back to them.
            Assert.Equal(PickupType.Coin, TileAt(1, 1).pickupData.type);
            Assert.Equal(PickupType.Empty, TileAt(2, 1).pickupData.type);
            session.Type("choose Pickup/Value 2");
            Assert.Equal(new[] { PickupType.Point, PickupType.Point }, new[] { TileAt(1, 1).pickupData.type, TileAt(2, 1).pickupData.type });
            // Return at (4, 1) places another growing tile, Alpha8 still being chosen; a negative
            // height typed in the shared row reaches both.
            session.Type(EditorCell(3, 1), "key Alpha8", "key Return", EditorCell(4, 1), "key Return", "hold LeftControl", EditorCell(3, 1), EditorCell(4, 1), "release LeftControl", "type Growth/Value -2");
            Assert.Equal(new[] { -2, -2 }, new[] { TileAt(3, 1).growingTileData.growHeight, TileAt(4, 1).growingTileData.growHeight });
        }

        /// <summary>The palette is built once when its panel opens again; the panes' splitters keep their layer order whichever starts first.</summary>
        public static void PaletteReopenedAndSplittersInAnyOrder()
        {
            Session session = Editor();
            GuiPanelManager.Instance.OpenPanel("Level Editor/Level Editor Controller Panel");
            session.Type("frames 2", "key Alpha2");
            // The reopened palette still has 9 entries, and Alpha2 marks an entry under 2D Basic
            // as chosen, with a Coin pickup.
            Assert.Equal(9, Session.Find(EditorPanel + "/Palette").transform.childCount);
            Assert.NotNull(Session.Find(EditorPanel + "/Palette/2D Basic(Clone)/Chosen"));
            Assert.Equal(PickupType.Coin, LevelEditorMainGuiController.Instance.selected.pickupData.type);

            var viewports = new GameObject("Panes", typeof(RectTransform), typeof(ViewPortController)).GetComponent<ViewPortController>();
            viewports.transform.SetParent(Session.Find("Canvas").transform, false);
            // The splitters are added in the order layer 1, then layer 0.
            foreach (int layer in new[] { 1, 0 })
            {
                var splitter = new GameObject("Splitter", typeof(RectTransform), typeof(ViewPortScrollbar)).GetComponent<ViewPortScrollbar>();
                splitter.layer = layer;
                splitter.transform.SetParent(viewports.transform, false);
            }
            session.Frames(1);
            // After one frame the controller lists them by layer, 0 then 1.
            Assert.Equal(new[] { 0, 1 }, viewports.scrollbars.Select(e => e.scroller.layer));
        }

        /// <summary>Without a memory in the scene, the undo memory comes from its Resources prefab.</summary>
        public static void UndoMemoryFromItsPrefab()
        {
            Session session = Editor();
            // The factory is registered before the scene's memory is destroyed, so the editor can
            // build a new one from it.
            Resources.Register("Level Memory", () => new GameObject("Level Memory", typeof(LevelEditorMemory)));
            Object.Destroy(Object.FindObjectOfType<LevelEditorMemory>().gameObject);
            // Placing at (1, 1) and (2, 1) and undoing once works only with a memory in place.
            session.Focus2D(1, 1).Type("key Return", "key RightArrow", "key Return", "key Z", "frames 3");
            Assert.Equal(new[] { TileType.Basic, TileType.Empty }, new[] { TileAt(1, 1).type, TileAt(2, 1).type });
            // The memory built from the factory is parented to the editor controller.
            Assert.Same(LevelEditorController.Instance.transform, LevelEditorMemory.Instance.transform.parent);
        }
    }
}
