/*
 * Reads and changes users and their contact rows, and each method opens and disposes its own
 * pellavan_dbEntities context, so entities it returns are no longer tracked. Lookups join
 * USER_CONTACT to USERs by USER_ID and wrap each pair in a new UserViewModel. Password changes
 * store the output of UserHelper.getPasswordSaltHash. sendReset creates a temporary password,
 * stores its hash and emails the plain value to the username. RemoveUser marks a user inactive
 * instead of deleting the row, then drops them from events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using ElteNix.Helpers;
using System.Data.Entity;

namespace ElteNix.Models
{
    public class UserViewModel
    {
        public USER user { get; set; }
        public USER_CONTACT contact { get; set; }
        public FAMILY family { get; set; }

        //****************
        //GET USER
        //****************
        public UserViewModel getUser(string id)
        {
            UserViewModel user = new UserViewModel();

            using (pellavan_dbEntities fcEnt = new pellavan_dbEntities())
            {
                // Convert.ToInt32 gives 0 for a null id and throws FormatException for text that
                // isn't a whole number.
                int convertID = System.Convert.ToInt32(id);

                USER result = fcEnt.USERs.Where(u => u.USER_ID == convertID).FirstOrDefault();
                user.user = result;

                // Get the associated first "CURRENT_CONTACT"
                var currContact = fcEnt.USER_CONTACT.Where(c => c.USER_ID == convertID);
                // When one user has several contact rows, whichever row the query returns first is
                // used, as no order is given. No row leaves contact null.
                user.contact = currContact.FirstOrDefault();
            }
            return user;
        }

        //****************
        //GET USER FAMILY
        //****************
        public UserViewModel joinUserFamily(int? id)
        {
            UserViewModel user = new UserViewModel();

            using (pellavan_dbEntities fcEnt = new pellavan_dbEntities())
            {
                // The inner join drops a user whose FAMILY_ID matches no FAMILY row, so user stays
                // null for them as well as for an unknown id. Only the user half of each pair is
                // kept.
                user.user = fcEnt.USERs
                    .Join(fcEnt.FAMILies,
                    u => u.FAMILY_ID,
                    f => f.FAMILY_ID,
                    (u, f) => new { u, f })
                    .Where(h => h.u.USER_ID == id) //get info for user by ID
                    .Select(h => h.u).FirstOrDefault();  //return selector set

                return user;
            }
        }
        //****************
        //GET FAMILY MEMBERS
        //****************
        public List<UserViewModel> getfamily(int? id)
        {
            List<UserViewModel> results = new List<UserViewModel>();

            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                // A family member appears once per contact row, so two contacts give two entries,
                // and a member with no contact row is left out.
                results = db.USER_CONTACT
                    .Join(db.USERs,
                    uc => uc.USER_ID,
                    u => u.USER_ID,
                    (uc, u) => new { uc, u })
                    .Where(uc => uc.u.FAMILY_ID == id)
                    .Select(vm => new UserViewModel { user = vm.u, contact = vm.uc }).ToList();
            }

            return results;
        }
        //****************
        //RESET PASSWORD (EXISTS)
        //****************
        public void resetpw(string username, string pw, string confirmpw)
        {
            USER user = new USER();

            // Mismatched passwords or an unknown username end the call with no change and no
            // signal to the caller.
            if (pw == confirmpw)
            {
                using (pellavan_dbEntities db = new pellavan_dbEntities())
                {
                    var results = (from u in db.USERs
                                   where u.USERNAME == username
                                   select u);
                    user = results.FirstOrDefault();
                    if (user == null)
                    {
                        return;
                    }
                    user.PASSWORD = UserHelper.getPasswordSaltHash(pw);
                    db.SaveChanges();
                }
            }

        }
        //****************
        //SEND EMAIL
        //****************
        public void sendReset(string username)
        {
            string body;
            StringBuilder sb = new StringBuilder();
            string tempPw = Helpers.UserHelper.createTempPassword(8, 0);
            sb.AppendLine(string.Format("Your ElteNix password has been reset."));
            sb.AppendLine(Environment.NewLine);
            sb.AppendLine(string.Format("Your temporary password is: {0}", tempPw));
            body = sb.ToString();

            string subject = "ElteNix Reset Password";

            UserViewModel user = new UserViewModel();
            // No email is sent and nothing is saved when the username matches no user.
            user.user = this.getUserObject(username);
            if (user.user == null)
            {
                return;
            }

            string hashedPw = Helpers.UserHelper.getPasswordSaltHash(tempPw);
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                UserViewModel user2 = new UserViewModel();
                // The row is loaded again in this context because getUserObject's context is
                // already disposed, so edits to its entity would not be saved. First throws if the
                // row has gone since.
                user2.user = db.USERs.First(u => u.USER_ID == user.user.USER_ID);
                user2.user.PASSWORD = hashedPw;
                db.SaveChanges();
            }

            // The email goes out only after the new hash is saved, so a failing send leaves the
            // password changed. The username is used as the recipient address.
            Email email = new Email();
            email.sendEmail(username, subject, body, "");
        }
        //****************
        //AVAILABLE USERNAME
        //****************
        public bool isAvailableUsername(string userName)
        {
            bool results = false;
            using (pellavan_dbEntities fcEnt = new pellavan_dbEntities())
            {
                //Get a user username for saving later, validates username's are unique.

                int count = fcEnt.USERs
                        .Count(u => u.USERNAME == userName);
                // Available means no stored USERNAME equals the given text, and case handling
                // follows the database's comparison.
                if (count == 0)
                {
                    results = true; //username is available
                }
                else
                {
                    results = false;
                }
            }
            return results;
        }
        //****************
        //FIND USERS
        //****************
        public List<UserViewModel> findUsers(string name)
        {
            List<UserViewModel> results = new List<UserViewModel>();
            string fname = "", lname = "";

            // A null name throws here. "Doe, John" gives lname "Doe" and fname " John" with its
            // leading space, since nothing trims. "John Doe" gives fname "John" and lname "Doe",
            // and for "Mary Ann Smith" only the first two words are used.
            if (name.Contains(","))
            {
                string[] names = name.Split(',');
                fname = names[1];
                lname = names[0];
            } else
            if (name.Contains(" "))
            { 
                string[] names = name.Split(' ');
                fname = names[0];
                lname = names[1];
            } else
            {
                // A single word is tried against both name columns.
                fname = name;
                lname = name;
            }

            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                // Either name test is enough, so "John Doe" also returns every contact whose first
                // name contains "John".
                results =  db.USER_CONTACT
                    .Join(db.USERs,
                    uc => uc.USER_ID,
                    u => u.USER_ID,
                    (uc, u) => new { uc, u })
                    .Where(uc => uc.uc.FIRST_NAME.Contains(fname)
                    || uc.uc.LAST_NAME.Contains(lname))
                    .Select(vm => new UserViewModel { user = vm.u, contact = vm.uc }).ToList();
            }

            return results;
        }

        /// <summary>
        /// gets the user object, and validates username
        /// </summary>
        /// <param name="userName">
        /// the user's username or email
        /// </param>
        /// <returns></returns>
        public USER getUserObject(string userName)
        {
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                var results = (from u in db.USERs
                               where u.USERNAME == userName
                               select u);
                // Only USERNAME is compared, and null comes back when no user has that username.
                USER user = results.FirstOrDefault();
                return user;
            }

        }

        //****************
        //AJAX -- REMOVE USER
        //****************
        public string RemoveUser(USER user)
        {
            string message = "Could not locate user.";
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                //Soft Delete
                var results = (from u in db.USERs
                               where u.USER_ID == user.USER_ID
                               select u);
                // Nothing is deleted, because the row stays with STATUS "Inactive". The message
                // changes only when a row was found.
                var record = results.FirstOrDefault();
                if (record != null)
                {
                    record.STATUS = "Inactive";
                    message = "Disabled User";
                    db.SaveChanges();
                }
            }
                         
            // Event removal runs with the caller's user object even when no row matched and the
            // message still says so.
            eventViewModel evtvm = new eventViewModel();
            evtvm.RemoveFromAllEvents(user);
            return message;
        }

        /// <summary>
        /// Get user records, for updating
        /// </summary>
        /// <remarks>
        /// Updates username/email, password, phone/carrier
        /// </remarks>
        /// <param name="id"></param>
        public void UpdateUserInfo(int id, string username = null, string phone = null, string carrier = null, string firstName = null, string lastName = null, string password = null)
        { 
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                // user and contact are null for an id with no rows. That only throws when a field
                // for that record is supplied.
                USER user = db.USERs.Where(u => u.USER_ID == id).FirstOrDefault();

                //if the field is not null or empty, then update
                if (!string.IsNullOrEmpty(username))
                {
                    user.USERNAME = username;
                }
                if (!string.IsNullOrEmpty(password))
                {
                    user.PASSWORD = UserHelper.getPasswordSaltHash(password);
                }

                USER_CONTACT contact = db.USER_CONTACT.Where(u => u.USER_ID == id).FirstOrDefault();

                //if the field is not null or empty, then update
                if (!string.IsNullOrEmpty(phone))
                {
                    contact.PHONE = phone;
                }
                if (!string.IsNullOrEmpty(carrier))
                {
                    contact.CARRIER = carrier;
                }
                if (!string.IsNullOrEmpty(username))
                {
                    // A new username is copied to the contact's EMAIL too, so both stay the same.
                    contact.EMAIL = username;
                }
                if (!string.IsNullOrEmpty(firstName))
                {
                    contact.FIRST_NAME = firstName;
                }
                if (!string.IsNullOrEmpty(lastName))
                {
                    contact.LAST_NAME = lastName;
                }

                // One SaveChanges commits the user and contact changes together.
                db.SaveChanges();
            }
        }
    }
}
