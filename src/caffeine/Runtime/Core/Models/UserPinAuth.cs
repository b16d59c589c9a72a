/*
 * Serializable holder for a single PIN string used as a credential.
 */
using System;

namespace Caffeine.Runtime.Core.Models
{
    [Serializable]
    public class UserPinAuth
    {
        public string Pin;
    }
}
