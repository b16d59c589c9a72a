/*
 * Serializable settings for one interactable collider: its type, range and return-to-origin
 * choice. The two-hand options can be edited only for PHYSICAL_PICKABLE or GRAB_WHEEL, and scaling
 * is shown only for PHYSICAL_PICKABLE.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Caffeine.Runtime.Interactions
{
	[Serializable]
	public class InteractableObject
	{
		public InteractableType type;
		public Collider interactable;
		public float range;
		public bool returnToOrigin;

		[EnableIf( "@this.type == InteractableType.PHYSICAL_PICKABLE || this.type == InteractableType.GRAB_WHEEL" )]
		public bool doubleHanded;

		[ShowIf( "type", InteractableType.PHYSICAL_PICKABLE )]
		public bool allowScaling;

		[EnableIf( "@this.type == InteractableType.PHYSICAL_PICKABLE || this.type == InteractableType.GRAB_WHEEL" )]
		public bool requireTwoHands;
	}
}
