/*
 * Shows only the property editors that apply to the selected tile's type. Start scans the scroll
 * view's content children once and maps each TileType to the elements that list it. It also gives
 * those elements alternating background colours. On each selection change every element is
 * deactivated and hidden. Then the elements for the new type are activated, given the tile and
 * shown. A null tile, or one without data, counts as TileType.Empty.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;
public class PropertyWindow : MonoBehaviour
{

    public Color color1, color2;


    //Deactivated all components of property window, just activate for associated types
    Dictionary<TileType, List<PropertyWindowElement>> activeGameObjectForType = new Dictionary<TileType, List<PropertyWindowElement>>();
    private void Start()
    {
        Transform content = GetComponent<ScrollRect>().content.transform;
        // Matched by the removal in OnDestroy.
        Level2DEditorController.Instance.onChangeSelectionEvent += SelectionChange;
        int row = 0;
        foreach (Transform child in content)
        {

            //Add transforms into a dictionary, associate a type with a transform.
            PropertyWindowElement element = child.gameObject.GetComponent<PropertyWindowElement>();
            if (element == null)
            {

                Logger.Log("Child object does not have PropertyWindowElement component.");
                continue;
            }
            // An element listing several types is added under each of them, so one element can
            // appear in many lists.
            for (int i = 0; i < element.activeForTypes.Count; i++)
            {
                if (!activeGameObjectForType.ContainsKey(element.activeForTypes[i]))
                {
                    activeGameObjectForType[element.activeForTypes[i]] = new List<PropertyWindowElement>();
                }
                activeGameObjectForType[element.activeForTypes[i]].Add(element);

                // The colour follows the row, so neighbouring rows alternate.
                element.GetComponent<Image>().color = row %2 == 0 ? color1 : color2;

            }
            row++;

        }
    }

    private void OnDestroy()
    {
        Level2DEditorController.Instance.onChangeSelectionEvent -= SelectionChange;
    }

    private void SelectionChange(Tile tile)
    {
        TileType type = TileType.Empty;

        if (tile != null && tile.data != null)
        {
            type = tile.data.type;
        }

        // Hiding everything first means an element listed under both the old and the new type is
        // deactivated and then activated again.
        DeselectAll();

        if (!activeGameObjectForType.ContainsKey(type))
        {
            // An empty list is stored for an unknown type, so the lookups below never miss a key.
            activeGameObjectForType[type] = new List<PropertyWindowElement>();
        }
        for (int i = 0; i < activeGameObjectForType[type].Count; i++)
        {
            // OnActivate subscribes the element during this same event call, and the running
            // invocation list does not include it, so the direct OnSelectionChange call below is
            // what shows the current tile.
            activeGameObjectForType[type][i].OnActivate();
            activeGameObjectForType[type][i].OnSelectionChange(tile);
            activeGameObjectForType[type][i].gameObject.SetActive(true);
        }
    }

    //Dectivete Everithing
    private void DeselectAll()
    {
        foreach (KeyValuePair<TileType, List<PropertyWindowElement>> pair in activeGameObjectForType)
        {
            foreach (var item in pair.Value)
            {
                item.OnDeactivate();
                item.gameObject.SetActive(false);
            }
        }
    }

}
