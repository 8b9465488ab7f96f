/*
 * End-to-end tests of the event pages: listing, viewing, editing, signing up and cancelling, and
 * the login redirect for pages and forms when no one is logged in. Each test makes its own visitor
 * and, mostly, its own user. Names come from Site.Word, so assertions on them do not pick up rows
 * left by other tests.
 */
using Xunit;

namespace ElteNix.Tests
{
    public class EventsTests
    {
        [Fact]
        public void ListsShowTheUpcomingEventsWithTheirCategories()
        {
            var site = new Site();
            site.NewUser();
            string cat1 = Site.Word(), cat2 = Site.Word(), name1 = Site.Word(), name2 = Site.Word();
            // Both events take the default 2030 dates, so each is expected on every list checked
            // below.
            int id1 = site.Event(name1, site.Category(cat1));
            int id2 = site.Event(name2, site.Category(cat2));
            foreach (string list in new[] { "/Events/Portal", "/Events/Index", "/Events/Dashboard" })
            {
                string page = site.Page(list);
                Assert.Contains(name1, page);
                Assert.Contains(name2, page);
                Assert.Contains(cat1, page);
                Assert.Contains(cat2, page);
                Assert.Contains("href=\"/Events/View/" + id1 + "\"", page);
                Assert.Contains("href=\"/Events/Signup/" + id2 + "\"", page);
            }
            string dashboard = site.Page("/Events/Dashboard");
            Assert.Contains("href=\"/Events/Add\"", dashboard);
            Assert.Contains("href=\"/Events/Edit/" + id1 + "\"", dashboard);
        }

        [Fact]
        public void EventPageShowsTheEventOrSaysThereIsNone()
        {
            var site = new Site();
            site.NewUser();
            string name = Site.Word();
            int id = site.Event(name, site.Category(Site.Word()));
            foreach (string page in new[] { site.Page("/Events/View/" + id), site.Page("/Events/EventItem?EventId=" + id) })
            {
                Assert.Contains(name + " desc", page);
                Assert.Contains("href=\"/Events/Signup/" + id + "\"", page);
            }
            Assert.Contains("There is no such event.", site.Page("/Events/View/999999"));
            // A non-numeric EventId must give the same message as an unknown numeric one, not an
            // error page, since Page demands a 200.
            Assert.Contains("There is no such event.", site.Page("/Events/EventItem?EventId=x"));
        }

        [Fact]
        public void EditChangesTheStoredEventAndAddsNone()
        {
            var site = new Site();
            site.NewUser();
            string name = Site.Word(), renamed = Site.Word();
            int category = site.Category(Site.Word());
            int id = site.Event(name, category);
            string form = site.Page("/Events/Edit/" + id);
            Assert.Contains("name=\"eventId\" value=\"" + id + "\"", form);
            Assert.Contains("value=\"" + name + "\"", form);
            // The edit form shows dates in datetime-local form yyyy-MM-ddTHH:mm, here the default
            // start 2030-03-01T10:00.
            Assert.Contains("value=\"2030-03-01T10:00\"", form);
            string count = Site.Sql("select count(*) from EVENT;");

            // Posting with the existing id updates that row: Event returns the same id, the row
            // count is unchanged, and sqlite3's default NAME|START_DATE output shows the new
            // values.
            Assert.Equal(id, site.Event(renamed, category, "2030-04-01T09:00", "2030-04-02T09:00", id));
            Assert.Equal(count, Site.Sql("select count(*) from EVENT;"));
            Assert.Equal(renamed + "|2030-04-01 09:00:00", Site.Sql("select NAME, START_DATE from EVENT where EVENT_ID = " + id + ";"));
        }

        [Fact]
        public void SignupOnceThenCancel()
        {
            var site = new Site();
            site.NewUser();
            string name = Site.Word();
            int id = site.Event(name, site.Category(Site.Word()));
            // The second signup redirects the same way yet adds no row; the count of 1 below
            // checks that.
            Assert.Equal("/Events/UserEvents", Site.Location(site.Get("/Events/Signup/" + id)));
            Assert.Equal("/Events/UserEvents", Site.Location(site.Get("/Events/Signup/" + id)));
            Assert.Equal("1", Site.Sql("select count(*) from EVENT_SIGNUP where EVENT_ID = " + id + ";"));
            string mine = site.Page("/Events/UserEvents");
            Assert.Contains(name, mine);
            Assert.Contains("href=\"/Events/DeleteSignup/" + id + "\"", mine);

            // The cancel link carries the event id, not a signup id.
            Assert.Equal("/Events/UserEvents", Site.Location(site.Get("/Events/DeleteSignup/" + id)));
            Assert.DoesNotContain(name, site.Page("/Events/UserEvents"));
            Assert.Equal("0", Site.Sql("select count(*) from EVENT_SIGNUP where EVENT_ID = " + id + ";"));
        }

        [Fact]
        public void LoggedOutVisitsGoToTheLoginPage()
        {
            var site = new Site();
            // A fresh Site holds no login cookie, so each page must answer 302 to the login page
            // with its message; Location decodes the escaped spaces.
            foreach (string page in new[] { "/Events/Portal", "/Events/Index", "/Events/Dashboard", "/Events/Signup/1", "/Events/UserEvents",
                "/Events/CategoryDashboard", "/Events/VCLDashboard", "/User/AccountManage", "/User/AddFamily" })
            {
                Assert.Equal("/Security/Login?msg=Please login to continue", Site.Location(site.Get(page)));
            }
            // Each post carries a token from the login form and one set of fields covering every
            // save's inputs, and each must still redirect to login.
            string name = Site.Word(), token = site.Token("/Security/Login");
            foreach (string save in new[] { "/Events/SaveCategory", "/Events/SaveEvent", "/Events/SaveVCL", "/User/Edit", "/User/AddFamilyMem", "/User/Delete/1" })
            {
                Assert.Equal("/Security/Login?msg=Please login to continue", Site.Location(site.Post(save, "__RequestVerificationToken", token,
                    "name", name, "eventName", name, "list_desc", name, "status", "Active", "newfirst", name, "email", Site.Email())));
            }
            // None of the refused saves may have written a row: three counts, joined by sqlite3's
            // | separator, must all be 0.
            Assert.Equal("0|0|0", Site.Sql("select (select count(*) from EVENT_CAT where EVENT_CAT_NAME = '" + name + "'), (select count(*) from EVENT where NAME = '"
                + name + "'), (select count(*) from VOLUNTEER_CONTROL_LIST where LIST_DESC = '" + name + "');"));
        }
    }
}
