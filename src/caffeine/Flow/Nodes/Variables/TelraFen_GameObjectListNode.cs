/*
 * Binds the generic list node to GameObject so it can be added from the node menu. Its editor
 * draws the base body, then the inputList and list ports, then the List field through an Odin
 * property tree.
 */
using System.Collections.Generic;
using Caffeine.Flow.Nodes.Actions;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Variables
{
    [Node.CreateNodeMenu("Flow/Variables/GameObject List")]
    public class TelraFen_GameObjectListNode : TelraFen_ListNode<GameObject>
    {
    }


    [CustomNodeEditor(typeof(TelraFen_GameObjectListNode))]
    public class TelraFen_GameObjectListNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputList"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("list"), true);
            serializedObject.ApplyModifiedProperties();

            objectTree.BeginDraw(true);

            // The path must match the List field name in TelraFen_ListNode; renaming that field
            // breaks this lookup.
            var property = objectTree.GetPropertyAtPath("List");
            property.Draw();
           
            
            objectTree.EndDraw();
        }
    }
}
