using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 3th level - limits batches by vertex count.
/// </summary>
public class BatchLimit : AbstractBatcher {

	private static int ID;



	protected override bool CareAboutSubMeshes ()
	{
		return false;
	}


	public override void Register (MeshFilter filter, MeshRenderer renderer)
	{
		//initial registration
		base.Register (filter, renderer);

		//fill the list of submeshes (for materials that were found in assigned renderer
		var subMeshIndecies = new List<int> ();
		for(var i = 0; i < filter.sharedMesh.subMeshCount; i ++) {
			if(renderer.sharedMaterials[Mathf.Min(i, renderer.sharedMaterials.Length - 1)] == data.material) {
				subMeshIndecies.Add(i);
			}
		}

		//add submesh indecies to the batcher
		if(allLowerLevel[allLowerLevel.Count - 1].data.filterWithSubmeshIndecies == null) {
			allLowerLevel[allLowerLevel.Count - 1].data.filterWithSubmeshIndecies = new List<AbstractBatcher.FilterWithSubMeshIndecies>();
		}


		//try to find one
		var fws = allLowerLevel[allLowerLevel.Count - 1].data.filterWithSubmeshIndecies.Find((fs)=>{ return fs.filter == filter; });
		if(fws == null) {
			fws = new AbstractBatcher.FilterWithSubMeshIndecies();
			fws.filter = filter;
			fws.batchable = filter.GetComponent<Batchable>();
			allLowerLevel[allLowerLevel.Count - 1].data.filterWithSubmeshIndecies.Add(fws);
		}
		fws.subMeshIndecies = subMeshIndecies.ToArray();
	}


	public override void UnRegister (MeshFilter filter, MeshRenderer renderer)
	{
		base.UnRegister (filter, renderer);

		//remove submesh indecies from the batcher
		data.filterWithSubmeshIndecies.Remove(data.filterWithSubmeshIndecies.Find((fs)=>{ return fs.filter == filter; }));

	}


	protected override AbstractBatcher CreateLowerLevel (MeshFilter filter, MeshRenderer renderer, int subMeshIndex)
	{
		//create new BatchFinal level
		var go = new GameObject("Level 3 - " + (ID ++));
		go.transform.SetParent(transform, false);
		var batch = go.AddComponent<BatchFinal>();
		batch.parentBatch = this;

		batch.data = new ExtraData();
		batch.data.gridIndex = data.gridIndex;
		batch.data.material = data.material;
		batch.myRenderer.sharedMaterial = batch.data.material;

		return batch;
	}

	

	protected override AbstractBatcher GetLowerLevelBatcher (MeshFilter filter, MeshRenderer renderer, int subMeshIndex)
	{
		//no batches, will be created new onr after first CreateLowerLevel
		if(allLowerLevel.Count == 0) {
			return null;
		}

		//try to get last as BatchFinal and if if it have space for vertices just skip
		if((allLowerLevel[allLowerLevel.Count - 1] as BatchFinal).CalculateVertexCount() < 30000) {
			return allLowerLevel[allLowerLevel.Count - 1];
		}

		//nope - lets create a new one
		return null;
	}

}
