/*
 * Draws the instantiate node's body: the base updatable UI, then the node's fields in order, with
 * interactableData shown only while interactable is set. A FREE_ROTATOR type adds a red warning
 * label under those settings.
 */
using Caffeine.Flow.Graphs;
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Flow.Nodes.Player;
using Caffeine.Runtime.Interactions;
using UnityEditor;
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Networking
{
    [CustomNodeEditor(typeof(TelraFen_NetInstantiateNode))]
    public class TelraFen_NetInstantiateNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("prefab"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("worldPosition"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("eulerAngles"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("gameObject"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("syncTransform"));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("interactable"));
            // The branch reads the node object itself, which holds the toggle's new value only
            // after ApplyModifiedProperties. A change to the toggle therefore shows on the next
            // redraw.
            if ((target as TelraFen_NetInstantiateNode).interactable)
            {
                NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("interactableData"));
				if ((target as TelraFen_NetInstantiateNode).interactableData.type == InteractableType.FREE_ROTATOR)
				{
					var backup = GUI.color;
					GUI.color = Color.red;
					EditorGUILayout.LabelField("ROTATOR NOT SUPPORTED");
					// Restoring the saved color keeps the red tint off every control drawn after
					// this label.
					GUI.color = backup;
				}
            }
            serializedObject.ApplyModifiedProperties();
        }
    }
}
