/*
 * Component that stores a Pulse scenario and its generated state, forwards action and reset
 * requests to delegate subscribers, and collects the action nodes in the scene. ApplyAction and
 * ResetSimulation only invoke the delegates; other objects that subscribe do the work.
 * GenerateEditorStateFromScenario is editor-side: it points the scenario's Filename at a state
 * file under Assets, overwrites the scenario asset with that change, runs the scenario through
 * Pulse, and loads the resulting state file into initialState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Pulse;
using Pulse.CDM;
using Caffeine.Flow.Nodes.Pulse;
using UnityEditor;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Caffeine.Editor;

namespace Caffeine.Pulse
{
    public class TelraFen_PulsePatient : MonoBehaviour
    {
        public TextAsset initialScenarioFile;
        public TextAsset initialState;

        [HideInInspector] // should hide from insepctor - setup in pulse 
        public PulseEngineSource source;

        public List<TelraFen_PulseActionNode> actionNodes;

        /// <summary>
        /// The delegate fields are multicast, so several subscribers can use +=, but assigning with
        /// = replaces all earlier subscribers.
        /// </summary>
        public delegate void OnActionApplied(TelraFen_PulseActionNode actionNode, float[] args);
        public OnActionApplied onActionApplied;

        public delegate void OnResetSimulation();
        public OnResetSimulation onResetSimulation;

        void Awake()
        {

        }
        public void ApplyAction(TelraFen_PulseActionNode actionNode, float[] args)
        {
            // With no subscribers the null-conditional call does nothing, so the action is
            // dropped.
            onActionApplied?.Invoke(actionNode, args);
        }

        public void ResetSimulation()
        {
            onResetSimulation?.Invoke();
        }

        public void FindActionNodesinScene()
        {
            actionNodes = new List<TelraFen_PulseActionNode>();
            // The true argument includes inactive objects, and the list from the previous line is
            // replaced by this result.
            actionNodes = FindObjectsOfType<TelraFen_PulseActionNode>(true).ToList();

        }

        public void GenerateEditorStateFromScenario()
        {
            Debug.Log("Using Pulse version " + PulseEngine.Version() + "-" + PulseEngine.Hash());

            // Get assetpath to original asset
            string scenarioPath = AssetDatabase.GetAssetPath(initialScenarioFile);

            string dataPath = "";
            SEScenarioExec runner = new SEScenarioExec();

            DirectoryInfo currentDirectory = new DirectoryInfo(Application.dataPath);

            // If the Assets folder is not found, dataPath stays empty and the runner gets no data
            // root.
            if (currentDirectory.Exists)
            {
                // Pulse requires the data directory to be parallel to the pulse folder
                DirectoryInfo projectDirectory = currentDirectory.Parent;
                dataPath = CourseHelper.Instance.GetCaffeinePackagePath() + "3RD/PulsePhysiologyEngine/Data";
            }
            runner.SetDataRootDirectory(dataPath);
            // Output folders are keyed by this GameObject's name, so two patients with the same
            // name share state and log folders.
            runner.SetSerializationDirectory(Application.persistentDataPath + "/" + this.gameObject.name + "/states/");
            runner.SetDataRequestCSVFilename("");
            runner.SetLogFilename(Application.persistentDataPath + "/" + this.gameObject.name + "/scenarios/PulseScenarioRunner.log");
            // Open original scenario file using path and write to it...
            runner.SetScenarioFilename(scenarioPath);

            JObject scenario = JObject.Parse(initialScenarioFile.text);

            string testFile = Application.dataPath + "/Pulse States/" + initialScenarioFile.name + "_state.json";

            // The recursive path matches a Filename token at any depth; with no match SelectToken
            // returns null and Replace throws, and with several matches SelectToken throws.
            scenario.SelectToken("..Filename").Replace(testFile);
            // This overwrites the original scenario asset on disk before the runner reads it, so
            // the runner sees the new Filename.
            File.WriteAllText(scenarioPath, scenario.ToString());

            PulseUnityEngine pulse = new PulseUnityEngine(eModelType.HumanAdultWholeBody, "./");

            // A failed run is only logged; the method still refreshes and loads, so initialState
            // can end up null if no state file was written.
            if (!pulse.ExecuteScenario(runner))
            {
                Debug.Log("Error running scenario");
            } 

            // The refresh imports the newly written state file so that LoadAssetAtPath below can
            // find it.
            AssetDatabase.Refresh();
            // The path is the Assets-relative form of testFile, because Application.dataPath is
            // the Assets folder.
            initialState = AssetDatabase.LoadAssetAtPath("Assets/Pulse States/" + initialScenarioFile.name + "_state.json", typeof(TextAsset)) as TextAsset;

        }
    }
}
