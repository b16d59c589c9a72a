/*
 * A flow node holding a foveated rendering level picked from an enum, and its node editor. The
 * editor draws the base body first and then the level field, wrapped in Update and
 * ApplyModifiedProperties.
 */
using Caffeine.XR;
using Caffeine.Flow.Nodes.Actions;
using UnityEngine;
using XNode;
using XNodeEditor;
using XRFoveatedRenderingLevel = Caffeine.XR.FoveatedRenderingLevel;

namespace Caffeine.Flow.Nodes.Performance
{
    [CreateNodeMenu("Flow/System/Foveated Rendering")]
    public class TelraFen_FoveatedRenderingNode : TelraFen_UpdatableNode
    {
        [NodeEnum]
        public XRFoveatedRenderingLevel foveationLevel;
        
        public override void Main()
        {
        }
    }

    [CustomNodeEditor(typeof(TelraFen_FoveatedRenderingNode))]
    public class TelraFen_FoveatedRenderingNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            serializedObject.Update();
            
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty(nameof(TelraFen_FoveatedRenderingNode.foveationLevel)),
                true);
            
            // Without this, an edit to the level field would stay in the serialized copy and never
            // reach the node.
            serializedObject.ApplyModifiedProperties();
        }
    }
}
