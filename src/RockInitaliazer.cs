/*
 * Spawns one random rock prefab as a child at the local origin, turned to a random yaw, and
 * stretches its height by a random factor.
 */
using UnityEngine;

public class RockInitaliazer : MonoBehaviour
{

	public GameObject[] rocks;
	public Vector2 minMaxScaleY = new Vector2(1f, 2.5f);

    void Awake()
    {
        if (rocks.Length == 0)
            return;

        Quaternion rot = Random.rotation;
		// Keeping only the y angle leaves the rock upright.
		rot.eulerAngles = new Vector3(0f, rot.eulerAngles.y, 0f);

		GameObject go = Instantiate(rocks[Random.Range(0, rocks.Length)], Vector3.zero, rot, transform);
		go.transform.localPosition = Vector3.zero;

	    // With both bounds zero or below, the scale stays as the prefab had it.
	    if(minMaxScaleY.x > 0 || minMaxScaleY.y > 0)
	    {
		    float scaleY = Random.Range(minMaxScaleY.x, minMaxScaleY.y);
            go.transform.localScale = new Vector3(go.transform.localScale.x, scaleY, go.transform.localScale.z);
        }
	    else
        {
            go.transform.localScale = new Vector3(go.transform.localScale.x, go.transform.localScale.y, go.transform.localScale.z);
        }
    }
}
