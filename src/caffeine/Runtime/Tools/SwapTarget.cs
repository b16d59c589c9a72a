using System;

namespace Caffeine.Runtime.Tools
{
    /// <summary>
    /// A material swap entry of a step or of a MaterialSwapCompletion.
    /// </summary>
    [Serializable]
    public class SwapTarget
    {
    }
}
