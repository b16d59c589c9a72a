/*
 * Component exposing one GameObject field, IKTarget.
 */
using UnityEngine;

namespace Caffeine.Runtime.Interactions
{
	public class IKInteractable : MonoBehaviour
	{
		public GameObject IKTarget;
	}
}
