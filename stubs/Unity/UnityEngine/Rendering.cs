// Stand-in for UnityEngine's rendering classes (RectTransform, Sprite, Material, Shader, Camera and friends): they keep
// what is set and render nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot argument is ignored, while Unity keeps it as the sprite's pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here; Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }
    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; foreach (var p in source.properties) properties[p.Key] = p.Value; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        T Get<T>(string n) => properties.TryGetValue(n, out var v) && v is T t ? t : default;
        /// <summary>
        /// True only for names set on this material; Unity also reports what its shader declares.
        /// </summary>
        public bool HasProperty(string name) => properties.ContainsKey(name);
        public void SetColor(string name, Color value) => properties[name] = value;
        public Color GetColor(string name) => properties.TryGetValue(name, out var v) ? (Color)v : Color.white;
        public void SetFloat(string name, float value) => properties[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetInt(string name, int value) => properties[name] = value;
        public int GetInt(string name) => Get<int>(name);
        public void SetVector(string name, Vector4 value) => properties[name] = value;
        public Vector4 GetVector(string name) => Get<Vector4>(name);
        public void SetTexture(string name, Texture value) => properties[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name);
        public bool HasColor(string name) => properties.TryGetValue(name, out var v) && v is Color;
        public bool HasFloat(string name) => properties.TryGetValue(name, out var v) && v is float;
        public bool HasInteger(string name) => properties.TryGetValue(name, out var v) && v is int;
        public bool HasVector(string name) => properties.TryGetValue(name, out var v) && v is Vector4;
        public bool HasMatrix(string name) => properties.TryGetValue(name, out var v) && v is Matrix4x4;
        public bool HasTexture(string name) => properties.TryGetValue(name, out var v) && v is Texture;
        public void SetInteger(string name, int value) => properties[name] = value;
        public int GetInteger(string name) => Get<int>(name);
        public void SetMatrix(string name, Matrix4x4 value) => properties[name] = value;
        public Matrix4x4 GetMatrix(string name) => Get<Matrix4x4>(name);
        public void SetColorArray(string name, Color[] values) => properties[name + "[]"] = values;
        public Color[] GetColorArray(string name) => Get<Color[]>(name + "[]");
        public void SetFloatArray(string name, float[] values) => properties[name + "[]"] = values;
        public float[] GetFloatArray(string name) => Get<float[]>(name + "[]");
        public void SetVectorArray(string name, Vector4[] values) => properties[name + "[]"] = values;
        public Vector4[] GetVectorArray(string name) => Get<Vector4[]>(name + "[]");
        public void SetMatrixArray(string name, Matrix4x4[] values) => properties[name + "[]"] = values;
        public Matrix4x4[] GetMatrixArray(string name) => Get<Matrix4x4[]>(name + "[]");
        public void SetTextureOffset(string name, Vector2 value) => properties[name + "_ST.offset"] = value;
        public Vector2 GetTextureOffset(string name) => Get<Vector2>(name + "_ST.offset");
        public void SetTextureScale(string name, Vector2 value) => properties[name + "_ST.scale"] = value;
        public Vector2 GetTextureScale(string name) => properties.TryGetValue(name + "_ST.scale", out var v) ? (Vector2)v : Vector2.one;
    }
}
