/*
 * MVC controller whose actions either render their default view, with a ViewBag message for two of
 * them, or send the browser elsewhere.
 */
using System.Web.Mvc;

namespace ElteNix.Controllers
{
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            // Index renders no view; each visit goes straight to the Login action of the Security
            // controller.
            return RedirectToAction("Login", "Security");
        }

        public ActionResult About()
        {
            ViewBag.Message = "Your application description page.";

            return View();
        }

        public ActionResult Contact()
        {
            ViewBag.Message = "Your contact page.";

            return View();
        }
        public ActionResult Contact1()
        {
           

            return View();
        }
        /// <summary>
        /// This and the next two actions only redirect to fixed external addresses.
        /// </summary>
        public ActionResult facebooklink()
        {
            return Redirect("https://www.facebook.com/examplecongregation");
        }
        public ActionResult maillink()
        {
            return Redirect("http://newsletter.example/subscribe?u=YOUR_LIST_USER_ID&id=YOUR_LIST_ID");
        }
        public ActionResult maplink()
        {
            return Redirect("https://maps.example/location");
        }
    }
}
