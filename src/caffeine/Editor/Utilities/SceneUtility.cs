/*
 * Removes from a path every character that Path.GetInvalidFileNameChars lists, by folding Replace
 * over them with StringCharacterDelimiter. Directory separators are among those characters, so
 * they are removed too.
 */
using System;
using System.IO;
using System.Linq;

namespace Caffeine.Editor.Utilities
{
	public static class SceneUtility
	{
		public static string SanitizePath(string path)
		{
			const string StringCharacterDelimiter = "";

			Func<string, string, string> removeCharacter = (current, StringCharacter) =>
				current.Replace(StringCharacter, StringCharacterDelimiter);

			return Path.GetInvalidFileNameChars()
				.Select(c => c.ToString())
				.Aggregate(path, removeCharacter);
		}
	}
}
