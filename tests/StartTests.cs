/*
 * End-to-end tests drive the web app through the Site helper, checking responses and their
 * redirect targets. An anonymous request to the root must redirect to the login page, and that
 * page's form must post to ProcessingLogin with an antiforgery token and the credential fields. A
 * fresh sign-up must create the family, user, contact and role rows before a login with it
 * redirects to the events portal.
 */
using Xunit;

namespace ElteNix.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartPageLeadsToTheLoginForm()
        {
            var site = new Site();
            Assert.Equal("/Security/Login", Site.Location(site.Get("/")));
            string login = site.Page("/Security/Login");
            Assert.Contains("action=\"/Security/ProcessingLogin\"", login);
            Assert.Contains("__RequestVerificationToken", login);
            Assert.Contains("name=\"username\"", login);
            Assert.Contains("name=\"password\"", login);
            Assert.Contains("name=\"ReturnUrl\"", login);
        }

        [Fact]
        public void SignUpThenLoginGoesToTheEventsPortal()
        {
            var site = new Site();
            string email = Site.Email();
            Assert.Contains("Account Created. Please sign in", site.SignUp(email, "pw1", "Ann", "Lee", "(555) 123-4567"));
            // The query returns its columns joined by '|'. The phone entered as "(555) 123-4567"
            // is expected back as bare digits, the family takes the last name, and the person who
            // signed up holds the familyHead role.
            Assert.Equal("Lee|Active|Ann|Lee|5551234567|familyHead|Active",
                Site.Sql("select f.FAMILY_NAME, u.STATUS, c.FIRST_NAME, c.LAST_NAME, c.PHONE, r.ROLE_NAME, r.STATUS from \"USER\" u join FAMILY f on f.FAMILY_ID = u.FAMILY_ID "
                    + "join USER_CONTACT c on c.USER_ID = u.USER_ID join USER_ROLE r on r.USER_ID = u.USER_ID where u.USERNAME = '" + email + "';"));
            // The stored password must differ from the one that was typed.
            Assert.NotEqual("pw1", Site.Sql("select PASSWORD from \"USER\" where USERNAME = '" + email + "';"));
            Assert.Equal("/Events/Portal", Site.Location(site.Login(email, "pw1")));
        }
    }
}
