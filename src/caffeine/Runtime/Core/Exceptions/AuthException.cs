/*
 * Exception that carries only a message, which is passed straight to the base Exception
 * constructor.
 */
using System;

namespace Caffeine.Runtime.Core.Exceptions
{
    public class AuthException : Exception
    {
        public AuthException(string message) : base(message)
        {
        }
    }
}
