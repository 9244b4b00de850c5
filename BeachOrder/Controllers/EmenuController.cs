/*
 * Serves the menu page: the attribute route maps the URL path Menu to Index, which renders its
 * view with no model.
 */
using BeachOrder.Helpers;
using System;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity;
using System.Data.SqlClient;
using Newtonsoft.Json;
using RalraVex.Data.Model;
using RalraVex.Service.ViewModels;

namespace BeachOrder.Controllers
{
    public class EmenuController : Controller
    {
        [Route("Menu")]
        public ActionResult Index()
        {
            return View();
        }
    }
}
