/*
 * Holds the asset tables set in the inspector (balls, music, pickups, themes, tiles and level
 * packs) and answers lookups from them. Awake registers this component as the shared instance and
 * copies the ball, pickup and theme arrays into dictionaries keyed by id, so lookups depend on
 * Awake or the Instance getter having run first. Ball and theme lookups fall back to the first
 * array entry when an id is unknown, while pickup lookups return null. The tile prefab
 * dictionaries are rebuilt whenever the LOD level changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabDatabase : MonoBehaviour {
	
	[System.Serializable]
	public struct MusicPrefabEntry {
		public MusicType musicType; //type that is stored in save file
		public MusicType sampleType; //only used if theres a sample soundType
		public string name;
		public string description;
		public GameObject prefab;

		public MusicUnlock unlock;

		public int unlockedByPack;
		
		/// <summary>
		/// Tracks with the Default unlock are always available; for any other unlock kind the
		/// answer comes from whether the save data records this entry's musicType, not its
		/// sampleType.
		/// </summary>
		internal bool IsUnlocked () {
			return unlock == MusicUnlock.Default || SaveManager.Instance.HasMusic (musicType);
		}
	}
	
	[System.Serializable]
	public class ColorEntry {
		public ColorId type;
		public Color color;
	}

	
	[System.Serializable]
	public class TutorialAnimEntry {
		public int section;
		public GameObject anim;
	}
	

	
	[System.Serializable]
	public struct BallPrefabEntry {

		public CharacterId id;
		public Ball prefab;
		public Rarity rarity;
		public bool ifUsing;

		public List<BallUnlokcedBy> unlockedBy;
	}

	[System.Serializable]
	public struct BallUnlokcedBy
	{
		public UnlockType type;
		public int coinValue;

	}

	[System.Serializable]
	public struct PickupEntry {
		public PickupType type;
		public Pickup prefab;
	}

	public enum MusicUnlock {
		Default = 0,
		LevelPackCompleteion = 2
	}
	
	
	Dictionary<CharacterId, Ball> ballPrefabs = new Dictionary<CharacterId, Ball>();
	Dictionary<PickupType, Pickup> pickupPrefabs = new Dictionary<PickupType, Pickup>();
	Dictionary<ThemeId, ThemeData> themes = new Dictionary<ThemeId, ThemeData>();
	
	public BallPrefabEntry[] ballPrefabEntries;
	public List<MusicPrefabEntry> musicList;
	public PickupEntry[] pickupPrefabEntries;
	public ThemeData[] themeEntries;
	
	public TilePrefabData tilePrefabsData;
	
	public LevelPackData[] levelPacks;

	
	public Tile emptyTile;
	public Checkpoint checkpointPrefab;
	public SpikeGlow spikeGlowPrefab;
	public SpikeGlow ceilingSpikeGlowPrefab;

	private static PrefabDatabase instance;
	/// <summary>
	/// Looks for an instance in the scene first; if there is none, it clones the "Prefab Database"
	/// resource and keeps the clone across scene loads, and the clone's own Awake then registers it
	/// and fills its dictionaries.
	/// </summary>
	public static PrefabDatabase Instance {
		get {
			if (instance == null)
			{
				instance = FindObjectOfType<PrefabDatabase>();
			}

			if (instance == null)
			{
				instance = Resources.Load<PrefabDatabase>("Prefab Database");
				instance = Instantiate(instance);
				DontDestroyOnLoad(instance);
			}
			return instance;
		}
	}

	public Ball GetBallPrefab (int id) {
		return GetBallPrefab ((CharacterId)id);
	}

    /// <summary>
    /// An id missing from the dictionary, or mapped to a null prefab, falls back to the first
    /// entry's prefab, so ballPrefabEntries must hold at least one entry.
    /// </summary>
    public Ball GetBallPrefab(CharacterId id)
    {
        Ball ballPrefab = null;
        ballPrefabs.TryGetValue(id, out ballPrefab);
        if (ballPrefab == null)
        {
            ballPrefab = ballPrefabEntries[0].prefab;
        }
        return ballPrefab;
    }

    /// <summary>
    /// Keeps the array order and includes only entries flagged ifUsing.
    /// </summary>
    public List<Ball> GetAllBallPrefab() 
    {
        var balls = new List<Ball>();
        for (var i = 0; i < ballPrefabEntries.Length; ++i)
        {
            if (ballPrefabEntries[i].ifUsing)
            {
                balls.Add(ballPrefabEntries[i].prefab);
            }
        }

        return balls;
    }

    /// <summary>
    /// Scans the array rather than the dictionary and returns the first entry with a matching id,
    /// or entry 0 when none matches.
    /// </summary>
    public BallPrefabEntry GetBallPrefabEntry(CharacterId id)
    {
        var ballPrefabEntry = ballPrefabEntries[0];

        foreach (var ballPrEntry in ballPrefabEntries)
        {
            if (ballPrEntry.id == id)
            {
                return ballPrEntry;
            }
        }
        return ballPrefabEntry;
    }
	
	/// <summary>
	/// TryGetValue leaves pickup null for a type with no entry, so callers get null back and must
	/// check for it.
	/// </summary>
	public Pickup GetPickupPrefab (PickupType type) {
		Pickup pickup = null;
		pickupPrefabs.TryGetValue (type, out pickup);
		return pickup;
	}
	
	public ThemeData GetThemeForId (ThemeId themeId) {
		ThemeData data = null;
		themes.TryGetValue (themeId, out data);
        if (data == null)
        {
            data = themeEntries[0];
        }
		return data;
	}

	/// <summary>
	/// level is zero-based: a pack with 10 level resources has level 9 as its last.
	/// </summary>
	public bool IsLastLevelOfPack(int pack, int level)
	{
		return levelPacks[pack].levelResources.Length-1 == level;
	}

	void Awake () {
		instance = this;
		PopulateDictionaries ();
	}

	/// <summary>
	/// The tile dictionaries are built for one LOD level, so they are rebuilt right after the level
	/// changes.
	/// </summary>
	public void SetLodLevel (int lodLevel) {
		tilePrefabsData.SetLodLevel (lodLevel);
		tilePrefabsData.PopulateDictionaries ();
	}
	
	/// <summary>
	/// When two entries share an id, the first one in the array wins and later ones are skipped. A
	/// repeated call adds nothing for keys already present. The tile data is reset to LOD 0 on
	/// every call.
	/// </summary>
	public void PopulateDictionaries () {
		for (int i = 0; i < ballPrefabEntries.Length; i++) {
			if (!ballPrefabs.ContainsKey (ballPrefabEntries [i].id)) {
				ballPrefabs.Add (ballPrefabEntries [i].id, ballPrefabEntries [i].prefab);
			}
		}
		for (int i = 0; i < pickupPrefabEntries.Length; i++) {
			if (!pickupPrefabs.ContainsKey (pickupPrefabEntries [i].type)) {
				pickupPrefabs.Add (pickupPrefabEntries [i].type, pickupPrefabEntries [i].prefab);
			}
		}
		for (int i = 0; i < themeEntries.Length; i++) {
			if (!themes.ContainsKey (themeEntries [i].theme)) {
				themes.Add (themeEntries [i].theme, themeEntries [i]);
			}
		}
		tilePrefabsData.SetLodLevel (0);
		tilePrefabsData.PopulateDictionaries ();
	}
}
