/*
 * Starts the application by registering the Web API routes before the MVC routes, so a path under
 * api/ is matched by the Web API route ahead of the {controller}/{action}/{id} default.
 */
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;

namespace ElteNix
{
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(WebApiConfig.Register);
            RouteTable.Routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            RouteTable.Routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "Home", action = "Index", id = UrlParameter.Optional });
        }
    }
}
