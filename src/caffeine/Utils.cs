/*
 * Spawns getprop on every call and scans its output line by line.
 */
using Java.Lang;

namespace Caffeine
{
    public class Utils
    {
        public static bool CheckProp(string prop)
        {
            try
            {
                var process = Runtime.GetRuntime().Exec("getprop");
                var p = new Java.IO.BufferedReader(new Java.IO.InputStreamReader(process.InputStream));
                string l;
                while ((l = p.ReadLine()) != null)
                {
                    // Substring match over whole lines, so the text can hit a key or a value; any
                    // error returns false.
                    if (l.Contains(prop))
                    {
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
