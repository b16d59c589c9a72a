/*
 * Draws the timed kick node's fields below the base body and shows the times field only in Number
 * mode. It also marks the kick output with an arrow texture.
 */
using Caffeine.Flow.Nodes.Actions;
using UnityEditor;
using UnityEngine;
using UnityEngine.UIElements;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Logic
{
	[CustomNodeEditor(typeof(TelraFen_TimedKickNode))]
	public class TelraFen_TimedKickNodeEditor : TelraFen_UpdatableNodeEditor
	{
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();
			serializedObject.Update();
			var node = (TelraFen_TimedKickNode)target;

			EditorGUILayout.Space(20f);

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("repeat"));
			// This reads the node's current field rather than the serialized copy, so after repeat
			// changes, the times field appears or hides on a later repaint.
			if (node.repeat == TelraFen_TimedKickNode.Repeat.Number)
			{
				NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("times"));
			}

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("timeDelay"));
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("kick"));
			NodePort kickPort = ((TelraFen_TimedKickNode)target).GetOutputPort("kick");
			Rect rect = GUILayoutUtility.GetLastRect();
			// The arrow sits 36 px in from the kick field's right edge, after that edge is widened
			// by the port style's right padding.
			rect.width += NodeEditorWindow.current.graphEditor.GetPortStyle(kickPort).padding.right;
			Rect kickRect = new Rect(rect.width - 36, rect.y - 2, 20, 20);
			GUI.DrawTexture(kickRect, FlowEditorResources.entryArrow);

			serializedObject.ApplyModifiedProperties();
		}
	}
}
