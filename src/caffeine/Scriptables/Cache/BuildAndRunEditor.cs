/*
 * Builds the inspector for the BuildAndRun asset from a UXML template, binds its route toggle and
 * custom path field to the asset's serialized data, and wires a browse button that fills that path
 * field. Once the current editor call has finished, it initializes the registered routes, attaches
 * change callbacks and refreshes the view. The toggle enables either the custom-route section or
 * the registered-route section. In registered mode, the dropdown lists the registered non-VR paths
 * and restores the stored selection, or falls back to the first entry. Every change is persisted
 * through BuildAndRun.Instance.SaveData.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEditor;
using UnityEditor.UIElements;
using UnityEngine;
using UnityEngine.UIElements;

namespace Caffeine.Scriptables.Cache
{
    [CustomEditor(typeof(BuildAndRun))]
    public class BuildAndRunEditor : UnityEditor.Editor
    {
        private VisualElement _customRouteSection;
        private VisualElement _registeredRouteSection;

        private Toggle _customBuildRoute;
        private TextField _nonVRAppPathInput;
        private DropdownField _2dDropdownField;
        private DropdownField _vrDropdownField;
        
        private Button _vrBrowseButton;
        private Button _2dBrowseButton;

        private List<string> _2DRoutes = new List<string>();
        private List<string> _VRRoutes = new List<string>();

        public override VisualElement CreateInspectorGUI()
        {
            VisualElement root = CreateUIElements();
            return root;
        }

        public VisualElement CreateUIElements()
        {
            string assetPath = "Packages/com.caffeine/Runtime/ScriptableCache/Settings/BuildAndRun/UI/BuildAndRun.uxml";
            
            // Load and clone UXML
            VisualTreeAsset visualTreeAsset =
                AssetDatabase.LoadAssetAtPath<VisualTreeAsset>(assetPath);
            TemplateContainer root = visualTreeAsset.CloneTree();
            
            // Binding the whole tree fills any element that declares a binding path in the UXML;
            // the toggle and text field are then bound explicitly to their nested data fields.
            root.Bind(serializedObject);

            _customBuildRoute = root.Q<Toggle>("CustomRoute");
            _nonVRAppPathInput = root.Q<TextField>("2DInputField");
            _2dBrowseButton = root.Q<Button>("2DBrowseButton");
            _customRouteSection = root.Q<VisualElement>("CustomRoutesContainer");
            _registeredRouteSection = root.Q<VisualElement>("RegisteredRoutesContainer");
            _2dDropdownField = root.Q<DropdownField>("2DRegisteredPathsDropdown");
            
            _customBuildRoute?.BindProperty(serializedObject.FindProperty("_serializedData.UseCustomBuildRoute"));
            _nonVRAppPathInput?.BindProperty(serializedObject.FindProperty("_serializedData.CustomBuildRoute"));
            
            if (_2dBrowseButton != null)
            {
                // A cancelled file dialog returns an empty string, which leaves the field
                // untouched; a chosen file sets the field value, which fires its change callback
                // and saves once the callbacks are registered.
                _2dBrowseButton.clicked += () =>
                {
                    string selectedFile = EditorUtility.OpenFilePanel(
                        "Select VR BriraDor application.", "", "");

                    if (!string.IsNullOrEmpty(selectedFile))
                    {
                        if (_nonVRAppPathInput != null) 
                            _nonVRAppPathInput.value = selectedFile;
                    }
                };
            }
            
            // Delay registration
            EditorApplication.delayCall += () =>
            {
                Caffeine.Editor.BuildAndRun.RegisteredRoutes.Init();
                
                DelayedPropertyRegistering();
                Update();
            };

            return root;
        }

        private void DelayedPropertyRegistering()
        {
            // Two separate callbacks are attached to the toggle and run in registration order: the
            // first saves and the second switches sections; the equality guard skips events that
            // do not change the value.
            _customBuildRoute?.RegisterValueChangedCallback(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                OnPropertyModified();
            });
            
            _customBuildRoute?.RegisterValueChangedCallback(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                CustomBuildRouteToggled();
            });
            
            _nonVRAppPathInput?.RegisterValueChangedCallback(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                OnPropertyModified();
            });
            
            // The dropdown is not bound to a property, so the selection is written straight into
            // the asset's data before saving.
            _2dDropdownField?.RegisterValueChangedCallback(evt =>
            {
                if (evt.previousValue == evt.newValue) return;
                BuildAndRun.Instance.SerializedData.NonVRApplicationPath = evt.newValue;
                OnPropertyModified();
            });
        }

        private void OnPropertyModified()
        {
            BuildAndRun.Instance.SaveData();
        }

        
        private void CustomBuildRouteToggled()
        {
            if (_customBuildRoute == null) return;
            
            bool value = _customBuildRoute.value;

            _customRouteSection?.SetEnabled(value);
            _registeredRouteSection?.SetEnabled(!value);
            
            Update();
        }

        /// <summary>
        /// Section state comes from the asset's stored flag rather than from the toggle, and the
        /// choices are cleared first so the dropdown stays empty while a custom route is in use.
        /// </summary>
        private void Update()
        {
            bool useCustomBuildRoute = BuildAndRun.Instance.UseCustomBuildRoute;

            _2dDropdownField.choices = new List<string>();
            
            _customRouteSection?.SetEnabled(useCustomBuildRoute);
            _registeredRouteSection?.SetEnabled(!useCustomBuildRoute);

            if (!useCustomBuildRoute)
            {
                _2dDropdownField.choices = Caffeine.Editor.BuildAndRun.RegisteredRoutes.NonVRApplicationPaths;
                
                string previousSelection = BuildAndRun.Instance.NonVRApplicationPath;
                
                if (string.IsNullOrEmpty(previousSelection))
                {
                    ResetPreviousNonVRPath();
                    return;
                }
                
                // A stored path that is no longer registered is replaced: with stored "A" and
                // choices ["B", "C"], the reset stores and shows "B".
                if (!_2dDropdownField.choices.Contains(previousSelection))
                {
                    ResetPreviousNonVRPath();
                    return;
                }
                
                // Setting the value without notification stops the dropdown callback from saving a
                // value that is already stored.
                _2dDropdownField.SetValueWithoutNotify(previousSelection);
            }
        }

        /// <summary>
        /// Makes the first registered path the stored and displayed selection; with no registered
        /// paths, nothing changes and the old stored path is kept.
        /// </summary>
        private void ResetPreviousNonVRPath()
        {
            // nonvr user path wont exist
            var functionalPaths = _2dDropdownField.choices;
            if (functionalPaths != null && functionalPaths.Count > 0)
            {
                // Take the first functional path
                string firstChoice = _2dDropdownField.choices.FirstOrDefault();
                BuildAndRun.Instance.SerializedData.NonVRApplicationPath = firstChoice;
                BuildAndRun.Instance.SaveData();
                
                _2dDropdownField.SetValueWithoutNotify(firstChoice);
            }
        }
    }
}
