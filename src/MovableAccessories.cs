using System;
using System.Collections.Generic;
using UnityEngine;

/*
 * On each character prefab: which character it is, the spots its hat, face and hands attach to,
 * the accessories it wears, and the colour parts for customisation. The statics hold the hat and
 * hand currently chosen in the customisation screen.
 */
public class MovableAccessories : MonoBehaviour
{
    public static HatId hatAccesorySelected;
    public static HandId handAccesorySelected;

    public CharacterId thisCharacter;
    public Accessories headSpot;
    public Accessories faceSpot;
    public Accessories handLeftSpot;
    public Accessories handRightSpot;
    public List<Accessories> accessoriesList = new List<Accessories>();
    public List<ColorWithFloat> colorWithFloatList = new List<ColorWithFloat>();
    [HideInInspector] public bool move;
    [HideInInspector] public bool isSpawnNeededForCharCustomizationSelection;

    public void Start()
    {
        throw new NotImplementedException();
    }

    public void Triggered()
    {
        throw new NotImplementedException();
    }
}
