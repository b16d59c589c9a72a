/*
 * A graph node that reads one shader property from a Material and hands the value out as a typed
 * delegate. GetDelegate first resolves the material and property name, from a connected input when
 * one exists and otherwise from the serialized field, and writes the result back into that field.
 * It then picks a getter by the selected property type. Each getter reads the material and
 * property name when it is invoked, not when it is returned. The output fields are never assigned
 * here, so values reach other nodes only through the returned delegate.
 */
using System;
using XNode;

using UnityEngine;


namespace Caffeine.Flow.Nodes.Actions
{
    /// <summary> Gets a material property from a Material. </summary>
    [CreateNodeMenu("Flow/Actions/Get Material Property")]
    public class TelraFen_GetMaterialPropertyNode : TelraFen_Node
    {
		#region BackingFields
		/// <summary>
		/// When this port is connected, GetDelegate overwrites this field with the connected value,
		/// so the field keeps the last resolved material.
		/// </summary>
		[Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public Material material;
		/// <summary>
		/// Chooses which getter GetDelegate returns and which output port the editor draws.
		/// </summary>
		[SerializeField, NodeEnum] public MaterialPropertyType type;
		[Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public string property;

		/// <summary>
		/// This class never assigns these output fields; they act as typed ports, and the actual
		/// value comes from the delegate returned by GetDelegate.
		/// </summary>
		[Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public Color color;
		[Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public Color[] colorArray;
		[Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public float @float;
		[Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public float[] floatArray;
		[Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public int integer;
		[Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public Matrix4x4 matrix;
		[Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public Matrix4x4[] matrixArray;
		[Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public Texture texture;
		[Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public Vector2 textureOffset;
		[Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public Vector2 textureScale;
		[Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public Vector4 vector;
		[Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public Vector4[] vectorArray;
		#endregion BackingFields

		#region Functions
		/// <summary>
		/// Each access to these expression-bodied properties builds a new lambda, and the lambda
		/// reads material and property at call time. A later change to either field therefore
		/// affects a delegate that was already handed out.
		/// </summary>
		private Func<Color> _getColor => () => material.GetColor(property);
		private Func<Color[]> _getColorArray => () => material.GetColorArray(property);
		private Func<float> _getFloat => () => material.GetFloat(property);
		private Func<float[]> _getFloatArray => () => material.GetFloatArray(property);
		private Func<int> _getInteger => () => material.GetInteger(property);
		private Func<Matrix4x4> _getMatrix => () => material.GetMatrix(property);
		private Func<Matrix4x4[]> _getMatrixArray => () => material.GetMatrixArray(property);
		private Func<Texture> _getTexture => () => material.GetTexture(property);
		private Func<Vector2> _getTextureOffset => () => material.GetTextureOffset(property);
		private Func<Vector2> _getTextureScale => () => material.GetTextureScale(property);
		private Func<Vector4> _getVector => () => material.GetVector(property);
		private Func<Vector4[]> _getVectorArray => () => material.GetVectorArray(property);

		/// <summary>
		/// Returned for every case that cannot produce a value. It is an Action with no return
		/// value, so callers expecting a Func get a different delegate type.
		/// </summary>
		private readonly Action _getNull = () => { };

		/// <summary>
		/// fieldName is not used; the returned getter depends only on the type field.
		/// </summary>
		public override Delegate GetDelegate(string fieldName)
		{
			material = GetInputPort(nameof(material)).Connection != null ? GetInputValue<Material>(nameof(material), null) : material;
			// Unity's overloaded equality also treats a destroyed Material as null here.
			if (material == null) return _getNull;

			property = GetInputPort(nameof(property)).Connection != null ? GetInputValue<string>(nameof(property), null) : property;
			// The comparison is against string.Empty only.
			if (property == string.Empty) return _getNull;

			// Example: with type set to TextureScale, the result is a Func<Vector2> that calls
			// GetTextureScale(property) on each invocation. An enum value without a case falls
			// through to the no-op Action.
			Delegate valueOut = type switch
			{
				MaterialPropertyType.Color => _getColor,
				MaterialPropertyType.ColorArray => _getColorArray,
				MaterialPropertyType.Float => _getFloat,
				MaterialPropertyType.FloatArray => _getFloatArray,
				MaterialPropertyType.Integer => _getInteger,
				MaterialPropertyType.Matrix => _getMatrix,
				MaterialPropertyType.MatrixArray => _getMatrixArray,
				MaterialPropertyType.Texture => _getTexture,
				MaterialPropertyType.TextureOffset => _getTextureOffset,
				MaterialPropertyType.TextureScale => _getTextureScale,
				MaterialPropertyType.Vector => _getVector,
				MaterialPropertyType.VectorArray => _getVectorArray,
				_ => _getNull,
			};
			return valueOut;
		}

		#endregion Functions
	}
}
