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
            Assert.Contains("Account Created. Please sign in", site.SignUp(email, "pw1"));
            Assert.Equal("/Events/Portal", Site.Location(site.Login(email, "pw1")));
        }
    }
}
