/*
 * End-to-end tests of the category and volunteer-list screens, driven through Site over HTTP and
 * checked both in the returned HTML and directly in the SQLite database. One test saves categories
 * with and without a list; the other saves lists with picked members and with none.
 */
using Xunit;

namespace ElteNix.Tests
{
    public class CategoryAndVclTests
    {
        [Fact]
        public void SavedCategoryIsShownOnItsDashboard()
        {
            var site = new Site();
            site.NewUser();
            foreach (string form in new[] { "/Events/AddCategory", "/Events/EditCategory" })
            {
                string page = site.Page(form);
                Assert.Contains("action=\"/Events/SaveCategory\"", page);
                Assert.Contains("name=\"vclList\"", page);
            }
            // A list must exist first so the category can reference a real VCL_ID. max(VCL_ID)
            // picks the one just saved, which holds because tests run one at a time.
            Site.Body(site.Post("/Events/SaveVCL", "list_desc", "crew", "status", "Active"));
            string vcl = Site.Sql("select max(VCL_ID) from VOLUNTEER_CONTROL_LIST;");
            string name = Site.Word(), plain = Site.Word();

            // SaveCategory answers 200 with the dashboard itself, so the new row shows in the
            // POST's own response.
            string after = Site.Body(site.Post("/Events/SaveCategory", "name", name, "description", "d1", "status", "Inactive", "vclList", vcl));
            Assert.Contains("<td>" + name + "</td><td>d1</td><td>Inactive</td>", after);
            Assert.Contains("<td>" + plain + "</td><td>d2</td><td>Active</td>",
                Site.Body(site.Post("/Events/SaveCategory", "name", plain, "description", "d2", "status", "Active", "vclList", "")));
            Assert.Contains("<td>" + name + "</td><td>d1</td><td>Inactive</td>", site.Page("/Events/CategoryDashboard"));
            // An empty vclList is stored as 0, not NULL: ordered by creation, the first category
            // reads back its list id and the plain one reads back 0.
            Assert.Equal(vcl + "\n0", Site.Sql("select VCL_ID from EVENT_CAT where EVENT_CAT_NAME in ('" + name + "', '" + plain + "') order by EVENT_CAT_ID;"));
        }

        [Fact]
        public void SavedListKeepsThePickedMembers()
        {
            var site = new Site();
            string family = Site.Word();
            site.NewUser("Bo", family);
            site.NewUser("Cy", family);
            string[] ids = Site.Sql("select USER_ID from USER_CONTACT where LAST_NAME = '" + family + "' order by USER_ID;").Split('\n');

            string form = site.Page("/Events/AddVCL?name=" + family);
            Assert.Contains("action=\"/Events/SaveVCL\"", form);
            // Each member checkbox is named memberList_<id> with value memberList_user_<id>; the
            // POST below sends the same pairs, as a browser does for ticked boxes.
            Assert.Contains("name=\"memberList_" + ids[0] + "\" value=\"memberList_user_" + ids[0] + "\"", form);
            Assert.Contains("name=\"memberList_" + ids[1] + "\" value=\"memberList_user_" + ids[1] + "\"", form);
            Assert.Contains("action=\"/Events/SaveVCL\"", site.Page("/Events/EditVCL"));

            string list = Site.Word();
            string after = Site.Body(site.Post("/Events/SaveVCL", "list_desc", list, "status", "Active",
                "memberList_" + ids[0], "memberList_user_" + ids[0], "memberList_" + ids[1], "memberList_user_" + ids[1]));
            string vcl = Site.Sql("select VCL_ID from VOLUNTEER_CONTROL_LIST where LIST_DESC = '" + list + "';");
            Assert.Contains(list + " (Active)", after);
            Assert.Contains("User " + ids[0] + " in list " + vcl + ": Active", after);
            Assert.Contains("User " + ids[1] + " in list " + vcl + ": Active", site.Page("/Events/VCLDashboard"));
            Assert.Equal(ids[0] + "\n" + ids[1], Site.Sql("select USER_ID from VCL_MEMBERS where VCL_ID = " + vcl + " order by USER_ID;"));

            string alone = Site.Word();
            // A list saved with no member fields must store no VCL_MEMBERS rows at all.
            Assert.Contains(alone + " (Active)", Site.Body(site.Post("/Events/SaveVCL", "list_desc", alone, "status", "Active")));
            Assert.Equal("0", Site.Sql("select count(*) from VCL_MEMBERS m join VOLUNTEER_CONTROL_LIST l on l.VCL_ID = m.VCL_ID where l.LIST_DESC = '" + alone + "';"));
        }
    }
}
