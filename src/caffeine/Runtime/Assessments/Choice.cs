/*
 * Serializable answer choice, linked to its question by assessmentQuestionID.
 */
using System;

namespace Caffeine.Runtime.Assessments
{
    [Serializable]
    public class Choice
    {
        public long id;
        public long assessmentQuestionID;
        public int displayOrder;
        public string text;
    }
}
