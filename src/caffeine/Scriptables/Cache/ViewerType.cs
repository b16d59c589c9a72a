/*
 * Viewer mode: VR is 0 and the default; NonVR is 1.
 */
using UnityEngine;

namespace Caffeine.Scriptables.Cache
{
	public enum ViewerType
	{
		VR,
		NonVR
	}
}
