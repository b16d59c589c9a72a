/*
 * Bit flags for node kinds, with None as 0. Category | Course gives 3.
 */
using System;

namespace Caffeine.Services.Content.Requests
{
    [Flags]
	public enum NodeDatatype
    {
        None           = 0,
        Category       = 1,     //0001
        Course         = 2,     //0010
        StreamingVideo = 4,     //0100
        CourseTemplate = 8,     //1000
    }
}
