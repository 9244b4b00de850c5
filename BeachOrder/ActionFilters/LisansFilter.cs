/*
 * Checks the application's license before MVC actions run, and sends unlicensed requests to the
 * license error page. The license state is read from the default MemoryCache under the key
 * "lisans". On a cache miss it is read through Helpers.LisansOku, and the resulting Lisans value
 * is cached.
 */
using BeachOrder.Helpers;
using BeachOrder.Models;
using System;
using System.Runtime.Caching;
using System.Web;
using System.Web.Mvc;


namespace BeachOrder.ActionFilters
{
    public class LisansFilter : AuthorizeAttribute
    {
        protected override bool AuthorizeCore(HttpContextBase httpContext)
        {

            if (!LisansProccess())
            {
                // The redirect is written here before returning false, so the client ends up on
                // the license page.
                httpContext.Response.Redirect("~/Error/License");
                return false;
            }

            return true;
        }
        private bool LisansProccess()
        {
            var isCahced = MemoryCache.Default["lisans"];
            if (isCahced == null)
            {
                var body = Helpers.Helpers.LisansOku();
                if (body == Lisans.Lisanssiz)
                {
                    // An unlicensed result expires after one day, so it is re-read daily. A
                    // licensed result is kept for 15 days.
                    var add = MemoryCache.Default.Add("lisans", Lisans.Lisanssiz, DateTimeOffset.Now.AddDays(1));
                    return false;
                }
                else
                {
                    var add = MemoryCache.Default.Add("lisans", Lisans.Lisansli, DateTimeOffset.Now.AddDays(15));
                    return true;
                }
            }
            else
            {
                // Values are compared by their string form. Any cached value other than the two
                // known states counts as licensed.
                if (isCahced.ToSafeString() == Lisans.Lisansli.ToSafeString())
                {
                    return true;
                }
                else if (isCahced.ToSafeString() == Lisans.Lisanssiz.ToSafeString())
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }


        }
    }
}
