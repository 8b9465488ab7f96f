/*
 * Hashes passwords by appending a configured salt and taking SHA-512, and makes temporary
 * passwords with Membership.GeneratePassword, drawing again while the result holds a markup-like
 * sequence. Both methods are static and keep no state between calls.
 */
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Web.Configuration;
using System.Web.Security;

namespace ElteNix.Helpers
{
    public class UserHelper
    {
        public static string getPasswordSaltHash(string password)
        {
            string salt = "";
            StringBuilder saltedPassword = new StringBuilder();
            SHA512 sha512 = SHA512.Create();
            string hashedPassword = "";

            // Get the salt from wherever key is being stored
            salt = WebConfigurationManager.AppSettings["DB.Password.Salt"];

            saltedPassword.Append(password);
            // The salt goes after the password, so a stored hash only matches while this order and
            // the configured salt stay the same.
            saltedPassword.Append(salt);

            byte[] byteHash = sha512.ComputeHash(Encoding.UTF8.GetBytes(saltedPassword.ToString()));
            hashedPassword = Encoding.UTF8.GetString(byteHash);

            return hashedPassword;

        }

        /// <summary>
        /// Both arguments go straight to Membership.GeneratePassword, which rejects a length
        /// outside 1 to 128 or more special characters than the length.
        /// </summary>
        public static string createTempPassword(int passwordLength = 8, int numberOfSpecialCharacters = 0)
        {

            string tempPassword = "";
            // Mono's GeneratePassword, unlike .NET's, may return "<a" or "&#", which request validation refuses at login: draw again.
            do
            {
                tempPassword = Membership.GeneratePassword(passwordLength, numberOfSpecialCharacters);
            }
            while (Regex.IsMatch(tempPassword, "<[a-zA-Z!/?]|&#"));

            return tempPassword;
        }

    }
}
