// Stand-in for Unity's EditorJsonUtility (UnityEditor): JSON of an object's serialized fields through the
// engine stand-in's JsonUtility.
namespace UnityEditor
{
    public static class EditorJsonUtility
    {
        public static string ToJson(object obj) => UnityEngine.JsonUtility.ToJson(obj);
        public static string ToJson(object obj, bool prettyPrint) => UnityEngine.JsonUtility.ToJson(obj, prettyPrint);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => UnityEngine.JsonUtility.FromJsonOverwrite(json, objectToOverwrite);
    }
}
