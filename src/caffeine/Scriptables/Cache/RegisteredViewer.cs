using System;
using System.Collections.Generic;

namespace Caffeine.Scriptables.Cache
{
    /// <summary>
    /// A viewer application registered on this machine, as kept in the registered routes file.
    /// </summary>
    [Serializable]
    public class RegisteredViewer
    {
        public string ExecutablePath;
        public ViewerType Type;
    }

    [Serializable]
    public class RegisteredViewersWrapper
    {
        public List<RegisteredViewer> RegisteredViewers = new List<RegisteredViewer>();
    }
}
