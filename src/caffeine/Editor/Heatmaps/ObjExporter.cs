/*
 * Writes the meshes of a transform hierarchy to a file as Wavefront OBJ text. DoExport moves the
 * root to the origin, ProcessTransform walks the active hierarchy, and MeshToString writes the
 * vertices, normals and per-submesh faces of each mesh. The static StartIndex holds the number of
 * vertices already written, so that faces of later meshes point into the file-wide vertex list.
 * Start and End reset it, so one export must run from Start to End without another export in
 * between.
 */
using System;
using System.IO;
using Sirenix.OdinInspector;
using UnityEditor;
using UnityEngine;
using UnityEngine.Serialization;
using USceneManager = UnityEngine.SceneManagement.SceneManager;

namespace Caffeine.Editor.Heatmaps
{
    public class ObjExporter
    {
        /// <summary>
        /// Running vertex offset shared by all MeshToString calls in one export, added to every
        /// face index.
        /// </summary>
        private static Int32 StartIndex = 0;

        public static void Start()
        {
            StartIndex = 0;
        }

        public static void End()
        {
            StartIndex = 0;
        }

        /// <summary>
        /// Accepts a MeshFilter or a Mesh, and gets the renderer and materials from the transform.
        /// An error marker or an empty string is returned instead of mesh text when the mesh or
        /// renderer is missing; in those cases StartIndex does not change.
        /// </summary>
        public static String MeshToString(System.Object obj, Transform t)
        {
            Int32 faceIndexOffset = 0;

            Mesh mesh = null;

            if (obj is MeshFilter) mesh = ((MeshFilter)obj).sharedMesh;
            else if (obj is Mesh) mesh = (Mesh)obj;

            if (!mesh) return "####Error####";

            // An unreadable mesh is made readable by turning on isReadable in its model importer
            // and force-reimporting it. This changes the asset's import settings, and only model
            // files can be handled this way.
            if (!mesh.isReadable)
            {
                var meshAssetPath = AssetDatabase.GetAssetPath(mesh);
                if (String.IsNullOrEmpty(meshAssetPath)) return "####Error####";

                if (!(AssetImporter.GetAtPath(meshAssetPath) is ModelImporter currentImporter))
                {
                    return "####Error####";
                }

                currentImporter.isReadable = true;
                AssetDatabase.ImportAsset(meshAssetPath, ImportAssetOptions.ForceUpdate);
            }

            var renderer = t.gameObject.GetComponent<Renderer>();

            if (renderer == null) return "";

            var materials = renderer.sharedMaterials;

            // Don't export meshes with transparent materials.
            if (materials.Length == 1 && materials[0].HasProperty("_Mode") && materials[0].GetFloat("_Mode") != 0f)
            {
                return "";
            }

            var sb = new System.Text.StringBuilder();

            foreach (var vx in mesh.vertices)
            {
                var v = t.TransformPoint(vx);
                // Despite its name, this counts the vertices written, which is what the next
                // mesh's face indices must skip.
                faceIndexOffset++;
                // Vertices are in world space, with z negated for OBJ's handedness.
                sb.Append($"v {v.x} {v.y} {-v.z}\n");
            }

            sb.Append("\n");

            foreach (var vx in mesh.normals)
            {
                // Normals are rotated by the full world transform, as vertices are.
                var v = t.TransformDirection(vx);
                sb.Append($"vn {-v.x} {-v.y} {v.z}\n");
            }

            sb.Append("\n");

            for (var subMesh = 0; subMesh < mesh.subMeshCount; subMesh++)
            {
                sb.Append("\n");
                // Materials are picked by submesh index, so each submesh is named after the
                // material in the same slot.
                sb.Append("usemtl ").Append(materials[subMesh].name).Append("\n");
                sb.Append("usemap ").Append(materials[subMesh].name).Append("\n");

                var triangles = mesh.GetTriangles(subMesh);

                for (var i = 0; i < triangles.Length; i += 3)
                {
                    // OBJ indices are 1-based, and the same index is used for vertex and normal
                    // slots.
                    sb.Append(
                        $"f {triangles[i] + 1 + StartIndex}//{triangles[i] + 1 + StartIndex} {triangles[i + 1] + 1 + StartIndex}//{triangles[i + 1] + 1 + StartIndex} {triangles[i + 2] + 1 + StartIndex}//{triangles[i + 2] + 1 + StartIndex}\n");
                }
            }

            // Moves the offset past this mesh's vertices so the next mesh's faces follow on.
            StartIndex += faceIndexOffset;
            return sb.ToString();
        }
    }

    public class ObjExporterSO : ScriptableObject
    {
        /// <summary>
        /// Returns false, without writing anything, for a null transform or a path with no file
        /// name. Otherwise it writes the file and returns true.
        /// </summary>
        public Boolean DoExport(Boolean makeSubmeshes, Transform t, String suggestedFilePath)
        {
            if (t == null) return false;

            // The file name without its extension appears only in the header comment, for example
            // "Level1" from "Exports/Level1.obj".
            var sceneNameRelativePath = Path.GetFileNameWithoutExtension(suggestedFilePath);
            
            if (String.IsNullOrEmpty(sceneNameRelativePath)) return false;

            ObjExporter.Start();

            var meshString = new System.Text.StringBuilder();

            meshString.Append(
                $"#{sceneNameRelativePath}.obj\n#{DateTime.Now.ToLongDateString()}\n#{DateTime.Now.ToLongTimeString()}\n#-------\n\n");

            var originalPosition = t.position;
            // The root is moved to the origin so exported coordinates are relative to its
            // position; rotation and scale still apply, and the position is restored after
            // writing.
            t.position = Vector3.zero;

            // Without submeshes the whole export is one group named after the root; with them,
            // ProcessTransform starts a group for each transform.
            if (!makeSubmeshes)
            {
                meshString.Append("g ").Append(t.gameObject.name).Append("\n");
            }
            
            
            meshString.Append(ProcessTransform(t, makeSubmeshes));

            WriteToFile(meshString.ToString(), suggestedFilePath);

            t.position = originalPosition;

            ObjExporter.End();

            return true;
        }

        static String ProcessTransform(Transform t, Boolean makeSubmeshes)
        {
            var meshString = new System.Text.StringBuilder();

            meshString.Append("#" + t.name + "\n#-------\n");

            if (makeSubmeshes)
            {
                meshString.Append("g ").Append(t.name).Append("\n");
            }
            
            var mf = t.GetComponent<MeshFilter>();
            // HideFromHeatmap suppresses only this transform's own meshes; its children are still
            // visited.
            var hideFromHeatmap = t.GetComponent<Runtime.Heatmaps.Utils.HideFromHeatmap>();
            
            if (mf && hideFromHeatmap == null)
            {
                meshString.Append(ObjExporter.MeshToString(mf, t));
            }

            var skinMeshRenderer = t.GetComponent<SkinnedMeshRenderer>();

            if (skinMeshRenderer && skinMeshRenderer.sharedMesh != null && hideFromHeatmap == null)
            {
                meshString.Append(ObjExporter.MeshToString(skinMeshRenderer.sharedMesh, t));
            }

            for (var i = 0; i < t.childCount; i++)
            {
                // Inactive children are skipped together with their subtrees, and when the
                // transform itself is inactive none of its children are visited. The root's own
                // meshes are exported even if it is inactive.
                if (!t.gameObject.activeInHierarchy || !t.GetChild(i).gameObject.activeInHierarchy) continue;
                
                meshString.Append(ProcessTransform(t.GetChild(i), makeSubmeshes));
            }
            

            return meshString.ToString();
        }

        static Boolean WriteToFile(String s, String filePath)
        {
            var error = false;

            try
            {
                // StreamWriter with a path replaces any existing file at that path.
                using var sw = new StreamWriter(filePath);
                sw.Write(s);
            }
            catch (Exception e)
            {
                error = true;
                Console.WriteLine(e);
                // The exception is logged and rethrown, so callers see the failure; the returned
                // value is false whenever the method returns normally.
                throw;
            }

            return error;
        }
    }
}
