/*
 * Starts a listening round on a VoiceBot when triggered and feeds its transcripts into the graph.
 * Event requests a voice implementation and initialises connected nodes if needed, then Main
 * attaches both transcription handlers and starts listening, and Next is called. Each partial
 * result is stored and fires the node on partialTranscription. The full result detaches both
 * handlers, stores the text and fires the node on fullTranscription, so later results are ignored
 * until Main runs again.
 */
using System;
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Flow.Nodes.Events;
using Caffeine.Flow.Nodes.Variables;
using Caffeine.Runtime.Voice;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Voice
{
    public class TelraFen_VoiceDicationNode : TelraFen_UpdatableNode
    {
        public VoiceBot voiceBot;

        [Output(typeConstraint = TypeConstraint.Inherited, connectionType = ConnectionType.Multiple, dynamicPortList = false)]
        public EventPort partialTranscription;

        [Output(typeConstraint = TypeConstraint.Inherited, connectionType = ConnectionType.Multiple, dynamicPortList = false)]
        public EventPort fullTranscription;

        /// <summary>
        /// Next nodes are cached on first lookup. A null result leaves the cache empty, so the
        /// lookup is retried on the next access.
        /// </summary>
        private TelraFen_UpdatableNode _partialNextNode;
        private TelraFen_UpdatableNode _fullNextNode;

        private TelraFen_UpdatableNode PartialNextNode
        {
            get
            {
                if (_partialNextNode == null)
                {
                    // Connection yields only the first connected port, so with several links only
                    // one node is fired, and that node must be a TelraFen_UpdatableNode or the
                    // cast throws.
                    var outputPort = GetOutputPort(nameof(partialTranscription)).Connection;
                    _partialNextNode =
                        outputPort != null ? (TelraFen_UpdatableNode)outputPort.node : null;
                }

                return _partialNextNode;
            }
        }

        private TelraFen_UpdatableNode FullNextNode
        {
            get
            {
                if (_fullNextNode == null)
                {
                    var outputPort = GetOutputPort(nameof(fullTranscription)).Connection;
                    _fullNextNode = outputPort != null ? (TelraFen_UpdatableNode)outputPort.node : null;
                }

                return _fullNextNode;
            }
        }

        [Output] public string transcription;
        private Func<string> transcriptionOutput;

        public override Delegate GetDelegate(string fieldName)
        {
            transcriptionOutput ??= Transcription;
            return transcriptionOutput;
        }

        public string Transcription()
        {
            return transcription;
        }

        /// <summary>
        /// Set only when this node made the request. If the bot was already initialised, it stays
        /// false and VoiceInit's checks simply run again on each Event.
        /// </summary>
        private                       bool voiceInitialized;
        private void VoiceInit()
        {
            if (voiceBot == null) return;

            if (!voiceBot.initialized)
            {
                voiceBot.RequestVoiceImplementation();
                voiceInitialized = true;
            }
        }

        public override void Event()
        {
            // VoiceInit runs before Main, because Main subscribes through
            // voiceBot.voiceImplementation.
            if (!voiceInitialized)
                VoiceInit();
            if (!initialized)
                InitializeConnectedNodes();
            Main();
            Next();
        }
        

        public void PartialTranscription(string transcription)
        {
            this.transcription = transcription;

            // This can fire many times per round, once per partial result.
            if (PartialNextNode != null)
                PartialNextNode.Event();
        }

        public void FullTranscription(string transcription)
        {
            // Detaching first ends the round, so no partial result arriving after the final one
            // can overwrite transcription.
            voiceBot.voiceImplementation.OnPartialTranscription -= PartialTranscription;
            voiceBot.voiceImplementation.OnFullTranscription -= FullTranscription;
            this.transcription = transcription;
            if (FullNextNode != null)
                FullNextNode.Event();
        }

        public override void Main()
        {
            // Removing before adding keeps a single subscription of each handler when Event runs
            // repeatedly; otherwise every trigger would add another copy and fire the next node
            // several times per result. Removing a handler that is not attached does nothing.
            voiceBot.voiceImplementation.OnPartialTranscription -= PartialTranscription;
            voiceBot.voiceImplementation.OnFullTranscription -= FullTranscription;

            voiceBot.voiceImplementation.OnPartialTranscription += PartialTranscription;
            voiceBot.voiceImplementation.OnFullTranscription += FullTranscription;

            // Handlers are attached before listening starts, so results from then on reach them.
            voiceBot.StartListening();
        }

        /// <summary>
        /// Detaches the handlers when Unity destroys this node, so the voice implementation stops
        /// calling into it. This is skipped when there is no bot or implementation.
        /// </summary>
        private void OnDestroy()
        {
            if (voiceBot == null || voiceBot.voiceImplementation == null) return;
            voiceBot.voiceImplementation.OnPartialTranscription -= PartialTranscription;
            voiceBot.voiceImplementation.OnFullTranscription -= FullTranscription;
        }
    }

    [CustomNodeEditor(typeof(TelraFen_VoiceDicationNode))]
    public class TelraFen_VoiceDicationNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            // Update serialized object's representation
            serializedObject.Update();
            base.OnBodyGUI();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("voiceBot"), true);

            EditorGUILayout.Space(20);

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty(nameof(TelraFen_VoiceDicationNode.partialTranscription)),
                                              true);

            var partialPort = ((TelraFen_VoiceDicationNode)target).GetOutputPort(nameof(TelraFen_VoiceDicationNode.partialTranscription));
            // GetLastRect must come right after the PropertyField so it returns that port's row;
            // the arrow texture is then drawn on that row as a 20 by 20 icon.
            var rect = GUILayoutUtility.GetLastRect();
            rect.width += NodeEditorWindow.current.graphEditor.GetPortStyle(partialPort).padding.right;
            var arrowrect = new Rect(rect.width - 120f, rect.y - 2, 20, 20);
            GUI.DrawTexture(arrowrect, FlowEditorResources.entryArrow);


            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty(nameof(TelraFen_VoiceDicationNode.fullTranscription)),
                                              true);
            var port     = ((TelraFen_VoiceDicationNode)target).GetOutputPort(nameof(TelraFen_VoiceDicationNode.fullTranscription));
            // Uses the same placement as the partial port, with its own offset from the widened
            // row width.
            var fullRect = GUILayoutUtility.GetLastRect();
            fullRect.width += NodeEditorWindow.current.graphEditor.GetPortStyle(port).padding.right;

            var portRect = new Rect(fullRect.width - 105f, fullRect.y - 2, 20, 20);
            GUI.DrawTexture(portRect, FlowEditorResources.entryArrow);


            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty(nameof(TelraFen_VoiceDicationNode.transcription)),
                                              true);


            // Apply serialized object's representation to the target object.
            serializedObject.ApplyModifiedProperties();
        }
    }
}
