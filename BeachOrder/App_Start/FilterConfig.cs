/*
 * Registers MVC error handling and LisansFilter as global filters, so the license check runs
 * before every MVC action.
 */
using BeachOrder.ActionFilters;
using System.Web;
using System.Web.Mvc;

namespace BeachOrder.App_Start
{
    public class FilterConfig
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
            filters.Add(new LisansFilter());
        }
    }
}
