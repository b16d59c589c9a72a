/*
 * Builds the graphics settings panel from a UXML layout: a pipeline dropdown and, when a pipeline
 * asset is active, that asset's own inspector inside a scroll view. A dropdown change goes through
 * the callback registered in DelayedRegisters, then OnPropertyModified and RenderPipelineSwitched,
 * which calls PipelineSetter, asks before switching away from built-in and then closes Project
 * Settings. The dropdown, container and previous value are static, so they refer to whichever
 * panel was built last and are shared by every editor instance.
 */
using System;
using System.Collections.Generic;
using Caffeine.RenderPipeline;
using UnityEditor;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UIElements;

namespace Caffeine.Scriptables.Cache.Graphics
{
    [CustomEditor(typeof(GraphicSettings))]
    public class GraphicSettingsEditor : UnityEditor.Editor
    {
        /// <summary>
        /// Written by the change callback just before a switch is attempted, and read by
        /// RevertDropdown when the user cancels.
        /// </summary>
        static string _previousPipeLine;
        static DropdownField _pipelineDropdownField;
        static VisualElement _verticalContainerElement;

        public override VisualElement CreateInspectorGUI() => CreateUIElements();

        public VisualElement CreateUIElements()
        {
            var uiAsset = AssetDatabase.LoadAssetAtPath<VisualTreeAsset>("Packages/com.caffeine/Runtime/ScriptableCache/Settings/GraphicSettings/UI/GraphicSettings.uxml");
            var tree = uiAsset.CloneTree();

            _pipelineDropdownField = tree.Q<DropdownField>("CurrentPipelineDropdown");
            if(_pipelineDropdownField is not null)
            {
                var choices = new List<string>()
                {
                    "Built-In",
                    "URP"
                };
                _pipelineDropdownField.choices = choices;
                
                var currentPipeLine = GetCurrentPipelineName();
                // Shows the active pipeline without firing change callbacks, so opening the panel
                // never triggers a switch.
                _pipelineDropdownField.SetValueWithoutNotify(currentPipeLine);                
            }

            _verticalContainerElement = tree.Q<VisualElement>("VerticalContainer");
            // The pipeline asset inspector is drawn only when a render pipeline asset is active;
            // with the built-in pipeline the container keeps its layout contents.
            if ( _verticalContainerElement is not null && GraphicsSettings.currentRenderPipeline != null)
                DrawPipelineAssetField(_verticalContainerElement);
            
            // Registration runs once on the next editor update, against whatever dropdown the
            // static field holds at that moment.
            EditorApplication.delayCall += DelayedRegisters;
            return tree;
        }

        void DelayedRegisters()
        {
            // pipeline dropdown methods
            _pipelineDropdownField.RegisterValueChangedCallback((evt) =>
            {
                _previousPipeLine = evt.previousValue;
                // Reselecting the current entry, such as URP to URP, makes no switch and shows no
                // dialog.
                if(evt.previousValue != evt.newValue)
                    OnPropertyModified(_pipelineDropdownField);
            });
        }

        void OnPropertyModified(DropdownField field)
        {
            _pipelineDropdownField.SetValueWithoutNotify(field.value);
            RenderPipelineSwitched();
        }

        private void RenderPipelineSwitched()
        {
            try
            {
                // Built-In switches at once, while URP and HDRP ask first; on Cancel the dropdown
                // shows the value recorded before the change, so going from Built-In to URP and
                // pressing Cancel shows Built-In again.
                var setPipelineValue = _pipelineDropdownField.value;
                if (setPipelineValue == "Built-In")
                {
                    PipelineSetter.SetStandardPipeline();
                    CloseProjectSettings();
                }
                else if (setPipelineValue == "URP")
                {
                    var response = EditorUtility.DisplayDialog("Graphics", "Switch to Universal Render Pipeline?", "Ok", "Cancel");
                    if (response)
                    {
                        PipelineSetter.SetURPipeline();
                        CloseProjectSettings();
                    }
                    else
                    {
                        RevertDropdown();
                    }
                }
                else if (setPipelineValue == "HDRP")
                {
                    var response = EditorUtility.DisplayDialog("Graphics", "Switch to HD Render Pipeline?", "Ok", "Cancel");
                    if (response)
                    {
                        PipelineSetter.SetHDRPipeline();
                        CloseProjectSettings();
                    }
                    else
                    {
                        RevertDropdown();
                    }
                }
            }
            catch (Exception e)
            {
                // Errors from a switch are only logged, and the dropdown keeps showing the newly
                // chosen value.
                Debug.Log("Pipeline switch error: " + e.Message);
            }
        }
        
        private static void RevertDropdown()
        {
            // A null or empty previous value falls back to Built-In.
            SetUIToRenderPipeline(string.IsNullOrEmpty(_previousPipeLine) ? "Built-In" : _previousPipeLine);
        }

        static void SetUIToRenderPipeline(string pipelineName)
        {
            _pipelineDropdownField?.SetValueWithoutNotify(string.IsNullOrEmpty(pipelineName) ? "Built-In" : pipelineName);
        }

        private static string GetCurrentPipelineName()
        {
            var currentPipeline = GraphicsSettings.renderPipelineAsset;
            if (currentPipeline == null) return "Built-In";
            
            var pipelineName = currentPipeline.GetType().Name;
            // Universal is checked before HD, so UniversalRenderPipelineAsset maps to URP and
            // HDRenderPipelineAsset to HDRP; any other type name gives Custom.
            if (pipelineName.Contains("Universal")) return "URP";
            if (pipelineName.Contains("HD")) return "HDRP";
            return "Custom";
        }

        private static void DrawPipelineAssetField(VisualElement root)
        {
            var currentPipeline = GraphicsSettings.renderPipelineAsset;

            // Clear previous content
            var scrollview = root.Q<ScrollView>();
            // Removes the first existing scroll view, so a redraw replaces the old inspector
            // instead of stacking a second one.
            if (scrollview is not null)
            {
                root.Remove(scrollview);
            }
        
            // Checked after the removal, so clearing the pipeline also removes its stale
            // inspector.
            if (currentPipeline == null) return;

            // Scroll view
            scrollview = new ScrollView
            {
                style =
                {
                    flexGrow = 1f,
                    marginLeft = 15,
                    marginRight = 15,
                    marginTop = 15,
                }
            };
        
            // Create IMGUI editor
            // IMPORTANT, Larger height and width will result in rendering issues in the editor
            UnityEditor.Editor editor = null;
            // The editor is made on the first draw and kept in the closure, so later frames reuse
            // one instance.
            var imguiContainer = new IMGUIContainer(() =>
            {
                // Create the Editor for the pipeline asset once and reuse it
                if (editor == null) editor = UnityEditor.Editor.CreateEditor(currentPipeline);
                if (editor == null) return;
                editor.OnInspectorGUI();
            })
            {
                style =
                {
                    flexGrow = 1f,
                    height = new Length(100f, LengthUnit.Percent),
                    width = new Length(100f, LengthUnit.Percent),
                }
            };

            // Destroys the cached editor when the container leaves the panel; resetting it to null
            // makes a later draw create a fresh one.
            imguiContainer.RegisterCallback<DetachFromPanelEvent>(_ =>
            {
                if (editor != null) UnityEngine.Object.DestroyImmediate(editor);
                editor = null;
            });

            // Add to the root
            scrollview.Add(imguiContainer);
            root.Add(scrollview);
        }
        
        /// <summary>
        /// Closes the Project Settings window if it is open
        /// </summary>
        private static void CloseProjectSettings()
        {
            // Get the type of the Project Settings window
            var projectSettingsType = Type.GetType("UnityEditor.SettingsWindow, UnityEditor");

            // SettingsWindow is resolved by name through reflection; if the type is not found,
            // nothing is closed.
            if (projectSettingsType == null)
            {
                Debug.LogError("Project Settings window not found.");
                return;
            }

            // Find the Project Settings window instance
            var projectSettingsWindow = EditorWindow.GetWindow(projectSettingsType);

            // Close the window if it's open
            if (projectSettingsWindow != null)
            {
                // EditorWindow.GetWindow returns an open window or opens a new one, so a window is
                // closed in either case.
                projectSettingsWindow.Close();
            }
        }
    }
}
