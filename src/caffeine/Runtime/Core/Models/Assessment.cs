/*
 * Serializable assessment record linked to a node and a step, with a type, title, introduction,
 * passing score, attempt limit, review flag and a list of step-to-objective assignments.
 */
using System;
using System.Collections.Generic;

namespace Caffeine.Runtime.Core.Models
{
    [Serializable]
    public class Assessment
    {
        public long id;
        public long nodeID;
        public string stepIdString;
        public string type;
        public string title;
        public string introduction;
        public int passingScore;
        public int allowedAttempts;
        public bool allowReview;
        public List<Assignments> assignments;
    }
}
