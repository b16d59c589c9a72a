/*
 * Replaces the default Inspector for TelraFen_Node and all its subclasses with one that syncs and
 * applies the serialized object but draws no fields.
 */
using UnityEditor;

namespace Caffeine.Flow.Nodes
{
    [CustomEditor( typeof( TelraFen_Node ), true )]
    public class TelraFen_NodeInspectorEditor : UnityEditor.Editor
    {
        public override void OnInspectorGUI()
        {
            serializedObject.Update();

            serializedObject.ApplyModifiedProperties();
        }
    }
}
