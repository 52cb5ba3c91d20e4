/*
 * Spawns pooled objects on a ring around this transform, with random scale, movement and spin.
 * Awake creates a spawnPool child to act as parent. Start places prewarmCount objects at random
 * depths up to prewarmDistance, and from then on Update spawns one more each time a random timer
 * runs out. Each spawn picks a prefab entry by weight and hands the chosen speeds and this
 * transform to the object's PsychoPooledObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// One spawnable prefab, with its pick weight and min/max ranges in x and y for scale, spin and
/// movement speed.
/// </summary>
[Serializable]
public class PsychoPoolObjects
{
    public GameObject prefabs;
    public int randomWeight = 1;
    public Vector2 scale = new Vector2(1, 1);
    public Vector2 rotation = new Vector2(2, 2);
    public Vector2 speed = new Vector2(2, 2);
}

public class PsychoObjectSpawner : MonoBehaviour
{
    public int prewarmCount = 20;
    public float prewarmDistance = 10;
    bool prewarmEnded = false;
    public float spawnRadius = 18;
    public Vector2 minMaxSpawnTime = new Vector2(1, 2);

    public List<PsychoPoolObjects> inUseObjects = new List<PsychoPoolObjects>();
    public PsychoPoolObjects[] poolObjects;

    GameObject spawnPool;

    float timer = 0;

    private void Awake()
    {
        spawnPool = new GameObject("spawnPool");
        spawnPool.transform.parent = transform;
        spawnPool.transform.localPosition = Vector3.zero;
        spawnPool.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    void Start()
    {
        PrewarmSpawn();
    }

    void Update()
    {
        if (prewarmEnded)
        {
            SpawnUpdate();
        }
    }

    void PrewarmSpawn()
    {
        for (int i = 0; i < prewarmCount; i++)
        {
            Spawn(prewarmDistance);
        }

        prewarmEnded = true;
    }

    void SpawnUpdate()
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }
        else 
        {
            Spawn();

            // The next interval is drawn between x and y, for example 1 to 2 seconds with the
            // defaults.
            timer = Random.Range(minMaxSpawnTime.x, minMaxSpawnTime.y);
        }
    }

    void Spawn(float dist = -1)
    {
        PsychoPoolObjects po = RandomObject();
        GameObject spawnedObject = Lean.LeanPool.Spawn(po.prefabs, spawnPool.transform.localPosition + RandomCircle(dist), Random.rotation, spawnPool.transform);

        // Using one value for all three axes keeps the prefab's proportions.
        float scale = Random.Range(po.scale.x, po.scale.y);
        spawnedObject.transform.localScale = new Vector3(scale, scale, scale);

        // An object reused from LeanPool already carries the component. Only new instances get one
        // added.
        PsychoPooledObject p = spawnedObject.GetComponent<PsychoPooledObject>();

        if (p == null)
        {
            p = spawnedObject.AddComponent<PsychoPooledObject>();
        }

        p.moveSpeed = Random.Range(po.speed.x, po.speed.y);
        p.rotationSpeed = Random.Range(po.rotation.x, po.rotation.y);

        p.orientVector = transform.forward;
        p.orient = transform;
    }

    /// <summary>
    /// Normalizing puts the point on the edge of the circle, so every spawn lies spawnRadius from
    /// the centre in the x-y plane. z is 0 for regular spawns and random up to maxDistance for
    /// prewarm.
    /// </summary>
    Vector3 RandomCircle(float maxDistance = -1)
    {
        //Create random vector2
        Vector2 dir = Random.insideUnitCircle;

        //Normalized dir
        dir.Normalize();

        //Inflate the circle
        dir *= spawnRadius;

        //Spawn onj in distance between start and end distance
        float distRnd = 0;

        if (maxDistance > 0)
        {
            distRnd = Random.Range(0, maxDistance);
        }

        //Create vector
        return new Vector3(dir.x, dir.y, distRnd);
    }

    /// <summary>
    /// Picks an entry by weight. With weights 1 and 3 the total is 4 and the roll is 0 to 3: a roll
    /// of 0 gives the first entry, and 1 to 3 give the second. If no running sum exceeds the roll,
    /// as when all weights are zero, it returns null.
    /// </summary>
    PsychoPoolObjects RandomObject()
    {
        //Add all random weights together
        int _maxWeight = 0;
        foreach (PsychoPoolObjects po in poolObjects)
        {
            _maxWeight += po.randomWeight;
        }

        //Make an int with random number between 0 and randomWeight
        int _weight = Random.Range(0, _maxWeight);

        //Create a counter
        int _tmpWeight = 0;

        for (int i = 0; i < poolObjects.Length; i++)
        {
            _tmpWeight += poolObjects[i].randomWeight;

            if (_tmpWeight > _weight)
                return poolObjects[i];
        }

        return null;
    }
}
