/*
 * Enumerations for the physiology flow nodes: body compartments, fluids, hemorrhage sites, a
 * flow-or-severity choice, mass-per-volume, flow and volume units, and drug substances. No member
 * has an explicit value, so each is numbered from 0 in declaration order, and reordering changes
 * any stored numbers.
 */
using UnityEngine;
namespace Caffeine.Flow.Nodes.Pulse
{
	public enum TelraFenBodyInternalCompartment
	{
		RightKidney,
		LeftKidney,
		Liver,
		Spleen,
		Splanchnic,
		SmallIntestine,
		LargeIntestine,
		Aorta,
		VenaCava,
	}

	public enum TelraFenCompound
	{
		Blood,
		Saline,
		PackedRBC,
	}

	/// <summary>
	/// Shares names with the internal-compartment enums but not their numbers. RightKidney is 0
	/// there and 9 here, so convert between them by name rather than by casting.
	/// </summary>
	public enum TelraFenExternalHemorrhageCmpt
	{
		RightArm,
		LeftArm,
		RightLeg,
		LeftLeg,
		LeftLung,
		RightLung,
		Brain,
		Aorta,
		VenaCava,
		RightKidney,
		LeftKidney,
		Liver,
		Spleen,
		Splanchnic,
		SmallIntestine,
		LargeIntestine,
	}

	public enum TelraFenFlowOrSeverity
	{
		Flow,
		Severity,
	}

	public enum TelraFenInternalHemorrhageCmpt
	{
		RightKidney,
		LeftKidney,
		Liver,
		Spleen,
		Splanchnic,
		SmallIntestine,
		LargeIntestine,
		Aorta,
		VenaCava,
	}

	public enum TelraFenMassPerVolumeUnit
	{
		g_Per_dL,
		g_Per_cm3,
		g_Per_m3,
		ug_Per_mL,
		mg_Per_m3,
		kg_Per_m3,
		ug_Per_L,
		g_Per_L,
		g_Per_mL,
		mg_Per_mL,
		mg_Per_L,
		mg_Per_dL,
		kg_Per_mL,
		kg_Per_L,
	}

	public enum TelraFenVolumePerTimeUnit
	{
		L_Per_s,
		mL_Per_s,
		L_Per_min,
		m3_Per_s,
		mL_Per_min,
		mL_Per_day,
	}

	public enum TelraFenVolumeUnits
	{
		L,
		mL,
		uL,
		dL,
		m3,
	}

	public enum Substance
	{
		Epinephrine,
		Etomidate,
		Fentanyl,
		Furosemide,
		Ketamine,
		Lorazepam,
		Midazolam,
		Morphine,
		Naloxone,
		Norepinephrine,
		Oversedation,
		Phenylephrine,
		Pralidoxime,
		Prednisone,
		Propofol,
		Rocuronium,
		Succinylcholine,
	};
	
}
