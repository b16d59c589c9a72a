// Stand-in for Unity's asset GUID (UnityEditor.GUID): 32 hex digits; all zeros is empty.
using System;

namespace UnityEditor
{
    public struct GUID : IEquatable<GUID>
    {
        readonly string hex;
        public GUID(string hexRepresentation) { hex = string.IsNullOrEmpty(hexRepresentation) ? null : hexRepresentation.Replace("-", "").ToLowerInvariant(); }
        public bool Empty() => hex == null || hex.Trim('0').Length == 0;
        public bool Equals(GUID other) => ToString() == other.ToString();
        public override bool Equals(object obj) => obj is GUID g && Equals(g);
        public override int GetHashCode() => ToString().GetHashCode();
        public override string ToString() => hex ?? new string('0', 32);
    }
}
