/*
 * Draws the 2D editor's selection by placing a pooled marker object on each selected tile. A
 * selection-change event only sets a flag, and a coroutine started in Start rebuilds all markers
 * at most once per frame when the flag is set. Rebuilding despawns every current marker back to
 * the LeanPool pool, then spawns one per entry in Level2DEditorController.SelectedTiles. Editor
 * data changes also update the editor indicator of the tiles under the selection. Invalid
 * selections show a warning.
 */
using System.Collections;
using System.Collections.Generic;
using Lean;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.Serialization;

public class Level2DEditorGUI : MonoBehaviour
{
    #region Fields

    [SerializeField] private GameObject prefabForSelection;
    private List<ActiveSelectionObject> currentlyActive;

    [SerializeField] private GameObject parent;

    [SerializeField, HideInInspector] private float tileWidth = 0;
    [SerializeField, HideInInspector] private float tileHeight = 0;
    /// <summary>
    /// Set by selection events and cleared after each rebuild, so several events in one frame cause
    /// a single rebuild.
    /// </summary>
    private bool needSelectionRefresh = false;
    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        Level2DEditorController.Instance.onChangeSelectionEvent += OnSelectionChange;
        Level2DEditorController.Instance.onInvalidSelection += OnInvalidSelection;
        // Subscribes in Awake; the controller's Instance getter finds it in the scene if it has
        // not run Awake yet.
        LevelEditorController.Instance.onChangedLevelEditorData += this.OnEditorDataChange;
        
        parent = Level2DEditorController.Instance.levelRoot;
        // The tile size is read once here and used to convert tile coordinates into marker
        // positions.
        tileWidth = Prefab2DDatabase.Instance.tileWidth;
        tileHeight = Prefab2DDatabase.Instance.tileHeight;
        currentlyActive = new List<ActiveSelectionObject>();
    }

    private void Start()
    {
        StartCoroutine(RefreshSelectionRoutine());
    }
    #endregion

    #region Eventhandler

    private void OnEditorDataChange(LevelEditorController.LevelEditorData data)
    {
        foreach (var selectedTileData in Level2DEditorController.Instance.SelectedTiles)
        {
            // Looks up the level's tile at each selected position, since the selected entries are
            // clones; positions with no tile are skipped.
            Tile tile = LevelEditorController.Instance.GetTileWithPosition(selectedTileData.position);
            if (tile != null)
            {
                tile.UpdateEditorIndicator();
            }
        }
    }

    /// <summary>
    /// handle invalid selection
    /// </summary>
    private void OnInvalidSelection(Position obj)
    {
        LevelEditorMainGuiController.Instance.ShowWarning("Invalid selection");
    }
    #endregion

    #region MonoBehaviour

    IEnumerator RefreshSelectionRoutine()
    {
        // Runs for the lifetime of this component and checks the flag once per frame.
        while (true)
        {
            if (needSelectionRefresh)
            {
                RefreshSelection();
                needSelectionRefresh = false;
            }

            yield return null;
        }
    }
    #endregion

    #region Others

    private void ClearSelection()
    {
        foreach (var selection in currentlyActive)
        {
            LeanPool.Despawn(selection.activeObject);
        }

        // Every marker has just been returned to the pool, so the list is emptied to match.
        currentlyActive.Clear();
    }

    private void RefreshSelection()
    {
        ClearSelection();

        // Stops after clearing, so an empty or missing selection leaves no markers.
        if (Level2DEditorController.Instance.SelectedTiles == null)
        {
            return;
        }

        var current = Level2DEditorController.Instance.SelectedTiles.First;
        if (current == null)
        {
            return;
        }

        GameObject selectionObject;

        do
        {
            var data = current.Value;

            // Cell (index, height) maps to world (tileWidth * index, tileHeight * (height - 1)),
            // which matches the one-row shift in the controller's pointer mapping. For example,
            // with 100-unit tiles, cell (2,1) is drawn at (200,0).
            selectionObject = LeanPool.Spawn(this.prefabForSelection,
                new Vector3(this.tileWidth * data.position.index,
                    this.tileHeight * (data.position.height - 1), 0),
                Quaternion.identity,
                this.parent.transform);
            // Pooled objects may be returned inactive, so each marker is activated explicitly.
            selectionObject.SetActive(true);
            ActiveSelectionObject activeSelectionObject = new ActiveSelectionObject();
            activeSelectionObject.activeObject = selectionObject;
            currentlyActive.Add(activeSelectionObject);
            current = current.Next;
        } while (current != null);
    }

    private void OnSelectionChange(Tile tile)
    {
        needSelectionRefresh = true;
    }

    private class ActiveSelectionObject
    {
        public GameObject activeObject;
    }
    #endregion
}
