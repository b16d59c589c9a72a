/*
 * Reads and writes whole objects as UTF-8 JSON files with Newtonsoft.Json, reporting failure by
 * return value rather than by exception: readers give default(T) and writers give false. Readers
 * open with OpenOrCreate, so reading a path that does not exist creates an empty file and returns
 * default. Writers open with Create, which replaces any existing content. StringTypeJsonConverter
 * stores any value as a JSON string that holds the value's own serialized JSON, and parses that
 * inner text back on read.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Caffeine.Services;
using Newtonsoft.Json;

namespace Caffeine.Runtime.Core.Utilities
{

    public static class Serialize
    {
        /// <summary>
        /// Reads the whole file into a single buffer sized from the stream length, then decodes it
        /// and deserializes the text.
        /// </summary>
        public static T Read<T>(string filePath)
        {
            try
            {
                using (System.IO.FileStream fileStream = System.IO.File.Open(filePath, System.IO.FileMode.OpenOrCreate))
                {
                    byte[] data = new byte[fileStream.Length];
                    fileStream.Read(data, 0, data.Length);
                    UTF8Encoding encoding = new UTF8Encoding();
                    string json = encoding.GetString(data);
                    return JsonConvert.DeserializeObject<T>(json);
                }
            }
            catch (Exception)
            {
                // Any failure returns default(T), whether it is an I/O error, a permissions error
                // or malformed JSON, so callers cannot tell an absent object from a broken file.
                return default(T);
            }
        }

            public static async Task<T> ReadAsync<T>(string filePath)
            {
                try
                {
                    // With OpenOrCreate, a nonexistent path becomes a zero-length file. That gives
                    // an empty string, which deserializes to default.
                    using (System.IO.FileStream fileStream = System.IO.File.Open(filePath, System.IO.FileMode.OpenOrCreate))
                    {
                        byte[] data = new byte[fileStream.Length];
                        await fileStream.ReadAsync(data, 0, data.Length);
                        UTF8Encoding encoding = new UTF8Encoding();
                        string json = encoding.GetString(data);
                        return JsonConvert.DeserializeObject<T>(json);
                    }
                }
                catch (Exception)
                {
                    return default(T);
                }
            }

            /// <summary>
            /// The object is serialized before the file is opened, so a serialization error returns
            /// false and leaves the existing file untouched.
            /// </summary>
            public static async Task<bool> WriteAsync(object obj, string filePath)
            {
                try
                {
                    UTF8Encoding encoding = new UTF8Encoding();
                    string json = JsonConvert.SerializeObject(obj);
                    byte[] data = encoding.GetBytes(json);
                    // FileMode.Create truncates an existing file, so shorter JSON leaves no stale
                    // trailing bytes.
                    using (System.IO.FileStream fileStream = System.IO.File.Open(filePath, System.IO.FileMode.Create))
                    {
                        await fileStream.WriteAsync(data, 0, data.Length);
                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }

            /// <summary>
            /// Blocking counterpart of WriteAsync, with the same ordering and the same
            /// false-on-failure result.
            /// </summary>
            public static bool Write(object obj, string filePath)
            {
                try
                {
                    UTF8Encoding encoding = new UTF8Encoding();
                    string json = JsonConvert.SerializeObject(obj);
                    byte[] data = encoding.GetBytes(json);
                    using (System.IO.FileStream fileStream = System.IO.File.Open(filePath, System.IO.FileMode.Create))
                    {
                        fileStream.Write(data, 0, data.Length);
                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }

            /// <summary>
            /// Despite its name, it produces the same bytes as WriteAsync: the object is still
            /// serialized to JSON text first.
            /// </summary>
            public static async Task<bool> WriteBytesAsync(object obj, string filePath)
            {
                try
                {
                    UTF8Encoding encoding = new UTF8Encoding();
                    string json = JsonConvert.SerializeObject(obj);
                    byte[] data = encoding.GetBytes(json);
                    using (System.IO.FileStream fileStream = System.IO.File.Open(filePath, System.IO.FileMode.Create))
                    {
                        await fileStream.WriteAsync(data, 0, data.Length);
                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }




        /// <summary>
        /// Accepts every type, since CanConvert always returns true. WriteJson emits the value's
        /// JSON as a quoted string, so an object with A = 1 becomes the string value {"A":1}.
        /// ReadJson parses that string back into objectType.
        /// </summary>
        public class StringTypeJsonConverter : JsonConverter
        {
            public override bool CanRead => true;
            public override bool CanWrite => true;

            public override bool CanConvert(Type objectType)
            {
                return true;
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
                JsonSerializer serializer)
            {
                // When the inner string is parsed, null members are skipped and unknown members
                // are ignored.
                JsonSerializerSettings serializerSettings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };
                // A JSON null token maps to null before the cast to string is attempted.
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }
                // Assumes the current token is a string; any other token kind makes the cast throw
                // InvalidCastException.
                string val = (string)reader.Value;
                object result = JsonConvert.DeserializeObject(val, objectType, serializerSettings);
                return result;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                JsonSerializerSettings serializerSettings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };
                // The inner JSON uses its own settings, so null members are dropped from it; the
                // outer serializer only writes the resulting string.
                string json = JsonConvert.SerializeObject(value, serializerSettings);
                serializer.Serialize(writer, json);
            }
        }
    }
