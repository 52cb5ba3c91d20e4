/*
 * Shows the selected tile's type name, or the name of TileType.Empty when there is no tile data.
 */
using UnityEngine;
using UnityEngine.UI;
public class TypeProperty : PropertyWindowElement
{

    [SerializeField]
    Text typeText;

    protected override void Awake()
    {
        base.Awake();
    }

    public override void OnSelectionChange(Tile tile)
    {
        base.OnSelectionChange(tile);
        if(SelectedTile != null)
        {
            typeText.text = SelectedTile.type.ToString();
        }
        else
        {
            typeText.text = TileType.Empty.ToString();
        }
    }
}
