/*
 * Holds per-character lists of GroupObject entries plus references to the prefab and accessory
 * databases, reachable through a lazily found instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlignmentDatabase : MonoBehaviour {
    public PrefabDatabase prefabDatabase;
    public AccesoriesDatabase accessoriesDatabase;
    public List<Entry> entryList;

    private static AlignmentDatabase instance;

    //Make this component like a singleton
    public static AlignmentDatabase Instance {
        get {

            if (null == instance) {
                instance = FindObjectOfType<AlignmentDatabase>();
            }

            if (null == instance) {
                // With no instance in the scene, loads the AlignmentDatabase prefab from Resources
                // and clones it; the clone's Awake also assigns instance.
                instance = Resources.Load<AlignmentDatabase>("AlignmentDatabase");
                instance = Instantiate(instance);
            }

            return instance;
        }
    }

    private void Awake() {
        instance = this;
    }







    [System.Serializable]
    // ReSharper disable once InconsistentNaming
    public class Entry 
    {
        [HideInInspector]
        public string name;
        public CharacterId id;
        public List<GroupObject> groupList;
    }



}
