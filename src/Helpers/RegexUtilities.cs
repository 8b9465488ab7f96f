using System.Text.RegularExpressions;

namespace ElteNix.Helpers
{
    public class RegexUtilities
    {
        /// <summary>
        /// True for an address of the form local@domain.tld; false for empty or malformed input.
        /// </summary>
        public bool IsValidEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
            {
                return false;
            }
            return Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }
}
