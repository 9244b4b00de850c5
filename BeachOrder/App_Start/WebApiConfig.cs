/*
 * Configures Web API routing and makes the global JSON formatter write camelCase property names.
 */
using Newtonsoft.Json.Serialization;
using System.Web.Http;

namespace BeachOrder.App_Start
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Attribute routes are mapped before the conventional route, so they are matched
            // first.
            config.MapHttpAttributeRoutes();

            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );
            var json = System.Web.Http.GlobalConfiguration.Configuration.Formatters.JsonFormatter;
            json.SerializerSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();
        }
    }
}
