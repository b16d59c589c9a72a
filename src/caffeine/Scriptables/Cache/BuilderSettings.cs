/*
 * Keeps the builder's settings in a single editor asset at a fixed package path and creates that
 * asset there when it is missing. Instance loads it lazily and calls LoadState. A static flag,
 * also checked in OnEnableAsync, lets that happen only once per editor session. A Project Settings
 * page builds a BuilderSettingsEditor for Instance, adds its UI and binds its actions on a later
 * editor tick. Read-only properties expose the BuildSettingsData fields. ClearData and SaveData
 * write through SaveToDisk, and enabling under a free license forces the visionOS flag off.
 */
using System.Threading.Tasks;
using Caffeine.Scriptables.Cache.Builder;
using UnityEditor;
using UnityEditorInternal;
using UnityEngine;
using UnityEngine.UIElements;

namespace Caffeine.Scriptables.Cache
{
    public class BuilderSettings : CachedScriptable<BuildSettingsData>
    {
        private static BuilderSettings _instance;
        /// <summary>
        /// Static, so it is shared by every BuilderSettings object: once any instance has loaded
        /// state, neither Instance nor OnEnableAsync loads it again until the static is reset, such
        /// as by a script domain reload.
        /// </summary>
        private static bool _stateLoaded = false;
        
        // Use this property to access the singleton instance safely
        public static BuilderSettings Instance
        {
            get
            {
                // Load asset lazily if not already loaded
                if (_instance == null)
                {
                    // Unity's null comparison also treats a destroyed asset object as null, so a
                    // destroyed instance is reloaded from the path here.
                    _instance = AssetDatabase.LoadAssetAtPath<BuilderSettings>(AssetPath);
                    
                    // If asset doesn't exist, create a new instance
                    if (_instance == null)
                    {
                        _instance = ScriptableObject.CreateInstance<BuilderSettings>();
                        AssetDatabase.CreateAsset(_instance, AssetPath);
                        AssetDatabase.SaveAssets();
                    }

                    // This check sits inside the load branch, so state is loaded here only when
                    // the instance is fetched and no earlier load has set the flag.
                    if (!_stateLoaded)
                    {
                        _instance.LoadState();
                        _stateLoaded = true;
                    }
                }
                
                return _instance;
            }
        }
        
        // Path where the asset is stored in the Project
        private static string AssetPath => "Packages/com.caffeine/CachedScriptables/Assets/BuilderSettings.asset";
        
        [MenuItem("Assets/Create/CachedScriptable/BuilderSettings")]
        public static void CreateNewCachedBuilderSettings()
        {
            BuilderSettings newSO = ScriptableObject.CreateInstance<BuilderSettings>();
            AssetDatabase.CreateAsset(newSO, AssetPath);
            AssetDatabase.SaveAssets();
            AssetDatabase.Refresh();
        }
        
        // Retrieve the actual BuildSettings asset.
        static BuilderSettings GetOrCreateSettings()
        {
            // Performs the same load-or-create step as Instance but neither caches the result nor
            // loads state; GetSerializedSettings wraps whatever it returns.
            var settings = AssetDatabase.LoadAssetAtPath<BuilderSettings>(AssetPath);

            if (settings == null)
            {
                settings = ScriptableObject.CreateInstance<BuilderSettings>();
                AssetDatabase.CreateAsset(settings, AssetPath);
                AssetDatabase.SaveAssets();
            }
            
            return settings;
        }
        
        // Create a SerializedObject for easier UI serialization.
        static SerializedObject GetSerializedSettings()
        {
            return new SerializedObject(GetOrCreateSettings());
        }
        
        // Register with Unity's Project Settings.
        [SettingsProvider]
        public static SettingsProvider CreateMyCustomSettingsProvider()
        {
            // The activate handler runs when the page is opened; if CreateEditor does not return a
            // BuilderSettingsEditor, the cast yields null and the page stays empty.
            var provider = new SettingsProvider("Project/BriraDor/Build Settings", SettingsScope.Project)
            {
                label = "Builder Settings",
                activateHandler = (searchContext, rootElement) =>
                {
                    // Create the editor using the instance from the asset
                    var builderSettingsEditor = UnityEditor.Editor.CreateEditor(Instance) as BuilderSettingsEditor;

                    if (builderSettingsEditor != null)
                    {
                        var customEditor = builderSettingsEditor.CreateUIElements();
                        rootElement.Add(customEditor);
                        
                        // Defer binding ensures the editor's serializedObject is ready.
                        EditorApplication.delayCall += () =>
                        {
                            builderSettingsEditor.BindActions();
                        };
                    }
                }
            };
            return provider;
        }
        
        public override BuildSettingsData SerializedData
        {
            get => _serializedData;
            set => _serializedData = value;
        }

        [SerializeField]
        private BuildSettingsData _serializedData;
        
        
        #region Properties
        
            public bool ParallelBuild => SerializedData.ParallelBuild;
            public bool StaggeredBuild => SerializedData.StaggeredBuild;
            public bool PublishBeforeExport => SerializedData.PublishBeforeExport;
            public bool RememberBuildChoices => SerializedData.RememberBuildChoices;
            public bool ThreadPriority => SerializedData.ThreadPriority;
            public bool EnableVisionOS => SerializedData.EnableVisionOS;
            public bool EnableWindows => SerializedData.EnableWindows;
            public bool EnableMac => SerializedData.EnableMac;
            public bool EnableAndroid => SerializedData.EnableAndroid;
            public bool EnableIOS => SerializedData.EnableiOS;
            public string CLIParameters => SerializedData.CLIParameters;

            /// <summary>
            /// Reads the backing field directly, which gives the same value as SerializedData,
            /// since that getter returns the field unchanged.
            /// </summary>
            public bool EnableCaffeinePlus => _serializedData.EnableCaffeinePlus;
            public bool CollectAllScripts => SerializedData.CollectAllScripts;
        
        #endregion
        

        /// <summary>
        /// The base enable logic runs first, then state is loaded only if nothing has loaded it
        /// yet.
        /// </summary>
        protected override async Task OnEnableAsync()
        {
            await base.OnEnableAsync();
            
            if (!_stateLoaded)
            {
                LoadState();
                _stateLoaded = true;
            }

            // Free licensed don't include visionOS, so make it false when detected
            if (InternalEditorUtility.HasFreeLicense())
            {
                SerializedData.EnableVisionOS = false;
                SaveToDisk();
            }
        }
        
        /// <summary>
        /// Unity cannot await OnEnable, so this starts the async path and returns at its first
        /// incomplete await; later steps finish on subsequent continuations.
        /// </summary>
        private async void OnEnable()
        {
            await OnEnableAsync();
        }

        /// <summary>
        /// Replaces the data with a default-constructed BuildSettingsData and persists it
        /// immediately.
        /// </summary>
        public void ClearData()
        {
            // Reset SerializedData
            SerializedData = new BuildSettingsData();
            
            // Save to disk
            SaveToDisk();
        }
        
        public void SaveData()
        {
            SaveToDisk();
        }
        
        /// <summary>
        /// With no asset at the path, the current data is left as it is.
        /// </summary>
        protected override void InitializeFromAssetDefaults()
        {
            // Load the asset
            BuilderSettings assetSettings = AssetDatabase.LoadAssetAtPath<BuilderSettings>(AssetPath);
                
            if (assetSettings != null)
            {
                // Copy from asset to this instance
                SerializedData = JsonUtility.FromJson<BuildSettingsData>(JsonUtility.ToJson(assetSettings.SerializedData));
            }
        }
    }
}
