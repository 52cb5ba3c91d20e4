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
        var degreeBetween = 360f / debugItemList.Count;
        for (int i = 0; i < debugItemList.Count; i++)
        {
            var Item = GameObject.Instantiate(itemParentPrefab);
            Item.transform.SetParent(itemParentPrefab.transform.parent);
            Item.transform.position = centerPoint.position;
            Item.transform.localRotation = centerPoint.localRotation;
            debugItemList[i].transform.SetParent(Item.transform);
            debugItemList[i].transform.localPosition = new Vector3(0, 0, -rSelectorRadius);
            Item.transform.Rotate(Vector3.up, degreeBetween * i);
        }
        itemParentPrefab.gameObject.SetActive(false);
    }
}
