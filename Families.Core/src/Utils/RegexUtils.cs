using System.Text.RegularExpressions;

namespace Families.Core.Utils
{
    public static class RegexUtils
    {
        private static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        /// <summary>
        /// One "@" with a name before it and a dotted domain after it; null or empty is not an email.
        /// </summary>
        public static bool IsValidEmail(string email)
        {
            return !string.IsNullOrEmpty(email) && EmailRegex.IsMatch(email);
        }
    }
}
