/*
 * Kinds of material property value, covering single, array, and texture offset and scale forms.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    public enum MaterialPropertyType
    {
        Color,
        ColorArray,
        Float,
        FloatArray,
        Integer,
        Matrix,
        MatrixArray,
        Texture,
        TextureOffset,
        TextureScale,
        Vector,
        VectorArray
    }
}
