// Stand-in for the Pulse Physiology Engine's C# API (Pulse, Pulse.CDM) and its Unity asset types (PulseEngineSource,
// PulseDataSource): actions, units and data requests keep what is set; the engine itself is not here, so a scenario
// run reports failure and no physiology data arrives.
using System.Collections.Generic;
using Pulse.CDM;
using UnityEngine;

namespace Pulse.CDM
{
    public enum eModelType { HumanAdultWholeBody = 0, HumanAdultVentilationMechanics = 1, HumanAdultHemodynamics = 2 }
    public enum eHeartRhythm { NormalSinus = 0, Asystole, CoarseVentricularFibrillation, FineVentricularFibrillation, PulselessElectricalActivity, PulselessVentricularTachycardia, StableVentricularTachycardia, UnstableVentricularTachycardia }
    public enum eHemorrhage_Type { External = 0, Internal }
    public enum eSubstanceAdministration_Route { Intravenous = 0, Epidural, Intraosseous, Intraarterial, Intracardiac, Intracerebral, Intracerebroventricular, Intradermal, Intramuscular, Subcutaneous }

    public class Unit
    {
        readonly string text;
        protected Unit(string text) { this.text = text; }
        public override string ToString() => text;
    }
    public class ElectricPotentialUnit : Unit { ElectricPotentialUnit(string s) : base(s) { } public static readonly ElectricPotentialUnit mV = new ElectricPotentialUnit("mV"); }
    public class FrequencyUnit : Unit { FrequencyUnit(string s) : base(s) { } public static readonly FrequencyUnit Per_min = new FrequencyUnit("1/min"); }
    public class PressureUnit : Unit { PressureUnit(string s) : base(s) { } public static readonly PressureUnit mmHg = new PressureUnit("mmHg"); }
    public class TemperatureUnit : Unit { TemperatureUnit(string s) : base(s) { } public static readonly TemperatureUnit C = new TemperatureUnit("degC"); }
    public class VolumeUnit : Unit
    {
        VolumeUnit(string s) : base(s) { }
        public static readonly VolumeUnit L = new VolumeUnit("L"), dL = new VolumeUnit("dL"), mL = new VolumeUnit("mL"), uL = new VolumeUnit("uL"), m3 = new VolumeUnit("m^3");
    }
    public class VolumePerTimeUnit : Unit
    {
        VolumePerTimeUnit(string s) : base(s) { }
        public static readonly VolumePerTimeUnit L_Per_s = new VolumePerTimeUnit("L/s"), mL_Per_s = new VolumePerTimeUnit("mL/s"),
            L_Per_min = new VolumePerTimeUnit("L/min"), m3_Per_s = new VolumePerTimeUnit("m^3/s"), mL_Per_min = new VolumePerTimeUnit("mL/min"),
            mL_Per_day = new VolumePerTimeUnit("mL/day");
    }
    public class MassPerVolumeUnit : Unit
    {
        MassPerVolumeUnit(string s) : base(s) { }
        public static readonly MassPerVolumeUnit g_Per_dL = new MassPerVolumeUnit("g/dL"), g_Per_cm3 = new MassPerVolumeUnit("g/cm^3"),
            g_Per_m3 = new MassPerVolumeUnit("g/m^3"), ug_Per_mL = new MassPerVolumeUnit("ug/mL"), mg_Per_m3 = new MassPerVolumeUnit("mg/m^3"),
            kg_Per_m3 = new MassPerVolumeUnit("kg/m^3"), ug_Per_L = new MassPerVolumeUnit("ug/L"), g_Per_L = new MassPerVolumeUnit("g/L"),
            g_Per_mL = new MassPerVolumeUnit("g/mL"), mg_Per_mL = new MassPerVolumeUnit("mg/mL"), mg_Per_L = new MassPerVolumeUnit("mg/L"),
            mg_Per_dL = new MassPerVolumeUnit("mg/dL"), kg_Per_mL = new MassPerVolumeUnit("kg/mL"), kg_Per_L = new MassPerVolumeUnit("kg/L");
    }

    public class SEScalar
    {
        public double Value { get; private set; }
        public Unit Unit { get; private set; }
        public void SetValue(double value) => Value = value;
        public void SetValue(double value, Unit unit) { Value = value; Unit = unit; }
        public override string ToString() => Unit == null ? $"{Value}" : $"{Value}({Unit})";
    }

    public abstract class SEAction { }
    public class SEArrhythmia : SEAction
    {
        public eHeartRhythm Rhythm { get; private set; }
        public void SetRhythm(eHeartRhythm rhythm) => Rhythm = rhythm;
    }
    public class SEHemorrhage : SEAction
    {
        readonly SEScalar flowRate = new SEScalar(), severity = new SEScalar();
        public eHemorrhage_Type Type { get; private set; }
        public string Compartment { get; private set; }
        public void SetType(eHemorrhage_Type type) => Type = type;
        public void SetCompartment(string compartment) => Compartment = compartment;
        public SEScalar GetFlowRate() => flowRate;
        public SEScalar GetSeverity() => severity;
    }
    public class SEAirwayObstruction : SEAction
    {
        readonly SEScalar severity = new SEScalar();
        public SEScalar GetSeverity() => severity;
    }
    public class SESubstanceBolus : SEAction
    {
        readonly SEScalar concentration = new SEScalar(), dose = new SEScalar();
        public string Substance { get; private set; }
        public eSubstanceAdministration_Route AdminRoute { get; private set; }
        public void SetSubstance(string substance) => Substance = substance;
        public void SetAdminRoute(eSubstanceAdministration_Route route) => AdminRoute = route;
        public SEScalar GetConcentration() => concentration;
        public SEScalar GetDose() => dose;
    }
    public class SESubstanceInfusion : SEAction
    {
        readonly SEScalar concentration = new SEScalar(), rate = new SEScalar();
        public string Substance { get; private set; }
        public void SetSubstance(string substance) => Substance = substance;
        public SEScalar GetConcentration() => concentration;
        public SEScalar GetRate() => rate;
    }
    public class SESubstanceCompoundInfusion : SEAction
    {
        readonly SEScalar bagVolume = new SEScalar(), rate = new SEScalar();
        public string SubstanceCompound { get; private set; }
        public void SetSubstanceCompound(string compound) => SubstanceCompound = compound;
        public SEScalar GetBagVolume() => bagVolume;
        public SEScalar GetRate() => rate;
    }

    public class SEDataRequest
    {
        readonly string text;
        SEDataRequest(string text) { this.text = text; }
        public static SEDataRequest CreatePhysiologyDataRequest(string property, Unit unit = null) => new SEDataRequest(unit == null ? property : $"{property}({unit})");
        public static SEDataRequest CreateECGDataRequest(string property, Unit unit = null) => new SEDataRequest(unit == null ? $"ECG-{property}" : $"ECG-{property}({unit})");
        public static SEDataRequest CreateGasCompartmentDataRequest(string compartment, string substance, string property, Unit unit = null)
            => new SEDataRequest(unit == null ? $"{compartment}-{substance}-{property}" : $"{compartment}-{substance}-{property}({unit})");
        public override string ToString() => text;
    }

    public class SEScenarioExec
    {
        public string DataRootDirectory { get; private set; }
        public string SerializationDirectory { get; private set; }
        public string DataRequestCSVFilename { get; private set; }
        public string LogFilename { get; private set; }
        public string ScenarioFilename { get; private set; }
        public void SetDataRootDirectory(string s) => DataRootDirectory = s;
        public void SetSerializationDirectory(string s) => SerializationDirectory = s;
        public void SetDataRequestCSVFilename(string s) => DataRequestCSVFilename = s;
        public void SetLogFilename(string s) => LogFilename = s;
        public void SetScenarioFilename(string s) => ScenarioFilename = s;
    }

    public class StringList
    {
        public readonly List<string> list = new List<string>();
        public int Count => list.Count;
        public void Add(string s) => list.Add(s);
        public string Get(int i) => list[i];
    }
    public class DoubleList
    {
        public readonly List<double> list = new List<double>();
        public int Count => list.Count;
        public void Add(double d) => list.Add(d);
        public double Get(int i) => list[i];
    }
}

namespace Pulse
{
    public class PulseEngine
    {
        /// <summary>
        /// Both arguments are ignored here and no engine state is loaded.
        /// </summary>
        public PulseEngine(eModelType model, string dataDir) { }
        /// <summary>
        /// Fixed strings here, not the engine's version and build hash.
        /// </summary>
        public static string Version() => "stand-in";
        public static string Hash() => "none";
        // The physiology engine is not here: no scenario runs.
        public bool ExecuteScenario(SEScenarioExec exec) => false;
    }
    public class PulseUnityEngine : PulseEngine
    {
        public PulseUnityEngine(eModelType model, string dataDir) : base(model, dataDir) { }
    }
}

// The Pulse Unity asset's components, in the global namespace as the asset has them.
public class PulseEngineSource : MonoBehaviour { }
public class PulseDataSource : PulseEngineSource
{
    public PulseData data = new PulseData();
}
public class PulseData
{
    /// <summary>
    /// Starts empty, and nothing fills it in this stub because no scenario runs.
    /// </summary>
    public DoubleList[] valuesTable = new DoubleList[0];
}
