/*
 * Base ScriptableObject that gives build assets a protected Locked flag.
 */
using Caffeine.Editor.Management;
using Caffeine.Runtime.Core.Models;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Editor.SO
{
    public class BuildBase:ScriptableObject
    {
        protected bool Locked = false;
        
    }
}
