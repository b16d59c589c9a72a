/*
 * VoiceBot is a ScriptableObject asset that holds a chosen language and voice and forwards speech
 * calls to an IVoiceFlow implementation. VoiceBotEditor is its custom inspector: it shows both
 * choices as drop-down lists and saves the asset whenever one changes. The implementation is not
 * created here. RequestVoiceImplementation only raises an event carrying the bot while initialized
 * is false. Speak and the other forwarding methods dereference voiceImplementation directly, so it
 * must be assigned before they are called.
 */
using Caffeine.Flow;
using System;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Runtime.Voice
{
    #region VoiceBot
    [CreateAssetMenu(menuName = "Caffeine/Flow/Voice/Voice Bot")]
    public class VoiceBot : ScriptableObject
    {
        public IVoiceFlow voiceImplementation;
        public string[] languages = { "English", "Spanish", "Italian", "Dutch", "French", "German", "Polish", "Portuguese", "Swedish", "Russian" };
        public string language = "English";        
        public string voice;
        public bool initialized;

        public void RequestVoiceImplementation()
        {
            if(!initialized)
            {
                // Raised only while initialized is false, and this method never sets initialized
                // itself.
                FlowEditorResources.voiceBotNodeEventSO.Raise(this);
            }            
        }

        public void Speak(string textToSpeak)
        {
            voiceImplementation.Speak(textToSpeak);
        }

        public void StopSpeaking()
        {
            voiceImplementation.StopSpeaking();
        }

        public void StartListening()
        {
            voiceImplementation.StartListening();
        }

        /// <summary>
        /// Passes the current language string, which is one of the names in languages when set
        /// through the inspector.
        /// </summary>
        public void ChangeLanguage()
        {
            voiceImplementation.ChangeLanguage(language);
        }
    }
    #endregion VoiceBot

    #region VoiceBotEditor
    [CustomEditor(typeof(VoiceBot))]
    public class VoiceBotEditor : UnityEditor.Editor
    {
        private SerializedProperty value;

        private int indexVoice;
        private int indexLanguage;

        private string[] voiceOptions;

        private VoiceBot _voiceBot;
        private VoiceBot voiceBot
        {
            get
            {
                if (_voiceBot == null)
                {
                    _voiceBot = (VoiceBot)target;
                }

                return _voiceBot;
            }
        }

        private void OnEnable()
        {
            value = serializedObject.FindProperty("voice");

            voiceOptions = new string[]{ "EN_US.3", "MARIA", "SKULLY", "WIT$PIRATE", "WIT$VAMPIRE", "WIT$WIZARD", "WIT$SURFER", "WIT$CHARLIE" };

            // IndexOf gives -1 when the stored value is not in the list, which leaves that popup
            // without a selection until one is picked.
            indexVoice = Array.IndexOf(voiceOptions, voiceBot.voice);
            indexLanguage = Array.IndexOf(voiceBot.languages, voiceBot.language);

        }

        public override void OnInspectorGUI()
        {
            serializedObject.Update();
            EditorGUI.BeginChangeCheck();

            indexVoice = EditorGUILayout.Popup(indexVoice, voiceOptions);
            indexLanguage = EditorGUILayout.Popup(indexLanguage, voiceBot.languages);

            if (EditorGUI.EndChangeCheck())
            {
                // A -1 index is skipped so an unmatched stored value is not overwritten.
                if (indexVoice >= 0)
                {
                    ((VoiceBot)target).voice = voiceOptions[indexVoice];
                }
                if (indexLanguage >= 0)
                {
                    ((VoiceBot)target).language = voiceBot.languages[indexLanguage];
                }

                // The fields are set on the target directly rather than through serializedObject,
                // so SetDirty and SaveAssets are what write the change to disk.
                EditorUtility.SetDirty(voiceBot);
                AssetDatabase.SaveAssets();
            }

            serializedObject.ApplyModifiedProperties();
        }
    }
    #endregion VoiceBotEditor
}
