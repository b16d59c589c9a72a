/*
 * Writes one value into a named shader property of a material each time Main runs. The material
 * and the property name are read first, each pulled from its port when linked and otherwise taken
 * from the field set on the node. A missing material, or an empty or unknown property name, ends
 * the call. The type field then picks one case, which checks the property kind where a check
 * exists, pulls only that case's input the same way, and hands it to the matching Material setter.
 */
using Sirenix.Utilities;
using UnityEngine;
using NodeEnumAttribute = XNode.NodeEnumAttribute;

namespace Caffeine.Flow.Nodes.Actions
{
  [XNode.Node.CreateNodeMenu("Flow/Actions/Set Material Property")]
  public class TelraFen_SetMaterialPropertyNode : TelraFen_UpdatableNode
  {
    /// <summary>
    /// Every input below uses the same settings: a strict type match, the stored field shown only
    /// while unlinked, and a new link replacing the old one. Each field is both the port's backing
    /// value and the fallback that Main uses.
    /// </summary>
    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public Material material;
    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public string property;

    /// <summary>
    /// Chooses which value field Main reads and which setter it calls; the editor shows only the
    /// field this names.
    /// </summary>
    [NodeEnum] public MaterialPropertyType type;

    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public Color color;
    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public Color[] colorArray;
    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public float @float;
    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public float[] floatArray;

    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public int integer;

    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public Matrix4x4 matrix;
    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public Matrix4x4[] matrixArray;

    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public Texture texture;
    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public Vector2 textureOffset;
    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public Vector2 textureScale;

    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public Vector4 vector;
    [XNode.Node.Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
    public Vector4[] vectorArray;

    public override void Main()
    {
      // A linked port's value is written back into the field, so the last material pulled stays on
      // the node and serves as the fallback if the link is later removed.
      material = GetInputPort("material").Connection != null
        ? GetInputValue("material", material)
        : material;

      // Unity's overloaded equality also makes this true for a destroyed material, so nothing
      // after it runs without a live material.
      if (material == null)
        return;

      property = GetInputPort("property").Connection != null
        ? GetInputValue("property", property)
        : property;

      // HasProperty is checked before the switch so that no case runs on a name the material's
      // shader lacks; an empty name also exits here.
      if (property == string.Empty || !material.HasProperty(property))
        return;

      // An enum value with no case here leaves the material unchanged.
      switch (type)
      {
        case MaterialPropertyType.Color:
        {
          // Besides the general check, each case with a Has test asks whether the property is of
          // its own kind; a mismatch returns without writing anything.
          if (!material.HasColor(property))
            return;

          color = GetInputPort("color").Connection != null
            ? GetInputValue("color", color)
            : color;

          material.SetColor(property, color);
          return;
        }

        case MaterialPropertyType.ColorArray:
        {
          // The array case tests with HasColor, the same test as the single-colour case; the
          // float, matrix and vector array cases likewise reuse their single-value test.
          if (!material.HasColor(property))
            return;

          colorArray = GetInputPort("colorArray").Connection != null
            ? GetInputValue("colorArray", colorArray)
            : colorArray;

          material.SetColorArray(property, colorArray);
          return;
        }

        case MaterialPropertyType.Float:
        {
          if (!material.HasFloat(property))
            return;

          // The field is declared as @float, so its port and serialized name is plain "float",
          // which this string matches.
          @float = GetInputPort("float").Connection != null
            ? GetInputValue("float", @float)
            : @float;

          material.SetFloat(property, @float);
          return;
        }

        case MaterialPropertyType.FloatArray:
        {
          if (!material.HasFloat(property))
            return;

          floatArray = GetInputPort("floatArray").Connection != null
            ? GetInputValue("floatArray", floatArray)
            : floatArray;

          material.SetFloatArray(property, floatArray);
          return;
        }

        case MaterialPropertyType.Integer:
        {
          if (!material.HasInteger(property))
            return;

          integer = GetInputPort("integer").Connection != null
            ? GetInputValue("integer", integer)
            : integer;

          material.SetInteger(property, integer);
          return;
        }

        case MaterialPropertyType.Matrix:
        {
          if (!material.HasMatrix(property))
            return;

          matrix = GetInputPort("matrix").Connection != null
            ? GetInputValue("matrix", matrix)
            : matrix;

          material.SetMatrix(property, matrix);
          return;
        }

        case MaterialPropertyType.MatrixArray:
        {
          if (!material.HasMatrix(property))
            return;

          matrixArray = GetInputPort("matrixArray").Connection != null
            ? GetInputValue("matrixArray", matrixArray)
            : matrixArray;

          material.SetMatrixArray(property, matrixArray);
          return;
        }

        case MaterialPropertyType.Texture:
        {
          if (!material.HasTexture(property))
            return;

          texture = GetInputPort("texture").Connection != null
            ? GetInputValue("texture", texture)
            : texture;

          material.SetTexture(property, texture);
          return;
        }

        // No kind check is made for texture offset or scale; only the HasProperty test above gates
        // these two cases.
        case MaterialPropertyType.TextureOffset:
        {
          textureOffset = GetInputPort("textureOffset").Connection != null
            ? GetInputValue("textureOffset", textureOffset)
            : textureOffset;

          material.SetTextureOffset(property, textureOffset);
          return;
        }

        case MaterialPropertyType.TextureScale:
        {
          textureScale = GetInputPort("textureScale").Connection != null
            ? GetInputValue("textureScale", textureScale)
            : textureScale;

          material.SetTextureScale(property, textureScale);
          return;
        }

        case MaterialPropertyType.Vector:
        {
          if (!material.HasVector(property))
            return;

          vector = GetInputPort("vector").Connection != null
            ? GetInputValue("vector", vector)
            : vector;

          material.SetVector(property, vector);
          return;
        }

        case MaterialPropertyType.VectorArray:
        {
          if (!material.HasVector(property))
            return;

          vectorArray = GetInputPort("vectorArray").Connection != null
            ? GetInputValue("vectorArray", vectorArray)
            : vectorArray;

          material.SetVectorArray(property, vectorArray);
          return;
        }
      }
    }
  }
}
