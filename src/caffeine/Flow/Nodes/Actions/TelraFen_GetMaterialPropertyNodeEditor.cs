/*
 * A custom xNode editor for the material-property node. It draws the material, property name and
 * type controls. It then shows only the output port that matches the node's selected type, so the
 * node body displays a single result port at a time. All edits go through the node's
 * SerializedObject, between Update and ApplyModifiedProperties.
 */
using UnityEngine;

using XNodeEditor;
using XNode;


namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_GetMaterialPropertyNode))]
    public class TelraFen_GetMaterialPropertyNodeEditor : TelraFen_NodeEditor
    {
		private TelraFen_GetMaterialPropertyNode _node;
		/// <summary>
		/// Casts the editor's target once and caches it for later GUI passes.
		/// </summary>
		private TelraFen_GetMaterialPropertyNode Node
        {
			get { 
                if (_node == null)
                {
					_node = (TelraFen_GetMaterialPropertyNode)target;
					
				}

				return _node;
			}
        }

		public override void OnBodyGUI()
		{
			// Refreshes the serialized copy before any field is drawn, so the controls show the
			// node's current values.
			serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("material"));
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("property"));
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("type"));

			// Reads type from the node object rather than the serialized property. A type picked
			// in this pass is only applied at ApplyModifiedProperties, so the matching port shows
			// on the next GUI pass.
			switch (Node.type)
			{
				case MaterialPropertyType.Color:
					NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("color"));
					break;
				case MaterialPropertyType.ColorArray:
					NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("colorArray"));
					break;
				case MaterialPropertyType.Float:
					// The field is declared as @float; the @ is only a C# escape, so its
					// serialized name is "float".
					NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("float"));
					break;
				case MaterialPropertyType.FloatArray:
					NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("floatArray"));
					break;
				case MaterialPropertyType.Integer:
					NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("integer"));
					break;
				case MaterialPropertyType.Matrix:
					NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("matrix"));
					break;
				case MaterialPropertyType.MatrixArray:
					NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("matrixArray"));
					break;
				case MaterialPropertyType.Texture:
					NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("texture"));
					break;
				case MaterialPropertyType.TextureOffset:
					NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("textureOffset"));
					break;
				case MaterialPropertyType.TextureScale:
					NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("textureScale"));
					break;
				case MaterialPropertyType.Vector:
					NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector"));
					break;
				case MaterialPropertyType.VectorArray:
					NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vectorArray"));
					break;
			}

			// Writes every edit made above back to the node; without this, changes in the property
			// fields would be lost.
			serializedObject.ApplyModifiedProperties();
		}
    }
}
