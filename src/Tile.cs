/*
 * The spawned view of a tile in the level (3D in game, 2D in the editor): it reacts to the ball
 * (pickup, fall, grow, bounce, checkpoint) and shows editor indicators. Initialize puts the tile's
 * pickup, checkpoint and spike glow on it from its data; tiles are pooled, so it first removes
 * those of the tile's former use and, in the game, its colour. The column under a tile is the
 * cylinder child, hanging down from the tile's top: one unit wide and high at scale one. Moves,
 * growth and the bounce last one beat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tile : MonoBehaviour
{
    public TileData data;
    public GameObject[] onlyInEditor;
    public BelowPlatformGlow belowPlatformGlow;
    public Transform cylinder;
    // The tile's height offset over the beat it is landed on (time 0 to 1).
    public AnimationCurve boingCurve;
    [HideInInspector] public bool single;
    // A prefab setting: the tile starts a column of its own rather than joining the one above.
    public bool beautifySeparator;
    [HideInInspector] public int beautifyColoumnHeight;
    [HideInInspector] public bool hiddenByBeautify;
    [HideInInspector] public Level.RuntimeSegment segment;
    [HideInInspector] public List<GameObject> stuffToDestroy = new List<GameObject>();

    private Level level;
    private Pickup pickup;
    private Checkpoint checkpoint;
    private SpikeGlow spikeGlow;
    private Vector2 cylinderSize;
    private Material uncolorizedMaterial;
    private Coroutine move;

    private float BeatLength
    {
        get { return GameController.Instance.beatController.Timeline.GetBeatLength(); }
    }

    public void Initialize(Level level, bool inEditor)
    {
        this.level = level;

        foreach (GameObject editorObject in onlyInEditor)
        {
            editorObject.SetActive(inEditor);
        }

        if (!inEditor)
        {
            Colorize(false);
        }

        SpawnPickup();

        if (checkpoint != null)
        {
            Destroy(checkpoint.gameObject);
        }
        checkpoint = data.type == TileType.Checkpoint ? Instantiate(PrefabDatabase.Instance.checkpointPrefab, transform, false) : null;

        if (spikeGlow != null)
        {
            Destroy(spikeGlow.gameObject);
        }
        spikeGlow = null;
        if (data.type == TileType.Spike)
        {
            spikeGlow = Instantiate(PrefabDatabase.Instance.spikeGlowPrefab, transform, false);
        }
        else if (data.type == TileType.CeilingSpike)
        {
            spikeGlow = Instantiate(PrefabDatabase.Instance.ceilingSpikeGlowPrefab, transform, false);
        }
        if (spikeGlow != null)
        {
            spikeGlow.Initialize(inEditor);
        }
    }

    /// <summary>
    /// Puts the tile back where and as it was built, for a restart: moves, growth and falls undone,
    /// not colorized.
    /// </summary>
    public void Revert(Level level)
    {
        StopAllCoroutines();
        move = null;

        Level.WorldCoords coords = level.GetWorldCoordsForPosition(data.position);
        transform.localPosition = coords.position;
        transform.localRotation = coords.rotation;
        transform.localScale = Vector3.one;
        SetCylinderSize(cylinderSize);
        Colorize(false);
    }

    /// <summary>
    /// A colorized tile shows its level theme's platform glow material instead of its own.
    /// </summary>
    public void Colorize(bool colorize)
    {
        Renderer platform = cylinder.GetComponent<Renderer>();
        if (uncolorizedMaterial == null)
        {
            uncolorizedMaterial = platform.sharedMaterial;
        }
        platform.sharedMaterial = colorize ? PrefabDatabase.Instance.GetThemeForId(level.Theme).platformGlow : uncolorizedMaterial;
    }

    public void DoPickup()
    {
        if (pickup != null)
        {
            pickup.DoPickup();
        }
    }

    public void ActivateCheckpoint()
    {
        checkpoint.Activate();
    }

    /// <summary>
    /// Moves a moving tile to offset columns from its own position (-1, 0 or 1).
    /// </summary>
    public void MoveTo(int offset)
    {
        Position target = data.position;
        target.index += offset;
        Level.WorldCoords coords = level.GetWorldCoordsForPosition(target);
        MoveOverBeat(coords.position, coords.rotation, cylinder.localScale.y);
    }

    /// <summary>
    /// Raises the tile by delta world units (lowers it when negative). When moveColumn is set the
    /// column goes with it (the tile sinks at least its column's height); otherwise the column's
    /// foot stays and the column stretches or shrinks.
    /// </summary>
    public void Grow(float delta, bool moveColumn)
    {
        float height = moveColumn ? cylinder.localScale.y : cylinder.localScale.y + delta;
        MoveOverBeat(transform.localPosition + Vector3.up * delta, transform.localRotation, height);
    }

    /// <summary>
    /// After delay seconds the tile falls under gravity until it is reverted.
    /// </summary>
    public void FallDown(float delay)
    {
        StartCoroutine(Fall(delay));
    }

    public void Boing()
    {
        StartCoroutine(BoingOverBeat());
    }

    /// <summary>
    /// Size of the column under the tile: x its width, y its height down from the tile's top.
    /// </summary>
    public void SetCylinderSize(Vector2 size)
    {
        cylinderSize = size;
        cylinder.localScale = new Vector3(size.x, size.y, size.x);
    }

    /// <summary>
    /// Shows the tile's pickup as its data now says and, on a growing tile, its grow height in the
    /// first Text of the editor-only objects.
    /// </summary>
    public void UpdateEditorIndicator()
    {
        SpawnPickup();

        if (data.type == TileType.VerticalGrowing)
        {
            foreach (GameObject editorObject in onlyInEditor)
            {
                Text text = editorObject.GetComponent<Text>();
                if (text != null)
                {
                    text.text = data.growingTileData.growHeight.ToString();
                    break;
                }
            }
        }
    }

    private void SpawnPickup()
    {
        if (pickup != null)
        {
            Destroy(pickup.gameObject);
        }
        pickup = null;

        // Pickup types without a prefab (Empty) get no pickup.
        Pickup prefab = level.TilePrefabProvider.GetPickupPrefab(data.pickupData.type);
        if (prefab != null)
        {
            pickup = Instantiate(prefab, transform, false);
        }
    }

    private void MoveOverBeat(Vector3 position, Quaternion rotation, float cylinderHeight)
    {
        if (move != null)
        {
            StopCoroutine(move);
        }
        move = StartCoroutine(Move(position, rotation, cylinderHeight));
    }

    private IEnumerator Move(Vector3 position, Quaternion rotation, float cylinderHeight)
    {
        Vector3 startPosition = transform.localPosition;
        Quaternion startRotation = transform.localRotation;
        Vector3 startScale = cylinder.localScale;
        Vector3 endScale = new Vector3(startScale.x, cylinderHeight, startScale.z);
        float beatLength = BeatLength;

        for (float time = 0f; time < beatLength; time += Time.deltaTime)
        {
            float t = time / beatLength;
            transform.localPosition = Vector3.Lerp(startPosition, position, t);
            transform.localRotation = Quaternion.Lerp(startRotation, rotation, t);
            cylinder.localScale = Vector3.Lerp(startScale, endScale, t);
            yield return null;
        }

        transform.localPosition = position;
        transform.localRotation = rotation;
        cylinder.localScale = endScale;
        move = null;
    }

    private IEnumerator BoingOverBeat()
    {
        float restHeight = transform.localPosition.y;
        float beatLength = BeatLength;

        for (float time = 0f; time < beatLength; time += Time.deltaTime)
        {
            SetHeight(restHeight + boingCurve.Evaluate(time / beatLength));
            yield return null;
        }

        SetHeight(restHeight);
    }

    private void SetHeight(float height)
    {
        Vector3 position = transform.localPosition;
        position.y = height;
        transform.localPosition = position;
    }

    private IEnumerator Fall(float delay)
    {
        yield return new WaitForSeconds(delay);

        Vector3 velocity = Vector3.zero;
        while (true)
        {
            velocity += Physics.gravity * Time.deltaTime;
            transform.position += velocity * Time.deltaTime;
            yield return null;
        }
    }
}
