/*
 * Loads named assets from Resources on first use and caches them in static fields: entry-arrow
 * textures, a note skin and texture, an attachment panel prefab, and several event
 * ScriptableObjects. Each getter tests its backing field with UnityEngine.Object's implicit bool
 * conversion, so both a null field and a destroyed object count as absent and cause a fresh
 * Resources.Load. If no asset of that name and type exists, Resources.Load returns null, so the
 * getter returns null and tries again on every access. The cache is static, so all callers in the
 * domain share one instance of each asset.
 */
using BriraDor.Viewer.ScriptableObjects;
using Caffeine.Runtime.ScriptableObjects;
using UnityEngine;

namespace Caffeine.Flow
{
    /// <summary>
    /// Provides resources for usage within the Caffeine Flow
    /// </summary>
    public static class FlowEditorResources
    {
   
        /// <summary>
        /// Texture for pre-loaded entry point node
        /// </summary>
        private static Texture2D _entryArrow;
        public static Texture2D entryArrow
        {
            // The assignment inside the conditional both stores the loaded texture and returns it,
            // so the first call loads and later calls return the cached field.
            get { return _entryArrow ? _entryArrow : _entryArrow = Resources.Load<Texture2D>("arrow-entry"); }
        }
        
        private static Texture2D _netEntryArrow;
        public static Texture2D netEntryArrow
        {
            get { return _netEntryArrow ? _netEntryArrow : _netEntryArrow = Resources.Load<Texture2D>("net-arrow-entry"); }
        }
        
        private static GUISkin _noteSkin;
        public static GUISkin noteSkin
        {
            get { return _noteSkin ? _noteSkin : _noteSkin = Resources.Load<GUISkin>("NoteSkin"); }
        }
      
        private static Texture2D _noteTex;
        public static Texture2D noteTex
        {
            get { return _noteTex ? _noteTex : _noteTex = Resources.Load<Texture2D>("noteTex"); }
        }

        private static GameObject _attachmentPanelPrefab;
        public static GameObject attachmentPanelPrefab
        {
            // The prefab asset itself is returned, not an instance; callers must instantiate it
            // before placing it in a scene.
            get { return _attachmentPanelPrefab ? _attachmentPanelPrefab : _attachmentPanelPrefab = Resources.Load<GameObject>("AttachmentPanelPrefab"); }
        }

        //---------------- Events ----------------
        private static EventStringIntSO _objectiveNodeEventSO;
        public static EventStringIntSO objectiveNodeEventSO
        {
            // The event assets are shared ScriptableObjects, so every caller that reads the same
            // getter raises or listens on one object.
            get { return _objectiveNodeEventSO ? _objectiveNodeEventSO : _objectiveNodeEventSO = Resources.Load<EventStringIntSO>("ObjectiveNodeEventSO"); }
        }

        //---------------- Events ----------------
        private static Runtime.Voice.EventVoiceBotSO _voiceBotNodeEventSO;
        public static Runtime.Voice.EventVoiceBotSO voiceBotNodeEventSO
        {
            // The type is qualified with Runtime.Voice, and the resource name VoiceBotEventSO
            // omits the word Node that the property name has.
            get { return _voiceBotNodeEventSO ? _voiceBotNodeEventSO : _voiceBotNodeEventSO = Resources.Load<Runtime.Voice.EventVoiceBotSO>("VoiceBotEventSO"); }
        }

        private static EventStringIntSO _mediaAttachmentNodeEventSO;
        public static EventStringIntSO mediaAttachmentNodeEventSO
        {
            get { return _mediaAttachmentNodeEventSO ? _mediaAttachmentNodeEventSO : _mediaAttachmentNodeEventSO = Resources.Load<EventStringIntSO>("MediaAttachmentNodeEventSO"); }
        }

        private static EventStringIntSO _animAttachmentNodeEventSO;
        public static EventStringIntSO animAttachmentNodeEventSO
        {
            get { return _animAttachmentNodeEventSO ? _animAttachmentNodeEventSO : _animAttachmentNodeEventSO = Resources.Load<EventStringIntSO>("AnimAttachmentNodeEventSO"); }
        }

        private static EventStringIntSO _aToBNodeEventSO;
        public static EventStringIntSO aToBNodeEventSO
        {
            // The resource name is ResetAToBNodeEventSO, not the property name, so renaming the
            // asset requires changing this string.
            get { return _aToBNodeEventSO ? _aToBNodeEventSO : _aToBNodeEventSO = Resources.Load<EventStringIntSO>("ResetAToBNodeEventSO"); }
        }

        private static EventStepLoadedNodeSO _stepLoadedNodeEventSO;
        public static EventStepLoadedNodeSO stepLoadedNodeEventSO
        {
            // Unlike the EventStringIntSO getters above, this one loads an EventStepLoadedNodeSO,
            // so the Resources asset must be of that type or the load returns null.
            get { return _stepLoadedNodeEventSO ? _stepLoadedNodeEventSO : _stepLoadedNodeEventSO = Resources.Load<EventStepLoadedNodeSO>("StepLoadedNodeEventSO"); }
        }


    }
}
