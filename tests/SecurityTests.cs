/*
 * Tests of sign-up, login, password reset, logout and the side pages, all over HTTP against the
 * running site, with row counts read straight from its SQLite file. A refused sign-up must leave
 * the USER and FAMILY counts unchanged and show its message on the sign-up form again.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace ElteNix.Tests
{
    public class SecurityTests
    {
        [Theory]
        [InlineData("pw1", "pw2", "a@b.io", "5551234567", "Ann", "Passwords do not match or was empty")]
        [InlineData("", "", "a@b.io", "5551234567", "Ann", "Passwords do not match or was empty")]
        [InlineData("pw1", "pw1", "not-an-email", "5551234567", "Ann", "Email is not formatted correctly")]
        [InlineData("pw1", "pw1", "a@b.io", "555-1234", "Ann", "Phone number was entered incorrectly")]
        [InlineData("pw1", "pw1", "a@b.io", "5551234567", "", "First name and last name are required")]
        public void CreateRefusesWhatItChecksAndCreatesNothing(string password, string confirm, string email, string phone, string first, string message)
        {
            // Both counts come back as one string, one per line, so any new USER or FAMILY row
            // changes it.
            string before = Site.Sql("select count(*) from \"USER\"; select count(*) from FAMILY;");
            // a@ is replaced with a fresh word so the address is unused and the taken-name check
            // does not answer in place of the one under test.
            string page = new Site().SignUp(email.Replace("a@", Site.Word() + "@"), password, first, "Lee", phone, confirm);
            Assert.Contains(message, page);
            Assert.Contains("action=\"/Security/Create\"", page);
            Assert.Equal(before, Site.Sql("select count(*) from \"USER\"; select count(*) from FAMILY;"));
        }

        [Fact]
        public void CreateRefusesATakenName()
        {
            var site = new Site();
            string email = Site.Email();
            site.SignUp(email, "pw1");
            // A second sign-up with the same address is refused whatever the password, and only
            // one row exists for it.
            Assert.Contains("Username is already in use", site.SignUp(email, "pw2"));
            Assert.Equal("1", Site.Sql("select count(*) from \"USER\" where USERNAME = '" + email + "';"));
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            var site = new Site();
            string email = Site.Email();
            site.SignUp(email, "pw1");
            Assert.Contains("Invalid Login Credentials", Site.Body(site.Login(email, "pw2")));
            // An unknown address gives the same message as a wrong password.
            Assert.Contains("Invalid Login Credentials", Site.Body(site.Login(Site.Email(), "pw1")));
        }

        [Fact]
        public void OrgAdminGoesToTheSiteManager()
        {
            var site = new Site();
            string email = Site.Email();
            site.SignUp(email, "pw1");
            // Sign-up gives the user a role row; renaming it to OrgAdmin makes login send the user
            // to /SiteManager instead of /Events/Portal.
            Site.Sql("update USER_ROLE set ROLE_NAME = 'OrgAdmin' where USER_ID = (select USER_ID from \"USER\" where USERNAME = '" + email + "');");
            Assert.Equal("/SiteManager", Site.Location(site.Login(email, "pw1")));
            string page = site.Page("/SiteManager/Index");
            Assert.Contains("href=\"/Events/Dashboard\"", page);
            Assert.Contains("href=\"/Events/CategoryDashboard\"", page);
            Assert.Contains("href=\"/Events/VCLDashboard\"", page);
        }

        [Fact]
        public void ForgotPasswordMailsATemporaryPasswordThatLogsIn()
        {
            var site = new Site();
            string email = Site.Email();
            site.SignUp(email, "pw1");
            // About one Mono password in twenty held "<a" or "&#", which the login refused with a 500: reset forty times.
            for (int i = 0; i < 40; i++)
            {
                // Each reset posts the address as both email and confirm, and appends a mail to
                // the log file named by ELTENIX_MAIL_LOG.
                Assert.Contains("An email has been sent with a temporary password",
                    Site.Body(site.Post("/Security/resetpw", "email", email, "confirm", email)));

                string mail = System.IO.File.ReadAllText(System.Environment.GetEnvironmentVariable("ELTENIX_MAIL_LOG"));
                // Only the newest mail to this address is read, since the log keeps every earlier
                // one.
                mail = mail.Substring(mail.LastIndexOf("To: " + email));
                // The sink prints each line as a Python bytes literal, which escapes backslashes and quotes.
                string temp = Regex.Replace(Regex.Match(mail, "Your temporary password is: (.*)['\"]\r?\n").Groups[1].Value, "\\\\(.)", "$1");
                // The count is taken after escapes are removed, so \' in the log counts as a
                // single '.
                Assert.Equal(8, temp.Length);
                Assert.Equal("/Events/Portal", Site.Location(site.Login(email, temp)));
            }
            // After the resets the sign-up password no longer works.
            Assert.Contains("Invalid Login Credentials", Site.Body(site.Login(email, "pw1")));
        }

        [Fact]
        public void ForgotPasswordShowsItsMessages()
        {
            var site = new Site();
            string email = Site.Email();
            site.SignUp(email, "pw1");
            Assert.Contains("Please enter the email associated", Site.Body(site.Post("/Security/resetpw", "email", "", "confirm", "")));
            Assert.Contains("Your email did not match", Site.Body(site.Post("/Security/resetpw", "email", email, "confirm", Site.Email())));
            Assert.Contains("Your email did not match", Site.Body(site.Post("/Security/resetpw", "email", Site.Email(), "confirm", "x")));
            // None of the refused resets changed the password, so pw1 still logs in.
            Assert.Equal("/Events/Portal", Site.Location(site.Login(email, "pw1")));
        }

        [Fact]
        public void LogoutEndsTheSession()
        {
            var site = new Site();
            site.NewUser();
            // Portal is read first to show the session works before logging out.
            Site.Body(site.Get("/Events/Portal"));
            Assert.Contains("You are now signed out", site.Page("/Security/Logout"));
            string to = Site.Location(site.Get("/Events/Portal"));
            Assert.Equal("/Security/Login?msg=Please login to continue", to);
            Assert.Contains("Please login to continue", site.Page(to));
        }

        [Fact]
        public void SidePagesRender()
        {
            var site = new Site();
            foreach (string form in new[] { "/Security/Signup", "/Security/NewAccount", "/Signup/Signup" })
            {
                Assert.Contains("action=\"/Security/Create\"", site.Page(form));
            }
            foreach (string form in new[] { "/Security/ForgotPW", "/Security/ResetPassword" })
            {
                Assert.Contains("action=\"/Security/resetpw\"", site.Page(form));
            }
            Assert.Contains("Your application description page.", site.Page("/Home/About"));
            Assert.Contains("Your contact page.", site.Page("/Home/Contact"));
            Assert.Contains("Contact1", site.Page("/Home/Contact1"));
            Assert.Contains("/Signup/Signup", site.Page("/Portal/Portal"));
            // These link pages answer 302 to outside sites, and only the start of each address is
            // checked.
            Assert.StartsWith("https://www.facebook.com/", Site.Location(site.Get("/Home/facebooklink")));
            Assert.StartsWith("http://newsletter.example/", Site.Location(site.Get("/Home/maillink")));
            Assert.StartsWith("https://maps.example/", Site.Location(site.Get("/Home/maplink")));
        }
    }
}
