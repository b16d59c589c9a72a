/*
 * Adds a Deconstruct extension so KeyValuePair entries unpack into tuples, as in foreach (var
 * (key, value) in pairs).
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography;

namespace caffeine
{
	public static class Utilities
	{
        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
        {
            key = pair.Key;
            value = pair.Value;
        }
	}
}
