/*
 * Exposes a restaurant ordering service as HTTP endpoints that wrap product, restaurant and user
 * repositories and return JSON. Each action checks its query or body parameters first, creates its
 * own repository inside a using block, calls one or more repository methods and serializes the
 * outcome with JObject.FromObject. Most failures become a Result object with Error or Message
 * rather than an HTTP error status, so callers must inspect the JSON body. No state is kept
 * between requests except the process-wide MemoryCache entry "lisans" and whatever
 * Hub.Notification reports about active users.
 */
using BeachOrder.Helpers;
using RalraVex.Service.ProductRepository;
using RalraVex.Service.RestaurantRepository;
using RalraVex.Service.UserRepository;
using RalraVex.Service.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.Caching;
using System.Web.Http;

namespace BeachOrder.Controllers
{
    /// <summary>
    /// Actions share no fields; every request builds and disposes its own repository, so none of
    /// them needs a call order apart from the transfer helpers below.
    /// </summary>
    public class WebApiController : ApiController
    {
          

        /// <summary>
        /// Passes DepNo straight to the repository, so an omitted department reaches GetJson as an
        /// empty string, not null.
        /// </summary>
        [Route("api/GetAll")]
        [HttpGet]
        public JObject GetAll(string DepNo="")
        {
            using (ProductRepository repository = new ProductRepository())
            {
                return repository.GetJson(DepNo);

            }
        }
        /// <summary>
        /// Returns nothing and catches nothing, so a repository exception surfaces as the
        /// framework's own error response.
        /// </summary>
        [Route("api/EmptyTables")]
        [HttpGet]
        public void EmptyTables()
        {
            using (RestaurantRepository ssh = new RestaurantRepository())
            {
                ssh.EmptyTables();
            }
        }
        [Route("api/DeskList")]
        [HttpGet]
        public JObject DeskList(string departmentId)
        {
            // Null and empty are both rejected before any repository is created.
            if (string.IsNullOrEmpty(departmentId))
            {
                return JObject.FromObject(new Result { Error = "DepartmanId null olamaz!" });
            }
            using (RestaurantRepository repository = new RestaurantRepository())
            {
                try
                {
                    // ToList forces the query to run here, inside the try and before the using
                    // block disposes the repository, so lazy-query errors are caught and never hit
                    // a disposed context.
                    var desklist = repository.GetDeskList(departmentId).ToList();
                    return JObject.FromObject(new { Data = desklist, HasError = false, Count = desklist.Count, Message = "" });
                }
                catch (Exception ex)
                {
                    return JObject.FromObject(new Result { Error = ex.Message });

                }
            }
         
        }
        /// <summary>
        /// Has no HttpGet attribute; Web API still allows GET here because the method name starts
        /// with "Get".
        /// </summary>
        [Route("api/GetPaymentTypes")]
        public JObject GetPaymentTypes()
        {
            using (RestaurantRepository repository = new RestaurantRepository())
            {
                try
                {
                    var paymentLst = repository.GetPaymentTypes();
                    return JObject.FromObject(new { Data = paymentLst, HasError = false, Count = paymentLst.Count, Message = "" });
                }
                catch (Exception)
                {
                    // On failure Data is the two-character string "[]", not an empty array, and
                    // the exception detail is dropped.
                    return JObject.FromObject(new { Data = "[]", HasError = true, Count = 0, Message = ""  });
                 
                }
            }
        }
        [Route("api/AuthorityCheck")]
        [HttpGet]
        public JObject AuthorityCheck(string garsonId ="", string masaNo ="")
        {
            // Both values must be non-empty after ToSafeString; one missing gives "invalid
            // parameters!" without touching the database.
            if (Helpers.Helpers.ToSafeString(garsonId) != string.Empty && Helpers.Helpers.ToSafeString(masaNo) != string.Empty)
            {
                using (RestaurantRepository repository = new RestaurantRepository())
                {
                    try
                    {
                        var result = repository.AuthorityCheck(garsonId, masaNo);
                        // The repository's answer is returned as Message, so callers read the
                        // check's outcome from Message, not from HasError.
                        return JObject.FromObject(new Result { Message = result });
                    }
                    catch (Exception ex)
                    {
                        return JObject.FromObject(new Result { Error = Helpers.Helpers.ToExceptionString(ex) });
                    }
                }
            }
            else
            {
                return JObject.FromObject(new Result { Error = "invalid parameters!" });
            }
        }
        [Route("api/CallGarson")]
        [HttpGet]
        public string CallGarson(string masaNo = "", string message="")
        {
            // The using statement is the whole body of this if; the else below belongs to the if,
            // not to the try.
            if (Helpers.Helpers.ToSafeString(masaNo) != string.Empty && Helpers.Helpers.ToSafeString(message) != string.Empty)
                using (RestaurantRepository repository = new RestaurantRepository())
                {
                    try
                    {
                        return repository.CallGarson(masaNo, message);
                    }
                    catch (Exception ex)
                    {
                        return Helpers.Helpers.ToExceptionString(ex);
                    }
                }
            else
            {
                return "Garson Çağırırken Hata Oluştu!";
            }
        }
        [Route("api/Login")]
        [HttpGet]
        public JObject Login(string departmanCode, string password)
        {
            // Either value null or empty stops the request before the user repository opens.
            if (string.IsNullOrEmpty(departmanCode) || string.IsNullOrEmpty(password))
            {
                return JObject.FromObject(new Result { Error = "Kulanıcı bilgileri boş olamaz!" });
            }
            using (UserRepository repository = new UserRepository())
            {
                try
                {
                    var user = repository.Login(departmanCode, password);
                    if (user == null)
                    {
                        return JObject.FromObject(new Result { Error = "Kullanıcı Bulunamadı" });
                    }
                    else
                    {
                        // The licence limit is checked against live connections counted by
                        // Hub.Notification, not against a stored value.
                        var n = new Hub.Notification();
                        var activeUserCount = n.activeUserCount();
                        // Strictly greater: with UserCount 5, four active users lets this login
                        // in, while five active users gives the maximum-users error.
                        if (user.UserCount> activeUserCount)
                        {
                            // RoleId is a string; a non-numeric value makes int.Parse throw, which
                            // the catch turns into Error with the exception message.
                            var roles = repository.GetRoles(int.Parse(user.RoleId));
                            return JObject.FromObject(new { Data = user, HasError = false, Message = "", UserRoles = roles });
                        }
                        else
                        {
                            return JObject.FromObject(new Result { Error = "Maksimum kullanıcı sayısı aşıldı!" });
                        }
                    }
                
                }
                catch (Exception ex)
                {
                    return JObject.FromObject(new Result { Error = ex.Message });
                }
            }
        }
        [Route("api/AddOrder")]
        [HttpPost]
        public JObject AddOrder([FromBody] string data)
        {
            if (string.IsNullOrEmpty(data)) {
                return JObject.FromObject(new Result { Error = "Herhangi bir sipariş isteği bulunamadı!" });
            }
            // Runs outside the try, so malformed JSON is not turned into a Result and surfaces as
            // an unhandled exception.
            var model = JsonConvert.DeserializeObject<List<RequestViewModel>>(data);
            using (ProductRepository repository = new ProductRepository())
            {
                try
                {
                    var masano = "";
                    // A body of "null" leaves model null; the foreach then throws inside the try
                    // and the catch reports it.
                    foreach (var item in model)
                    {
                        repository.Add(item);
                        // Desk numbers build up with a trailing comma, so desks 3 and 5 produce
                        // "3,5," before the message text.
                        masano += item.DeskNo + ",";
                    }
                    return JObject.FromObject(new Result { Message = masano + " numaralı masa için sipariş gönderildi." });
                }
                catch (Exception ex)
                {
                    return JObject.FromObject(new Result { Error = ex.Message });

                }
            }
        }
        /// <summary>
        /// Reports connectivity by opening a read stream to an external endpoint: true if it opens,
        /// false on any exception.
        /// </summary>
        private bool CheckNet()
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    // The stream is only opened and disposed; its content is never read.
                    using (client.OpenRead("http://clients3.google.com/generate_204"))
                    {
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
        }
        [Route("api/AddDetail")]
        [HttpGet]
        public JObject AddDetail(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return JObject.FromObject(new Result { Error = "model boş olamaz" });
            }
            try
            {
                // Unlike AddOrder, deserialization sits inside the try, so bad JSON also yields
                // "NOK".
                var model = JsonConvert.DeserializeObject<ProductDetailViewModel>(data);
                using (ProductRepository repository = new ProductRepository())
                {
                    var result = repository.AddDetail(model);
                    // Any non-null Error from the repository collapses to "NOK"; its text is not
                    // passed on.
                    if (result.Error != null)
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
        [Route("api/ViewOrClose")]
        [HttpGet]
        public JObject ViewOrClose(string data)
        {
            if (!string.IsNullOrEmpty(data))
            {
                // Runs outside the try; malformed JSON here escapes as an unhandled exception.
                var model = JsonConvert.DeserializeObject<SeeOrCloseModel>(data);
                // Department and desk are both required for either operation.
                if (string.IsNullOrEmpty(model.DepartmentId) || string.IsNullOrEmpty(model.DeskNo))
                {
                    return JObject.FromObject(new Result { Error = "DeparmanId ve Masa numarası boş olamaz!" });
                }
                using (ProductRepository repository = new ProductRepository())
                {
                    try
                    {
                        // Exact, case-sensitive match: only "view" and "close" do anything; "View"
                        // falls through to the undefined-request message.
                        if (model.IsViewOrClose == "view")
                        {
                            var orders = repository.View(model.DepartmentId, model.DeskNo);
                            // View returns order rows as Data, while close below returns only a
                            // message string from the repository.
                            return JObject.FromObject(new {  HasError = false, Message = "Success", Data = orders });
                        }
                        else if (model.IsViewOrClose == "close")
                        {
                            // Close receives the whole model, not just the two ids, so any other
                            // fields on SeeOrCloseModel reach the repository.
                            var orders = repository.Close(model);
                            return JObject.FromObject(new Result { Message = orders });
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
            // Empty input is reported as Message rather than Error, so HasError-style checks may
            // not flag it.
            return JObject.FromObject(new Result { Message = "Json data boş olamaz" });
        }
        [Route("api/AddOrderWithQrCode")]
        [HttpGet]
        public JObject AddOrderWithQrCode(string data="")
        {
            if (string.IsNullOrEmpty(data)) {
                return JObject.FromObject(new Result { Error = "Error" });
            }
            // Only confirms the JSON becomes a non-null RequestViewModel; no repository is called
            // and nothing is stored.
            var model = JsonConvert.DeserializeObject<RequestViewModel>(data);
            if (model!=null) {
                return JObject.FromObject(new Result { Message = "OK" });
            }
            return JObject.FromObject(new Result { Error = "Error" });
        }
        [Route("api/ModifyNotification")]
        [HttpGet]
        public JObject ModifyNotification(string counter="")
        {
            // Empty counter stops early; a non-numeric one makes int.Parse throw inside the try,
            // which also gives "NOK".
            if (string.IsNullOrEmpty(counter)) return JObject.FromObject(new Result { Error = "NOK" });
            using (ProductRepository repository = new ProductRepository())
            {
                try
                {
                    repository.UpdateNotification(int.Parse(counter));
                    return JObject.FromObject(new Result { Message = "OK" });
                }catch (Exception)
                {
                    return JObject.FromObject(new Result { Error = "NOK" });

                }
            }

        }
        [Route("api/Yazdir")]
        [HttpGet]
        public JObject Yazdir(int? Id = 0)
        {
            if (Id == 0) return JObject.FromObject(new Result { Error = "NOK" });
            using (RestaurantRepository repository = new RestaurantRepository())
            {
                try
                {
                     bool result = repository.Yazdir(Id);
                    // A false result and an exception both map to the same "NOK" answer.
                    if (!result) return JObject.FromObject(new Result { Error = "NOK" });
                    return JObject.FromObject(new Result { Message = "OK" });
                }
                catch (Exception)
                {

                    return JObject.FromObject(new Result { Error = "NOK" });

                }
            }
        }
        [Route("api/Transfer")]
        [HttpGet]
        public JObject Transfer(string From = "", string To = "", string DepNo = "" ,string YeniMasaDepKodu="")
        {
            // Rejects only when From, To and DepNo are all empty; any one filled lets the call
            // through to the repository.
            if (To == "" && DepNo == "" && From == "") return JObject.FromObject(new Result { Error = "Invalid parameters" });
            using (ProductRepository repository = new ProductRepository())
            {
                try
                {
                    var result = repository.MasaTransfer(DepNo, From, To, YeniMasaDepKodu);
                    return JObject.FromObject(result);

                }catch (Exception ex)
                {

                    // Returns the full exception text, stack trace included, prefixed with "NOK:
                    // ".
                    return JObject.FromObject(new Result { Error = "NOK: "+ex.ToString() });
                }
            }
        }

        [Route("api/UrunTransfer")]
        [HttpGet]
        public JObject UrunTransfer(string From ="",string To="",int ProductId=0, int Quantity=0, string DepNo="")
        {
            // Rejected only when all five values are at their defaults; any single one set lets
            // the call through.
            if (To == "" && ProductId == 0 && From == "" && Quantity == 0 && DepNo == "")  return JObject.FromObject(new Result { Error = "Invalid parameters" });
                using (ProductRepository repository = new ProductRepository())
                {
                try
                {
                    // DepNo is not passed to the product transfer; it is used only for the
                    // follow-up view of the source desk.
                    var result = repository.UrunTransfer(From, To, ProductId, Quantity);
                    if (result.Error == null)
                    {
                        // Re-reads the source desk after the move so the check below sees the
                        // post-transfer state.
                        var viewerLst = repository.View(DepNo, From);
                        // A source listing with exactly one row and no quantity on that row is
                        // treated as empty and closed with OnlyClose; two rows, or one row with a
                        // quantity, leave it open.
                        if (viewerLst.Count() == 1 && !viewerLst[0].Quantity.HasValue)
                        {
                            repository.OnlyClose(DepNo, From);

                        }
                        return JObject.FromObject(result);

                    }
                    // The repository's own error text is replaced by a fixed message.
                    return JObject.FromObject(new Result { Error = "ürün transferi sırasında hata oluştu." });

                }catch (Exception ex)
                {
                    return JObject.FromObject(new Result { Error = Helpers.Helpers.ToExceptionString(ex) });
                }
                }          
        }
        [Route("api/BulkTransfer")]
        [HttpGet]
        public JObject BulkTransfer(string DepNo="",string From="",string To="",string Data="")
        {
            if (DepNo == "" && To == "" && Data == "" && From == "") return JObject.FromObject(new Result { Error = "Invalid parameters" });
            using (ProductRepository repository = new ProductRepository())
            {
                try
                {
                    // Snapshot of the source desk taken before any moves; each row with a quantity
                    // is transferred whole.
                    var OrderList = repository.View(DepNo, From);
                    foreach (var item in OrderList)
                    {
                        // Rows without a quantity are skipped, which also keeps int.Parse below
                        // from receiving an empty string.
                        if (!item.Quantity.HasValue) continue;
                        var quantity = int.Parse(item.Quantity.ToString());
                        var result = repository.UrunTransfer(From, To, item.ID, quantity);
                        // Stops at the first failed row; the loop does not undo rows already
                        // moved.
                        if (result.Error != null) return JObject.FromObject(new Result { Error = "ürün transferi sırasında hata oluştu." });
                    }
                    // Same closing rule as UrunTransfer, applied once after all rows are moved.
                    var viewerLst = repository.View(DepNo, From);
                    if (viewerLst.Count() == 1 && !viewerLst[0].Quantity.HasValue)
                    {
                        repository.OnlyClose(DepNo, From);
                    }
                    return JObject.FromObject(new Result { Message = "OK" });    
                }
                catch (Exception ex)
                {

                    return JObject.FromObject(new Result { Error = ex.Message });
                }
            }
        }
        [Route("api/GetDepartments")]
        [HttpGet]
        public JObject GetDepartments()
        {
            using (RestaurantRepository repository = new RestaurantRepository()) {
                // Created before the try so the error response can still send an empty object as
                // Data.
                JObject DepartmanList = new JObject();
                try
                {
                    DepartmanList = repository.GetDepartmentsWithTables();
                    return JObject.FromObject(new { Data = DepartmanList, Message = "Sucess", HasError = false });

                }catch (Exception ex)
                {

                    // On failure Message holds exception text and HasError is true, unlike the
                    // Result-based errors used elsewhere.
                    return JObject.FromObject(new { Data = DepartmanList, Message = Helpers.Helpers.ToExceptionString(ex) , HasError = true });
                }
            }
        }
        [Route("api/FindCustomer")]
        [HttpGet]
        public JObject FindCustomer(string Name = "", string Lastname = "", string CartNo = "", string RoomNo = "")
        {
            using (RestaurantRepository repository = new RestaurantRepository())
            {
                // At least one of card or room number is required; Name and Lastname are accepted
                // but never used.
                if (CartNo == "" && RoomNo == "") return JObject.FromObject(new Result { Error = "Oda No veya Kart No dolu olmalıdır." });
                // Room lookup runs only when CartNo is empty; whenever CartNo is set, the card
                // lookup is used, even if RoomNo is also given.
                if (CartNo == "")
                {
                    try
                    {
                        var result = repository.FindCustomerByRoomNo(RoomNo);
                        return JObject.FromObject(result);
                    }
                    catch (Exception)
                    {

                        return JObject.FromObject(new Result { Error = "Sorgulama yapılamadı!" });
                    }

                }
                if (RoomNo == "")
                {
                    try
                    {
                        var result = repository.FindCustomerByCartNo(CartNo);
                        return JObject.FromObject(result);
                    }
                    catch (Exception)
                    {

                        return JObject.FromObject(new Result { Error = "Sorgulama yapılamadı!" });
                    }



                }
                else
                {
                    try
                    {
                        var result = repository.FindCustomerByCartNo(CartNo);
                        return JObject.FromObject(result);
                    }
                    catch (Exception)
                    {
                        return JObject.FromObject(new Result { Error = "Sorgulama yapılamadı!" });
                    }

                }



            }
        }
        [Route("api/GetAppConfig")]
        [HttpGet]
        public JObject GetAppConfig()
        {
            using (RestaurantRepository repository = new RestaurantRepository())
            {
                try
                {
                    var parameters = repository.GetAppMode();
                    return JObject.FromObject(parameters);
                }
                catch (Exception ex)
                {
                    // Prefers the inner exception, when present, because it usually carries the
                    // underlying cause.
                    return JObject.FromObject(new Result { Error = (ex.InnerException ?? ex).ToString() });
                }
            }
        }

        [Route("api/lisansyenile")]
        [HttpGet]
        public JObject LisansYenile(int day = 0,bool refresh=false)
        {
            try
            {
                // With refresh false the "lisans" entry is rewritten; with refresh true it is only
                // removed.
                if (!refresh)
                {
                    ObjectCache cache = MemoryCache.Default;
                    // Removing first makes AddOrGetExisting below always insert the new value and
                    // expiry, instead of keeping an older entry.
                    cache.Remove("lisans");
                    // Expiry is counted from now: day 0 becomes 15 days, day 7 becomes 7 days.
                    var cached = MemoryCache.Default.AddOrGetExisting("lisans", Models.Lisans.Lisansli, DateTimeOffset.Now.AddDays(day==0? 15:day));
                    // Any day of zero or less gets the 15-day message, even though only exactly 0
                    // is replaced by 15 in the expiry.
                    if (day > 0)
                    {
                        return JObject.FromObject(new Result { Message = "Ok" });
                    }
                    return JObject.FromObject(new Result { Message = "Gün parametresi 0 geldi ve 15 günlük ayarlandı" });
                }
                else
                {
                    ObjectCache cache = MemoryCache.Default;
                    cache.Remove("lisans");
                    return JObject.FromObject(new Result { Message = "Cache silindi" });
                }
            }
            catch (Exception ex)
            {
                return JObject.FromObject(new Result { Error = Helpers.Helpers.ToExceptionString(ex)  });
            }
       
        }

        [Route("api/AddPayment")]
        [HttpGet]
        public JObject AddPayment(string paymentListModel = "", string depno="",string masaNo="")
        {
            // All three values must be non-empty after ToSafeString.
            if (Helpers.Helpers.ToSafeString(paymentListModel) != string.Empty && Helpers.Helpers.ToSafeString(depno) != string.Empty && 
                Helpers.Helpers.ToSafeString(masaNo) != string.Empty)
            {
                // Runs with no try around it, so malformed JSON or a repository exception surfaces
                // as an unhandled error.
                var model = JsonConvert.DeserializeObject<List<PaymentModel>>(paymentListModel);
                using (ProductRepository repository = new ProductRepository()) {
                    List<Result> issuccess = new List<Result>();
                    foreach (var item in model)
                    {
                        // Each payment is stored separately and its own Result collected, so one
                        // failed item does not stop the rest.
                        issuccess.Add(repository.AddPayment(item, masaNo, depno));
                    }
                    // HasError is false even if some collected Results report errors; callers must
                    // check each item in Data.
                    return JObject.FromObject(new { Data = issuccess, HasError = false, Message = "OK" });
                }              
            }
            else
            {
                return JObject.FromObject(new Result { Error = "invalid parameters" });
            }
        }
    }
}
