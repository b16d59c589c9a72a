/*
 * Draws a node header icon as a label, by default in one shared centred, unpadded 23 by 23 style,
 * so every icon takes the same space.
 */
using UnityEditor;
using UnityEngine;

namespace Caffeine.Flow.Nodes
{
	public static class TelraFen_NodeEditorUtility
	{
		static GUIStyle iconStyle = new GUIStyle(GUI.skin.label)
		{
			alignment = TextAnchor.MiddleCenter,
			fixedWidth = 23,
			fixedHeight = 23,
			padding = new RectOffset(0, 0, 0, 0)
		};

		public static void DrawIcon( GUIContent content, GUIStyle style = null )
		{
			GUILayout.Label( content,  style ?? iconStyle );
		}
	}
}
