using System.Linq;
using System.Threading.Tasks;
using Caffeine.Editor;
using UnityEditor;
using UnityEngine;
using UnityEngine.UIElements;

namespace Caffeine.Scriptables.Cache.Nodes
{
    /// <summary>
    /// Editor settings asset whose values live in a per-user cache file; the asset itself only
    /// seeds that file the first time no cache file exists.
    /// </summary>
    public class NodeSettings : CachedScriptable<NodeSettingsData>
    {
        /// <summary>
        /// The asset path for the node settings caching class
        /// </summary>
        static private string AssetPath => "Packages/com.caffeine/CachedScriptables/Assets/NodeSettings.asset";

        /// <summary>
        /// Static, so one instance is shared by the settings page, the inspector and every caller
        /// of Instance.
        /// </summary>
        static private NodeSettings _instance;

        /// <summary>
        /// The public static reference to the defined instance of node settings
        /// </summary>
        public static NodeSettings Instance
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed asset as null, so a reload
                // of the asset is picked up here.
                if (_instance == null)
                {
                    _instance = AssetDatabase.LoadAssetAtPath<NodeSettings>(AssetPath);
                
                    // this wont trigger on load. but it will be created instead
                    if (_instance == null)
                    {
                        // Creating the asset here means Instance never returns null, even on a
                        // fresh project without the asset file.
                        _instance = CreateInstance<NodeSettings>();
                        AssetDatabase.CreateAsset(_instance, AssetPath);
                        AssetDatabase.SaveAssets();
                    }
                
                    //The on enable hasn't triggered yet. so it would produce a null reference exception
                    // THIS FIXES THE ISSUE WHERE DATA DOES NOT SHOW ON LAUNCH
                    if (!_stateLoaded)
                    {
                        // make sure this wont run the resync process again after an on enable loads the state
                        _instance.LoadState();
                        // Shared with OnEnableAsync, so whichever runs first does the load and the
                        // other skips it.
                        _stateLoaded = true;
                    }
                }
                
                return _instance;
            }
        }

        /// <summary>
        /// One flag for the whole type, not per instance, so a second instance never reloads once
        /// it is set.
        /// </summary>
        private static bool _stateLoaded = false;

        /// <summary>
        /// Overwrites any asset already at the fixed AssetPath; a new asset is never placed
        /// anywhere else.
        /// </summary>
        [MenuItem("Assets/Create/CachedScriptable/NodeSettings")]
        public static void CreateNewCachedNodeSettings()
        {
            var nodeSettings = CreateInstance<NodeSettings>();
            AssetDatabase.CreateAsset(nodeSettings, AssetPath);
            AssetDatabase.SaveAssets();
            AssetDatabase.Refresh();
        }
        
        /// <summary>
        /// Same load-or-create steps as Instance, but this never caches the result or loads the
        /// state.
        /// </summary>
        static NodeSettings GetOrCreateSettings()
        {
            // If the asset doesn't exist then create it and save it
            var settings = AssetDatabase.LoadAssetAtPath<NodeSettings>(AssetPath);
            if (settings == null)
            {
                settings = CreateInstance<NodeSettings>();
                AssetDatabase.CreateAsset(settings, AssetPath);
                AssetDatabase.SaveAssets();
            }

            return settings;
        }
        
        static SerializedObject GetSerializedSettings()
        {
            return new SerializedObject(GetOrCreateSettings());
        }
        
        [SettingsProvider]
        public static SettingsProvider CreateMyCustomSettingsProvider()
        {
            // The settings page builds its own NodeSettingsEditor and moves the editor's children
            // into rootElement, so the page and the inspector share one layout.
            var provider = new SettingsProvider("Project/BriraDor/Nodes", SettingsScope.Project)
            {
                // By default the last token of the path is used as display name if no label is provided.
                label = "Node Settings",
                // Create the SettingsProvider and initialize its drawing (IMGUI) function in place: 
                activateHandler = (searchContext, rootElement) =>
                {
                    // The pattern check gives an empty page when the created editor is not a
                    // NodeSettingsEditor.
                    if (UnityEditor.Editor.CreateEditor(Instance) is NodeSettingsEditor editor)
                    {
                        var uiElements = editor.CreateUIElements();
                        // Copied into a list first because Add re-parents each child and would
                        // change the collection while it is being walked.
                        var elements = uiElements.Children().ToList();

                        foreach (var element in elements)
                        {
                            rootElement.Add(element);
                        }
                    }
                },
            };

            return provider;
        }

        [SerializeField] private NodeSettingsData _serializedData;

        public override NodeSettingsData SerializedData
        {
            get => _serializedData;
            set => _serializedData = value;
        }

        /// <summary>
        /// Reads through SerializedData, so it throws if the data object is still null.
        /// </summary>
        public bool EnableIncompatibleNodeAssembly => SerializedData.EnableIncompatibleNodeAssembly;

        /// <summary>
        /// async void: Unity does not wait for this, and an exception thrown after the first await
        /// is not caught by the caller.
        /// </summary>
        private async void OnEnable()
        {
            await OnEnableAsync();
        }
        
        protected override async Task OnEnableAsync()
        {
            await base.OnEnableAsync();

            // Returns here when Instance already loaded the state before Unity called OnEnable.
            if (_stateLoaded)
            {
                return;
            }
        
            LoadState();
            _stateLoaded = true;
        }
        
        public void ClearData()
        {
            // Resets to the field defaults in NodeSettingsData and writes them over the cache
            // file.
            SerializedData = new NodeSettingsData();
            SaveToDisk();
        }

        public void SaveData()
        {
            SaveToDisk();
        }
        
        /// <summary>
        /// Runs only when no cache file exists; the JSON round trip deep copies the asset's data so
        /// that later edits do not change the asset's own field.
        /// </summary>
        protected override void InitializeFromAssetDefaults()
        {
            var settings = AssetDatabase.LoadAssetAtPath<NodeSettings>(AssetPath);
            if (settings != null)
            {
                SerializedData = JsonUtility.FromJson<NodeSettingsData>(JsonUtility.ToJson(settings.SerializedData));
            }
        }
    }
}
