/*
 * Builds the node settings panel from UXML, binds it to the NodeSettings asset, and wires a toggle
 * for the incompatible node assembly flag plus a button that clears cached nodes. A toggle change
 * applies the serialized changes, saves through NodeSettings.Instance.SaveData and then reads the
 * toggle value back from that instance.
 */
using System;
using Caffeine.Editor;
using UnityEditor;
using UnityEditor.UIElements;
using UnityEngine;
using UnityEngine.UIElements;
using Utilities = Caffeine.Editor.Utilities;

namespace Caffeine.Scriptables.Cache.Nodes
{
    [CustomEditor(typeof(NodeSettings))]
    public class NodeSettingsEditor : UnityEditor.Editor
    {
        Toggle _enableIncompatibleNodesToggle;
        Button _clearCacheButton;

        public override VisualElement CreateInspectorGUI() => CreateUIElements();

        public VisualElement CreateUIElements()
        {
            var uiAsset = AssetDatabase.LoadAssetAtPath<VisualTreeAsset>("Packages/com.caffeine/Runtime/ScriptableCache/Settings/NodeSettings/UI/NodeSettings.uxml");
            var tree = uiAsset.CloneTree();
            tree.Bind(serializedObject);
            
            if (tree.Q<Toggle>("IncompatibleNodesToggle") is { } graphicsMode)
            {
                _enableIncompatibleNodesToggle = graphicsMode;
                // nameof gives only EnableIncompatibleNodeAssembly, so the path becomes
                // _serializedData.EnableIncompatibleNodeAssembly and depends on the data field
                // having that same name.
                _enableIncompatibleNodesToggle.BindProperty(serializedObject.FindProperty("_serializedData." + nameof(NodeSettings.Instance.EnableIncompatibleNodeAssembly)));
                // The disabled toggle can't be changed from this panel; its value callback is
                // still registered one editor update later.
                _enableIncompatibleNodesToggle.SetEnabled(false);

                EditorApplication.delayCall += DelayedPropertyRegistering;
            }

            if (tree.Q<Button>("ClearNodesButton") is { } clearCacheButton)
            {
                _clearCacheButton = clearCacheButton;
                _clearCacheButton.clicked += () =>
                {
                    // Clearing runs on the next editor update rather than inside the click
                    // handler.
                    EditorApplication.delayCall += async () =>
                    {
                        await Editor.Utilities.Nodes.ClearCachedNodes(true);
                    };
                };
            }
            
            Update();
            return tree;
        }

        void DelayedPropertyRegistering() => _enableIncompatibleNodesToggle.RegisterValueChangedCallback((evt) => OnPropertyModified());

        private void OnPropertyModified()
        {
            serializedObject.ApplyModifiedProperties();
            NodeSettings.Instance.SaveData();
            Update();
        }

        void Update()
        {
            // Skipped when the layout has no toggle with that name.
            if (_enableIncompatibleNodesToggle is not null)
                _enableIncompatibleNodesToggle.value = NodeSettings.Instance.EnableIncompatibleNodeAssembly;
        }
    }
}
