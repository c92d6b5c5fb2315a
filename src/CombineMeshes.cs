/*
 * Merges child meshes into fewer draw objects when Start runs. With UseStaticBatchingUtility set,
 * it marks the direct children static and hands this object to Unity's StaticBatchingUtility.
 * Otherwise GatherComponents first walks the whole hierarchy and fills the regions dictionary,
 * grouping every active object that has both a MeshFilter and a MeshRenderer by the HexWorld
 * region of its position. CombineRegion then reads each region and builds one new child object per
 * material name from all matching submeshes. The source renderers are disabled and their meshes
 * cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombineMeshes : MonoBehaviour {
		
	/// <summary>
	/// When true, Start uses Unity static batching on the direct children instead of the
	/// per-region, per-material merge.
	/// </summary>
	public bool UseStaticBatchingUtility;
	
	/// <summary>
	/// Its lists are parallel: index i in meshFilters, meshRenderers, transforms and sourceObject
	/// describes the same object, and CombineRegion relies on that pairing.
	/// </summary>
	protected class Region
	{
		public string name;
		public List<MeshFilter> meshFilters;
		public List<MeshRenderer> meshRenderers;
		public List<Transform> transforms;
		public List<string> sourceObject;
		
		public Region()
		{
			name = string.Empty;
			meshFilters = new List<MeshFilter>();
			meshRenderers = new List<MeshRenderer>();
			transforms = new List<Transform>();
			sourceObject = new List<string>();
		}
	};
	
	/// <summary>
	/// Keyed by the region string from HexWorld.GetRegion. GatherComponents creates a region the
	/// first time its key is seen.
	/// </summary>
	private Dictionary<string, Region> regions = new Dictionary<string, Region>();
	

	/// <summary>
	/// Depth-first and recursive. Each node is checked before its children, and an inactive object
	/// (activeSelf false) is skipped while its children are still visited.
	/// </summary>
	private void GatherComponents(Transform transform)
	{
		MeshFilter meshFilter = transform.gameObject.GetComponent<MeshFilter>();
		MeshRenderer meshRenderer = transform.gameObject.GetComponent<MeshRenderer>();
		if(meshFilter != null && meshRenderer != null && transform.gameObject.activeSelf)
		{
			string region = Singleton<HexWorld>.Instance.GetRegion(transform.position);

			Region outputRegion;
			if(regions.ContainsKey(region))
			{
				outputRegion = regions[region];
			}
			else
			{
				outputRegion = new Region();
				outputRegion.name = region;
				regions.Add(region, outputRegion);
			}
			
			outputRegion.transforms.Add(transform);
			outputRegion.meshFilters.Add(meshFilter);
			outputRegion.meshRenderers.Add(meshRenderer);

			// Builds a dotted path from the root down to this object. For example, "Rock" under
			// "Island" under "Map" gives "Rock.", then "Island.Rock.", then "Map.Island.Rock.",
			// keeping the trailing dot.
			Transform objTreeWalker = transform;
			var originalName = string.Empty;
			while (objTreeWalker != null)
			{
				originalName = objTreeWalker.gameObject.name + "." + originalName;
				objTreeWalker = objTreeWalker.parent;
			}
			outputRegion.sourceObject.Add(originalName);
		}
		
		for(int i = 0; i < transform.childCount; i++)
		{
			GatherComponents(transform.GetChild(i));
		}
	}
	
	
	void Start() {
		if(UseStaticBatchingUtility)
		{
			// Only direct children are marked static, not deeper descendants.
			int numChildren = transform.childCount;
			for(int i = 0; i < numChildren; ++i)
			{
				Transform child = transform.GetChild(i);
				child.gameObject.isStatic = true;
			}
			
			StaticBatchingUtility.Combine(gameObject);
		}
		else
		{
			GatherComponents(gameObject.transform);
			foreach(var region in regions)
				CombineRegion(region.Value);
		}
	}
	
	/// <summary>
	/// The first pass gives each distinct material name an index in first-seen order and counts its
	/// uses. The second pass appends every submesh to the builder for its material's index. The
	/// last loop makes one object per material. Materials are matched by name, so two materials
	/// that share a name go into one output, which uses the first material seen.
	/// </summary>
	protected void CombineRegion(Region region)
	{
		Dictionary<int, Material> materialFromIndex = new Dictionary<int, Material>();
		Dictionary<string, int> indexFromMaterialName = new Dictionary<string, int>();
		Dictionary<int, int> numberOfUsesFromMaterialIndex = new Dictionary<int, int>();
		
		int uniqueMats = 0;
		int foundIndex = 0;
		
		int numMeshes = region.meshFilters.Count;

		for(int i = 0; i < numMeshes; i++)
		{
			if (region.meshRenderers[i].materials == null)
			{
				continue;
			}
			// An object whose renderer has fewer materials than its mesh has submeshes is skipped.
			// The same check repeats in the second pass, so every name looked up there was indexed
			// here.
			if (region.meshRenderers[i].materials.Length < region.meshFilters[i].mesh.subMeshCount)
			{
				continue;
			}
			
			foreach(Material m in region.meshRenderers[i].materials)
			{
				if(!indexFromMaterialName.ContainsKey(m.name))
				{
					foundIndex = uniqueMats++;
					indexFromMaterialName.Add(m.name, foundIndex);
					materialFromIndex.Add(foundIndex, m);
					numberOfUsesFromMaterialIndex.Add(foundIndex, 1);
				}
				else
				{
					foundIndex = indexFromMaterialName[m.name];
					numberOfUsesFromMaterialIndex[foundIndex]++;
				}
			}
		}

		List<MeshBuilder> uniqueMeshBuilders = new List<MeshBuilder>();
		for(int i = 0; i < uniqueMats; i++)
		{
			uniqueMeshBuilders.Add(new MeshBuilder());
		}
		
		for (int i=0; i<numMeshes; ++i)
		{
			if (region.meshRenderers[i].materials == null)
			{
				continue;
			}
			if (region.meshRenderers[i].materials.Length < region.meshFilters[i].mesh.subMeshCount)
			{
				continue;
			}

			// Submesh j is paired with material j, so each submesh lands in the builder of the
			// material that renders it.
			for (int j = 0; j < region.meshFilters[i].mesh.subMeshCount; j++)
			{
				Material fromSourceMaterial = region.meshRenderers[i].materials[j];
				foundIndex = indexFromMaterialName[fromSourceMaterial.name];
				uniqueMeshBuilders[foundIndex].Append(region.meshFilters[i].mesh, j, region.transforms[i].localToWorldMatrix);
			}

			// Once its submeshes are copied, the source object is hidden and its mesh cleared, so
			// its geometry is drawn only through the combined object.
			region.meshRenderers[i].enabled = false;
			region.meshFilters[i].mesh = null;
		}
		
		int matCount = 0;

		// Build StuffTogther
		foreach(KeyValuePair<int, Material> kvp in materialFromIndex)
		{
			foundIndex = kvp.Key;
			Material currentMat = kvp.Value;

			// Output objects are named "Region" + region + "_" + material name and parented under
			// this object, with shadow casting and receiving turned off.
			GameObject go = new GameObject();
			go.name = "Region" + region.name + "_" + currentMat.name;
			go.transform.parent = transform;
			MeshFilter meshFilter = go.AddComponent<MeshFilter>();
			MeshRenderer meshRenderer = go.AddComponent<MeshRenderer>();
			meshRenderer.castShadows = false;
			meshRenderer.receiveShadows = false;
			meshFilter.sharedMesh = uniqueMeshBuilders[foundIndex].Create();
			meshRenderer.material = currentMat;

			matCount++;
		}
	}
	
	/// <summary>
	/// Accumulates vertex positions, first-set UVs and triangle indices across appended submeshes.
	/// Create turns them into a single Mesh.
	/// </summary>
	private class MeshBuilder {
		private List<int> newTriangles = new List<int>();
		private List<Vector3> newVertices = new List<Vector3>();
		private List<Vector2> newUvs = new List<Vector2>();

		/// <summary>
		/// Copies only the vertices that this submesh's triangles reference, moves them into world
		/// space with localToWorld, and remaps the indices. For example, with 10 vertices already
		/// stored and submesh triangles [4,5,6], vertices 4, 5 and 6 are appended as 10, 11 and 12,
		/// cUV maps 4→10, 5→11 and 6→12, and the triangle 10,11,12 is added.
		/// </summary>
		public void Append(Mesh oldMesh, int subIndex, Matrix4x4 localToWorld)
		{
			Dictionary<int, int> cUV = new Dictionary<int, int>();
			int newVerts = newVertices.Count;

			List<int> cTri = new List<int>();
			cTri.AddRange(oldMesh.GetTriangles(subIndex)); 

			// A vertex is kept only if some triangle of this submesh uses it. Contains scans the
			// whole index list for each vertex.
			for(int i = 0; i < oldMesh.vertices.Length; i++)
			{
				if(cTri.Contains(i))
				{
					Vector3 transformedVertex = localToWorld.MultiplyPoint3x4(oldMesh.vertices[i]);
					newVertices.Add(transformedVertex);
					newUvs.Add(oldMesh.uv[i]);
					cUV.Add(i,newVerts);
					newVerts++;
				}
			}
			
			for(int i = 0; i < cTri.Count; i++)
			{
				newTriangles.Add(cUV[cTri[i]]);
			}
		}

		public Mesh Create()
		{
			Mesh m = new Mesh();
			m.vertices = newVertices.ToArray();
			m.uv = newUvs.ToArray();
			
			m.triangles = newTriangles.ToArray();
			m.RecalculateBounds();
			// Bounds and normals are computed from the merged geometry, because normals from the
			// source meshes are not copied.
			m.RecalculateNormals();

			return m;
		}
	}
}
