/*
 * Serializable Animator-and-clip pair with a hidden useMecAnimation flag.
 */
using System;
using UnityEngine;

namespace Caffeine.Runtime.Interactions
{
	[Serializable]
	public class MecAnimation
	{
		[HideInInspector] public bool useMecAnimation;
		public Animator animator;
		public AnimationClip animation;
	}
}
