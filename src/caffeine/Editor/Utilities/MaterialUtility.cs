/*
 * Returns true only for a non-null material whose shader name exactly matches one of the three
 * built-in Standard shader names; the comparison is case-sensitive.
 */
using UnityEngine;

namespace Caffeine.Editor.Utilities
{
	public static class MaterialUtility
	{
		public static bool IsUnityStandardMaterial(this Material material)
		{
			if (material != null)
			{
				if (material.shader.name == "Standard" ||
					material.shader.name == "Standard (Roughness setup)" ||
					material.shader.name == "Standard (Specular setup)")
				{
					return true;
				}
			}

			return false;
		}
	}
}
