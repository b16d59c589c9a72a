/*
 * Serializable assessment question; correctChoiceID names the Choice id that counts as correct.
 */
using System;

namespace Caffeine.Runtime.Assessments
{
    [Serializable]
    public class Question
    {
        public long id;
        public long assessmentID;
        public long correctChoiceID;
        public int displayOrder;
        public string text;
    }
}
