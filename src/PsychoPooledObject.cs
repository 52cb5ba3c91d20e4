/*
 * Drives a spawned object forward along its orient transform's facing while spinning it. Once it
 * is 60 units from orient, it goes back to LeanPool.
 */
using UnityEngine;
using Lean;

public class PsychoPooledObject : MonoBehaviour
{
    public float moveSpeed;
    public float rotationSpeed;
    public Transform orient;
    public Vector3 orientVector;

    Vector3 randomRot;

    private void OnEnable()
    {
        Debug.Log($"ObjectPooledStart {this.gameObject.name}");
        // A new spin axis is drawn each time the pool re-enables the object.
        randomRot = Random.rotation.eulerAngles;
    }

    void Update()
    {
        float dist = Vector3.Distance(orient.position, transform.position);

        if (dist >= 60.0f)
        {
            LeanPool.Despawn(this.gameObject);
        }

        transform.Translate(orient.forward * Time.deltaTime * moveSpeed, Space.World);
        transform.Rotate(randomRot * Time.deltaTime * rotationSpeed);
    }
}
