using System.Linq;
using System.Threading.Tasks;
using Caffeine.Editor;
using Caffeine.RenderPipeline;
using UnityEditor;
using UnityEngine;
using UnityEngine.UIElements;

namespace Caffeine.Scriptables.Cache.Graphics
{
    /// <summary>
    /// Same caching pattern as NodeSettings, holding the name of the chosen render pipeline.
    /// </summary>
    public class GraphicSettings : CachedScriptable<GraphicSettingsData>
    {
        /// <summary>
        /// The asset path for the graphic settings caching class
        /// </summary>
        static private string AssetPath => "Packages/com.caffeine/CachedScriptables/Assets/GraphicSettings.asset";

        /// <summary>
        /// Static, so every caller of Instance shares one instance.
        /// </summary>
        static private GraphicSettings _instance;

        /// <summary>
        /// The public static reference to the defined instance of graphic settings
        /// </summary>
        public static GraphicSettings Instance
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed asset as null, so the
                // asset is loaded again here.
                if (_instance == null)
                {
                    _instance = AssetDatabase.LoadAssetAtPath<GraphicSettings>(AssetPath);
                
                    // this wont trigger on load. but it will be created instead
                    if (_instance == null)
                    {
                        // Created on the spot so Instance never returns null when the asset file
                        // is absent.
                        _instance = CreateInstance<GraphicSettings>();
                        AssetDatabase.CreateAsset(_instance, AssetPath);
                        AssetDatabase.SaveAssets();
                    }
                
                    //The on enable hasn't triggered yet. so it would produce a null reference exception
                    // THIS FIXES THE ISSUE WHERE DATA DOES NOT SHOW ON LAUNCH
                    if (!_stateLoaded)
                    {
                        // make sure this wont run the resync process again after an on enable loads the state
                        _instance.LoadState();
                        // Type-wide flag shared with OnEnableAsync, so the state is loaded only
                        // once per domain.
                        _stateLoaded = true;
                    }
                }
                
                return _instance;
            }
        }

        private static bool _stateLoaded = false;

        /// <summary>
        /// Overwrites any asset already at the fixed AssetPath.
        /// </summary>
        [MenuItem("Assets/Create/CachedScriptable/GraphicSettings")]
        public static void CreateNewCachedGraphicSettings()
        {
            var graphicSettings = CreateInstance<GraphicSettings>();
            AssetDatabase.CreateAsset(graphicSettings, AssetPath);
            AssetDatabase.SaveAssets();
            AssetDatabase.Refresh();
        }
        
        /// <summary>
        /// Load-or-create without caching the result or loading the state.
        /// </summary>
        static GraphicSettings GetOrCreateSettings()
        {
            // If the asset doesn't exist then create it and save it
            var settings = AssetDatabase.LoadAssetAtPath<GraphicSettings>(AssetPath);
            if (settings == null)
            {
                settings = CreateInstance<GraphicSettings>();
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
            // Fills rootElement with the children of a GraphicSettingsEditor, so the page uses the
            // same layout as the inspector.
            var provider = new SettingsProvider("Project/BriraDor/Graphics", SettingsScope.Project)
            {
                // By default the last token of the path is used as display name if no label is provided.
                label = "Graphic Settings",
                // Create the SettingsProvider and initialize its drawing (IMGUI) function in place: 
                activateHandler = (searchContext, rootElement) =>
                {
                    if (UnityEditor.Editor.CreateEditor(Instance) is GraphicSettingsEditor editor)
                    {
                        var uiElements = editor.CreateUIElements();
                        // Listed first because Add re-parents the children while they are being
                        // walked.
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

        [SerializeField] private GraphicSettingsData _serializedData;

        public override GraphicSettingsData SerializedData
        {
            get => _serializedData;
            set => _serializedData = value;
        }

        /// <summary>
        /// Throws if SerializedData is still null.
        /// </summary>
        public string EnabledPipelineName => SerializedData.EnabledPipelineName;

        /// <summary>
        /// async void: not awaited by Unity, so later exceptions are not seen by the caller.
        /// </summary>
        private async void OnEnable()
        {
            await OnEnableAsync();
        }
        
        protected override async Task OnEnableAsync()
        {
            await base.OnEnableAsync();

            // Skipped when Instance has already loaded the state.
            if (_stateLoaded)
            {
                return;
            }
        
            LoadState();
            _stateLoaded = true;
        }
        
        public void ClearData()
        {
            // Resets to the "Built-In" default and overwrites the cache file.
            SerializedData = new GraphicSettingsData();
            SaveToDisk();
        }

        public void SaveData()
        {
            SaveToDisk();
        }
        
        /// <summary>
        /// Called only when no cache file exists; the JSON round trip copies the asset data instead
        /// of sharing the same object.
        /// </summary>
        protected override void InitializeFromAssetDefaults()
        {
            var settings = AssetDatabase.LoadAssetAtPath<GraphicSettings>(AssetPath);
            if (settings != null)
            {
                SerializedData = JsonUtility.FromJson<GraphicSettingsData>(JsonUtility.ToJson(settings.SerializedData));
            }
        }
    }
}
