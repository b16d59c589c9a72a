/*
 * Attribute that holds one integer tutorial step number, set through its constructor.
 */
using System;


namespace Caffeine.Runtime.Attributes
{
    public class TutorialAttribute : Attribute
    {
        public int stepTutorial;
        public TutorialAttribute(int step)
        {
            this.stepTutorial = step;
        }
    }
}
