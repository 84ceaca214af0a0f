// Stand-in for the standard asset's mesh combiner (see README.md): merges mesh instances into one
// mesh, each instance's vertices moved by its matrix and the triangles of its chosen submesh
// appended. Only positions and triangles are merged; strips are not made (generateStrips is
// ignored).
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility {
	public struct MeshInstance {
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public static Mesh Combine(MeshInstance[] combines, bool generateStrips) {
		List<Vector3> vertices = new List<Vector3>();
		List<int> triangles = new List<int>();
		foreach (MeshInstance combine in combines) {
			int offset = vertices.Count;
			foreach (Vector3 v in combine.mesh.vertices) {
				vertices.Add(combine.transform.MultiplyPoint(v));
			}
			foreach (int index in combine.mesh.GetTriangles(combine.subMeshIndex)) {
				triangles.Add(index + offset);
			}
		}
		Mesh mesh = new Mesh();
		mesh.name = "Combined Mesh";
		mesh.vertices = vertices.ToArray();
		mesh.SetTriangles(triangles.ToArray(), 0);
		return mesh;
	}
}
