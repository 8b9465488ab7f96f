/*
 * Checks a login by hashing the given password with UserHelper.getPasswordSaltHash. It then looks
 * for a USER whose USERNAME and stored PASSWORD both equal the given username and the hash.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using ElteNix.Models;
using ElteNix.Helpers;

namespace ElteNix.Models
{
    public class UserSecurityViewModelcs
    {
        public USER user { get; set; }
        public List<USER_ROLE> roles { get; set; }

        public bool isValidUser(string username, string password)

        {
            bool response = false;
            string hashedPassword = "";
            USER user;
            using (pellavan_dbEntities fcEnt = new pellavan_dbEntities())
            {
                //Check username and Password
                hashedPassword = ElteNix.Helpers.UserHelper.getPasswordSaltHash(password);
                // A match needs the helper to give the same text as was stored. The local user
                // shadows the user property and is only tested for null.
                user = fcEnt.USERs.FirstOrDefault(u => u.USERNAME == username && u.PASSWORD == hashedPassword);
                if (user != null)
                {
                    response = true;
                    
                }
                
            }

            return response;
        }
    }
}
