/*
 * Wraps Unity's static Quaternion functions as graph nodes, each paired with an editor class that
 * draws its fields. Every node works the same way: GetDelegate hands out a cached Func that calls
 * GetValue, GetValue runs Main, and Main refreshes each input from its connection and then
 * recomputes Value with one Quaternion call. An input with no connection keeps whatever value its
 * serialized field already holds, so inline values and links share one field. Nothing is cached
 * between pulls, so each call to the delegate re-reads upstream ports and recomputes. Each editor
 * only syncs the serialized object and draws the node's inputs followed by Value.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using System;
    using UnityEngine;
    using XNode;

    #region Angle

    /// <summary>
    /// Measures the angle between two rotations. Both inputs are pulled fresh on every evaluation,
    /// and the result lands in Value.
    /// </summary>
    [Node.CreateNodeMenu("Flow/Actions/Quaternion/Quaternion Angle (a, b)")]
    public class TelraFen_QuaternionAngleNode : TelraFen_Node
    {
        /// <summary>
        /// Strict allows only Quaternion sources to connect. Unconnected shows the inline field
        /// only while no link exists. Override makes a new link replace the old one, so Main never
        /// sees more than one source per input.
        /// </summary>
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
        public Quaternion a;
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
        public Quaternion b;
        /// <summary>
        /// The output port. It holds the last result so the editor body can show it.
        /// </summary>
        [Output] public float Value;

        /// <summary>
        /// Built lazily by GetDelegate on its first call and reused afterwards, so every caller
        /// shares one delegate instance for this node.
        /// </summary>
        public Func<float> OutputValue;

        /// <summary>
        /// fieldName is not examined, so every port name gets the same delegate, and there is only
        /// one output to serve. Invoking the delegate does not return a stored number; it reruns
        /// the whole computation.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            if (this.OutputValue == null) this.OutputValue = this.GetValue;
            return this.OutputValue;
        }
        /// <summary>
        /// Main must run first because Value is only a field, and it would otherwise hold the
        /// result of an earlier pull or the serialized value.
        /// </summary>
        public float GetValue()
        {
            Main();
            return Value;
        }
        public void Main()
        {
            // The string must match the field name exactly, because the port is dereferenced
            // through .Connection with no null check.
            NodePort _a = GetInputPort("a");
            if (_a.Connection is not null)
            {
                // The upstream value is written into the serialized field itself. After the link
                // is removed, the field keeps the last pulled value, and the inline editor then
                // shows that value.
                a = GetInputValue<Quaternion>("a");
            }
            NodePort _b = GetInputPort("b");
            if (_b.Connection is not null)
            {
                b = GetInputValue<Quaternion>("b");
            }

            // Quaternion.Angle returns degrees between 0 and 180. For example, a = identity and b
            // = Quaternion.Euler(0, 90, 0) give 90.
            this.Value = Quaternion.Angle(a, b);
        }
    }
    /// <summary>
    /// Registers this class as the body drawer for the angle node, so the graph editor uses it in
    /// place of the default layout.
    /// </summary>
    [XNodeEditor.NodeEditor.CustomNodeEditorAttribute(typeof(TelraFen_QuaternionAngleNode))]
    public class TelraFen_QuaternionAngleNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            // Pulls the current field values into the serialized view first, so values that Main
            // has just written are what gets drawn.
            serializedObject.Update();

            // The true argument draws nested children. For a port field this also draws its
            // connection handle, and because of ShowBackingValue.Unconnected it hides the value
            // box while a link exists.
            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"), true);
            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"), true);
            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            // Writes any edits typed into the fields back to the node. Without this call, inline
            // changes would be discarded on the next Update.
            serializedObject.ApplyModifiedProperties();
        }
    }

    #endregion

    #region Dot

    /// <summary>
    /// Computes the four-component dot product of two quaternions. For unit inputs the result lies
    /// in -1..1, and its magnitude shows how close the two rotations are.
    /// </summary>
    [Node.CreateNodeMenu("Flow/Actions/Quaternion/Quaternion Dot (a, b)")]
    public class TelraFen_QuaternionDotNode : TelraFen_Node
    {
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
        public Quaternion a;
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
        public Quaternion b;
        [Output] public float Value;

        public Func<float> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            if (this.OutputValue == null) this.OutputValue = this.GetValue;
            return this.OutputValue;
        }
        public float GetValue()
        {
            Main();
            return Value;
        }
        public void Main()
        {
            NodePort _a = GetInputPort("a");
            if (_a.Connection is not null)
            {
                a = GetInputValue<Quaternion>("a");
            }
            NodePort _b = GetInputPort("b");
            if (_b.Connection is not null)
            {
                b = GetInputValue<Quaternion>("b");
            }

            // For example, identity with identity gives 1, while identity with (0,0,0,-1) gives -1
            // even though both describe the same rotation. The sign alone does not mean the
            // rotations differ.
            this.Value = Quaternion.Dot(a, b);
        }
    }
    [XNodeEditor.NodeEditor.CustomNodeEditorAttribute(typeof(TelraFen_QuaternionDotNode))]
    public class TelraFen_QuaternionDotNodeEditor : TelraFen_NodeEditor
    {
        /// <summary>
        /// Draws the same layout as the angle editor: both inputs first, then the float result.
        /// </summary>
        public override void OnBodyGUI()
        {
            serializedObject.Update();

            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"), true);
            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"), true);
            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            serializedObject.ApplyModifiedProperties();
        }
    }

    #endregion

    #region EulerXYZ

    /// <summary>
    /// This is the three-float variant. The single-Vector3 variant is
    /// TelraFen_QuaternionEulerNode_v1.
    /// </summary>
    [Node.CreateNodeMenu("Flow/Actions/Quaternion/Quaternion Euler (x, y, z)")]
    public class TelraFen_QuaternionEulerNode : TelraFen_Node
    {
        /// <summary>
        /// Each input is an angle in degrees around its own axis. Connected float sources replace
        /// these fields on each evaluation.
        /// </summary>
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
        public float x;
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
        public float y;
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
        public float z;
        [Output] public Quaternion Value;

        public Func<Quaternion> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            if (this.OutputValue == null) this.OutputValue = this.GetValue;
            return this.OutputValue;
        }
        public Quaternion GetValue()
        {
            Main();
            return Value;
        }
        public void Main()
        {
            NodePort _x = GetInputPort("x");
            if (_x.Connection is not null)
            {
                x = GetInputValue<float>("x");
            }
            NodePort _y = GetInputPort("y");
            if (_y.Connection is not null)
            {
                y = GetInputValue<float>("y");
            }
            NodePort _z = GetInputPort("z");
            if (_z.Connection is not null)
            {
                z = GetInputValue<float>("z");
            }

            // Unity applies the rotations in the order z, then x, then y. For example, (0, 90, 0)
            // turns forward (0,0,1) into right (1,0,0).
            this.Value = Quaternion.Euler(x, y, z);
        }
    }
    [XNodeEditor.NodeEditor.CustomNodeEditorAttribute(typeof(TelraFen_QuaternionEulerNode))]
    public class TelraFen_QuaternionEulerNodeEditor : TelraFen_NodeEditor
    {
        /// <summary>
        /// Draws one row for each of the three angle inputs, then the resulting rotation.
        /// </summary>
        public override void OnBodyGUI()
        {
            serializedObject.Update();

            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("x"), true);
            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("y"), true);
            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("z"), true);
            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            serializedObject.ApplyModifiedProperties();
        }
    }

    #endregion

    #region Euler

    /// <summary>
    /// Same conversion as the three-float node, but the angles come packed in one Vector3, so a
    /// single connection supplies all three.
    /// </summary>
    [Node.CreateNodeMenu("Flow/Actions/Quaternion/Quaternion Euler (euler)")]
    public class TelraFen_QuaternionEulerNode_v1 : TelraFen_Node
    {
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
        public Vector3 euler;
        [Output] public Quaternion Value;

        public Func<Quaternion> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            if (this.OutputValue == null) this.OutputValue = this.GetValue;
            return this.OutputValue;
        }
        public Quaternion GetValue()
        {
            Main();
            return Value;
        }
        public void Main()
        {
            NodePort _euler = GetInputPort("euler");
            if (_euler.Connection is not null)
            {
                // The whole vector is replaced at once. There is no way for one component to come
                // from a link while the others come from the inline field.
                euler = GetInputValue<Vector3>("euler");
            }

            // Gives the same result as Quaternion.Euler(euler.x, euler.y, euler.z). For example,
            // (90, 0, 0) pitches forward (0,0,1) down to (0,-1,0).
            this.Value = Quaternion.Euler(euler);
        }
    }
    [XNodeEditor.NodeEditor.CustomNodeEditorAttribute(typeof(TelraFen_QuaternionEulerNode_v1))]
    public class TelraFen_QuaternionEulerNode_v1Editor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("euler"), true);
            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            serializedObject.ApplyModifiedProperties();
        }
    }

    #endregion

    #region FromToRotation

    /// <summary>
    /// Builds the shortest rotation that turns one direction into another. Only the directions of
    /// the inputs matter, not their lengths.
    /// </summary>
    [Node.CreateNodeMenu("Flow/Actions/Quaternion/Quaternion FromToRotation (fromDirection, toDirection)")]
    public class TelraFen_QuaternionFromToRotationNode : TelraFen_Node
    {
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
        public Vector3 fromDirection;
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
        public Vector3 toDirection;
        [Output] public Quaternion Value;

        public Func<Quaternion> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            if (this.OutputValue == null) this.OutputValue = this.GetValue;
            return this.OutputValue;
        }
        public Quaternion GetValue()
        {
            Main();
            return Value;
        }
        public void Main()
        {
            NodePort _fromDirection = GetInputPort("fromDirection");
            if (_fromDirection.Connection is not null)
            {
                fromDirection = GetInputValue<Vector3>("fromDirection");
            }
            NodePort _toDirection = GetInputPort("toDirection");
            if (_toDirection.Connection is not null)
            {
                toDirection = GetInputValue<Vector3>("toDirection");
            }

            // For example, from (1,0,0) to (0,1,0) gives a 90-degree turn about the z axis, and
            // applying Value to fromDirection yields a vector pointing along toDirection.
            this.Value = Quaternion.FromToRotation(fromDirection, toDirection);
        }
    }
    [XNodeEditor.NodeEditor.CustomNodeEditorAttribute(typeof(TelraFen_QuaternionFromToRotationNode))]
    public class TelraFen_QuaternionFromToRotationNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("fromDirection"), true);
            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("toDirection"), true);
            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            serializedObject.ApplyModifiedProperties();
        }
    }

    #endregion

    #region Inverse

    /// <summary>
    /// Produces the rotation that undoes the input, so that rotation * Value is identity for a unit
    /// rotation.
    /// </summary>
    [Node.CreateNodeMenu("Flow/Actions/Quaternion/Quaternion Inverse (rotation)")]
    public class TelraFen_QuaternionInverseNode : TelraFen_Node
    {
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
        public Quaternion rotation;
        [Output] public Quaternion Value;

        public Func<Quaternion> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            if (this.OutputValue == null) this.OutputValue = this.GetValue;
            return this.OutputValue;
        }
        public Quaternion GetValue()
        {
            Main();
            return Value;
        }
        public void Main()
        {
            NodePort _rotation = GetInputPort("rotation");
            if (_rotation.Connection is not null)
            {
                rotation = GetInputValue<Quaternion>("rotation");
            }

            // For example, the inverse of Quaternion.Euler(0, 90, 0) is Quaternion.Euler(0, -90,
            // 0).
            this.Value = Quaternion.Inverse(rotation);
        }
    }
    [XNodeEditor.NodeEditor.CustomNodeEditorAttribute(typeof(TelraFen_QuaternionInverseNode))]
    public class TelraFen_QuaternionInverseNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rotation"), true);
            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            serializedObject.ApplyModifiedProperties();
        }
    }

    #endregion

    #region Lerp

    /// <summary>
    /// Blends between two rotations by a factor t. Three inputs are pulled in the order a, b, t
    /// before the blend.
    /// </summary>
    [Node.CreateNodeMenu("Flow/Actions/Quaternion/Quaternion Lerp (a, b, t)")]
    public class TelraFen_QuaternionLerpNode : TelraFen_Node
    {
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
        public Quaternion a;
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
        public Quaternion b;
        /// <summary>
        /// The blend factor. Lerp clamps it to 0..1, so values outside that range only reach the
        /// ends.
        /// </summary>
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
        public float t;
        [Output] public Quaternion Value;

        public Func<Quaternion> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            if (this.OutputValue == null) this.OutputValue = this.GetValue;
            return this.OutputValue;
        }
        public Quaternion GetValue()
        {
            Main();
            return Value;
        }
        public void Main()
        {
            NodePort _a = GetInputPort("a");
            if (_a.Connection is not null)
            {
                a = GetInputValue<Quaternion>("a");
            }
            NodePort _b = GetInputPort("b");
            if (_b.Connection is not null)
            {
                b = GetInputValue<Quaternion>("b");
            }
            NodePort _t = GetInputPort("t");
            if (_t.Connection is not null)
            {
                t = GetInputValue<float>("t");
            }

            // t = 0 gives a, and t = 1 gives b. t = 1.5 is clamped to 1 and also gives b, while t
            // = 0.5 gives the normalized midway rotation.
            this.Value = Quaternion.Lerp(a, b, t);
        }
    }
    [XNodeEditor.NodeEditor.CustomNodeEditorAttribute(typeof(TelraFen_QuaternionLerpNode))]
    public class TelraFen_QuaternionLerpNodeEditor : TelraFen_NodeEditor
    {
        /// <summary>
        /// Draws both rotations and the factor before the result, in the same order that Main reads
        /// them.
        /// </summary>
        public override void OnBodyGUI()
        {
            serializedObject.Update();

            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"), true);
            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"), true);
            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("t"), true);
            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            serializedObject.ApplyModifiedProperties();
        }
    }

    #endregion

    #region LerpUnclamped

    /// <summary>
    /// Same inputs and flow as the Lerp node; only the final call differs in how t is treated.
    /// </summary>
    [Node.CreateNodeMenu("Flow/Actions/Quaternion/Quaternion LerpUnclamped (a, b, t)")]
    public class TelraFen_QuaternionLerpUnclampedNode : TelraFen_Node
    {
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
        public Quaternion a;
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
        public Quaternion b;
        /// <summary>
        /// Not clamped here, so values below 0 or above 1 extrapolate past a or b.
        /// </summary>
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
        public float t;
        [Output] public Quaternion Value;

        public Func<Quaternion> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            if (this.OutputValue == null) this.OutputValue = this.GetValue;
            return this.OutputValue;
        }
        public Quaternion GetValue()
        {
            Main();
            return Value;
        }
        public void Main()
        {
            NodePort _a = GetInputPort("a");
            if (_a.Connection is not null)
            {
                a = GetInputValue<Quaternion>("a");
            }
            NodePort _b = GetInputPort("b");
            if (_b.Connection is not null)
            {
                b = GetInputValue<Quaternion>("b");
            }
            NodePort _t = GetInputPort("t");
            if (_t.Connection is not null)
            {
                t = GetInputValue<float>("t");
            }

            // For example, with a = identity, b = Quaternion.Euler(0, 90, 0) and t = 1.5, the
            // result overshoots b toward about 135 degrees of yaw.
            this.Value = Quaternion.LerpUnclamped(a, b, t);
        }
    }
    [XNodeEditor.NodeEditor.CustomNodeEditorAttribute(typeof(TelraFen_QuaternionLerpUnclampedNode))]
    public class TelraFen_QuaternionLerpUnclampedNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("a"), true);
            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("b"), true);
            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("t"), true);
            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            serializedObject.ApplyModifiedProperties();
        }
    }

    #endregion

    #region LookRotation

    /// <summary>
    /// Builds a rotation whose forward axis points along forward, with its up axis tilted as close
    /// to upwards as that allows.
    /// </summary>
    [Node.CreateNodeMenu("Flow/Actions/Quaternion/Quaternion LookRotation (forward, upwards)")]
    public class TelraFen_QuaternionLookRotationNode : TelraFen_Node
    {
        /// <summary>
        /// A zero vector here has no direction to look along, so it should be avoided.
        /// </summary>
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
        public Vector3 forward;
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
        public Vector3 upwards;
        [Output] public Quaternion Value;

        public Func<Quaternion> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            if (this.OutputValue == null) this.OutputValue = this.GetValue;
            return this.OutputValue;
        }
        public Quaternion GetValue()
        {
            Main();
            return Value;
        }
        public void Main()
        {
            NodePort _forward = GetInputPort("forward");
            if (_forward.Connection is not null)
            {
                forward = GetInputValue<Vector3>("forward");
            }
            NodePort _upwards = GetInputPort("upwards");
            if (_upwards.Connection is not null)
            {
                upwards = GetInputValue<Vector3>("upwards");
            }

            // For example, forward (1,0,0) with upwards (0,1,0) gives a 90-degree yaw. If upwards
            // is parallel to forward, it gives no usable roll reference.
            this.Value = Quaternion.LookRotation(forward, upwards);
        }
    }
    [XNodeEditor.NodeEditor.CustomNodeEditorAttribute(typeof(TelraFen_QuaternionLookRotationNode))]
    public class TelraFen_QuaternionLookRotationNodeEditor : TelraFen_NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("forward"), true);
            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("upwards"), true);
            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            serializedObject.ApplyModifiedProperties();
        }
    }

    #endregion

    #region LookRotation

    /// <summary>
    /// One-input variant of LookRotation. It has no upwards port, so the up direction is not
    /// configurable on this node.
    /// </summary>
    [Node.CreateNodeMenu("Flow/Actions/Quaternion/Quaternion LookRotation (forward)")]
    public class TelraFen_QuaternionLookRotationNode_v1 : TelraFen_Node
    {
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
        public Vector3 forward;
        [Output] public Quaternion Value;

        public Func<Quaternion> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            if (this.OutputValue == null) this.OutputValue = this.GetValue;
            return this.OutputValue;
        }
        public Quaternion GetValue()
        {
            Main();
            return Value;
        }
        public void Main()
        {
            NodePort _forward = GetInputPort("forward");
            if (_forward.Connection is not null)
            {
                forward = GetInputValue<Vector3>("forward");
            }

            // The single-argument overload uses Vector3.up as the up reference. For example,
            // forward (0,0,-1) gives a 180-degree yaw.
            this.Value = Quaternion.LookRotation(forward);
        }
    }
    [XNodeEditor.NodeEditor.CustomNodeEditorAttribute(typeof(TelraFen_QuaternionLookRotationNode_v1))]
    public class TelraFen_QuaternionLookRotationNode_v1Editor : TelraFen_NodeEditor
    {
        /// <summary>
        /// Draws only the forward input and the result, matching the single port that Main reads.
        /// </summary>
        public override void OnBodyGUI()
        {
            serializedObject.Update();

            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("forward"), true);
            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            serializedObject.ApplyModifiedProperties();
        }
    }

    #endregion

    #region Normalize

    /// <summary>
    /// Rescales a quaternion to unit length so that later rotation math receives a valid rotation.
    /// </summary>
    [Node.CreateNodeMenu("Flow/Actions/Quaternion/Quaternion Normalize (q)")]
    public class TelraFen_QuaternionNormalizeNode : TelraFen_Node
    {
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, backingValue = Node.ShowBackingValue.Unconnected, connectionType = Node.ConnectionType.Override)]
        public Quaternion q;
        [Output] public Quaternion Value;

        public Func<Quaternion> OutputValue;

        public override Delegate GetDelegate(string fieldName)
        {
            if (this.OutputValue == null) this.OutputValue = this.GetValue;
            return this.OutputValue;
        }
        public Quaternion GetValue()
        {
            Main();
            return Value;
        }
        public void Main()
        {
            NodePort _q = GetInputPort("q");
            if (_q.Connection is not null)
            {
                q = GetInputValue<Quaternion>("q");
            }

            // For example, (0, 0, 0, 2) becomes identity (0, 0, 0, 1), while (1, 0, 0, 1) becomes
            // roughly (0.707, 0, 0, 0.707).
            this.Value = Quaternion.Normalize(q);
        }
    }
    [XNodeEditor.NodeEditor.CustomNodeEditorAttribute(typeof(TelraFen_QuaternionNormalizeNode))]
    public class TelraFen_QuaternionNormalizeNodeEditor : TelraFen_NodeEditor
    {
        /// <summary>
        /// Same draw pattern as the other editors: the input first, then the normalized result.
        /// </summary>
        public override void OnBodyGUI()
        {
            serializedObject.Update();

            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("q"), true);
            XNodeEditor.NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Value"), true);

            // Without this call, edits made to q in the inline field would be lost and the next
            // pull would reuse the old value.
            serializedObject.ApplyModifiedProperties();
        }
    }

    #endregion

}
