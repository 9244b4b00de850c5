/*
 * Renders the License view, and AllowAnonymous lets it be reached even where authorization filters
 * apply.
 */
using System.Runtime.InteropServices.WindowsRuntime;
using System.Web;
using System.Web.Mvc;
using BeachOrder.Helpers;

namespace BeachOrder.Controllers
{
    [AllowAnonymous]
    public class ErrorController : Controller
    {
        public ActionResult License()
        {
            return View();
        }
    }
}
