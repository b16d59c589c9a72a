/*
 * On Start, logs the Pulse engine version and hash, then runs a scenario JSON file from the
 * persistent data folder through a new adult whole-body engine. The log file and serialized states
 * go under a folder named after this GameObject, and a failed run is only logged.
 */
using UnityEngine;
using Pulse.CDM;
using Pulse;

namespace Caffeine.Flow.Nodes.Pulse
{
public class TelraFen_PulseStateGeneratorNode : MonoBehaviour
{

    private void Start()
    {
          Debug.Log("Using Pulse version " + PulseEngine.Version().ToString() + "-" + PulseEngine.Hash().ToString());
            SEScenarioExec exec = new SEScenarioExec();
            exec.SetDataRootDirectory(Application.persistentDataPath);
            exec.SetDataRequestCSVFilename("");
            exec.SetLogFilename(Application.persistentDataPath + "/" + gameObject.name + "/scenarios/PulseScenarioRunner.log");
            exec.SetScenarioFilename(Application.persistentDataPath + "/jane_scenario.json");
            exec.SetSerializationDirectory(Application.persistentDataPath + "/" + gameObject.name + "/states/");

            PulseEngine pe = new PulseEngine(eModelType.HumanAdultWholeBody, "./");
            if (!pe.ExecuteScenario(exec))
              Debug.Log("Error running scenario");

    }
}
}
