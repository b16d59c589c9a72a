/*
 * Opens a file for writing (creating or truncating it) or for reading. While opening throws an
 * IOException with one particular HResult, it retries in a tight loop until timeoutMs has elapsed,
 * then returns null. Any other exception propagates at once, and a timeoutMs of zero or less
 * returns null without trying.
 */
using System.IO;
using System.Diagnostics;

namespace Caffeine.Editor.Utilities
{
	public static class FileStreamUtil
	{
		public static FileStream GetWriteStream(string path, int timeoutMs)
		{
			Stopwatch sw = Stopwatch.StartNew();

			while (sw.ElapsedMilliseconds < timeoutMs)
			{
				try
				{
					return new FileStream(path,
						FileMode.Create,
						FileAccess.Write);
				}
				catch (IOException e) when (e.HResult == -2147024864)
				{
					continue;
				}
			}
			return null;
		}

		public static FileStream GetReadStream(string path, int timeoutMs)
		{
			Stopwatch sw = Stopwatch.StartNew();

			while (sw.ElapsedMilliseconds < timeoutMs)
			{
				try
				{
					return new FileStream(path,
						FileMode.Open,
						FileAccess.Read);
				}
				catch (IOException e) when (e.HResult == -2147024864)
				{
					continue;
				}
			}

			return null;
		}
	}
}
