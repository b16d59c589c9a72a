/*
 * Serializable data shapes for course, category and template tree entries, each with a name and
 * nullable uint ids.
 */
using System;

namespace Caffeine.Editor.Models {
    [Serializable]
    public class CourseNode {
        public string Name;
        public uint? TemplateID;
        public uint? ParentID;
    }

    [Serializable]
    public class CategoryNode {
        public string Name;
        public uint? ParentID;
    }

    [Serializable]
    public class TemplateNode {
        public uint? ParentID;
        public uint? TemplateID;
        public string Name;
    }
}
