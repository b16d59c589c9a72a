/*
 * Generic node holding a List<T>. Each Main run replaces List with the connected inputList's value
 * when a connection exists, and otherwise keeps its current contents. The output delegate returns
 * the List reference itself.
 */
using System;
using System.Collections.Generic;
using Caffeine.Flow.Nodes.Actions;
using Sirenix.OdinInspector;
using XNode;

namespace Caffeine.Flow.Nodes.Variables
{
    [Node.CreateNodeMenu("")]
    public class TelraFen_ListNode<T> : TelraFen_UpdatableNode
    {
        [Input(ShowBackingValue.Never, ConnectionType.Multiple)]
        public List<T> inputList;

        [Output] public List<T> list;
        /// <summary>
        /// ShowFoldout makes Odin's drawer show this list as collapsible.
        /// </summary>
        [ListDrawerSettings(ShowFoldout = true)]
        [Output] public List<T> List = new List<T>();

        private Func<List<T>> output;

        public override Delegate GetDelegate(string fieldName)
        {
            // Cached once; every port request gets this delegate.
            output ??= Output;

            return output;
        }

        public override void Main()
        {
            var inPort = GetInputPort("inputList").Connection;
            if (inPort != null)
            {
                List = GetInputValue<List<T>>("inputList");
            }
        }

        public List<T> Output()
        {
            return List;
        }
    }
}
