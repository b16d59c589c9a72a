/*
 * ScriptableObject event channels that let flow listener nodes subscribe and be triggered when the
 * asset is raised. The plain channel calls InitEvent on each registered listener; the variable
 * channel does the same and also carries a serialized Type and value. A custom inspector for the
 * variable channel shows Type as an enum popup, keeps value.Type equal to it, and saves the asset
 * when it changes.
 */
using System.Collections.Generic;
using Caffeine.Flow.Nodes.Events;
using UnityEditor;
using UnityEngine;

namespace Caffeine.ScriptableObjects
{

    [CreateAssetMenu(menuName = "Caffeine/Flow/Events/Flow Event", order = 0)]
    public class NodeEventSO : ScriptableObject
    {
        /// <summary>
        /// The private list has no SerializeField, so registrations live only in memory and are not
        /// saved with the asset.
        /// </summary>
        List<TelraFen_EventListenerNode> listeners = new List<TelraFen_EventListenerNode>();

        public void Raise()
        {
            // Iterating from the end means a listener that unregisters itself during InitEvent
            // does not cause the next listener to be skipped.
            for (int i = listeners.Count - 1; i >= 0; i--)
            {
                listeners[i].InitEvent();
            }
        }

        public void RegisterListener(TelraFen_EventListenerNode listener)
        {
            // The Contains check stops duplicate registration, so a single Raise calls each
            // listener once.
            if (!listeners.Contains(listener))
                listeners.Add(listener);
        }

        public void UnregisterListener(TelraFen_EventListenerNode listener)
        {
            // Removing a listener that was never registered has no effect.
            listeners.Remove(listener);
        }

    }

    [CreateAssetMenu(menuName = "Caffeine/Flow/Events/Flow Event Variable", order = 1)]
    public class NodeEventVariableSO : ScriptableObject
    {
        [SerializeField] public Flow.Serialization.SerializedType Type;
        [SerializeField] public Flow.Serialization.SerializedParameter value;

        /// <summary>
        /// Listeners are kept in memory only, as in the plain channel, and are triggered from the
        /// end of the list backwards.
        /// </summary>
        List<TelraFen_EventVariableListenerNode> listeners = new List<TelraFen_EventVariableListenerNode>();

        public void Raise()
        {
            for (int i = listeners.Count - 1; i >= 0; i--)
            {
                listeners[i].InitEvent();
            }
        }

        public void RegisterListener(TelraFen_EventVariableListenerNode listener)
        {
            if (!listeners.Contains(listener))
                listeners.Add(listener);
        }

        public void UnregisterListener(TelraFen_EventVariableListenerNode listener)
        {
            listeners.Remove(listener);
        }
    }

    [CustomEditor(typeof(NodeEventVariableSO))]
    public class NodeEventVariableSOEditor : UnityEditor.Editor
    {
        SerializedProperty value;
        
        private void OnEnable()
        {
            // FindProperty returns null if there is no serialized field named value, which the
            // null check further down handles.
            value = serializedObject.FindProperty("value");
        }
        
        public override void OnInspectorGUI()
        {
            serializedObject.Update();
            
            NodeEventVariableSO script = (NodeEventVariableSO)target;
            
            EditorGUI.BeginChangeCheck();
            
            // Draw the dropdown menu for Flow.Serialization.SerializedType
            script.Type = (Flow.Serialization.SerializedType)EditorGUILayout.EnumPopup("Type", script.Type);
            
            // The change check covers only the enum popup, so value.Type is synced and the asset
            // saved only when the selected Type actually changes.
            if (EditorGUI.EndChangeCheck())
            {
                // Store the selected value
                script.value.Type = script.Type;
                
                // Mark the script as dirty to indicate changes to Unity
                EditorUtility.SetDirty(script);
                
                // Save the asset to disk
                AssetDatabase.SaveAssets();
            }
            
            // The value field is drawn only when the property was found in OnEnable.
            if(value != null)
                EditorGUILayout.PropertyField(value); // show the "Value" property.

            // Apply modified properties
            serializedObject.ApplyModifiedProperties();
        }
    }
}
