/*
 * Contracts between paint tools and paintable surfaces. A tool takes its settings from a PaintTool
 * and can be toggled on or off. A paintable is activated, updated, measured per channel and
 * cleared.
 */
using UnityEngine;
using UnityEngine.UI;

//Define external use interfaces for Paint Tools
namespace Caffeine.Runtime.Paint
{
	public interface IPaintTool
	{
		public void UpdateParameters(PaintTool paintTool);
		public void SetToolActive(bool active);
	}

	public interface IPaintable
	{
		public void Activate(Paintable paintable);
		public void UpdatePaintable(Paintable paintable);
		public float PercentagePainted(Paintable paintable, ChannelType channel);
		public void ReassignPaintableMaterials();
		public void Clear();
	}
}
