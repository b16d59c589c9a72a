/*
 * Serializable holder for a pulse state id, used as the response type in BasePulse.
 */
using System;

namespace Caffeine.Runtime.Core.Models
{
    [Serializable]
    public class PulseState
    {
        public string ID;
    }
}
