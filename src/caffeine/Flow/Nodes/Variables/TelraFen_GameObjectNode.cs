/*
 * Holds one GameObject in a node that can also be created as an asset. Each Main run copies the
 * connected input's value, or else the inspector-set inputGameObject, into gameObject. The output
 * delegate returns that stored field, so readers get the value from the last Main run. The editor
 * shows the input, a divider and the stored value, which can be edited only outside play mode.
 */
using System;
using Caffeine.Flow.Nodes.Actions;
using Sirenix.OdinInspector;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Variables
{
    [CreateAssetMenu(menuName = "Caffeine/Flow/Variables/Global GameObject")]
    [Node.CreateNodeMenu("Flow/Variables/GameObject")]
    public class TelraFen_GameObjectNode : TelraFen_UpdatableNode
    {
        [Input(ShowBackingValue.Always, ConnectionType.Multiple)]
        public GameObject inputGameObject;

        [Output(ShowBackingValue.Never)] public GameObject gameObject;

        private Func<GameObject> gameObjectOutput;

        public override Delegate GetDelegate(string fieldName)
        {
            // Every request gets the same cached delegate, regardless of fieldName.
            gameObjectOutput ??= GameObject;

            return gameObjectOutput;
        }

        public GameObject GameObject()
        {
            return gameObject;
        }

        public override void Main()
        {
            var inPort = GetInputPort("inputGameObject").Connection;
            // With nothing connected, the inspector field becomes the value, so an unwired node
            // still outputs what was set by hand.
            if (inPort != null)
            {
                gameObject = GetInputValue<GameObject>("inputGameObject", null);
            }
            else
            {
                gameObject = inputGameObject;
            }
        }
    }

    [CustomNodeEditor(typeof(TelraFen_GameObjectNode))]
    public class TelraFen_GameObjectNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            base.OnBodyGUI();
            var variable = (TelraFen_GameObjectNode)target;
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputGameObject"),
                                              new GUIContent(){ text="GameObject", tooltip = "GameObject" }, true);
            Color c = GUI.color;
            // A faint horizontal slider style serves as a divider. The saved color is restored
            // afterwards so later controls are not tinted.
            GUI.color = new Color(0, 0, 0, 0.2f);
            EditorGUILayout.LabelField("", GUI.skin.horizontalSlider);
            GUI.color = c;

            bool e = GUI.enabled;
            // The field is locked during play, so the runtime value, labelled Current Value, is
            // shown but cannot be edited by hand; outside play it sets the starting value.
            GUI.enabled = !Application.isPlaying;
            EditorGUILayout.LabelField(Application.isPlaying ? "Current Value" : "Initial Value");
            variable.gameObject = EditorGUILayout.ObjectField(GUIContent.none, variable.gameObject, typeof(GameObject), true) as GameObject;
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("gameObject"), true);
            GUI.enabled = e;
            serializedObject.ApplyModifiedProperties();
        }
    }
}
