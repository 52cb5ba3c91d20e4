/*
 * Edits the checkpoint value of the selected tile through a text field. The value is committed
 * when editing ends, and only whole numbers are accepted. Only the single SelectedTile changes,
 * not every selected tile.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckPointValueProperty : PropertyWindowElement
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
        if(SelectedTile == null)
        {
            return;
        }
        int i = 0;
        // Input "12" stores 12; "1.5" or letters fail to parse, so the failure is logged and the
        // stored value stays.
        if (int.TryParse(val, out i))
        {
            SelectedTile.checkpointData.checkpointValue = i;
        }
        else
        {
            Logger.Log("Bad input on GroSizeProperty", Color.red);
        }
    }

    public override void OnSelectionChange(Tile tile)
    {
        base.OnSelectionChange(tile);

        if (SelectedTile == null)
        {
            return;
        }

        // Refreshes the field with the stored value each time the selection changes.
        tileState.text = SelectedTile.checkpointData.checkpointValue.ToString();
    }
}
