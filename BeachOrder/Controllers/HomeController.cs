/*
 * Serves the ordering client's data calls. Products, desks and payment types are read, orders are
 * added per desk and viewed or closed, product details are stored, and images are uploaded. Each
 * action checks its query-string input and opens a repository in a using block. It reports the
 * outcome or an exception's message through the Error or Message field of the returned object.
 * Actions returning JObject go through MVC's default handling of non-ActionResult values, which
 * writes the object's string form, the JSON text. Login and AddOrder use the Json override.
 */
using RalraVex.Service.ProductRepository;
using RalraVex.Service.RestaurantRepository;
using RalraVex.Service.UserRepository;
using RalraVex.Service.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Mvc;

namespace BeachOrder.Controllers
{
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }
        [HttpGet]
        public JObject GetAll(string DepNo = "")
        {
            using (ProductRepository rep = new ProductRepository())
            {
                // An omitted DepNo reaches GetList as an empty string, not null.
                var list = rep.GetList(DepNo);
                return JObject.FromObject(new { value = list });
            }
        }

        [HttpGet]
        public JObject DeskList(string departmentId)
        {
            // Missing input is rejected before any repository is created.
            if (string.IsNullOrEmpty(departmentId))
            {
                return JObject.FromObject(new Result { Error = "DepartmanId null olamaz!" });
            }
            using (var rep = new RestaurantRepository())
            {
                try
                {
                    var list = rep.GetDeskList(departmentId).ToList();
                    var payments = rep.GetPaymentTypes();
                    return JObject.FromObject(new { datas = list });
                }
                catch (Exception ex)
                {

                    return JObject.FromObject(new Result { Error = ex.Message });
                }
            }
        }

        public JObject GetPaymentTypes()
        {
            using (var rep = new RestaurantRepository())
            {
                try
                {
                    var list = rep.GetPaymentTypes();
                    return JObject.FromObject(new { datas = list });
                }
                catch (Exception ex)
                {

                    return JObject.FromObject(new Result { Error = ex.Message });
                }
            }
        }

        // Login and AddOrder answer GET requests with Json(...).
        protected override JsonResult Json(object data, string contentType, System.Text.Encoding contentEncoding, JsonRequestBehavior behavior)
        {
            // Every Json call in this controller is forced to AllowGet, whatever behavior it
            // passes. With the default DenyGet, a JsonResult throws when executed for a GET
            // request.
            return base.Json(data, contentType, contentEncoding, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public JsonResult Login(string departmanCode, string password)
        {
            if (string.IsNullOrEmpty(departmanCode) || string.IsNullOrEmpty(password))
            {
                return Json(new Result { Error = "Kulanıcı bilgileri boş olamaz!" });
            }
            using (var rep = new UserRepository())
            {
                try
                {
                    var login = rep.Login(departmanCode, password);
                    if (login == null)
                    {
                        return Json(new Result { Error = "Kullanıcı Bulunamadı" });
                    }
                    // A RoleId that is not a number makes int.Parse throw. The catch below returns
                    // that message as Error.
                    var roles = rep.GetRoles(int.Parse(login.RoleId));
                    return Json(new { value = login, roles = roles });
                }
                catch (Exception ex)
                {
                    return Json(new Result { Error = ex.Message });
                }
            }
        }

        [HttpGet]
        public JsonResult AddOrder(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return Json(new Result { Error = "Herhangi bir sipariş isteği bulunamadı!" });
            }
            // Connectivity is checked before anything is deserialized. On failure the raw request
            // string is returned in the roles field.
            if (!CheckNet())
            {
                return Json(new { Error = "NetWork Error", roles = data });

            }

            // This call is outside the try block, so malformed JSON throws out of the action
            // instead of producing an Error result.
            var orders = JsonConvert.DeserializeObject<List<RequestViewModel>>(data);


            using (var rep = new ProductRepository())
            {
                try
                {
                    var returnMessage = "";
                    // Orders are added one at a time. An exception partway returns Error after the
                    // earlier Add calls have already run. For desks 3 and 5 the message becomes
                    // "3,5, numaralı masa için sipariş gönderildi.", trailing comma included.
                    foreach (var item in orders)
                    {
                        rep.Add(item);
                        returnMessage += item.DeskNo + ",";
                    }
                    return Json(new Result { Message = returnMessage + " numaralı masa için sipariş gönderildi." });
                }
                catch (Exception ex)
                {
                    return Json(new Result { Error = ex.Message });
                }
            }
        }

        [HttpGet]
        public JObject ViewOrClose(string data)
        {
            if (!string.IsNullOrEmpty(data))
            {
                SeeOrCloseModel model = JsonConvert.DeserializeObject<SeeOrCloseModel>(data);
                if (string.IsNullOrEmpty(model.DepartmentId) || string.IsNullOrEmpty(model.DeskNo))
                {
                    return JObject.FromObject(new Result { Error = "DeparmanId ve Masa numarası boş olamaz!" });
                }

                using (var rep = new ProductRepository())
                {
                    try
                    {
                        // The action names are compared case-sensitively. Anything other than
                        // "view" or "close" also comes back as a Message.
                        if (model.IsViewOrClose == "view")
                        {
                            var list = rep.View(model.DepartmentId, model.DeskNo);
                            return JObject.FromObject(new { datas = list });
                        }
                        else if (model.IsViewOrClose == "close")
                        {
                            var message = rep.Close(model);
                            return JObject.FromObject(new Result { Message = message });
                        }
                        else
                        {
                            return JObject.FromObject(new Result { Message = "Tanımsız istek!" });
                        }
                    }
                    catch (Exception ex)
                    {
                        return JObject.FromObject(new Result { Error = ex.Message });
                    }
                }
            }
            else
            {
                return JObject.FromObject(new Result { Message = "Json data boş olamaz" });
            }

        }

        /// <summary>
        /// Stores nothing. It only reports whether data deserializes to a non-null
        /// RequestViewModel. Malformed JSON throws, because there is no try block here.
        /// </summary>
        public JObject AddOrderWithQrCode(string data = "")
        {

            if (string.IsNullOrEmpty(data))
            {
                return JObject.FromObject(new Result { Error = "Error" });
            }
            var jsonObject = JsonConvert.DeserializeObject<RequestViewModel>(data);
            if (jsonObject != null)
            {
                return JObject.FromObject(new Result { Message = "OK" });
            }
            return JObject.FromObject(new Result { Error = "Error" });
        }

        /// <summary>
        /// Connectivity counts as up if the URL from the CheckNetUrl app setting (or the built-in
        /// fallback) can be opened without an exception. Any exception gives false. The request
        /// runs synchronously, so the calling action waits for it.
        /// </summary>
        public bool CheckNet()
        {
            try
            {
                using (var client = new WebClient())
                using (client.OpenRead(System.Configuration.ConfigurationManager.AppSettings["CheckNetUrl"] ?? "http://clients3.google.com/generate_204"))

                    return true;
            }
            catch
            {
                return false;
            }
        }

        public JObject UploadImage()
        {
            try
            {
                List<FileViewModel> list = new List<FileViewModel>();
                // With no uploaded files, the loop never runs and an empty list is returned under
                // value.
                if (Request.Files != null)
                {
                    foreach (string file in Request.Files)
                    {
                        var uploadedFile = Request.Files[file];
                        var originalFileName = Path.GetFileName(uploadedFile.FileName) ?? string.Empty;
                        // The GUID prefix keeps names unique. Spaces are removed, and commas and
                        // slashes become hyphens. For example, "my photo,1.jpg" becomes
                        // "myphoto,1.jpg", then "<guid>-myphoto-1.jpg".
                        var correctFileName = Guid.NewGuid().ToString() + "-" + originalFileName.Replace(" ", "").Replace(",", "-").Replace("/", "-").Replace("\\", "-");
                        var uploadFolder = Path.GetFullPath(Server.MapPath("~/Upload/"));
                        var targetPath = Path.GetFullPath(Path.Combine(uploadFolder, correctFileName));
                        // The resolved path must sit directly in the upload folder. Otherwise the
                        // whole request returns an error, while files saved earlier in the loop
                        // remain on disk.
                        if (!string.Equals(Path.GetDirectoryName(targetPath), uploadFolder.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
                        {
                            return JObject.FromObject(new Result { Error = "Hata Oldu." });
                        }
                        uploadedFile.SaveAs(targetPath);
                        list.Add(new FileViewModel
                        {
                            Name = correctFileName,
                            Path = "/Upload/" + correctFileName
                        });
                    }
                    return JObject.FromObject(new { value = list });
                }
                else
                {
                    return JObject.FromObject(new Result { Error = "Hata Oldu." });
                }
            }
            catch (Exception)
            {
                return JObject.FromObject(new Result { Error = "Hata Oldu." });
            }
        }


        public JObject AddDetail(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return JObject.FromObject(new Result { Error = "data boş olamaz" });
            }
            try
            {
                var model = JsonConvert.DeserializeObject<ProductDetailViewModel>(data);
                using (ProductRepository productRep = new ProductRepository())
                {
                    var add = productRep.AddDetail(model);
                    // Any repository error or exception is reduced to "NOK", so the client never
                    // sees the underlying message.
                    if (!string.IsNullOrEmpty(add.Error))
                    {
                        return JObject.FromObject(new Result { Error = "NOK" });
                    }
                    else
                    {
                        return JObject.FromObject(new Result { Message = "OK" });
                    }
                }
            }
            catch (Exception)
            {
                return JObject.FromObject(new Result { Error = "NOK" });

            }
        }

    }
}
