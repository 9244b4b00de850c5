/*
 * Sets up the application at start and turns HTTP errors into redirects. Application_Start
 * registers areas, Web API configuration, global filters, MVC routes and bundles, and
 * Application_Error sends HttpException failures back to a landing page.
 */
using RalraVex.Service.UserRepository;
using System;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Optimization;
using System.Web.Routing;
using System.Web.UI;

namespace BeachOrder
{
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();
            GlobalConfiguration.Configure(App_Start.WebApiConfig.Register);
            App_Start.FilterConfig.RegisterGlobalFilters(GlobalFilters.Filters);
            RouteConfig.RegisterRoutes(RouteTable.Routes);
            App_Start.BundleConfig.RegisterBundles(BundleTable.Bundles);
        }

        protected void Application_BeginRequest()
        {

        }

        protected void Application_Error(object sender, EventArgs e)
        {
            Exception exc = Server.GetLastError();

            Response.Clear();
            string path = Request.Url.AbsoluteUri;
            // Only HttpException is handled here; for any other exception type, the response is
            // cleared but the error itself is left in place.
            var httpException = exc as HttpException;

            if (httpException != null)
            {
                // ClearError marks the exception as handled, so the redirect replaces the default
                // error page.
                Server.ClearError();
                // Any URL whose lowercase form contains menu, such as /Menu/Item?x=1, goes back to
                // the menu route, and every other URL goes to the site root.
                if (path.ToLower().Contains("menu"))
                {
                    Response.Redirect("~/Menu");
                }
                else
                {
                    Response.Redirect("/");
                }
            }
        }
    }
}
