/*
 * String constants naming the serialized parameter class, its type field and its value fields,
 * plus the enum of value kinds a parameter can hold. Serialization code can refer to these
 * constants instead of repeating the literals.
 */
using System;
using Caffeine.Flow.Scripts;
using Newtonsoft.Json;
using UnityEngine;

namespace Caffeine.Flow.Serialization
{
	internal static class Names
	{
		public const string SerializedType = "SerializedType";

		internal static class SerializedParameter
		{
			public const string Class = "SerializedParameter";
			public const string Type = "_Type";
			public const string Int = "_Int";
			public const string String = "_String";
			public const string X = "_X";
			public const string Y = "_Y";
			public const string Z = "_Z";
			public const string W = "_W";
			public const string Long = "_Long";
			public const string Object = "_Object";

			internal static class Full
			{
				public const string Type = "SerializedParameter.Type";
			}
		}
	}

	/// <summary>
	/// None is 0, so a default-initialized field reads as no type; Long is last, at 10.
	/// </summary>
	public enum SerializedType
	{
		None,

		Bool,
		String,
		Int,
		Float,
		Vector2,
		Vector3,
		Vector4,
		Quaternion,
		Color,
		Long
	}



}
