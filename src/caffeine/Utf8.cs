using System;
using System.Runtime.InteropServices;
using System.Text;

namespace caffeine
{
    public class Utf8
    {
        // https://docs.microsoft.com/en-us/windows/win32/api/stringapiset/nf-stringapiset-multibytetowidechar
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int MultiByteToWideChar(int codepage, int flags, IntPtr utf8, int utf8len,
          StringBuilder buffer, int buflen);

        /// <summary>
        /// Convert a null-terminated UTF-8 string at the IntPtr into a .net string.
        /// </summary>
        /// <param name="utf8">UTF-8 string to convert</param>
        /// <returns>.net UTF-16 string</returns>
        public static string IntPtrToString(IntPtr utf8)
        {
            int CP_UTF8 = 65001;

            // A length of -1 reads up to the null terminator and counts it. For "héllo", which is
            // 6 bytes plus the null, this returns 6 UTF-16 units.
            int wchLen = MultiByteToWideChar(CP_UTF8, 0, utf8, -1, null, 0);

            if (wchLen == 0)
            {
                Log.Error("Failed to convert UTF-8 string for media source.");

                // Win32Exception reads the last error, which SetLastError = true preserves.
                throw new System.ComponentModel.Win32Exception();
            }

            StringBuilder buffer = new StringBuilder(wchLen);

            wchLen = MultiByteToWideChar(CP_UTF8, 0, utf8, -1, buffer, wchLen);

            return buffer.ToString();
        }

        /// <summary>
        /// The caller owns the returned block and must free it with Marshal.FreeHGlobal. "é"
        /// allocates 3 bytes: two for the character and one for the null. A string with an embedded
        /// '\0' reads as shorter to native code.
        /// </summary>
        public static IntPtr StringToGlobalHAllocNullTerminatedUTF8IntPtr(string str)
        {
            byte[] bytearray = UTF8Encoding.UTF8.GetBytes(str);

            // Supposedly .net strings are null terminated but just to be safe we'll add a null.

            byte[] nullTerminatedByteArray = new byte[bytearray.Length + 1];

            for (int i = 0; i < bytearray.Length; i++)
            {
                nullTerminatedByteArray[i] = bytearray[i];
            }

            nullTerminatedByteArray[nullTerminatedByteArray.Length - 1] = 0;

            IntPtr p = Marshal.AllocHGlobal(nullTerminatedByteArray.Length);

            Marshal.Copy(nullTerminatedByteArray, 0, p, nullTerminatedByteArray.Length);

            return p;
        }
    }
}
