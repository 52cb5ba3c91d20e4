/*
 * Instantiates every playable character and every hand and hat accessory up front, under this
 * object. Each instance sits inside a container prefab, and the instances are kept in dictionaries
 * keyed by their id. The Load methods fill those dictionaries and the Get methods return the
 * stored objects by id. A Load method therefore has to run once before the matching Get. A second
 * call throws on the duplicate keys, and a Get for an id that was never loaded throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;

public class Preloader : MonoBehaviour
{
    public GameObject characterContainerPrefab;

    public GameObject accessoryContainerPrefab;

    static Preloader inst;
    /// <summary>
    /// Returns the instance set in Awake, or searches the scene for one if it is accessed before
    /// Awake has run.
    /// </summary>
    public static Preloader Instance
    {
        get
        {
            if (inst == null)
            {
                inst = FindObjectOfType<Preloader>();
            }

            return inst;
        }
    }

    private void Awake()
    {
        inst = this;
    }


    Dictionary<HandId, GameObject> handContainers = new Dictionary<HandId, GameObject>();
    Dictionary<HandId, GameObject> handTransformer = new Dictionary<HandId, GameObject>();
    Dictionary<HandId, GameObject> handObjectLefts = new Dictionary<HandId, GameObject>();
    Dictionary<HandId, GameObject> handObjectRights = new Dictionary<HandId, GameObject>();
    /// <summary>
    /// Every hand entry gets a container even without prefabs. The left or right object is stored
    /// as null when the entry has no prefab for that side, so callers of GetHand must handle null.
    /// </summary>
    public void LoadHands()
    {
        foreach (var item in AccesoriesDatabase.Instance.handAccesoryEntries)
        {
            var entry = AccesoriesDatabase.Instance.GetHand(item.id);

            var container = Instantiate(accessoryContainerPrefab, transform, false);
            // The container prefab must have a first child carrying BoundingCalculator; it is
            // tagged with the accessory type.
            var transformer = container.transform.GetChild(0).gameObject;

            transformer.GetComponent<BoundingCalculator>().accType = AccesoryType.Hand;

            handContainers.Add(item.id, container);
            handTransformer.Add(item.id, transformer);

            if (entry.PrefabLeftHand != null)
            {
                var leftHand = Instantiate(entry.PrefabLeftHand, transformer.transform);
                handObjectLefts.Add(item.id, leftHand);
            }
            else
            {
                handObjectLefts.Add(item.id, null);
            }

            if (entry.PrefabRightHand != null)
            {
                var rightHand = Instantiate(entry.PrefabRightHand, transformer.transform);
                handObjectRights.Add(item.id, rightHand);
            }
            else
            {
                handObjectRights.Add(item.id, null);
            }
        }
    }
    public void GetHand(HandId id, out GameObject container, out GameObject transformer, out GameObject left, out GameObject right)
    {
        container = handContainers[id];
        transformer = handTransformer[id];
        left = handObjectLefts[id];
        right = handObjectRights[id];
    }

    Dictionary<HatId, GameObject> hatObjects = new Dictionary<HatId, GameObject>();
    Dictionary<HatId, GameObject> hatContainers = new Dictionary<HatId, GameObject>();
    Dictionary<HatId, GameObject> hatTransformers = new Dictionary<HatId, GameObject>();
    /// <summary>
    /// Only hats with a prefab are stored, so GetHat throws KeyNotFoundException for a hat without
    /// one.
    /// </summary>
    public void LoadHats()
    {
        foreach (var item in AccesoriesDatabase.Instance.hatAccesoryEntries)
        {
            var entry = AccesoriesDatabase.Instance.GetHat(item.id);

            if (entry.Prefab != null)
            {
                var container = Instantiate(accessoryContainerPrefab, transform, false);
                var transformer = container.transform.GetChild(0).gameObject;
                transformer.GetComponent<BoundingCalculator>().accType = AccesoryType.Hat;

                var obj = Instantiate(entry.Prefab, transformer.transform);
                hatObjects.Add(entry.id, obj);
                hatContainers.Add(entry.id, container);
                hatTransformers.Add(entry.id, transformer);
            }
        }
    }
    public void GetHat(HatId id, out GameObject container, out GameObject hatObject, out GameObject transformer)
    {
        container = hatContainers[id];
        hatObject = hatObjects[id];
        transformer = hatTransformers[id];
    }

    Dictionary<CharacterId, GameObject> characters = new Dictionary<CharacterId, GameObject>();
    Dictionary<CharacterId, GameObject> containers = new Dictionary<CharacterId, GameObject>();

    public void LoadCharacters()
    {
        // The key comes from the prefab's MovableAccessories component, so every ball prefab must
        // carry one. Two prefabs with the same character id make Add throw.
        foreach (var item in PrefabDatabase.Instance.GetAllBallPrefab())
        {
            var container = Instantiate(characterContainerPrefab, transform, false);
            var blob = Instantiate(item.gameObject, container.transform);

            var id = item.GetComponent<MovableAccessories>().thisCharacter;

            containers.Add(id, container);
            characters.Add(id, blob);
        }
    }
    public void GetCharacter(CharacterId id, out GameObject container, out GameObject blob)
    {
        container = containers[id];
        blob = characters[id];
    }
}
