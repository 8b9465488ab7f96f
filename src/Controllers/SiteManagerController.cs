using System.Web.Mvc;

namespace ElteNix.Controllers
{
    public class SiteManagerController : Controller
    {
        // GET: SiteManager, where ProcessingLogin sends an OrgAdmin
        public ActionResult Index()
        {
            return View();
        }
    }
}
