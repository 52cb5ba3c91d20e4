/*
 * On each character prefab: which character it is, the spots its hat, face and hands attach to,
 * the accessories it wears, and the colour parts for customisation. The statics hold the hat and
 * hand currently chosen in the customisation screen.
 *
 * Start puts the character's saved hat and hands (or, for a try-on in the customisation screen,
 * the chosen ones) on their spots, on the character's layer and in its body colour. Each beat
 * Triggered kicks the movable ones to a random offset, from which they spring back; the Ball
 * turns move off when it dies and moves them itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovableAccessories : MonoBehaviour
{
    public static HatId hatAccesorySelected;
    public static HandId handAccesorySelected;

    public CharacterId thisCharacter;
    public Accessories headSpot;
    public Accessories faceSpot;
    public Accessories handLeftSpot;
    public Accessories handRightSpot;
    [HideInInspector] public List<Accessories> accessoriesList = new List<Accessories>();
    public List<ColorWithFloat> colorWithFloatList = new List<ColorWithFloat>();
    [HideInInspector] public bool move = true;
    [HideInInspector] public bool isSpawnNeededForCharCustomizationSelection;

    public void Start()
    {
        HatId hatId = HatId.None;
        HandId handId = HandId.None;
        if (isSpawnNeededForCharCustomizationSelection)
        {
            hatId = hatAccesorySelected;
            handId = handAccesorySelected;
        }
        else if (SaveManager.Instance.HasOwnedCharacter(thisCharacter))
        {
            GameSaveData.CharacterSave save = SaveManager.Instance.GetCharacter(thisCharacter);
            hatId = save.hatAccesory.hatId;
            handId = save.handAccesory.handId;
        }

        AccesoriesDatabase.HandAccesoryPrefabEntry hand = AccesoriesDatabase.Instance.GetHand(handId);
        Spawn(headSpot, AccesoriesDatabase.Instance.GetHat(hatId).Prefab);
        Spawn(handLeftSpot, hand.PrefabLeftHand);
        Spawn(handRightSpot, hand.PrefabRightHand);

        accessoriesList = new List<Accessories> { headSpot, faceSpot, handLeftSpot, handRightSpot };
    }

    private void Spawn(Accessories spot, GameObject prefab)
    {
        if (spot.instancedObject != null)
        {
            Destroy(spot.instancedObject);
        }

        spot.Prefab = prefab;
        spot.instancedObject = null;
        if (prefab == null)
        {
            return;
        }

        spot.instancedObject = Instantiate(prefab, spot.Spot.transform);
        WorldMapController.SetLayerRecursive(spot.instancedObject, gameObject.layer);
        spot.origPos = spot.instancedObject.transform.localPosition;
        spot.newPos = spot.origPos;
        spot.accHelper = spot.instancedObject.GetComponent<AccessoryColorHelper>();
        spot.accHelper.Colorize(colorWithFloatList[0].color);
    }

    public void Triggered()
    {
        if (!move)
        {
            return;
        }

        foreach (Accessories acc in accessoriesList)
        {
            if (acc.movable && acc.instancedObject != null)
            {
                acc.newPos = acc.origPos + new Vector3(Random.Range(acc.XRange.x, acc.XRange.y), Random.Range(acc.YRange.x, acc.YRange.y), Random.Range(acc.ZRange.x, acc.ZRange.y));
                acc._springSpeed = Random.Range(acc.springSpeed.x, acc.springSpeed.y);
                acc.instancedObject.transform.localPosition = acc.newPos;
            }
        }
    }

    private void Update()
    {
        if (!move)
        {
            return;
        }

        // Only an accessory still away from its rest position is moved, so once the beats stop
        // the Ball's own animations have them to themselves.
        foreach (Accessories acc in accessoriesList)
        {
            if (acc.instancedObject != null && acc.newPos != acc.origPos)
            {
                acc.newPos = Vector3.Lerp(acc.newPos, acc.origPos, acc._springSpeed * Time.deltaTime);
                acc.instancedObject.transform.localPosition = acc.newPos;
            }
        }
    }
}
