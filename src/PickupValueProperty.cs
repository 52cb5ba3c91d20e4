/*
 * A dropdown of PickupType names sets the pickup type of every selected tile. On a selection
 * change it shows the selected tile's type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PickupValueProperty : PropertyWindowElement
{

    //Visual State Components
    [SerializeField]
    Dropdown pickups;

    protected override void Awake()
    {
        base.Awake();
        // The index is cast back to PickupType, so the enum values must run 0, 1, 2 in declaration
        // order.
        List<string> options = new List<string>(System.Enum.GetNames(typeof(PickupType)));
        pickups.ClearOptions();
        pickups.AddOptions(options);
        pickups.onValueChanged.AddListener(OnStateValueChange);
    }


    void OnStateValueChange(int val)
    {
        if (SelectedTile == null)
        {
            return;
        }

        foreach (var item in Level2DEditorController.Instance.SelectedTiles)
        {
            // A failure on one tile, such as a position with no tile, is swallowed and the loop
            // goes on to the next.
            try
            {
                Tile tile = LevelEditorController.Instance.GetTileWithPosition(item.position);
                tile.data.pickupData.type = (PickupType)val;
                tile.UpdateEditorIndicator();
            }
            catch (System.Exception)
            {

            }

        }
    }

    public override void OnSelectionChange(Tile tile)
    {
        base.OnSelectionChange(tile);

        if (SelectedTile == null)
        {
            return;
        }
        // Shows the type stored on the tile picked by the selection change, without writing it to
        // the other selected tiles.
        pickups.onValueChanged.RemoveListener(OnStateValueChange);
        pickups.value = (int)SelectedTile.pickupData.type;
        pickups.onValueChanged.AddListener(OnStateValueChange);
    }
}
