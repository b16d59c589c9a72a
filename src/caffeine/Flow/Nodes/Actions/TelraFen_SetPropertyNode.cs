/*
 * Writes a typed value into a chosen field or property of a scene object when Main runs. GetValue
 * reads the Type enum, pulls the matching input from its port when linked or keeps the stored
 * field, and boxes the result; Main passes it to the stored SerializedObjProperty.
 * UpdateSerializedObjProperty, called from the editor after edits, points that stored property at
 * the matching object on targetObj.
 */
using Caffeine.Flow.Serialization;
using UnityEngine;
using NodeEnum = XNode.NodeEnumAttribute;

namespace Caffeine.Flow.Nodes.Actions
{
  [XNode.Node.CreateNodeMenu("Flow/Actions/Set Property")]
  public class TelraFen_SetPropertyNode : TelraFen_UpdatableNode
  {
    /// <summary>
    /// Selects which input field GetValue reads and boxes; nothing here converts the value, so it
    /// reaches SetValue in that field's own type.
    /// </summary>
    [SerializeField][NodeEnum] public SerializedType Type;
    /// <summary>
    /// The GameObject picked in the editor; UpdateSerializedObjProperty uses it to find the new
    /// target, either the object itself or one of its components.
    /// </summary>
    public GameObject targetObj;

    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public bool inputBoolValue;

    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public float inputFloatValue;

    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public string inputStringValue;

    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public int inputIntValue;

    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public Vector2 inputVector2Value;

    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public Vector3 inputVector3Value;

    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public Vector4 inputVector4Value;

    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public Quaternion inputQuatValue;

    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public Color inputColorValue;

    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public long inputLongValue;

    /// <summary>
    /// Holds the target object and member name that Main writes to.
    /// </summary>
    [SerializeField]
    public SerializedObjProperty serializedObjProperty;

    public object GetValue()
    {
      switch (Type)
      {
        case SerializedType.Bool:
          // Each case reads its port only when it is linked and writes the pulled value back into
          // the field, so the field keeps the last value received.
          if (GetInputPort("inputBoolValue").Connection != null)
          {
            inputBoolValue = GetInputValue("inputBoolValue", inputBoolValue);
          }

          return inputBoolValue;
        case SerializedType.String:
          if (GetInputPort("inputStringValue").Connection != null)
          {
            inputStringValue = GetInputValue("inputStringValue", inputStringValue);
          }

          return inputStringValue;
        case SerializedType.Int:
          if (GetInputPort("inputIntValue").Connection != null)
          {
            inputIntValue = GetInputValue("inputIntValue", inputIntValue);
          }

          return inputIntValue;
        case SerializedType.Float:
          if (GetInputPort("inputFloatValue").Connection != null)
          {
            inputFloatValue = GetInputValue("inputFloatValue", inputFloatValue);
          }

          return inputFloatValue;
        case SerializedType.Vector2:
          if (GetInputPort("inputVector2Value").Connection != null)
          {
            inputVector2Value = GetInputValue("inputVector2Value", inputVector2Value);
          }

          return inputVector2Value;
        case SerializedType.Vector3:
          if (GetInputPort("inputVector3Value").Connection != null)
          {
            inputVector3Value = GetInputValue("inputVector3Value", inputVector3Value);
          }

          return inputVector3Value;
        case SerializedType.Vector4:
          if (GetInputPort("inputVector4Value").Connection != null)
          {
            inputVector4Value = GetInputValue("inputVector4Value", inputVector4Value);
          }

          return inputVector4Value;
        case SerializedType.Quaternion:
          if (GetInputPort("inputQuatValue").Connection != null)
          {
            inputQuatValue = GetInputValue("inputQuatValue", inputQuatValue);
          }

          return inputQuatValue;
        case SerializedType.Color:
          if (GetInputPort("inputColorValue").Connection != null)
          {
            inputColorValue = GetInputValue("inputColorValue", inputColorValue);
          }

          return inputColorValue;
        case SerializedType.Long:
          if (GetInputPort("inputLongValue").Connection != null)
          {
            inputLongValue = GetInputValue("inputLongValue", inputLongValue);
          }

          return inputLongValue;
        // A Type with no case yields null, which Main still passes to SetValue.
        default:
          return null;
      }
    }

    public override void Main()
    {
      serializedObjProperty.SetValue(GetValue());
    }

    public void UpdateSerializedObjProperty()
    {
      // With no target on the stored property there is no type to match, and with no targetObj
      // there is nothing to match on, so either case leaves the property as it is.
      if (serializedObjProperty.Target == null || targetObj == null) return;

      Object newTarget;

      // When the stored target is a GameObject, the new object is used directly. Otherwise the
      // component of the same type is fetched, so a stored Rigidbody target and a new object
      // carrying a Rigidbody yield that Rigidbody. If the object has no such component,
      // GetComponent yields null, which is passed on as it is.
      if (serializedObjProperty.Target.GetType() == typeof(GameObject))
      {
        newTarget = targetObj;
      }
      else
      {
        newTarget = targetObj.GetComponent(serializedObjProperty.Target.GetType());
      }

      serializedObjProperty.UpdateTarget(newTarget);
    }
  }
}
