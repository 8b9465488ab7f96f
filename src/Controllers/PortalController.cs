/*
 * Serves the portal page by returning the action's default view with no model.
 */
using ElteNix.Models;
using System.Web;
using System.Web.Mvc;


namespace ElteNix.Controllers
{
    public class PortalController : Controller
    {
        // GET: Portal
        public ActionResult Portal()
        {
            return View();
        }
    }
}
