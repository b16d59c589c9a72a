using System;

namespace Caffeine.Editor.CustomAttributes
{
    /// <summary>
    /// Marks a course, step or objective field that CourseMetaData writes into the node's metadata.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ExportForMetaData : Attribute
    {
    }
}
