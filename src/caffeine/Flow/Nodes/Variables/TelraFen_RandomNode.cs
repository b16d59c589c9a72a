/*
 * A flow node that outputs a random float between two bounds. The bounds come from their input
 * ports when connected, otherwise from the values typed on the node. GetDelegate creates the
 * getter once and returns it for any field name, and each call to the getter draws a new number.
 */
using System;
using UnityEngine;
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Flow.Serialization;
using XNode;
using Random = UnityEngine.Random;

namespace Caffeine.Flow.Nodes.Variables
{
    [CreateNodeMenu("Flow/Variables/Random")]
    public class TelraFen_RandomNode : TelraFen_Node
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public float inputLowerRange;
        
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public float inputHigherRange;

        [Output] public float floatRandomValue;
        private Func<float> floatRandomOutput;

        #region GetValues

        public override Delegate GetDelegate(string fieldName) {
            if (floatRandomOutput == null) {
                floatRandomOutput = RandomFloat;
            }
            return floatRandomOutput;
        }


        public float RandomFloat() {
            NodePort port = GetInputPort(nameof(inputLowerRange)).Connection;
            if (port != null) 
            {
                // A connected value is written into the field, so it stays as the field's value
                // even after the port is disconnected.
                inputLowerRange = GetInputValue(nameof(inputLowerRange), 0f);
            }

            NodePort inputPort = GetInputPort(nameof(inputHigherRange)).Connection;
            if (inputPort != null) 
            {
                inputHigherRange = GetInputValue(nameof(inputHigherRange), 0f);
            }

            // Unity's float Random.Range includes both ends, so bounds 2 and 5 give a value from 2
            // to 5 inclusive.
            return Random.Range(inputLowerRange, inputHigherRange);
        }
        #endregion
    }
}
