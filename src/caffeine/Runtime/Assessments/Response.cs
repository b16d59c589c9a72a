/*
 * Serializable record of the choice picked for one question in a user assessment, with timing.
 */
using System;

namespace Caffeine.Runtime.Assessments
{
    [Serializable]
    public class Response
    {
        public int? userAssessmentGuid;
        public long userAssessmentID;
        public long assessmentQuestionID;
        public long assessmentChoiceID;
        public DateTime start;
        public DateTime end;
    }
}
