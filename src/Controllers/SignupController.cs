/*
 * Serves the signup page by returning the Signup action's default view with no model.
 */
using ElteNix.Models;
using System.Web;
using System.Web.Mvc;

namespace ElteNix.Controllers
{
    public class SignupController : Controller
    {
        // GET: Signup
        public ActionResult Signup()
        {
            return View();
        }
    }
}
