/*
 * Serializable pairing of target objects with one SwapTarget setting.
 */
using System;
using System.Collections.Generic;
using Caffeine.Runtime.Tools;
using UnityEngine;

namespace Caffeine.Runtime.Interactions
{
	[Serializable]
	public class MaterialSwapCompletion
	{
		public List<GameObject> targets;
		public SwapTarget materialSwap;
	}
}
