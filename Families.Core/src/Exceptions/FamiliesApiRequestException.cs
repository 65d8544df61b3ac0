using System;

namespace Families.Core.Exceptions
{
    /// <summary>
    /// The API refused a request; the message is the server's and is shown to the user as is.
    /// </summary>
    public class FamiliesApiRequestException : Exception
    {
        public FamiliesApiRequestException(string message) : base(message)
        {
        }
    }
}
