/*
 * Places the items of debugItemList evenly on a circle around centerPoint. Each item gets its own
 * copy of itemParentPrefab, is pushed rSelectorRadius behind it and is turned by its share of 360
 * degrees.
 */
using System.Collections.Generic;
using UnityEngine;
using ALLETOR.GuiManager;

public class Rotataion3DBasePanel : GiuPanel

{
    [SerializeField] public float rSelectorRadius = 500;
    [SerializeField] public Transform centerPoint;
    [SerializeField] public GameObject itemParentPrefab;
    [SerializeField] public List<GameObject> debugItemList;

    protected virtual void Awake()
    {
        Initialize();
    }

    private void Initialize()
    {
        Init();
        // For example, 4 items gives 90 degrees, so they sit at 0, 90, 180 and 270 degrees. An
        // empty list gives Infinity but the loop never runs.
        var degreeBetween = 360f / debugItemList.Count;
        for (int i = 0; i < debugItemList.Count; i++)
        {
            var itemParent = GameObject.Instantiate(itemParentPrefab);
            itemParent.transform.SetParent(itemParentPrefab.transform.parent);
            itemParent.transform.position = centerPoint.position;
            itemParent.transform.localRotation = centerPoint.localRotation;
            debugItemList[i].transform.SetParent(itemParent.transform);
            // The offset is set before the parent is rotated, so turning the parent swings the
            // item around centerPoint.
            debugItemList[i].transform.localPosition = new Vector3(0, 0, -rSelectorRadius);
            itemParent.transform.Rotate(Vector3.up, degreeBetween * i);
        }
        // The template is hidden only after all copies are made, so the copies stay active.
        itemParentPrefab.SetActive(false);
    }
}
