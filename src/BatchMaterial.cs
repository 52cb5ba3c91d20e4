using UnityEngine;

/// <summary>
/// 2th level - create new child according to it's material
/// </summary>
public class BatchMaterial : AbstractBatcher {

	protected override AbstractBatcher CreateLowerLevel (MeshFilter filter, MeshRenderer renderer, int subMeshIndex)
	{
		//lets select rigth material
		Material m = renderer.sharedMaterials[Mathf.Min(subMeshIndex, renderer.sharedMaterials.Length - 1)];

		//create nested level
		var go = new GameObject("Level 2 - " + m.name);
		go.transform.SetParent(transform, false);

		var batch = go.AddComponent<BatchLimit>();
		batch.parentBatch = this;
		batch.data = new ExtraData();
		batch.data.gridIndex = data.gridIndex;
		batch.data.material = m;

		//we have gameobject that wants our responsibility
		breakerConditionToBatch.Add(m, batch);


		return batch;
	}

	


	protected override AbstractBatcher GetLowerLevelBatcher (MeshFilter filter, MeshRenderer renderer, int subMeshIndex)
	{
		Material m = renderer.sharedMaterials[Mathf.Min(subMeshIndex, renderer.sharedMaterials.Length - 1)];

		AbstractBatcher ret = null;
		breakerConditionToBatch.TryGetValue(m, out ret);

		return ret;
	}

	protected override bool CareAboutSubMeshes ()
	{
		return true;
	}
}
