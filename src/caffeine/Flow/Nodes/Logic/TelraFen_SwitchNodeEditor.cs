/*
 * Draws the switch node in the graph editor: an entry port, the Condition field, a reorderable
 * list of case strings each with its own output port, and the Default port. A warning icon appears
 * in the header whenever a case string is listed more than once. Each list row draws the port
 * named "CasesList {index}", the same name the node looks up when it fires, so entries and ports
 * stay paired by index.
 */
using UnityEngine;
using XNodeEditor;
using XNode;
using UnityEditorInternal;
using UnityEditor;
using System;
using System.Collections.Generic;
using System.Linq;
using Caffeine.Flow.Nodes.Actions;

namespace Caffeine.Flow.Nodes.Logic
{
	[CustomNodeEditor(typeof(TelraFen_SwitchNode))]
	public class TelraFen_SwitchNodeEditor : TelraFen_UpdatableNodeEditor
	{
		private TelraFen_SwitchNode _node;

		/// <summary>
		/// Casts the editor target once and reuses it for later GUI calls.
		/// </summary>
		private TelraFen_SwitchNode Node
		{
			get
			{
				if (_node == null)
				{
					_node = (TelraFen_SwitchNode)target;
				}

				return _node;
			}
		}

		SerializedProperty casesListProperty;

		private GUIContent warningGUI;
		private GUIStyle warningStyle = new GUIStyle("Label");
		private string _selectedAnalyticString = "Matching cases detected. Only the first case will kick.";

		public override void OnCreate()
		{
			// Kept for the element callback, which reads each case entry from this array by index.
			casesListProperty = serializedObject.FindProperty("CasesList");
		}

		private List<NodePort> previousPorts;

		public override void OnHeaderGUI()
		{
			// The icon and its style are set up on the first header draw and kept afterwards.
			if (warningGUI == null)
			{
				warningGUI = EditorGUIUtility.IconContent("console.warnicon");
				warningStyle.alignment = TextAnchor.LowerRight;
				warningStyle.fixedHeight = 22;
				warningStyle.padding.top = 5;
				warningStyle.padding.bottom = 0;
				warningGUI.tooltip = _selectedAnalyticString;
			}

			GUILayout.BeginHorizontal();
			base.OnHeaderGUI();

			if (Node != null)
			{
				// Grouping by the string itself finds any value listed more than once; for
				// example, ["a","b","a"] yields "a".
				var duplicateCases = Node.CasesList
					.GroupBy(s => s)
					.Where(g => g.Count() > 1)
					.Select(g => g.Key);

				if (duplicateCases.Any())
				{
					// Placed on the rect of the header just drawn by the base call, aligned to the
					// lower right by warningStyle.
					GUI.Label(GUILayoutUtility.GetLastRect(), warningGUI, warningStyle);
				}
			}

			GUILayout.EndHorizontal();
		}

		public override void OnBodyGUI()
		{
			if (Node == null)
				return;

			serializedObject.Update();

			NodePort port = ((TelraFen_UpdatableNode)target).GetInputPort("entry");

			// Fixed coordinates place the entry port and its arrow texture near the top-left of
			// the body.
			NodeEditorGUILayout.PortField(new Vector2(0, 36),port);
			Rect droidRectangle = new Rect(14f, 34f, 20f, 20f);
			GUI.DrawTexture(droidRectangle, FlowEditorResources.entryArrow);

			EditorGUILayout.Space(20);

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Condition"));

			EditorGUILayout.Space(15);
			NodeEditorGUILayout.DynamicPortList("CasesList", typeof(string), serializedObject, NodePort.IO.Output, XNode.Node.ConnectionType.Override, onCreateReorderableList: OnCreateList);
			EditorGUILayout.Space(25);

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Default"));

			NodePort defaultPort = Node.GetOutputPort("Default");
			Rect rect = GUILayoutUtility.GetLastRect();
			// The arrow's x comes from the last field's width plus the port style's right padding,
			// then 45 px back from that edge.
			rect.width += NodeEditorWindow.current.graphEditor.GetPortStyle(defaultPort).padding.right;
			Rect portRect = new Rect(rect.width - 45f, rect.y - 2f, 20f, 20f);
			GUI.DrawTexture(portRect, FlowEditorResources.entryArrow);

			serializedObject.ApplyModifiedProperties();
		}

		private void OnCreateList(ReorderableList list)
		{
			list.drawHeaderCallback = (Rect rect) => {
				EditorGUI.LabelField(rect, "Cases");
			};
			list.drawElementCallback = (Rect rect, int index, bool active, bool focused) =>
			{
				Rect propertyRect = new Rect(rect.x, rect.y, rect.width - 20, rect.height);
				SerializedProperty casePort = casesListProperty.GetArrayElementAtIndex(index);
				EditorGUI.PropertyField(propertyRect, casePort, GUIContent.none);

				string pName = $"CasesList {index}";

				NodePort port = Node.GetPort(pName);
				if (port == null)
					return;

				// The dynamic list creates these ports with the string type; each draw sets them
				// to EventPort, the type the Default output uses.
				port.ValueType = typeof(EventPort);

				Vector2 pos = new Vector2(rect.position.x + rect.width + 7, rect.position.y);
				Rect entryRect = new Rect(rect.x + rect.width - 12f, rect.position.y - 2f, 20f, 20f);
				GUI.DrawTexture(entryRect, FlowEditorResources.entryArrow);

				NodeEditorGUILayout.PortField(pos,port);

			};
		}
	}
}
