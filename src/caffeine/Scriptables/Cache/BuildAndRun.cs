using Caffeine.Scriptables.Cache.Builder;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Scriptables.Cache
{
    /// <summary>
    /// Build & Run settings: where the viewer applications are, and an optional custom build route.
    /// </summary>
    public class BuildAndRun : CachedScriptable<BuildAndRunData>
    {
        private static BuildAndRun _instance;

        public static BuildAndRun Instance
        {
            get
            {
                // Unity's == also treats a destroyed object as null, so a destroyed instance is
                // loaded again. A missing asset is created and saved first, so the next load finds
                // it.
                if (_instance == null)
                {
                    _instance = AssetDatabase.LoadAssetAtPath<BuildAndRun>(AssetPath);
                    if (_instance == null)
                    {
                        _instance = CreateInstance<BuildAndRun>();
                        AssetDatabase.CreateAsset(_instance, AssetPath);
                        AssetDatabase.SaveAssets();
                    }
                    // Runs once for each newly loaded or created instance, not on every get.
                    _instance.LoadState();
                }

                return _instance;
            }
        }

        private static string AssetPath => "Packages/com.caffeine/CachedScriptables/Assets/BuildAndRun.asset";

        public override BuildAndRunData SerializedData
        {
            get => _serializedData;
            set => _serializedData = value;
        }

        [SerializeField]
        private BuildAndRunData _serializedData;

        public bool UseCustomBuildRoute => SerializedData.UseCustomBuildRoute;
        public string CustomBuildRoute => SerializedData.CustomBuildRoute;
        public string NonVRApplicationPath => SerializedData.NonVRApplicationPath;

        public void SaveData()
        {
            SaveToDisk();
        }

        /// <summary>
        /// Copies the data held in the asset at AssetPath. The JSON round trip builds a new
        /// BuildAndRunData, so later edits here do not change the asset's own object. Nothing is
        /// copied when the asset or its data is null.
        /// </summary>
        protected override void InitializeFromAssetDefaults()
        {
            var asset = AssetDatabase.LoadAssetAtPath<BuildAndRun>(AssetPath);
            if (asset != null && asset.SerializedData != null)
            {
                SerializedData = JsonUtility.FromJson<BuildAndRunData>(JsonUtility.ToJson(asset.SerializedData));
            }
        }
    }
}
