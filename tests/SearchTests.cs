/*
 * Tests of the JSON search API at /api/Search, whose actions differ only by query keys: users by
 * name, and events by name alone, by name and date range, or by dates alone.
 */
using Xunit;

namespace ElteNix.Tests
{
    public class SearchTests
    {
        /// <summary>
        /// Asserts that the answer is JSON, holds every expected string and lacks the excluded one.
        /// </summary>
        private static void Finds(Site site, string query, string[] found, string missing)
        {
            var response = site.Get("/api/Search?" + query);
            Assert.Equal("application/json", response.Content.Headers.ContentType.MediaType);
            string json = Site.Body(response);
            foreach (string f in found)
            {
                Assert.Contains(f, json);
            }
            Assert.DoesNotContain(missing, json);
        }

        [Fact]
        public void UsersAreFoundByNameInEachForm()
        {
            var site = new Site();
            string p = Site.Word();
            site.NewUser(p + "ann", p + "lee");
            site.NewUser(p + "bob", p + "lee");
            site.NewUser(p + "cat", p + "kim");
            Finds(site, "name=" + p + "lee", new[] { p + "ann", p + "bob" }, p + "cat");
            // A space (%20) or a comma separates names, and each name matches a first or last
            // name: ann finds ann, and kim finds cat.
            Finds(site, "name=" + p + "ann%20" + p + "kim", new[] { p + "ann", p + "cat" }, p + "bob");
            Finds(site, "name=" + p + "kim," + p + "bob", new[] { p + "bob", p + "cat" }, p + "ann");
        }

        [Fact]
        public void EventsAreFoundByNameAndDates()
        {
            var site = new Site();
            site.NewUser();
            string p = Site.Word();
            int category = site.Category(Site.Word());
            site.Event(p + "inside", category, "2031-03-02T10:00", "2031-03-30T10:00");
            site.Event(p + "pastend", category, "2031-03-30T10:00", "2031-04-02T10:00");
            string other = Site.Word();
            site.Event(other, category, "2031-03-02T10:00", "2031-03-03T10:00");

            Finds(site, "eventNameOnly=" + p, new[] { p + "inside", p + "pastend" }, other);
            // pastend ends after toDate and is left out; "eventCat":{ shows the category is
            // serialized inside each event.
            Finds(site, "eventName=" + p + "&fromDate=2031-03-01&toDate=2031-03-31", new[] { p + "inside", "\"eventCat\":{" }, p + "pastend");
            Finds(site, "fromDate1=2031-03-01&toDate1=2031-03-31", new[] { p + "inside" }, p + "pastend");
            // A from date with no to date must answer 404.
            Assert.Equal(System.Net.HttpStatusCode.NotFound, site.Get("/api/Search?eventName=" + p + "&fromDate=2031-03-01").StatusCode);
        }
    }
}
