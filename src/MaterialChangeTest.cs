using UnityEngine;
using System.Collections;

/// <summary>
/// Test particular scenario with materials for the MeshRenderer.
/// </summary>
public class MaterialChangeTest: MonoBehaviour {

	private static int ID;
	private int id;

	/// <summary>
	/// Set in inspector a material.
	/// </summary>
	public Material otherMat;


	private Batchable b;
	private MeshRenderer renderer;



	void Awake()
	{
		id = ID ++;
		renderer = GetComponent<MeshRenderer>();
		b = GetComponent<Batchable>();

		StartCoroutine(ChangeMat());
	}


	/// <summary>
	/// Simulate a test scenario with material and meshRenderer.
	/// </summary>
	IEnumerator ChangeMat()
	{
		//material should be changed with some offset for each object
		yield return new WaitForSeconds(id * 0.2f);

		//lets assign a material with a different REF - simulate the case when array isn't inited at the time of OnEnable | Awake
		renderer.sharedMaterial = otherMat;


		//advice to regroup
		b.OnObjectChanged();
	}
}
