/*
 * Shows some object's data in a small Odin inspector window that stays tied to the GameObject
 * selected when it opened. ShowWindow fills the fields that OnImGUI, GetTarget and OnDestroy read.
 * The window closes when the selection changes or DELETE runs, and each close invokes the stored
 * close callback.
 */
using System;
using Sirenix.OdinInspector.Editor;
using UnityEditor;
using UnityEngine;
using Caffeine.Runtime.Tools;

namespace Caffeine.Editor {
    public class ObjectDataWindow : OdinEditorWindow
    {
        object genericObject;
        Action deleteObject;
        Action closeAction;
        GameObject selectedObject;
        bool closeOnLostFocus;

        public static void ShowWindow(string title, object data, Action newCallback, Action CloseAction, bool saveButton)
        {
            ObjectDataWindow window = CreateWindow<ObjectDataWindow>(title);
            window.genericObject = data;
            window.deleteObject = newCallback;
            window.closeAction = CloseAction;
            // Centres the 300x200 window on the scene view that is currently drawing, so this
            // relies on being called during scene view GUI.
            window.position = new Rect(SceneView.currentDrawingSceneView.position.center.x - 150, SceneView.currentDrawingSceneView.position.center.y - 100, 300, 200);
            window.minSize = new Vector2(300, 200);
            window.closeOnLostFocus = saveButton;
            window.selectedObject = Selection.activeGameObject;
        }

        protected override void OnImGUI()
        {
            base.OnImGUI();
            EditorGUILayout.BeginHorizontal();
            EditorGUILayout.LabelField("Step number: " + (CachedStateSystem.currentStepIndex + 1).ToString());
            // Picking anything other than the selection captured at open closes the window.
            if(Selection.activeGameObject != selectedObject)
                Close();
            if (GUILayout.Button("DELETE")) {
                deleteObject();
                Selection.activeObject = null;
                Close();
            }
            EditorGUILayout.EndHorizontal();
        }

        protected override object GetTarget()
        {
            // The data is exposed only while that original selection is still active.
            if (genericObject!=null && Selection.activeGameObject == selectedObject)
            {
                return genericObject;
            }
            
            return null;
        }

        protected override void OnDestroy()
        {
            // Runs on every close path, including DELETE and a selection change.
            closeAction();
        }
    }

}
