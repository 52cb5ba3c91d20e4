/*
 * Edits the grow height of every selected tile at once from one text field. The value is committed
 * when editing ends. The field shows the value of the tile passed in by the selection change.
 */
using UnityEngine;
using UnityEngine.UI;

public class GrowSizeProperty : PropertyWindowElement
{

    //Visual State Components
    [SerializeField]
    InputField tileState;

    protected override void Awake()
    {
        base.Awake();
        tileState.text = "";
        tileState.onEndEdit.AddListener(OnStateValueChange);
    }


    void OnStateValueChange(string val)
    {
        // SelectedTile only guards that something is selected; the write goes to every position in
        // SelectedTiles.
        if (SelectedTile == null)
        {
            return;
        }
        int i = 0;
        if (int.TryParse(val, out i))
        {
            foreach (var item in Level2DEditorController.Instance.SelectedTiles)
            {
                // Each selected entry is looked up by position, and positions with no tile are
                // skipped.
                Tile tile = LevelEditorController.Instance.GetTileWithPosition(item.position);

                if(tile != null)
                {
                    tile.data.growingTileData.growHeight = i;
                    // Refreshes the tile's editor indicator so the new height shows at once.
                    tile.UpdateEditorIndicator();
                }
            }
        }
        else
        {
            Logger.Log("Bad input on GroSizeProperty", Color.red);
        }
    }

    public override void OnSelectionChange(Tile tile)
    {
        base.OnSelectionChange(tile);

        if (tile != null)
        {
            // Reads tile.data directly, not the controller copy in SelectedTile.
            tileState.text = tile.data.growingTileData.growHeight.ToString();
        }
        else
        {
            tileState.text = "null";
        }
    }
}
