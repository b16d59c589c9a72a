/*
 * Adds a custom inspector and scene tool for CableMesh. The inspector rebuilds the cable or
 * changes the mesh quality. A scene-view overlay switches between editing single points and moving
 * the whole object. OnEnable clears the mesh, maps the stored local points into world space and
 * rebuilds, then subscribes to scene and undo callbacks, which OnDisable removes. In edit mode
 * DrawEditHandles moves the selected point and its control point and sets updateMesh, which
 * OnSceneGUI checks after drawing to refresh the mesh once per pass. The selection is kept as a
 * position in currentHandle, so insertion, removal and handle drawing find points by equality.
 */
using System.Linq;
using Caffeine.Editor.Heatmaps;
using Caffeine.Runtime.Tools;
using System.Runtime.InteropServices;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Editor
{
    [CustomEditor(typeof(CableMesh))]
    public class CableMeshEditor : UnityEditor.Editor
    {
        /// <summary>
        /// Target component, cast once in OnEnable; every method here reads and writes its point
        /// lists directly.
        /// </summary>
        CableMesh cable;

        /// <summary>
        /// Selected point, stored as a position rather than an index and matched against
        /// cable.points with Equals, so it must be reassigned whenever that point moves or the list
        /// changes, or no point is treated as selected.
        /// </summary>
        Vector3 currentHandle;

        /// <summary>
        /// Set by DrawEditHandles when a handle moves and reset near the start of each OnSceneGUI
        /// pass, so UpdateMesh runs at most once per pass.
        /// </summary>
        bool updateMesh;

        /// <summary>
        /// Recomputed at the end of DrawEditHandles: true only when the selection is neither the
        /// first nor the last point, and it gates the add and remove buttons.
        /// </summary>
        bool canAddPoints;
        bool editing = false;
        /// <summary>
        /// While true, upControl is re-read from the stored up vector every pass; it is cleared on
        /// the first change of a drag so the up reference stays fixed for that drag, and set again
        /// once no control is hot.
        /// </summary>
        bool restartUpVector = true;
        /// <summary>
        /// Triangle index count shown in the overlay, recomputed in OnEnable and after the
        /// inspector's create and quality buttons.
        /// </summary>
        int polygonCount;
        Vector3 upControl;
        
        /// <summary>
        /// Last seen transform values: OnSceneGUI compares them with the live transform to detect
        /// moves made elsewhere, and passes them by ref to the transform handle when not editing.
        /// </summary>
        Vector3 pos;
        Quaternion rot;
        Vector3 scale;

        /// <summary>
        /// Found by name in OnEnable, so the strings must match the serialized field names on
        /// CableMesh.
        /// </summary>
        SerializedProperty loopRadius;
        SerializedProperty loops;
        SerializedProperty pointsperloop;
        
        void OnEnable()
        {
            cable = target as CableMesh;
            cable.GetComponent<MeshFilter>().sharedMesh = null;
            cable.tubeMesh = null;
            UpdateTransformPoints();
            cable.RecreateMesh();
            // Removed again in OnDisable; each enable adds one subscription to the overlay and one
            // to undo.
            SceneView.duringSceneGui += CustomOnSceneGUI;
            Undo.undoRedoPerformed += cable.RecreateMesh;
            
            editing = true;
            
            loopRadius = serializedObject.FindProperty("loopRadius");
            loops = serializedObject.FindProperty("loops");
            pointsperloop = serializedObject.FindProperty("pointsperloop");

            polygonCount = TubeMath.getTriangleIndexCount(cable.points.Count, cable.stacks, cable.slices, false);

            pos = cable.transform.position;
            rot = cable.transform.rotation;
            scale = cable.transform.localScale;
        }

        /// <summary>
        /// Draws a one-row button strip near the bottom of every scene view repaint while this
        /// inspector is enabled, independent of which view owns the selection.
        /// </summary>
        void CustomOnSceneGUI(SceneView scene)
        {
            serializedObject.Update();
            
            // Sizes are divided by GetWindowsScaling: on Windows at 144 dpi the factor is 96/144 ≈
            // 0.667, so the 320 width becomes 480 and the 220 height becomes 330.
            GUILayout.BeginArea(new Rect(20, GetWindowsScaling() * SceneView.currentDrawingSceneView.camera.pixelHeight - 30, (360 - 40)/GetWindowsScaling(), 220/GetWindowsScaling()));
            
            EditorGUILayout.BeginHorizontal();
            
            GUI.Box(new Rect(0,0, 360/GetWindowsScaling(), 25/GetWindowsScaling()), "");
            GUILayout.Space(2);
            
            if (GUILayout.Button("E"))
            {
                editing = !editing;
                if (!editing)
                {
                    // Leaving edit mode recentres the object between the first and last point,
                    // e.g. ends at (0,0,0) and (4,2,0) put it at (2,1,0).
                    cable.transform.position = (cable.points[0] + cable.points[cable.points.Count - 1])/2;
                    cable.UpdateMesh();
                }
            }
            
            GUILayout.Space(2);
            if (GUILayout.Button("<+"))
            {
                if (canAddPoints)
                {
                    AddPointLeft();
                }
            }

            GUILayout.Space(2);
            if (GUILayout.Button("+>"))
            {
                if (canAddPoints)
                {
                    AddPointRight();
                }
            }
            GUILayout.Space(2);
            if (GUILayout.Button("-"))
            {
                // A removal needs at least four points, so the cable keeps at least three;
                // canAddPoints also keeps both ends from being removed.
                if (canAddPoints && cable.points.Count > 3)
                {
                    RemovePoint();
                    currentHandle = cable.points[0];
                }
            }

            if (GUILayout.Button("R+"))
            {
                // Each press scales the radius by 10%; R+ followed by R- leaves 1.1 × 0.9 = 0.99
                // of the starting radius.
                cable.radius *= 1.1f;
                cable.UpdateMesh();
            }
            
            if (GUILayout.Button("R-"))
            {
                cable.radius *= 0.9f;
                cable.UpdateMesh();
            }

            GUILayout.Space(2);
            
            GUILayout.Label("Polygons: " + polygonCount);
            
            EditorGUILayout.EndHorizontal();
            GUILayout.EndArea();

            serializedObject.ApplyModifiedProperties();
        }

        // draws the custom controls in the UnityInspector window
        public override void OnInspectorGUI()
        {
            serializedObject.Update();

            EditorGUILayout.LabelField("Use the following parameters to adjust loops");

            EditorGUILayout.PropertyField(loops);
            EditorGUILayout.PropertyField(loopRadius);
            EditorGUILayout.PropertyField(pointsperloop);

            if (GUILayout.Button("Create"))
            {
                cable.InitializeCable();
                polygonCount = TubeMath.getTriangleIndexCount(cable.points.Count, cable.stacks, cable.slices, false);
            }

            if (GUILayout.Button("Create Loop"))
            {
                cable.InitializeLoop();
                polygonCount = TubeMath.getTriangleIndexCount(cable.points.Count, cable.stacks, cable.slices, false);
            }
            
            if (GUILayout.Button("Higher Quality"))
            {
                Undo.RecordObject(target, "Quality");
                // Stacks and slices drop by one with each press of "Lower Quality", down to a
                // floor.
                cable.stacks++;
                cable.slices++;
                
                
                
                cable.RecreateMesh();
                polygonCount = TubeMath.getTriangleIndexCount(cable.points.Count, cable.stacks, cable.slices, false);
                currentHandle = cable.points[0];
            }
            
            if (GUILayout.Button("Lower Quality"))
            {
                Undo.RecordObject(target, "Quality");
                // Both drop together only while stacks exceeds 2 and slices exceeds 3, e.g. 5 and
                // 4 becomes 4 and 3 and then stops because slices is no longer above 3.
                if (cable.stacks > 2 && cable.slices > 3)
                {
                    cable.stacks--;
                    cable.slices--;
                }
                
                
                
                cable.RecreateMesh();
                polygonCount = TubeMath.getTriangleIndexCount(cable.points.Count, cable.stacks, cable.slices, false);
                currentHandle = cable.points[0];
            }

            if (GUILayout.Button("Export"))
            {
                ExportObj();
            }

            serializedObject.ApplyModifiedProperties();
        }

        /// <summary>
        /// Runs on each scene repaint for the selected cable. A transform change from the inspector
        /// or from undo is detected against the cached values, and the world points are re-derived
        /// before anything is drawn.
        /// </summary>
        void OnSceneGUI()
        {
            serializedObject.Update();
            
            // save original object transform
            if (pos != cable.transform.position || rot != cable.transform.rotation || scale != cable.transform.localScale)
            {
                // object transform has changed
                Undo.RecordObject(cable, "Moving transform");
                UpdateTransformPoints();
            }

            // With no tube mesh nothing is drawn and the cached transform is not refreshed, so the
            // comparison above repeats on the next pass.
            if(cable.tubeMesh == null) return;
            
            pos = cable.transform.position;
            rot = cable.transform.rotation;
            scale = cable.transform.localScale;

            updateMesh = false;

            // Hides Unity's built-in tool so only this editor's handles act on the object.
            Tools.current = Tool.None;

            if (editing)
            {
                DrawEditHandles();
            }
            else
            {
                EditorGUI.BeginChangeCheck();
                // The handle edits the cached pos, rot and scale by ref; only on a change are they
                // written to the transform with undo, and the points re-derived from it.
                Handles.TransformHandle(ref pos, ref rot, ref scale);

                if (EditorGUI.EndChangeCheck())
                {
                    Undo.RecordObject(cable.transform, "Moving transform");
                    cable.transform.position = pos;
                    cable.transform.rotation = rot;
                    cable.transform.localScale = scale;

                    // update curve
                    Undo.RecordObject(cable, "Moving cable");
                    UpdateTransformPoints();
                }
            }

            if (updateMesh)
                cable.UpdateMesh();

            serializedObject.ApplyModifiedProperties();
        }

        /// <summary>
        /// Inserts a point beside the selected interior point, on its screen-left side. If the next
        /// neighbour lies further right on screen, the point goes between the previous neighbour
        /// and the selection (inserted at index); otherwise it goes between the selection and the
        /// next neighbour (inserted at index+1). In both branches the selection moves to the new
        /// point.
        /// </summary>
        void AddPointLeft()
        {
            if (cable.points.Any(v => v.Equals(currentHandle)))
            {
                var index = cable.points.IndexOf(cable.points.First(v => v.Equals(currentHandle)));
                if(index == cable.points.Count - 1) return;
                if(index == 0) return;
                
                if (SceneView.currentDrawingSceneView.camera.WorldToScreenPoint(cable.points[index + 1]).x >
                    SceneView.currentDrawingSceneView.camera.WorldToScreenPoint(cable.points[index - 1]).x)
                {
                    InsertPoint(index - 1);
                    currentHandle = cable.points[index];
                }
                else
                {
                    InsertPoint(index);
                    currentHandle = cable.points[index + 1];
                }

                cable.CreateMesh();
            }
        }

        /// <summary>
        /// Mirror of AddPointLeft: the new point goes on the screen-right side of the selection,
        /// chosen by comparing the neighbours' screen x, and the selection moves to it.
        /// </summary>
        void AddPointRight()
        {
            if (cable.points.Any(v => v.Equals(currentHandle)))
            {
                var index = cable.points.IndexOf(cable.points.First(v => v.Equals(currentHandle)));
                if(index == cable.points.Count - 1) return;
                if(index == 0) return;

                if (SceneView.currentDrawingSceneView.camera.WorldToScreenPoint(cable.points[index - 1]).x <
                    SceneView.currentDrawingSceneView.camera.WorldToScreenPoint(cable.points[index + 1]).x)
                {
                    InsertPoint(index);
                    currentHandle = cable.points[index + 1];
                }
                else
                {
                    InsertPoint(index - 1);
                    currentHandle = cable.points[index];
                }

                cable.CreateMesh();
            }
        }

        /// <summary>
        /// Removes the point and its control point at the same index so the two lists stay aligned,
        /// then selects the point that moved into that index. The caller ensures it is not the last
        /// point.
        /// </summary>
        void RemovePoint()
        {
            if (cable.points.Any(v => v.Equals(currentHandle)))
            {
                Undo.RecordObject(target, "Modifying points");

                var index = cable.points.IndexOf(cable.points.First(v => v.Equals(currentHandle)));

                cable.points.RemoveAt(index);
                cable.controlPoints.RemoveAt(index);
                currentHandle = cable.points[index];

                cable.CreateMesh();
            }
        }

        /// <summary>
        /// Works in three passes. Cube buttons select a point and mark its index in mask. The
        /// selected point gets a position handle that carries its control point along by the stored
        /// offset. The selected control point gets rotation and free-move handles whose results
        /// combine into a new control position.
        /// </summary>
        void DrawEditHandles()
        {
            var mask = new bool[cable.points.Count];
            // draw Points
            Handles.color = Color.yellow;
            for (int i = 0; i < cable.points.Count; i++)
            {
                var pSize = HandleUtility.GetHandleSize(cable.points[i]);

                // The selected point gets no cube button; the position handle drawn in the next
                // loop stands in its place.
                if (!currentHandle.Equals(cable.points[i]) && Handles.Button(cable.points[i], Quaternion.identity, pSize * 0.2f,
                        pSize * 0.2f, Handles.CubeHandleCap))
                {
                    currentHandle = cable.points[i];
                }

                if (currentHandle.Equals(cable.points[i]))
                {
                    mask[i] = true;
                }
            }


            for (int i = 0; i < cable.points.Count; i++)
            {
                if (!mask[i]) continue;

                var newPositions = cable.points[i];
                var size = HandleUtility.GetHandleSize(newPositions);
                // Store control point offset to preserve on position updates
                var controlOffset = cable.controlPoints[i] - newPositions;

                EditorGUI.BeginChangeCheck();
                var newHandlePositions = Handles.PositionHandle(newPositions, Quaternion.identity);

                if (EditorGUI.EndChangeCheck())
                {
                    Undo.RecordObject(target, "Bezier point");
                    updateMesh = true;
                    cable.points[i] = newHandlePositions;
                    // Updating currentHandle to the moved position keeps the equality-based
                    // selection matching on the next pass.
                    currentHandle = newHandlePositions;
                    cable.controlPoints[i] = newHandlePositions + controlOffset;
                }
                
            }
            
            Handles.color = Color.blue;
            for (int i = 0; i < cable.controlPoints.Count; i++)
            {
                if (!mask[i]) continue;
                
                if(restartUpVector)
                    upControl = cable.transform.rotation * cable.upVectors[i];
                
                var pos = cable.controlPoints[i];
                var controlSize = HandleUtility.GetHandleSize(pos);

                EditorGUI.BeginChangeCheck();
                // The rotation handle sits at the point, aimed from the point toward its control
                // point, with upControl as the up reference.
                Quaternion controlRotation = Handles.RotationHandle(
                    Quaternion.LookRotation(pos - cable.points[i], upControl), cable.points[i]);

                Vector3 newControlHandlePositions = Handles.FreeMoveHandle(
                    pos, 0.2f * HandleUtility.GetHandleSize(pos), Vector3.one * 0.1f, Handles.CubeHandleCap);

                // Set a minimum displacement
                float controlPointDisplacement = (newControlHandlePositions - cable.points[i]).magnitude;
                controlPointDisplacement = Mathf.Clamp(controlPointDisplacement, 0.01f * controlPointDisplacement, controlPointDisplacement);

                if (controlPointDisplacement < 0) return;

                // The control keeps the dragged distance from the point but takes the handle's
                // rotated forward direction, e.g. a control 2 units out, rotated 90° about up,
                // ends 2 units out along the new heading.
                Vector3 finalPos = controlRotation * Vector3.forward * controlPointDisplacement;
                
                //This actually accounts for the rotation independently
                Vector3 extra = cable.points[i] + finalPos;
                
                if (EditorGUI.EndChangeCheck())
                {   
                    if(restartUpVector)
                    {
                        upControl = cable.transform.rotation * cable.upVectors[i];
                        restartUpVector = false;
                    }
                    
                    Undo.RecordObject(target, "Control point");
                    
                    updateMesh = true;
                    cable.controlPoints[i] = extra;
                    currentHandle = cable.points[i];
                }
            }

            Handles.color = Color.white;
            for (int i = 0; i < cable.points.Count; i++)
            {
                Handles.DrawLine(cable.points[i], cable.controlPoints[i]);
            }
            Handles.color = Color.red;

            canAddPoints = currentHandle.Equals(cable.points[0]) == false &&
                           currentHandle.Equals(cable.points[^1]) == false;
            
            // hotControl of 0 means no handle is being dragged, so the next drag starts from a
            // freshly read up vector.
            if (GUIUtility.hotControl == 0)
            {
                restartUpVector = true;    
            }
            
        }
        
        /// <summary>
        /// Rebuilds the world-space points and controlPoints by passing each ep and cp entry
        /// through the object's transform, so ep and cp need at least as many entries as points.
        /// </summary>
        void UpdateTransformPoints()
        {
            for (int i = 0; i < cable.points.Count; i++)
            {
                cable.points[i] = cable.transform.TransformPoint(cable.ep[i]);
                cable.controlPoints[i] = cable.transform.TransformPoint(cable.cp[i]);
                cable.upVectors[i] = cable.upVectors[i];
            }
        }

        /// <summary>
        /// Shifts every point and its control point by the same world offset.
        /// </summary>
        void TranslatePoints(Vector3 offset)
        {
            for (int i = 0; i < cable.points.Count; i++)
            {
                cable.points[i] += offset;
                cable.controlPoints[i] += offset;
            }
        }

        void OnDisable()
        {
            SceneView.duringSceneGui -= CustomOnSceneGUI;
            Undo.undoRedoPerformed -= cable.RecreateMesh;
        }

        /// <summary>
        /// Takes the new point from the mesh's curve samples, stepping stacks-1 samples per segment
        /// to reach the middle of segment index, e.g. stacks 5 and index 2 give 2·4 + ceil(2.5) =
        /// 11. The sample is transformed to world space, inserted after index, and its control
        /// point placed one radius back along the sample's tangent.
        /// </summary>
        void InsertPoint(int index)
        {
            Undo.RecordObject(target, "Modifying points");

            var indexOld = (index) * (cable.stacks - 1) + (int)Mathf.Ceil((float)cable.stacks / 2);

            var newPoint = cable.transform.TransformPoint(cable.curveOrigins[indexOld]);

            cable.points.Insert(index + 1, newPoint);

            cable.controlPoints.Insert(index + 1,
                newPoint - cable.curveTangents[indexOld].normalized * cable.radius);
            
        }

        /// <summary>
        /// Swaps in a temporary Standard-shader material while exporting, then restores the
        /// original shared material.
        /// </summary>
        private void ExportObj()
        {
            var renderer = cable.GetComponent<Renderer>();
            var mat = renderer.sharedMaterial;
            renderer.sharedMaterial = new Material(Shader.Find("Standard"));
            var savedPath = EditorUtility.SaveFilePanel("Export .obj file", "", cable.gameObject.name, "obj");
            var exporter = ScriptableObject.CreateInstance<ObjExporterSO>();
            exporter.DoExport(true, cable.transform, savedPath);
            renderer.sharedMaterial = mat;
        }

        #region: MenuItem

        /// <summary>
        /// Adds a GameObject &gt; Cable menu entry, priority -10, that creates an object with a
        /// freshly initialised CableMesh.
        /// </summary>
        [MenuItem("GameObject/Cable", false, -10)]
        public static void CreateCable()
        {
            var cableObject = new GameObject("Cable");
            var cable = cableObject.AddComponent<CableMesh>();
            cable.InitializeCable();
        }
        
        #endregion
        
        /// <summary>
        /// On Windows returns 96 divided by the screen dpi, e.g. 0.5 at 192 dpi; on other platforms
        /// it returns a fixed 0.5.
        /// </summary>
        public float GetWindowsScaling()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return 96f / Screen.dpi;
            }
            else
            {
                return 0.5f;
            }
        }

    }
}
