/*
 * Base for one row of the property window. PropertyWindow activates an element when it applies to
 * the selected type, and the element then listens to selection changes until it is deactivated.
 * Subclasses override OnSelectionChange, call the base first, then read SelectedTile. The base
 * fetches SelectedTile from the editor controller using the tile's position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public abstract class PropertyWindowElement : MonoBehaviour
{

    /// <summary>
    /// Tile types this row is shown for; PropertyWindow reads it once in Start.
    /// </summary>
    public List<TileType> activeForTypes;
    [SerializeField]
    Text nameText;
    TileData selectedTileData;
    protected Tile selectTile;
    protected TileData SelectedTile
    {
        get
        {
            return selectedTileData;
        }
    }


    public virtual void OnActivate()
    {
        Level2DEditorController.Instance.onChangeSelectionEvent += OnSelectionChange;
    }

    protected virtual void OnDataChange(LevelEditorController.LevelEditorData obj)
    {
        OnSelectionChange(selectTile);
    }


    public virtual void OnDeactivate()
    {
        Level2DEditorController.Instance.onChangeSelectionEvent -= OnSelectionChange;
    }

    protected virtual void Awake()
    {
        if (nameText != null)
        {
            // The label takes the GameObject's name, so renaming the object in the scene renames
            // the row.
            nameText.text = gameObject.name;
        }
    }

    public virtual void OnSelectionChange(Tile tile)
    {
        selectTile = tile;
        if(tile != null)
        {
            // SelectedTile is looked up by position in the controller's data rather than taken
            // from tile.data, and tile.data must not be null here.
            selectedTileData = LevelEditorController.Instance.GetTileDataWithPosition(tile.data.position);
            tile.UpdateEditorIndicator();
        }

    }
}
