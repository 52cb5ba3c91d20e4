/*
 * Two dropdowns edit a moving tile's current state and original state, both filled with the names
 * of MovingTileState. A choice writes to the single SelectedTile. A selection change moves both
 * dropdowns to that tile's stored states.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HorizontalMoveProperty : PropertyWindowElement
{

    //Visual State Components
    [SerializeField]
    Dropdown tileState;
    [SerializeField]
    Dropdown originalState;

    protected override void Awake()
    {
        base.Awake();
        // An option's index is cast straight back to MovingTileState, so this only holds while the
        // enum values run 0, 1, 2 in declaration order.
        List<string> options = new List<string>(System.Enum.GetNames(typeof(MovingTileState)));
        tileState.ClearOptions();
        tileState.AddOptions(options);
        tileState.onValueChanged.AddListener(OnStateValueChange);

        originalState.ClearOptions();
        originalState.AddOptions(options);
        originalState.onValueChanged.AddListener(OnOriginalStateValueChange);

    }


    void OnStateValueChange(int val)
    {
        if(SelectedTile == null)
        {
            return;
        }
        // Only SelectedTile changes, not the other selected tiles.
        SelectedTile.movingTileData.state = (MovingTileState)val;
    }

    void OnOriginalStateValueChange(int val)
    {
        if (SelectedTile == null)
        {
            return;
        }
        SelectedTile.movingTileData.originalState = (MovingTileState)val;
    }

    public override void OnSelectionChange(Tile tile)
    {
        base.OnSelectionChange(tile);

        if (SelectedTile == null)
        {
            return;
        }

        // Assigning value raises onValueChanged, which writes the same state back to SelectedTile.
        tileState.value = (int)SelectedTile.movingTileData.state;
        originalState.value = (int)SelectedTile.movingTileData.originalState;


    }
}
