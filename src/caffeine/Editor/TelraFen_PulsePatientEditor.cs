/*
 * Custom inspector for TelraFen_PulsePatient that draws its scenario and state fields, then a
 * tinted banner showing whether a state asset is assigned: red when missing, green when set. When
 * a scenario is assigned, a button asks for confirmation and then has the inspected object
 * generate its state from that scenario.
 */
using System.Linq;
using Caffeine.Pulse;
using UnityEngine;
using UnityEditor;
using static UnityEditor.EditorGUILayout;
using GUI = UnityEngine.GUI;

namespace Caffeine.Editor
{
    [CustomEditor(typeof(TelraFen_PulsePatient))]
    public class TelraFen_PulsePatientEditor : UnityEditor.Editor
    {
        SerializedProperty scenarioProperty;
        SerializedProperty stateProperty;
        public Texture2D background;

        private void OnEnable() {
            scenarioProperty = serializedObject.FindProperty("initialScenarioFile");
            stateProperty = serializedObject.FindProperty("initialState");
            // The banner background is a one-pixel, semi-transparent grey texture made once per
            // editor instance, and GUI.color tints it red or green.
            if(background == null) background = MakeTex(1, 1, new Color(.5f,.5f,.5f,.2f));
        }

        public override void OnInspectorGUI()
        {
            serializedObject.Update();
            PropertyField(scenarioProperty);
            PropertyField(stateProperty);
            // GUI.color is saved here and restored before the properties are applied, so the
            // banner tint does not spill into later inspector drawing.
            Color oldcol = GUI.color;
            if (stateProperty.objectReferenceValue == null)
            {
                GUI.color = Color.red;
                // Reserves a full-width area 50 pixels high in the layout for the banner.
                var rect = GUILayoutUtility.GetRect(0f, 50f, GUILayout.ExpandWidth(true));
                GUIStyle centeredStyle = new GUIStyle(GUI.skin.GetStyle("Label"));
                centeredStyle.alignment = TextAnchor.MiddleCenter;
                centeredStyle.normal.background = background;
                GUI.Box(rect, "No state file, please generate it.", centeredStyle);
            }
            else
            {
                GUI.color = Color.green;
                var rect = GUILayoutUtility.GetRect(0f, 50f, GUILayout.ExpandWidth(true));
                GUIStyle centeredStyle = new GUIStyle(GUI.skin.GetStyle("Label"));
                centeredStyle.alignment = TextAnchor.MiddleCenter;
                centeredStyle.normal.background = background;
                GUI.Box(rect, "State is set.", centeredStyle);
            }

            if (scenarioProperty.objectReferenceValue != null)
            {
                if (GUILayout.Button("Generate State from Scenario"))
                {
                    var target = (TelraFen_PulsePatient)this.target;
                    if (EditorUtility.DisplayDialog("Generate State", "Do you want to generate a state from your scenario file?", "Generate", "Cancel"))
                    {
                        target.GenerateEditorStateFromScenario();
                    }
                }
            }

            GUI.color = oldcol;
            // Writes any edits made through the two property fields back to the inspected object.
            serializedObject.ApplyModifiedProperties();
        }
        
        Texture2D MakeTex(int width, int height, Color col)
        {
            // Every pixel gets the same colour, so a 1 by 1 request yields a single-entry array.
            Color[] pix = new Color[width * height];
            for (int i = 0; i < pix.Length; ++i)
            {
                pix[i] = col;
            }
    
            Texture2D result = new Texture2D(width, height);
            result.SetPixels(pix);
            result.Apply();
            return result;
        }
    }
}
