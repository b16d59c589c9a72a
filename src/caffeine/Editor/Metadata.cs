using System;

namespace Caffeine.Editor
{
    /// <summary>
    /// Meta.json at a project's root: IsParent is true in the authoring project and false in the
    /// per-platform builder projects made from it.
    /// </summary>
    [Serializable]
    public class Metadata
    {
        public bool IsParent;
    }
}
