/*
 * Handles account signup, login, password-reset requests and logout by reading posted form fields
 * from Request and writing to the database through pellavan_dbEntities. Create validates the
 * signup fields, then inserts a family, a user, the contact details and a default role in that
 * order, saving after each step so the next row can use the generated key. ProcessingLogin hashes
 * the submitted password with the same UserHelper routine used at signup and compares it to the
 * stored value. On success it stores the user id, username and role in Session, sets a
 * forms-authentication cookie and redirects by role. Logout clears those same session keys and the
 * cookie, and the remaining actions only render views.
 */
using ElteNix.Models;
using ElteNix.Helpers;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace ElteNix.Controllers
{
    public class SecurityController : Controller
    {
        // A controller responsible for creating accounts and assigning roles and then redirecting to events controller for proper redirecting to views.

        // Security/Create
        public ActionResult Create()
        {
            // getting values from the form sent 
            string email = Request["email"].ToString();
            string pw = Request["password"].ToString();
            string confirm = Request["confirm"].ToString();
            string lastName = Request["lastName"].ToString();
            string firstName = Request["firstName"].ToString();
            string phoneNumber = Request["phoneNumber"].ToString();
            // Every flag starts false and becomes true only when its check passes, so any check
            // that is skipped counts as a failure in the branch below.
            bool validPhoneNum = false;
            bool avail=false;
            Boolean matchPw=false;
            Boolean validemail = false;
            UserViewModel uvm = new UserViewModel();
            RegexUtilities regexUtilities = new RegexUtilities();

            // seeing if email is valid with regex lib
            validemail = regexUtilities.IsValidEmail(email);

            //cleaning up phone number for any junk characters and making sure it is within length
            phoneNumber = new string(phoneNumber.Where(char.IsDigit).ToArray());
            // Only the digit count is checked, and it must be from 10 to 32 inclusive. For
            // example, "(111)-111-1111" is stripped to "1111111111", which has length 10 and
            // passes, while a 9-digit number fails.
            if ((phoneNumber.Length > 9) && (!String.IsNullOrEmpty(phoneNumber)) && phoneNumber.Length <= 32)
            {
                validPhoneNum = true;
            }

            // making sure passwords match and are not empty
            if (pw == confirm && !string.IsNullOrEmpty(pw))
            {
                matchPw = true;
            }
            // hashing password for insertion into database
            string hashedPassword = UserHelper.getPasswordSaltHash(pw);
            
            // insert into the database first and last name, email, phone number
            using (pellavan_dbEntities entities = new pellavan_dbEntities())
            {
                // The username stored below is the email, so this checks the email against
                // existing accounts.
                avail = uvm.isAvailableUsername(email);
                // Every check must pass before anything is written. Names are capped at 30
                // characters each, and a name that is too long falls through to the generic name
                // message in the else branch.
                if (avail == true && matchPw == true && validemail == true && validPhoneNum == true && !string.IsNullOrEmpty(lastName) && !string.IsNullOrEmpty(firstName) && firstName.Length <= 30 && lastName.Length <= 30)
                {
                    // creating family
                    FAMILY f = new FAMILY()
                    {
                        FAMILY_NAME = lastName,
                        CREATED_DATE = DateTime.Now,
                        LAST_MOD_DATE = DateTime.Now
                    };
                    entities.FAMILies.Add(f);
                    // Saving here gives the new family its database key, and the user row below
                    // stores that key in FAMILY_ID.
                    entities.SaveChanges();

                    // creating user
                    USER u = new USER()
                    {
                        USERNAME = Request["email"],             
                        PASSWORD = hashedPassword,
                        STATUS = "Active",
                        CREATED_DATE = DateTime.Now,
                        LAST_MOD_DATE = DateTime.Now,
                        FAMILY_ID = f.FAMILY_ID
                    };
                    entities.USERs.Add(u);
                    // The saved user's USER_ID becomes the foreign key for both the contact row
                    // and the role row.
                    entities.SaveChanges();

                    //creating contact info
                    USER_CONTACT uc = new USER_CONTACT
                    {
                        USER_ID = u.USER_ID,
                        FIRST_NAME = Request["firstName"],
                        LAST_NAME = Request["lastName"],
                        EMAIL = Request["email"],
                        PHONE = phoneNumber,
                        CREATED_DATE = DateTime.Now,
                        LAST_MOD_DATE = DateTime.Now

                    };
                    entities.USER_CONTACT.Add(uc);
                    entities.SaveChanges();
                //creating default family head role
                    USER_ROLE ur = new USER_ROLE
                    {
                        ROLE_NAME = "familyHead",
                        STATUS = "Active",
                        CREATED_DATE = DateTime.Now,
                        LAST_MOD_DATE = DateTime.Now,
                        USER_ID = u.USER_ID,
                        ORG_ID = 1

                    };
                    // New accounts always get the "familyHead" role with ORG_ID 1, which
                    // ProcessingLogin sends to the Events portal.
                    entities.USER_ROLE.Add(ur);
                    entities.SaveChanges();
                }
                else
                {
                    // redirecting if anything was not formatted correctly
                    if (matchPw == false)
                    {
                        // The checks are reported in a fixed order: password, email, phone,
                        // availability, then names. Only the first failure is shown, so a taken
                        // email with a bad phone number reports the phone number.
                        ViewBag.Message = "Passwords do not match or was empty";
                        return View("Signup");
                    }
                    else if (validemail == false)
                    {
                        ViewBag.Message = "Email is not formatted correctly (e.g. user@mail.com) or was empty";
                        return View("Signup");
                    }
                    else if (validPhoneNum == false)
                    {
                        ViewBag.Message = "Phone number was entered incorrectly (e.g. (111)-111-1111)";
                        return View("Signup");
                    }
                    else if (avail == false)
                    {
                        ViewBag.Message = "Username is already in use";
                        return View("Signup");
                    }
                    else
                    {
                        ViewBag.Message = "First name and last name are required";
                        return View("Signup");
                    }

                }

            }
            // Reached only after all four rows have been saved.
            ViewBag.Message = "Account Created. Please sign in";
            return View("Login");


        }

        // GET: SignUp
        public ActionResult Signup()
        {
            return View();
        }

        // GET: Login
        public ActionResult Login(string msg)
        {
            // Any message passed to this action is shown on the login view through ViewBag.Login.
            ViewBag.Login = msg;

            return View();
        }

        //This method will handle all logic to login and request database to store current session

        [HttpPost]
        [AllowAnonymous]
        [ValidateAntiForgeryToken]
        public ActionResult ProcessingLogin(string ReturnUrl)
        {
            string passwordHash;

            bool login = false;
            string username = Request["username"];
            string password = Request["password"];
            // This empty USER is replaced only when the username exists, and it is read only when
            // login is true, by which point it holds the loaded row.
            USER user =new USER();
            USER_ROLE userRole = new USER_ROLE();
            ReturnUrl = Request["ReturnUrl"];


            //Hashing the password entered for comparison to database value
            using (pellavan_dbEntities entities = new pellavan_dbEntities())
            {

            // For an unknown username this block is skipped, so login stays false.
            if (entities.USERs.Any(u => u.USERNAME == username))
                {
                    user = entities.USERs.Where(u => u.USERNAME == username).FirstOrDefault();

                    passwordHash = UserHelper.getPasswordSaltHash(password);
                    // Login is true only if a row has both this username and exactly this hash
                    // stored as its password.
                    login = entities.USERs.Any(u => u.USERNAME == username && u.PASSWORD == passwordHash);
                    }
                }

            //Pulling user role based off of username
            using (pellavan_dbEntities entities = new pellavan_dbEntities())
            {
               // This query runs whether or not the password matched. FirstOrDefault takes one
               // role row for the username, or null if the user has none.
               userRole.ROLE_NAME  =  (from r in entities.USER_ROLE join u in entities.USERs on r.USER_ID equals u.USER_ID where u.USERNAME == username select r.ROLE_NAME).FirstOrDefault();
            }
            //Validating login is accurate with credentials
            if (login == true)
            {
                // These three session keys, plus Session["Role"] below, are the ones Logout sets
                // back to null.
                Session["userid"] = user.USER_ID;
                Session["username"] = user.USERNAME;
                ViewBag.message = user.USERNAME;
             
                

                // setting a persistent forms authentication cookie
                FormsAuthentication.SetAuthCookie(username, true);

                //Using a case statement to determine redirect based off of user type. Not sure if this is best practice
                switch (userRole.ROLE_NAME)
                {

                    case "SuperAdmin":
                        Session["Role"] = "SuperAdmin";
                        return RedirectToAction("Portal", "Events");
                       
                    case "OrgAdmin":
                        Session["Role"] = "OrgAdmin";
                        return RedirectToAction("Index", "SiteManager");
                    case "eventAdmin":
                        Session["Role"] = "eventAdmin";
                        return RedirectToAction("Portal", "Events");
                    case "familyHead":
                        Session["Role"] = "familyHead";
                        return RedirectToAction("Portal", "Events");
                    case "user":
                        Session["Role"] = "user";
                        return RedirectToAction("Portal", "Events");
                        

                    // An unrecognised or null role still redirects to the portal, but
                    // Session["Role"] is not set in that case.
                    default:
                        return RedirectToAction("Portal", "Events");

                
                
                }
                
            }
            else
            {
                // The same message is shown for an unknown username and for a wrong password.
                ViewBag.Message = "Invalid Login Credentials";
                return View("Login");
            }

        }
    

        //method to validate the email entered and send a temporary password to it
        public ActionResult resetpw()
        {
            UserViewModel uvm = new UserViewModel();
            string email = Request["email"].ToString();
            string confirm = Request["confirm"].ToString();
            // True when the email already belongs to an account, because availability means the
            // username is unused.
            bool registered = !uvm.isAvailableUsername(email);


            // Empty fields are checked before the two entries are compared, so a blank form gets
            // the prompt message instead of the mismatch message.
            if (string.IsNullOrEmpty(email) || (string.IsNullOrEmpty(confirm)))
            {
                ViewBag.error = "Please enter the email associated with your serve account";
                return View("ForgotPW");
            }
            else if ((email == confirm )&& (registered))
            {
                // sendReset is called only when both entries are identical and the email is
                // registered.
                uvm.sendReset(email);
                ViewBag.error = "An email has been sent with a temporary password";
                return View("ForgotPW");
            }
            else
            {
                // This message covers both mismatched entries and an email that has no account.
                ViewBag.error = "Your email did not match or a different email was used for your Serve PRITANEX account";
                return View("ForgotPW");
            }


        }

        // GET: ForgotPassword
        public ActionResult ForgotPW()
        {
            return View();
        }

        //Clearing Session for Logout
        public ActionResult Logout()
        {
            // SignOut removes the forms-authentication cookie, and the session keys set by
            // ProcessingLogin are nulled next.
            FormsAuthentication.SignOut();
            Session["Role"] = null;
            Session["username"] = null;
            Session["userid"] = null;


            ViewBag.Message = "You are now signed out";
            return View("Login");
        }

        // GET: Security
        public ActionResult NewAccount()
        {
            return View();
        }
        // GET: Security
        public ActionResult ResetPassword()
        {
            return View();
        }
        
    }

}
