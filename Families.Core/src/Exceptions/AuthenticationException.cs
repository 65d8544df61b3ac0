using System;

namespace Families.Core.Exceptions
{
    /// <summary>
    /// A sign-in that failed; the message is shown to the user.
    /// </summary>
    public class AuthenticationException : Exception
    {
        public AuthenticationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
