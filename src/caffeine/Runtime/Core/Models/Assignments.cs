/*
 * Serializable pair that links a step id string to an objective id string.
 */
using System;

namespace Caffeine.Runtime.Core.Models
{
    [Serializable]
    public class Assignments
    {
        public string stepIdString;
        public string objectiveIdString;
    }
}
