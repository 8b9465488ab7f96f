/*
 * Account management is tested against a running Site, with the database checked through Site.Sql,
 * which joins columns with '|'. Each test makes its own users with addresses from Site.Email. It
 * signs in separate new Site sessions to test a password without touching the session that made
 * the change. The Edit helper turns every profile edit into the message text that the redirect
 * carries.
 */
using Xunit;

namespace ElteNix.Tests
{
    public class UserTests
    {
        /// <summary>
        /// Fields are name/value pairs. Success and failure both come back as a redirect to
        /// AccountManage with the message in errmsg, so the helper asserts that prefix and returns
        /// only what follows it.
        /// </summary>
        private static string Edit(Site site, params string[] fields)
        {
            string to = Site.Location(site.Post("/User/Edit", fields));
            Assert.StartsWith("/User/AccountManage?errmsg=", to);
            return to.Substring("/User/AccountManage?errmsg=".Length);
        }

        [Fact]
        public void AccountPageShowsTheUser()
        {
            var site = new Site();
            string email = site.NewUser("Ann", "Lee");
            // The errmsg query value is echoed in the page, which is how Edit's messages reach the
            // user.
            string page = site.Page("/User/AccountManage?errmsg=hello");
            Assert.Contains(email, page);
            Assert.Contains("<dd>Ann</dd>", page);
            Assert.Contains("<dd>Lee</dd>", page);
            // NewUser is expected to leave this phone, in bare digits, on the new account.
            Assert.Contains("<dd>5551234567</dd>", page);
            Assert.Contains("hello", page);
            Assert.Contains("action=\"/User/Edit\"", page);
        }

        [Fact]
        public void EditUpdatesWhatWasFilledIn()
        {
            var site = new Site();
            string email = site.NewUser();
            // Blank fields leave their values as they were, so the last name and email stay
            // unchanged while the first name and phone change.
            Assert.Equal("Field Updated", Edit(site, "newfirst", "Zed", "newLast", "", "newemail", "", "confirmnewemail", "",
                "newphone", "5559876543", "confirmnewphone", "5559876543", "newpassword", "", "confirmnewpassword", ""));
            string page = site.Page("/User/AccountManage");
            Assert.Contains("<dd>Zed</dd>", page);
            Assert.Contains("<dd>Lee</dd>", page);
            Assert.Contains("<dd>5559876543</dd>", page);
            Assert.Contains(email, page);

            // A password mismatch rejects the whole edit, so the first name stays Zed rather than
            // becoming Max, and pw1 still logs in.
            Assert.Equal("Passwords do not match", Edit(site, "newfirst", "Max", "newpassword", "pw2", "confirmnewpassword", "pw3"));
            Assert.Contains("<dd>Zed</dd>", site.Page("/User/AccountManage"));
            Assert.Equal("/Events/Portal", Site.Location(new Site().Login(email, "pw1")));

            // After a matching change, the old password shows an error in the body instead of
            // redirecting, and only pw2 logs in.
            Assert.Equal("Field Updated", Edit(site, "newpassword", "pw2", "confirmnewpassword", "pw2"));
            Assert.Contains("Invalid Login Credentials", Site.Body(new Site().Login(email, "pw1")));
            Assert.Equal("/Events/Portal", Site.Location(new Site().Login(email, "pw2")));

            // other belongs to another session's account; unused is an address that is never
            // registered.
            string other = new Site().NewUser(), unused = Site.Email();
            Assert.Equal("Phone numbers do not match", Edit(site, "newphone", "5551112222", "confirmnewphone", "5553334444"));
            Assert.Equal("Emails do not match", Edit(site, "newemail", unused, "confirmnewemail", Site.Email()));
            Assert.Equal("Email address is already in use", Edit(site, "newemail", other, "confirmnewemail", other));
            // The three rejected edits leave the phone at its earlier value.
            Assert.Contains("<dd>5559876543</dd>", site.Page("/User/AccountManage"));
            // Expecting 1|0 shows that other still has exactly one row and that the rejected email
            // change never stored unused.
            Assert.Equal("1|0", Site.Sql("select count(*), (select count(*) from \"USER\" where USERNAME = '" + unused + "') from \"USER\" where USERNAME = '" + other + "';"));
        }

        [Fact]
        public void FamilyMemberIsAddedAndCanLogIn()
        {
            var site = new Site();
            site.NewUser();
            string member = Site.Email(), refused = Site.Email();
            // Success and failure both redirect back to AddFamily; the outcome shows up on that
            // page.
            Assert.Equal("/User/AddFamily", Site.Location(site.Post("/User/AddFamilyMem", "email", member, "password", "pw9", "confirm", "pw9",
                "firstName", "Kid", "lastName", "Lee", "phoneNumber", "555 222 3333")));
            Assert.Equal("/User/AddFamily", Site.Location(site.Post("/User/AddFamilyMem", "email", refused, "password", "pw9", "confirm", "pw8",
                "firstName", "Kid", "lastName", "Lee", "phoneNumber", "555 222 3333")));

            string family = site.Page("/User/AddFamily");
            Assert.Contains("Passwords do not match", family);
            Assert.Contains(member, family);
            Assert.Contains("Kid Lee", family);
            Assert.Contains("action=\"/User/AddFamilyMem\"", family);
            // The mismatched request created no user, while the added member got the plain user
            // role rather than familyHead.
            Assert.Equal("0", Site.Sql("select count(*) from \"USER\" where USERNAME = '" + refused + "';"));
            Assert.Equal("user", Site.Sql("select ROLE_NAME from USER_ROLE r join \"USER\" u on u.USER_ID = r.USER_ID where u.USERNAME = '" + member + "';"));
            Assert.Equal("/Events/Portal", Site.Location(new Site().Login(member, "pw9")));

            // A second add with the same email is refused and the member count stays at 1.
            Assert.Equal("/User/AddFamily", Site.Location(site.Post("/User/AddFamilyMem", "email", member, "password", "pw7", "confirm", "pw7",
                "firstName", "Kid", "lastName", "Lee", "phoneNumber", "555 222 3333")));
            Assert.Contains("Username is already in use", site.Page("/User/AddFamily"));
            Assert.Equal("1", Site.Sql("select count(*) from \"USER\" where USERNAME = '" + member + "';"));
        }

        [Fact]
        public void DeleteDisablesOnlyOwnFamilyMembers()
        {
            // other is made in a separate session, so it belongs to a different family than the
            // one deleting.
            var stranger = new Site();
            string other = stranger.NewUser();
            var site = new Site();
            site.NewUser();
            string member = Site.Email();
            site.Post("/User/AddFamilyMem", "email", member, "password", "pw9", "confirm", "pw9", "firstName", "Kid", "lastName", "Lee", "phoneNumber", "5552223333");
            string memberId = Site.Sql("select USER_ID from \"USER\" where USERNAME = '" + member + "';");
            string otherId = Site.Sql("select USER_ID from \"USER\" where USERNAME = '" + other + "';");
            // Both users get a sign-up to the same new event, inserted directly, so the test can
            // see whether the delete removes it.
            int evt = site.Event(Site.Word(), site.Category(Site.Word()));
            Site.Sql("insert into EVENT_SIGNUP (EVENT_ID, USER_ID, GUEST_FLAG, NUM_GUESTS, STATUS, CREATED_DATE, LAST_MOD_DATE) values "
                + "(" + evt + ", " + memberId + ", 0, 0, 'Active', '2030-01-01', '2030-01-01'), (" + evt + ", " + otherId + ", 0, 0, 'Active', '2030-01-01', '2030-01-01');");
            Assert.Contains("action=\"/User/Delete/" + memberId + "\"", site.Page("/User/AddFamily"));

            // A GET on the delete URL is a 404 and leaves the member Active. Deleting needs a POST
            // that carries the token read from the AddFamily page.
            Assert.Equal(System.Net.HttpStatusCode.NotFound, site.Get("/User/Delete/" + memberId).StatusCode);
            Assert.Equal("Active", Site.Sql("select STATUS from \"USER\" where USER_ID = " + memberId + ";"));
            string token = site.Token("/User/AddFamily");
            Assert.Equal("/User/AddFamily", Site.Location(site.Post("/User/Delete/" + memberId, "__RequestVerificationToken", token)));
            // Deleting someone outside the family redirects exactly like a real delete, so only
            // the database shows that nothing changed.
            Assert.Equal("/User/AddFamily", Site.Location(site.Post("/User/Delete/" + otherId, "__RequestVerificationToken", token)));
            // The member is marked Inactive rather than removed, and its event sign-ups are gone,
            // while the outsider keeps both status and sign-up.
            Assert.Equal("Inactive|0", Site.Sql("select STATUS, (select count(*) from EVENT_SIGNUP where USER_ID = " + memberId + ") from \"USER\" where USER_ID = " + memberId + ";"));
            Assert.Equal("Active|1", Site.Sql("select STATUS, (select count(*) from EVENT_SIGNUP where USER_ID = " + otherId + ") from \"USER\" where USER_ID = " + otherId + ";"));
        }

        [Fact]
        public void SaveStoresThePostedUser()
        {
            var site = new Site();
            string email = Site.Email(), first = Site.Word();
            // USER_ID 0 makes Save create a new user whose username and password can log in.
            Assert.Contains("User saved", Site.Body(site.Post("/User/Save", "user.USER_ID", "0", "user.USERNAME", email, "user.PASSWORD", "pw5",
                "contact.FIRST_NAME", first, "contact.LAST_NAME", "Roe", "contact.EMAIL", email)));
            Assert.Equal(first + "|Roe", Site.Sql("select c.FIRST_NAME, c.LAST_NAME from USER_CONTACT c join \"USER\" u on u.USER_ID = c.USER_ID where u.USERNAME = '" + email + "';"));
            Assert.Equal("/Events/Portal", Site.Location(site.Login(email, "pw5")));

            string id = Site.Sql("select USER_ID from \"USER\" where USERNAME = '" + email + "';");
            // Saving with an existing id and only a first name changes that name and keeps the
            // stored last name.
            Assert.Contains("User saved", Site.Body(site.Post("/User/Save", "user.USER_ID", id, "contact.FIRST_NAME", "Rex")));
            Assert.Equal("Rex|Roe", Site.Sql("select FIRST_NAME, LAST_NAME from USER_CONTACT where USER_ID = " + id + ";"));
        }
    }
}
