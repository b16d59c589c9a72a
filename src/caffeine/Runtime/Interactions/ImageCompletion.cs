/*
 * Serializable pair of a texture and multi-line display text.
 */
using System;
using UnityEngine;

namespace Caffeine.Runtime.Interactions
{
	[Serializable]
	public class ImageCompletion
	{
		public Texture2D displayImage;
		[TextArea( 5,10 )]
		public string displayText;
	}
}
