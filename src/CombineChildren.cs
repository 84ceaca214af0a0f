/*
 * Merges the meshes of this object and its children into one mesh per material when the scene
 * starts, cutting draw calls. Each enabled renderer with a mesh is grouped by shared material, its
 * transform is expressed relative to this object, and the renderer is switched off.
 * MeshCombineUtility.Combine then merges each group onto this object if only one material exists,
 * or onto a new child object per material otherwise.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour
{
    public bool generateTriangleStrips = true;

    void Start()
    {
        Component[] meshFilters = GetComponentsInChildren(typeof(MeshFilter));
        // Multiplying by this matrix puts every child's vertices in this object's local space, so
        // the result lines up wherever this object sits.
        Matrix4x4 worldToLocal = transform.worldToLocalMatrix;
        Hashtable meshesByMaterial = new Hashtable();

        for (int i = 0; i < meshFilters.Length; i++)
        {
            MeshFilter filter = (MeshFilter)meshFilters[i];
            Renderer childRenderer = meshFilters[i].renderer;
            MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance();
            instance.mesh = filter.sharedMesh;

            if (childRenderer != null && childRenderer.enabled && instance.mesh != null)
            {
                instance.transform = worldToLocal * filter.transform.localToWorldMatrix;

                Material[] materials = childRenderer.sharedMaterials;
                for (int j = 0; j < materials.Length; j++)
                {
                    // Materials beyond the mesh's submeshes reuse its last submesh: three
                    // materials on a two-submesh mesh map to submeshes 0, 1 and 1.
                    instance.subMeshIndex = System.Math.Min(j, instance.mesh.subMeshCount - 1);

                    // Keyed by the material reference, so children that share a material end up in
                    // one group.
                    ArrayList instances = (ArrayList)meshesByMaterial[materials[j]];
                    if (instances != null)
                    {
                        instances.Add(instance);
                    }
                    else
                    {
                        instances = new ArrayList();
                        instances.Add(instance);
                        meshesByMaterial.Add(materials[j], instances);
                    }
                }

                // Renderers that were already disabled, or that have no mesh, are left untouched
                // and are not merged.
                childRenderer.enabled = false;
            }
        }

        foreach (DictionaryEntry entry in meshesByMaterial)
        {
            ArrayList instanceList = (ArrayList)entry.Value;
            MeshCombineUtility.MeshInstance[] combineInstances = (MeshCombineUtility.MeshInstance[])instanceList.ToArray(typeof(MeshCombineUtility.MeshInstance));

            // With a single material, the merged mesh replaces this object's own mesh, and
            // MeshFilter and MeshRenderer are added if absent.
            if (meshesByMaterial.Count == 1)
            {
                if (GetComponent(typeof(MeshFilter)) == null)
                {
                    gameObject.AddComponent(typeof(MeshFilter));
                }
                if (!GetComponent("MeshRenderer"))
                {
                    gameObject.AddComponent("MeshRenderer");
                }

                MeshFilter ownFilter = (MeshFilter)GetComponent(typeof(MeshFilter));
                ownFilter.mesh = MeshCombineUtility.Combine(combineInstances, generateTriangleStrips);
                renderer.material = (Material)entry.Key;
                renderer.enabled = true;
            }
            else
            {
                GameObject combinedObject = new GameObject("Combined mesh");
                combinedObject.transform.parent = transform;
                // The identity local transform keeps the combined vertices, already in this
                // object's space, where they were.
                combinedObject.transform.localScale = Vector3.one;
                combinedObject.transform.localRotation = Quaternion.identity;
                combinedObject.transform.localPosition = Vector3.zero;
                combinedObject.AddComponent(typeof(MeshFilter));
                combinedObject.AddComponent("MeshRenderer");
                combinedObject.renderer.material = (Material)entry.Key;

                MeshFilter combinedFilter = (MeshFilter)combinedObject.GetComponent(typeof(MeshFilter));
                combinedFilter.mesh = MeshCombineUtility.Combine(combineInstances, generateTriangleStrips);
            }
        }
    }
}
