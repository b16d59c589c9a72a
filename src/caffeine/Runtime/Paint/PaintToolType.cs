/*
 * Paint tool modes, HitScreen through CollisionPainting, numbered 0 to 4.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Caffeine.Runtime.Paint
{
	public enum PaintToolType
	{
		HitScreen,
		NearbyPainting,
		BetweenPointsPainting,
		ParticlePainting,
		CollisionPainting
	}
}
