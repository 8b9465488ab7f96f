using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Web.Configuration;
using System.Web.Security;

namespace ElteNix.Helpers
{
    public class UserHelper
    {
        public static string getPasswordSaltHash(string password)
        {
            string saltHashedPassword = "";
            StringBuilder saltedPassword = new StringBuilder();
            SHA512 sha512 = SHA512.Create();
            string hashedPassword = "";

            // Get the salt from wherever key is being stored
            saltHashedPassword = WebConfigurationManager.AppSettings["DB.Password.Salt"];

            saltedPassword.Append(password);
            saltedPassword.Append(saltHashedPassword);

            byte[] byteHash = sha512.ComputeHash(Encoding.UTF8.GetBytes(saltedPassword.ToString()));
            hashedPassword = Encoding.UTF8.GetString(byteHash);

            return hashedPassword;

        }

        public static string createTempPassword(int passwordLength = 8, int numberOfSpecialCharacters = 0)
        {

            string tempPassword = "";
            tempPassword = Membership.GeneratePassword(passwordLength, numberOfSpecialCharacters);

            return tempPassword;
        }

    }
}
