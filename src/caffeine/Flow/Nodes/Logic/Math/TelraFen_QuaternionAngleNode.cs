using UnityEngine;
using System;
using XNode;

namespace Caffeine.Flow.Nodes.Logic.Math
{
    [CreateNodeMenu("Flow/Math/Quaternion Angle")]
    public class TelraFen_QuaternionAngleNode : TelraFen_Node
    {
        // inputs and outputs
        [Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public Quaternion a;
        [Input(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public Quaternion b;
        [Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict)]          public float value;

        Func<float> outputValue;

		// methods
        public override Delegate GetDelegate(string fieldName) {return outputValue ??= new Func<float>(Angle);}
        public float Angle()
        {
            return Quaternion.Angle(GetInputValue<Quaternion>("a"), GetInputValue<Quaternion>("b"));
        }
    }
}
