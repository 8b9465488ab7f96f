using System.Web.Http;

namespace ElteNix
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // SearchController's actions are told apart by their query keys alone.
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional });
        }
    }
}
