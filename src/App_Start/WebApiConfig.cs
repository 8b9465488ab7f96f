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

            // Search results are entities whose references lead back to each other: answer JSON
            // that writes each object once.
            config.Formatters.Remove(config.Formatters.XmlFormatter);
            config.Formatters.JsonFormatter.SerializerSettings.ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore;
        }
    }
}
