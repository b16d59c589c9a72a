using System;
using System.Collections.Generic;

namespace Caffeine.Runtime.Core.Models
{
    /// <summary>
    /// Course node metadata; it is sent as a JSON string through StringTypeJsonConverter.
    /// </summary>
    [Serializable]
    public class NodeMetaData
    {
        /// <summary>
        ///     Internal Representation of the course
        /// </summary>
        public Dictionary<string, object> Course;

        /// <summary>
        ///     Known values include: COURSE, COURSE_PREFABS, COURSE_IMAGE, COURSE_MEDIA, STANDALONE, etc.
        /// </summary>
        public string DataType;

        /// <summary>
        ///     Editor Version course is built with
        /// </summary>
        public string EditorVersion;

        /// <summary>
        ///     Scene we are loading into from the student view
        /// </summary>
        public string SceneName;

        /// <summary>
        ///     Hash string of ordered Id's of course objectives
        /// </summary>
        public string IdString;

        /// <summary>
        ///     Default false. Used to determine if a node is publicly viewable.
        /// </summary>
        public bool IsPublic;

        /// <summary>
        ///     Last email export by
        /// </summary>
        public string LastExportBy;

        /// <summary>
        ///     Last date we exported a course
        /// </summary>
        public DateTime LastExportOn;

        /// <summary>
        ///     List of Course Objectives
        /// </summary>
        public List<string> ObjectivesStringList;

        /// <summary>
        ///     Overview string
        /// </summary>
        public string OverviewString;

        /// <summary>
        ///     Video streaming URL
        /// </summary>
        public string VideoStreamingUrl;

        /// <summary>
        ///     AssemblyName of the course dll
        /// </summary>
        public string CourseAssemblyName;

        /// <summary>
        ///     Typeof(Course).AssemblyQualifiedName of the course
        /// </summary>
        public string AssemblyType;

        /// <summary>
        ///     Is CaffeinePlus Enabled
        /// </summary>
        public bool CaffeinePlusEnabled = false;

        /// <summary>
        ///     The type of Rendering Pipeline (BuildIn, URP, HDRP, Custom etc...)
        /// </summary>
        public string RenderPipeLineType;

        /// <summary>
        ///     If RenderPipeLine was URP/HDRP, the Package Version was it compiled with
        /// </summary>
        public string RenderPipeLinePackageVersion;

        /// <summary>
        ///     If RenderPipeLine was Custom Scriptable RenderPipeLine, the Name of the RenderPipeLine
        /// </summary>
        public string RenderPipeLineName;

        /// <summary>
        ///     The GUID for the Scriptable RenderPipeLine
        /// </summary>
        public string RenderPipelineGUID;

        /// <summary>
        ///     Default 0. Used to support extended metadata.
        /// </summary>
        public int Version = 0;
    }
}
