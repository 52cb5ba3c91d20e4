/*
 * Keeps the 2D level editor's tile selection and turns editor actions into selection changes,
 * clipboard operations and tile edits. OnEditorActionActivated reads the pointer cell, or the last
 * selected cell moved by an arrow action, and sends it to Select or QuadraticSelect. Both work on
 * the selected-tile list and the last selected position held in the private data struct, then
 * raise onChangeSelectionEvent. Copy, cut, paste, create, delete and insert pass that state on to
 * LevelEditorController. Start runs Init first and waits two frames before subscribing to editor
 * and input events, so input cannot arrive before the data lists exist.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class Level2DEditorController : MonoBehaviour
{
    #region Fields

    public LevelEditorCameraMover cameraMover;

    public GameObject levelRoot;
    /// <summary>
    /// Set in Awake; the Instance getter searches the scene only if it is read before that or after
    /// the object is gone.
    /// </summary>
    private static Level2DEditorController instance;
    /// <summary>
    /// This is a struct stored in a field, so data.Init() and assignments such as
    /// data.lastSelectedPosition = ... change it in place; copying it into a local variable first
    /// would change only the copy.
    /// </summary>
    private Level2DEditorData data;
    #endregion

    #region Properties
    public static Level2DEditorController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Level2DEditorController>();
            }
            
            return instance;
        }
    }

    /// <summary>
    /// The tile template that CreateTileToSelectedPositions places at every selected position; Init
    /// resets it to an Empty tile.
    /// </summary>
    public TileData GhostTileType
    {
        get => data.ghostTile;
        set => data.ghostTile = value;
    }

    public Position LastSelectedPosition => data.lastSelectedPosition;
    /// <summary>
    /// Returns the live list, not a copy, and its entries are clones made in
    /// AddTileToSelectedTileList, not the tiles in the level.
    /// </summary>
    public LinkedList<TileData> SelectedTiles => data.selectedTileList;
    #endregion

    #region PublicMethods

    public void CreateTileToSelectedPositions()
    {
        LevelEditorController.Instance.CreateTiles(data.selectedTileList, data.ghostTile);
    }

    /// <summary>
    /// deleteColumn is passed straight to LevelEditorController; CutSelectedItems calls this with
    /// the default false.
    /// </summary>
    public void RemoveTileSelectedItems(bool deleteColumn = false)
    {
        LevelEditorController.Instance.DeleteTiles(data.selectedTileList, deleteColumn);
    }

    /// <summary>
    /// Only the column index of the last selected position is used; its height and layer are
    /// ignored.
    /// </summary>
    public void Insert(int insertValue)
    {
        LevelEditorController.Instance.Insert(data.lastSelectedPosition.index, insertValue);
    }
    #endregion

    #region HelperMethods

    /// <summary>
    /// Selected Tiles minimum Position
    /// </summary>
    /// <returns>Minimum Position of the Selected Tiles</returns>
    private Position GetSelectedTilesMinPosition()
    {
        // An empty selection gives (0,0,0) with layer 0, not the current layer, so paste offsets
        // computed from it start at the origin.
        if (data.selectedTileList.Count < 1)
        {
            return new Position(0, 0, 0);
        }

        // Seeds the minimum with the first tile so that no sentinel value is needed.
        int x = data.selectedTileList.First.Value.position.index;
        int y = data.selectedTileList.First.Value.position.height;

        foreach (TileData tileData in data.selectedTileList)
        {
            if (tileData.position.index < x)
            {
                x = tileData.position.index;
            }

            if (tileData.position.height < y)
            {
                y = tileData.position.height;
            }
        }

        // x and y are minimised on their own, so the result is the bounding-box corner and may not
        // be a selected tile: tiles at (3,5) and (6,2) give (3,2).
        return new Position(x, y, LevelEditorController.Instance.ActualLayer);
    }

    /// <summary>
    /// Selected Tiles maximum Position
    /// </summary>
    /// <returns>Maximum Position of the Selected Tiles</returns>
    private Position GetSelectedTilesMaxPosition()
    {
        if (data.selectedTileList.Count < 1)
        {
            return new Position(0, 0, 0);
        }

        int x = data.selectedTileList.First.Value.position.index;
        int y = data.selectedTileList.First.Value.position.height;
        
        foreach (TileData tileData in data.selectedTileList)
        {
            if (tileData.position.index > x)
            {
                x = tileData.position.index;
            }

            if (tileData.position.height > y)
            {
                y = tileData.position.height;
            }
        }

        // Bounding-box corner as in the minimum version: tiles at (3,5) and (6,2) give (6,5).
        return new Position(x, y, LevelEditorController.Instance.ActualLayer);
    }
    
    private Position GetPointerPosition()
    {
        //Calculate world position to screen position
        Vector3 pos = LevelEditorInputManager.GetPointerPositionInScreen(levelRoot.transform, cameraMover.myCamera);

        // Rounds to the nearest column: with a column width of 100, a pointer x of 130 gives
        // round(1.3) = 1.
        int x = (int) Mathf.Round(pos.x / data.defaultColumnWidth);
        // Height is shifted up by one row: with a row height of 100, a pointer y of 40 gives
        // round(140 / 100) = 1, so the row at world y 0 is height 1, which matches
        // Level2DEditorGUI drawing height h at tileHeight * (h - 1).
        int y = (int) Mathf.Round((pos.y + data.defaultColumnHeight) / data.defaultColumnHeight);
        return new Position(x, y, LevelEditorController.Instance.ActualLayer);
    }

    /// <summary>
    /// Steps one cell from the last selected position, not from the pointer; any action other than
    /// the four move actions leaves the position unchanged.
    /// </summary>
    private Position SelectNextPosition(LevelEditorActionType actionType)
    {
        Position diff = new Position(0, 0, 0);
        
        if (actionType == LevelEditorActionType.LastSelectionMoveUp)
        {
            diff = new Position(0, 1, 0);
        }
        else if (actionType == LevelEditorActionType.LastSelectionMoveDown)
        {
            diff = new Position(0, -1, 0);
        }
        else if (actionType == LevelEditorActionType.LastSelectionMoveLeft)
        {
            diff = new Position(-1, 0, 0);
        }
        else if (actionType == LevelEditorActionType.LastSelectionMoveRight)
        {
            diff = new Position(1, 0, 0);
        }

        // For example, a last selection of (2,3) with LastSelectionMoveLeft becomes (1,3).
        return diff + data.lastSelectedPosition;
    }

    private void ClearSelectedTileList()
    {
        data.selectedTileList.Clear();
    }
    #endregion

    #region EventHandlers

    /// <summary>
    /// Action handler for the 2D editor. While the free-select action is held, each action toggles
    /// the cell without clearing the selection. While the quadratic-select action is held, the
    /// rectangle grows from the last selection. Otherwise a Select action or an arrow action
    /// replaces the selection with a single cell.
    /// </summary>
    private void OnEditorActionActivated(LevelEditorActionType actionType)
    {
        if (LevelEditorInputManager.Instance.SelectedModule != SelectedModule.Editor2D)
        {
            return;
        }
        // The first action after switching modules is ignored, because the last selected module
        // still differs from the current one at that point.
        if (LevelEditorInputManager.Instance.LastSelectedModule != LevelEditorInputManager.Instance.SelectedModule)
        {
            return;
        }
        
        bool arrowPressed = actionType == LevelEditorActionType.LastSelectionMoveUp;
        arrowPressed = arrowPressed || actionType == LevelEditorActionType.LastSelectionMoveDown;
        arrowPressed = arrowPressed || actionType == LevelEditorActionType.LastSelectionMoveLeft;
        arrowPressed = arrowPressed || actionType == LevelEditorActionType.LastSelectionMoveRight;
        
        // The pointer cell is read for every action, then replaced by the arrow target when one of
        // the four move actions fired.
        Position position = GetPointerPosition();

        if (arrowPressed)
        {
            position = SelectNextPosition(actionType);
        }

        if (LevelEditorInputManager.Instance.ActiveAction(LevelEditorActionType.FreeSelectStart))
        {
            Select(position, false);
        }
        else if (LevelEditorInputManager.Instance.ActiveAction(LevelEditorActionType.QuadraticSelectStart))
        {
            QuadraticSelect(position);
        } 
        else if (actionType == LevelEditorActionType.Select | arrowPressed)
        {
            Select(position);
        }
    }
    
    private void OnEditorActionDeactivated(LevelEditorActionType actionType)
    {
    }
    #endregion

    #region Handling selection & Extension 

    /// <summary>
    /// The entry point for selecting a single cell. Negative coordinates only raise
    /// onInvalidSelection; for example, moving down from height 0 to -1 leaves the selection
    /// unchanged.
    /// </summary>
    private void Select(Position selectedPosition, bool firstSelect = true)
    {
        if (selectedPosition.index < 0 || selectedPosition.height < 0)
        {
            onInvalidSelection(selectedPosition);
            return;
        }
        
        // Forgetting the previous rectangle makes this cell the new anchor, so a later
        // QuadraticSelect builds its rectangle from here without removing the cells selected now.
        data.quadraticLastSelectedPositions.Clear();
        data.lastSelectedPosition = selectedPosition;
        SelectTileDataWithPosition(data.lastSelectedPosition, firstSelect);
        onChangeSelectionEvent(this.GetTileWithPosition(data.lastSelectedPosition));
    }

    /// <summary>
    /// Selects the rectangle between the anchor (the last selected position, which this method does
    /// not move) and the given cell. Anchor (2,1) and cell (4,3) cover columns 2 to 4 and heights 1
    /// to 3, which is 9 cells. Calling it again as the pointer moves replaces the previous
    /// rectangle instead of adding to it.
    /// </summary>
    private void QuadraticSelect(Position selectedPosition)
    {
        Position startPos = data.lastSelectedPosition;
        Position endPos = selectedPosition;

        LinkedList<Position> quadraticSelectedPositions = new LinkedList<Position>();

        //We could surely use some matrix methods...
        var minPosition = new Position(Mathf.Min(startPos.index, endPos.index),
            Mathf.Min(startPos.height, endPos.height), 0);
        var maxPosition = new Position(Mathf.Max(startPos.index, endPos.index),
            Mathf.Max(startPos.height, endPos.height), 0);

        // Removes the cells that the previous call of this method added, so a rectangle that
        // shrinks drops them; cells selected before the drag began are not in that list and stay
        // selected.
        DeselectTileWithPositions(data.quadraticLastSelectedPositions);
        
        for (int i = minPosition.index; i <= maxPosition.index; ++i)
        {
            for (int j = minPosition.height; j <= maxPosition.height; ++j)
            {
                // Cells that are already selected are skipped, so the remembered list holds only
                // the cells this rectangle added, and the toggle in SelectTileDataWithPosition
                // cannot deselect them.
                if (!data.selectedTileList.Contains(this.GetTileDataWithPosition(new Position(i, j, endPos.layer))))
                {
                    quadraticSelectedPositions.AddLast(new Position(i, j, endPos.layer));
                }
            }
        }

        SelectTileWithPositions(quadraticSelectedPositions);
        // Kept so that the next call, or Select, knows which cells belong to the current
        // rectangle.
        data.quadraticLastSelectedPositions = quadraticSelectedPositions;
        onChangeSelectionEvent(this.GetTileWithPosition(data.lastSelectedPosition));
    }
    
    private void SelectTileWithPositions(LinkedList<Position> positions)
    {
        foreach (var position in positions)
        {
            SelectTileDataWithPosition(position, false);
        }
    }

    private void DeselectTileWithPositions(LinkedList<Position> positions)
    {
        foreach (var position in positions)
        {
            RemoveSelectedTileListWithPosition(position);
        }
    }
    
    /// <summary>
    /// Toggles one cell: with firstSelect set, the list is cleared first, so the cell is always
    /// added; without it, a cell that is already selected is removed instead. Negative coordinates
    /// raise onInvalidSelection and change nothing.
    /// </summary>
    private void SelectTileDataWithPosition(Position position, bool firstSelect)
    {
        TileData selectedTileData = this.GetTileDataWithPosition(position);

        if (position.index < 0 || position.height < 0)
        {
            onInvalidSelection(position);
            return;
        }
        
        if (firstSelect)
        {
            ClearSelectedTileList();
        }

        // Tests membership through the list's equality check against the level's tile data,
        // although the list holds clones.
        if (data.selectedTileList.Contains(selectedTileData))
        {
            RemoveSelectedTileListWithPosition(position);
            return;
        }

        AddTileToSelectedTileList(selectedTileData);
    }

    /// <summary>
    /// remove Tile from SelectedTileList
    /// </summary>
    private void RemoveSelectedTileListWithPosition(Position position)
    {
        RemoveTileToSelectedTileList(GetTileDataWithPosition(position));
    }

    private void AddTileToSelectedTileList(TileData tileData)
    {
        if (data.selectedTileList.Contains(tileData))
        {
            return;
        }
        
        // Stores a clone, so later changes to the level tile do not change the selected entry.
        data.selectedTileList.AddLast(tileData.CreateClone());
    }
    
    private void RemoveTileToSelectedTileList(TileData tileData)
    {
        data.selectedTileList.Remove(tileData);
    }
    #endregion

    #region WorldDataMethods
    private Tile GetTileWithPosition(Position position)
    {
        return LevelEditorController.Instance.GetTileWithPosition(position);
    }

    private Tile GetTile2DWithPosition(Position position)
    {
        return LevelEditorController.Instance.GetTileWithPosition(position);
    }

    private TileData GetTileDataWithPosition(Position position)
    {
        return LevelEditorController.Instance.GetTileDataWithPosition(position);
    }
    #endregion

    #region Cut && Copy && Paste 

    /// <summary>
    /// Copies the selection to the clipboard with positions made relative to its bounding-box
    /// minimum and the layer set to 0. For example, tiles at (3,2) and (5,4) are stored at (0,0)
    /// and (2,2).
    /// </summary>
    public void CopySelectedItems()
    {
        Position firstPosition = GetSelectedTilesMinPosition();
        Position lastPosition = GetSelectedTilesMaxPosition();
        
        LevelData levelData = new LevelData();

        // Create a cutaway bounded by items.
        levelData.tiles = new SparseMatrixTileData();
        foreach (var tileData in data.selectedTileList)
        {
            var copyTiledata = tileData.CreateClone();
            
            copyTiledata.position = new Position(copyTiledata.position.index - firstPosition.index,
                copyTiledata.position.height - firstPosition.height, 0);
            // Indexed by the relative position, so two selected tiles on the same index and height
            // in different layers would share one slot.
            levelData.tiles[copyTiledata.position.index, copyTiledata.position.height, 0] = copyTiledata;
        }

        LevelEditorController.Instance.SaveLevelDataToClipboard(levelData);
    }

    public void CutSelectedItems()
    {
        // Copy must run before the delete, because the copy reads the selected tiles.
        CopySelectedItems();
        RemoveTileSelectedItems();
    }

    /// <summary>
    /// Pastes the clipboard with its relative origin at the last selected position, on the current
    /// layer. For example, clipboard cells (0,0) and (2,2) pasted at (4,1) become (4,1) and (6,3).
    /// Nothing happens if the clipboard returns null.
    /// </summary>
    public void PasteCutawayItems()
    {
        LevelData levelData = LevelEditorController.Instance.LoadLevelDataInClipboard();

        if (levelData == null)
        {
            return;
        }

        Position levelPosition = data.lastSelectedPosition;

        var newTileList = new LinkedList<TileData>();
        foreach (TileData tile in levelData.tiles)
        {
            var newTileData = tile.CreateClone();
            newTileData.position = new Position(newTileData.position.index + levelPosition.index,
                newTileData.position.height + levelPosition.height,
                LevelEditorController.Instance.ActualLayer);
            newTileList.AddLast(newTileData);
        }

        LevelEditorController.Instance.CreateTiles(newTileList);
    }

    #endregion
    
    #region MonoBehaviourMethods

    private void Awake()
    {
        instance = this;
    }
    
    // Use this for initialization
    private IEnumerator Start()
    {
        // Init must run before the events are subscribed, because the handlers read the data lists
        // that Init creates.
        Init();
        // Waits two frames before subscribing to the other controllers' events.
        yield return null;
        yield return null;
        
        LevelEditorController.Instance.onLevelEditorOpenedEvent += OnLevelEditorOpenedEvent;
        LevelEditorController.Instance.onLevelLoadedEvent += OnLevelLoadedEvent;
        Debug.Log("2D editor subscription");
        LevelEditorInputManager.Instance.onEditorActionActivated += OnEditorActionActivated;
        LevelEditorInputManager.Instance.onEditorActionDeactivated += OnEditorActionDeactivated;
        LevelEditorController.Instance.onChangedLevelEditorData += OnChangedLevelEditorData;
    }

    /// <summary>
    /// Removes the handlers added in Start, so the other controllers do not call a destroyed
    /// object.
    /// </summary>
    private void OnDestroy()
    {
        LevelEditorController.Instance.onLevelEditorOpenedEvent -= OnLevelEditorOpenedEvent;
        LevelEditorController.Instance.onLevelLoadedEvent -= OnLevelLoadedEvent;
        LevelEditorInputManager.Instance.onEditorActionActivated -= OnEditorActionActivated;
        LevelEditorInputManager.Instance.onEditorActionDeactivated -= OnEditorActionDeactivated;
        LevelEditorController.Instance.onChangedLevelEditorData -= OnChangedLevelEditorData;
    }

    private void OnLevelEditorOpenedEvent()
    {
        Init();
    }

    private void OnLevelLoadedEvent(Level level)
    {
        Init();
    }

    /// <summary>
    /// Any editor data change re-raises the selection event for the current cell, which makes
    /// listeners such as Level2DEditorGUI redraw.
    /// </summary>
    private void OnChangedLevelEditorData(LevelEditorController.LevelEditorData editorData)
    {
        onChangeSelectionEvent(this.GetTileWithPosition(data.lastSelectedPosition));
    }
    #endregion
    
    /// <summary>
    /// Resets all selection state, then selects cell (0,1) on the current layer as a fresh first
    /// selection, which also raises onChangeSelectionEvent.
    /// </summary>
    private void Init()
    {
        data.Init();
        
        Select(new Position(0, 1, LevelEditorController.Instance.ActualLayer), true);
    }

    /// <summary>
    /// Initialised with empty lambdas, so they can be invoked without null checks even when nothing
    /// has subscribed.
    /// </summary>
    public Action<Tile> onChangeSelectionEvent = (a) => { };
    public Action<Position> onInvalidSelection = (a) => { };

    /// <summary>
    /// Holds all of the editor's mutable selection state; Init must run before any list in it is
    /// used.
    /// </summary>
    [Serializable]
    private struct Level2DEditorData
    {
        public LinkedList<TileData> selectedTileList;
        /// <summary>
        /// The cells added by the most recent quadratic selection; Select clears them to start a
        /// new anchor.
        /// </summary>
        public LinkedList<Position> quadraticLastSelectedPositions;
        public TileData ghostTile;
        public Position lastSelectedPosition;
        /// <summary>
        /// The tile width and height copied from Prefab2DDatabase by Init; they convert pointer
        /// world coordinates into cell coordinates.
        /// </summary>
        public float defaultColumnWidth;
        public float defaultColumnHeight;
        
        public void Init()
        {
            selectedTileList = new LinkedList<TileData>();
            ghostTile = new TileData(0, 0, 0, TileType.Empty);
            quadraticLastSelectedPositions = new LinkedList<Position>();
            defaultColumnWidth = Prefab2DDatabase.Instance.tileWidth;
            defaultColumnHeight = Prefab2DDatabase.Instance.tileHeight;
            lastSelectedPosition = new Position(0, 1, 0);
        }
    }
}
