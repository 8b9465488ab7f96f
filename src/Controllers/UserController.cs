/*
 * Manages the signed-in user's account and family, keyed by the "userid" session value: showing
 * and editing the user's own details, listing the family, adding a member and removing one. All
 * actions except Save first check that session value and redirect to the Security controller's
 * Login action when it is missing. The family actions call joinUserFamily to get the current
 * user's FAMILY_ID, then use it to list members, to give a new member the same family, or to
 * confirm that a deletion target belongs to it. Edit and AddFamilyMem check form fields in a fixed
 * order and report only the first failure, through a redirect carrying a message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ElteNix.Models;
using ElteNix.Helpers;

namespace ElteNix.Controllers
{
    public class UserController : Controller
    {
        //controller for account management page
        public ActionResult AccountManage(string errmsg)
        {
            //setting message to be sent to view
            ViewBag.error = errmsg;
            UserViewModel u = new UserViewModel();

            //checks to see if the userid session variable exists if it doesnt returns you to log in view.
            if (Session["userid"] == null)
            {
                ViewBag.Message = "Please sign in";
                // The msg route value carries the sign-in prompt to the Login action.
                return RedirectToAction("Login", "Security", new
                {
                    msg = "Please login to continue"
                });
            }
            //gets info for logged in user and populates the view in the input boxes
            string userid = Session["userid"].ToString();
            // getUser takes the id as a string, so the session value is converted with ToString
            // rather than to an int.
            u = u.getUser(userid);
            return View(u);
        }

        /// <summary>
        /// Save has no session check; it passes the bound model to its own user's SaveUser and then
        /// renders the Index view.
        /// </summary>
        public ActionResult Save(UserViewModel u)
        {
            u.user.SaveUser(u);
            return View("Index");
        }

        //gets the family of an individual and list the users in a table for the account manage view 
        public ActionResult AddFamily()
        {
            if (Session["userid"] == null)
            {
                return RedirectToAction("Login", "Security", new
                {
                    msg = "Please login to continue"
                });
            }

            List<UserViewModel> familyList = new List<UserViewModel>();

            UserViewModel user = new UserViewModel();
            UserViewModel current = new UserViewModel();

            // The session value is converted with Convert.ToInt32 because joinUserFamily takes an
            // int.
            int userid = Convert.ToInt32(Session["userid"]);

            current = current.joinUserFamily(userid);

            // FAMILY_ID is nullable and is passed to getfamily unchanged.
            int? famid = current.user.FAMILY_ID;

            familyList = user.getfamily(famid);

            return View(familyList);
        }

        //allows the login user to enter in another email to be attached to the same family account
        public ActionResult AddFamilyMem()
        {
            if (Session["userid"] == null)
            {
                return RedirectToAction("Login", "Security", new
                {
                    msg = "Please login to continue"
                });
            }
            string email = Request["email"];
            string password = Request["password"];
            string confirmation = Request["confirm"];
            string first = Request["firstName"];
            string last = Request["lastName"];
            string phone = Request["phoneNumber"];
            //cleaning phone number leaving only digits
            phone = new string(phone.Where(char.IsDigit).ToArray());
            //values to check for creation of account
            bool phoneok = false;
            bool namesok = false;
            bool emailok = false;
            bool passwords = false;
            RegexUtilities r = new RegexUtilities();
            UserViewModel newUser = new UserViewModel();
            UserViewModel current = new UserViewModel();
            //get the user's family id from the login user
            int userid1 = Convert.ToInt32(Session["userid"]);
            current = current.joinUserFamily(userid1);
            bool Goodemail = r.IsValidEmail(email);
            //parsing values to check if it can be used for account creation
            if (password == confirmation)
            {
                passwords = true;
            }
            // Email addresses are limited to 25 characters.
            if (!String.IsNullOrEmpty(email) & Goodemail == true && email.Length <= 25)
            {
                emailok = true;
            }
            if (!String.IsNullOrEmpty(last) && !String.IsNullOrEmpty(first) && last.Length <= 25 && first.Length <= 25)
            {
                namesok = true;
            }
            // This counts digits only after cleaning, so punctuation does not count toward the
            // 10–32 range.
            if (phone.Length >= 10 && phone.Length <= 32)
            {
                phoneok = true;
            }
            //hashing the password for the database
            string hashedPassword = UserHelper.getPasswordSaltHash(password);
            using (pellavan_dbEntities ctx = new pellavan_dbEntities())
            {
                // Because && short-circuits, isAvailableUsername is called only when all four
                // flags are true.
                if (passwords == true && namesok == true && emailok == true && phoneok == true && newUser.isAvailableUsername(email))
                {
                    USER member = new USER();
                    //new user information

                    member.USERNAME = Request["email"];
                    member.PASSWORD = hashedPassword;
                    member.STATUS = "Active";
                    member.CREATED_DATE = createDate.getCreateDate();
                    member.LAST_MOD_DATE = createDate.getCreateDate();
                    //same family id as logged in user
                    member.FAMILY_ID = current.user.FAMILY_ID;
                    ctx.USERs.Add(member);
                    //saves in db 
                    ctx.SaveChanges();

                    // Each SaveChanges call commits its own rows, so the user row is already
                    // stored by the time the contact and role rows are added.
                    USER_CONTACT contact = new USER_CONTACT();

                    //new user contact information
                    contact.USER_ID = member.USER_ID;
                    contact.FIRST_NAME = Request["firstName"];
                    contact.LAST_NAME = Request["lastName"];
                    contact.EMAIL = Request["email"];
                    contact.PHONE = phone;
                    contact.CREATED_DATE = createDate.getCreateDate();
                    //saves in db
                    contact.LAST_MOD_DATE = createDate.getCreateDate();
                    ctx.USER_CONTACT.Add(contact);
                    ctx.SaveChanges();

                    USER_ROLE role = new USER_ROLE();

                    //new user role information
                    role.ROLE_NAME = "user";
                    role.STATUS = "Active";
                    role.CREATED_DATE = createDate.getCreateDate();
                    role.LAST_MOD_DATE = createDate.getCreateDate();
                    // The role row is linked to the new user through the key read back after the
                    // first save.
                    role.USER_ID = member.USER_ID;
                    role.ORG_ID = 1;
                    ctx.USER_ROLE.Add(role);
                    //saves in db
                    ctx.SaveChanges();
                }
                //error checking
                else
                {
                    // Failures are checked in this order and only the first is reported through
                    // TempData, which survives the redirect. The final else runs only when all
                    // four flags hold, so the username availability check must have failed.
                    if (!passwords)
                    {
                        TempData["Message"] = "Passwords do not match";
                        return RedirectToAction("AddFamily", "User");
                    }
                    if (!namesok)
                    {
                        TempData["Message"] = "First name and last name are required";
                        return RedirectToAction("AddFamily", "User");
                    }
                    if (!emailok)
                    {
                        TempData["Message"] = "Email format is not correct (e.g user@mail.com)";
                        return RedirectToAction("AddFamily", "User");
                    }
                    if (!phoneok)
                    {
                        TempData["Message"] = "Phone number ";
                        return RedirectToAction("AddFamily", "User");
                    }
                    else
                    {
                        TempData["Message"] = "Username is already in use";
                        return RedirectToAction("AddFamily", "User");
                    }

                }
            }

            // On success the redirect carries no message.
            return RedirectToAction("AddFamily", "User");

        }


        public ActionResult Edit()
        {
            if (Session["userid"] == null)
            {
                return RedirectToAction("Login", "Security", new
                {
                    msg = "Please login to continue"
                });
            }
            UserViewModel user = new UserViewModel();
            string phone = Request["newphone"];
            string confirmphone = Request["confirmnewphone"];
            bool phoneok = false;
            string firstname = Request["newfirst"];
            string lastname = Request["newLast"];
            string email1 = Request["newemail"];
            string email2 = Request["confirmnewemail"];
            bool emailch = false;
            bool emailav;
            string password = Request["newpassword"];
            string confirmpassword = Request["confirmnewpassword"];
            bool passcheck = false;
            // The carrier is always passed to UpdateUserInfo as an empty string.
            string carrier = "";
            // The user id comes from the session, so the edit always targets the signed-in
            // account.
            int userid = Convert.ToInt32(Session["userid"]);
            string messageStatus = null;

            RegexUtilities R = new RegexUtilities();

            bool Goodemail = R.IsValidEmail(email1);
            // An empty phone is accepted, meaning no change. Unlike AddFamilyMem, the value is not
            // stripped to digits. If the two phones match but have, say, 9 characters, neither
            // branch runs and phoneok stays false.
            if (String.IsNullOrEmpty(phone) || (phone == confirmphone && phone.Length >= 10 && phone.Length <= 32))
            {
                phoneok = true;
            }
            else if (phone != confirmphone)
            {
                messageStatus = "Phone numbers do not match";
                return RedirectToAction("AccountManage", "User", new { errmsg = messageStatus });
            }
            // An empty email is accepted. If the two emails match but fail the format check,
            // neither branch runs and emailch stays false.
            if (String.IsNullOrEmpty(email1) || (email1 == email2 && Goodemail))
            {
                emailch = true;
            }
            else if (email1 != email2)
            {
                messageStatus = "Emails do not match";
                return RedirectToAction("AccountManage", "User", new { errmsg = messageStatus });
            }
            // An empty new password passes, as does any pair of matching passwords. No length or
            // format rule applies here.
            if (password == confirmpassword || String.IsNullOrEmpty(password))
            {
                passcheck = true;
            }
            else if (password != confirmpassword)
            {
                messageStatus = "Passwords do not match";
                return RedirectToAction("AccountManage", "User", new { errmsg = messageStatus });
            }
            // Availability is looked up even for an empty email, but the result matters only when
            // an email was entered.
            emailav = user.isAvailableUsername(email1);

            if ((emailav == false) && !String.IsNullOrEmpty(email1))
            {
                messageStatus = "Email address is already in use";
                return RedirectToAction("AccountManage", "User", new { errmsg = messageStatus });
            }

            // Every flag can be false here only when a phone or email matched its confirmation but
            // failed the length or format test. In those cases the user sees the message in the
            // else branch.
            if (passcheck && phoneok && emailch)
            {
                // Empty fields are passed through as they are. UpdateUserInfo receives the raw
                // password, not a hash.
                user.UpdateUserInfo(userid, email1, phone, carrier, firstname, lastname, password);
                messageStatus = "Field Updated";
                return RedirectToAction("AccountManage", "User", new { errmsg = messageStatus });

            }
            else
            {
                messageStatus = "Name entered was too long";
                return RedirectToAction("AccountManage", "User", new { errmsg = messageStatus });
            }
        }

        //delete a user attached to the sames family. 
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            if (Session["userid"] == null)
            {
                return RedirectToAction("Login", "Security", new
                {
                    msg = "Please login to continue"
                });
            }

            UserViewModel current = new UserViewModel();
            // The caller's family id is found first so that the target user can be checked against
            // it.
            current = current.joinUserFamily(Convert.ToInt32(Session["userid"]));
            int? famid = current.user.FAMILY_ID;

            UserViewModel user = new UserViewModel();
            // The route id is turned into a string because getUser takes a string.
            user = user.getUser(id.ToString());

            // Removal happens only when the target exists and has the same non-null FAMILY_ID as
            // the caller. A caller with no family therefore cannot remove anyone.
            if (user != null && user.user != null && famid.HasValue && user.user.FAMILY_ID == famid)
            {
                // RemoveUser is given the target's user entity, and its result is stored in
                // ViewBag.
                ViewBag.Message = user.RemoveUser(user.user);
            }

            // The redirect happens whether or not a user was removed.
            return RedirectToAction("AddFamily", "User");
        }
    }
}
