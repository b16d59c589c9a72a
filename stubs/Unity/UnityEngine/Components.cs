// Stand-in for UnityEngine's rendering and physics components: they keep what is set and draw or simulate nothing.
// Renderer and Collider are abstract, as Unity holds them: only their derived components can be added.
namespace UnityEngine
{
    public abstract class Renderer : Component
    {
        Material[] mats = new Material[0];
        bool hasBlock;
        public bool enabled { get; set; } = true;
        public Material[] sharedMaterials { get => mats; set => mats = value ?? new Material[0]; }
        public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set => mats = value == null ? new Material[0] : new[] { value }; }
        // Unity hands each renderer its own copies the first time materials are read.
        public Material[] materials { get { mats = System.Array.ConvertAll(mats, m => m == null ? null : new Material(m)); return mats; } set => sharedMaterials = value; }
        public Material material { get => materials.Length > 0 ? mats[0] : null; set => sharedMaterial = value; }
        public bool HasPropertyBlock() => hasBlock;
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }
    public class MeshRenderer : Renderer { }
    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }
    public class MaterialPropertyBlock { }
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            var b = bounds;
            return Vector3.Max(b.min, Vector3.Min(b.max, position));
        }
        public Vector3 ClosestPoint(Vector3 position) => ClosestPointOnBounds(position);
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;
        public int direction { get; set; } = 1;
    }
}
