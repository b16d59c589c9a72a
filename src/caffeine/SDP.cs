using System;
using System.Collections.Generic;
using System.Linq;

namespace caffeine
{
    /// <summary>
    /// Session description text split into lines, with the edits made to a server's answer before
    /// it is applied: codec format parameters (a=fmtp) and per-media bandwidth (b=AS).
    /// </summary>
    public class SDP
    {
        public enum Codec
        {
            H264
        }

        private readonly List<string> _lines;

        public SDP(string sdp)
        {
            _lines = sdp.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>
        /// Sets the given parameters on every payload type of the codec, keeping the other
        /// parameters of its a=fmtp line and adding the line after a=rtpmap when there is none.
        /// </summary>
        public void UpdateFormatParameters(Codec codec, Dictionary<string, string> parameters)
        {
            string encoding = " " + codec.ToString() + "/";
            var payloadTypes = _lines.Where(l => l.StartsWith("a=rtpmap:") && l.IndexOf(encoding, StringComparison.OrdinalIgnoreCase) > 0)
                .Select(l => l.Substring("a=rtpmap:".Length, l.IndexOf(' ') - "a=rtpmap:".Length)).ToList();
            foreach (var payloadType in payloadTypes)
            {
                string prefix = "a=fmtp:" + payloadType + " ";
                int index = _lines.FindIndex(l => l.StartsWith(prefix));
                var values = new List<KeyValuePair<string, string>>();
                if (index >= 0)
                {
                    foreach (var pair in _lines[index].Substring(prefix.Length).Split(';').Where(p => p.Length > 0))
                    {
                        var parts = pair.Split(new[] { '=' }, 2);
                        values.Add(new KeyValuePair<string, string>(parts[0].Trim(), parts.Length > 1 ? parts[1] : null));
                    }
                }
                else
                {
                    index = _lines.FindIndex(l => l.StartsWith("a=rtpmap:" + payloadType + " ")) + 1;
                    _lines.Insert(index, null);
                }
                foreach (var (key, value) in parameters)
                {
                    int existing = values.FindIndex(v => v.Key == key);
                    if (existing >= 0)
                    {
                        values[existing] = new KeyValuePair<string, string>(key, value);
                    }
                    else
                    {
                        values.Add(new KeyValuePair<string, string>(key, value));
                    }
                }
                _lines[index] = prefix + string.Join(";", values.Select(v => v.Value == null ? v.Key : v.Key + "=" + v.Value));
            }
        }

        /// <summary>
        /// Sets b=AS (kbps) in every m= section of the media type, replacing an existing one or
        /// adding it after the section's i= and c= lines.
        /// </summary>
        public void SetMediaBandwidth(string media, uint kbps)
        {
            for (int i = 0; i < _lines.Count; i++)
            {
                if (!_lines[i].StartsWith("m=" + media + " "))
                {
                    continue;
                }
                int end = _lines.FindIndex(i + 1, l => l.StartsWith("m="));
                end = end < 0 ? _lines.Count : end;
                int existing = _lines.FindIndex(i + 1, end - i - 1, l => l.StartsWith("b=AS:"));
                if (existing >= 0)
                {
                    _lines[existing] = "b=AS:" + kbps;
                }
                else
                {
                    int at = i + 1;
                    while (at < end && (_lines[at].StartsWith("i=") || _lines[at].StartsWith("c=")))
                    {
                        at++;
                    }
                    _lines.Insert(at, "b=AS:" + kbps);
                }
            }
        }

        public override string ToString()
        {
            return string.Join("\r\n", _lines) + "\r\n";
        }
    }
}
