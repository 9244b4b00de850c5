/*
 * Exposes GET endpoints under api/ that push messages and cache-refresh calls to SignalR clients
 * through the Notification hub, and that update or read garson data through UserRepository. Each
 * endpoint checks its required strings first and returns early with a failure object, so the hub
 * or repository is created only once the input passes. Hub endpoints reply with an anonymous
 * status/message pair, and repository endpoints reply with a Result whose Message is OK or whose
 * Error is set. Where a try block surrounds the work, exceptions become the same failure reply
 * instead of an error response.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Web.Http;
using RalraVex.Service.UserRepository;
using RalraVex.Service.ViewModels;

namespace BeachOrder.Controllers
{
    public class SignalRController : ApiController
    {
        [Route("api/SendToClientById")]
        [HttpGet]
        public JObject SendToClientById(string connectionId = "", string senderName = "", string message = "", string garsonMsgId = "")
        {
            // Parameters are checked in the order connectionId, senderName, message, garsonMsgId,
            // and the first empty one decides the reply; for example, if both senderName and
            // message are empty, only senderName is reported.
            if (string.IsNullOrEmpty(connectionId))
            {
                return JObject.FromObject(new { status = false, message = "Mesajınız iletilemedi connectionId boş olamaz" });
            }
            else if (string.IsNullOrEmpty(senderName))
            {
                return JObject.FromObject(new { status = false, message = "Mesajınız iletilemedi senderName boş olamaz" });
            }
            else if (string.IsNullOrEmpty(message))
            {
                return JObject.FromObject(new { status = false, message = "Mesajınız iletilemedi message boş olamaz" });
            }
            else if (string.IsNullOrEmpty(garsonMsgId))
            {
                return JObject.FromObject(new { status = false, message = "Mesajınız iletilemedi garsonMsgId boş olamaz" });
            }

            // A new hub instance is created for each request, and its SendToClient fetches the hub
            // context from GlobalHost, so it can push from this controller.
            using (Hub.Notification hub = new Hub.Notification())
            {
                try
                {
                    var status = hub.SendToClient(senderName, message, connectionId, garsonMsgId);
                    // SendToClient returns false only when the client lookup for connectionId
                    // yields null.
                    if (status)
                    {
                        return JObject.FromObject(new { status = true, message = connectionId + " 'id li kullanıcıya mesajınız iletildi." });
                    }
                    return JObject.FromObject(new { status = false, message = connectionId + " 'id li kullanıcıya mesajınız iletilemedi." });
                }
                catch (Exception ex)
                {
                    return JObject.FromObject(new { status = false, message = "Mesajınız iletilemedi" });
                }

            }
        }

        [Route("api/SendToAllClients")]
        [HttpGet]
        public JObject SendToAllClients(string senderName, string message, string garsonMsgId = "")
        {
            // garsonMsgId may stay empty, and it is passed through to the clients unchanged.
            if (string.IsNullOrEmpty(message) || string.IsNullOrEmpty(senderName))
                return JObject.FromObject(new { status = false, message = "invalid parameters" });

            using (Hub.Notification hub = new Hub.Notification())
            {
                try
                {
                    hub.SendToAllClients(senderName, message, garsonMsgId);
                    return JObject.FromObject(new { status = true, message = "Mesajınız iletildi." });
                }
                catch (Exception ex)
                {
                    return JObject.FromObject(new { status = false, message = "Mesajınız iletilemedi" });
                }
            }
        }

        [Route("api/modifySignalR")]
        [HttpGet]
        public JObject ModifySignalR(string signalRId, string garsonId)
        {
            if (string.IsNullOrEmpty(signalRId) || string.IsNullOrEmpty(garsonId))
                return JObject.FromObject(new Result { Error = "invalid parameters" });

            using (UserRepository user = new UserRepository())
            {
                // The bool from ModifySignalRId maps straight to Message OK or Error NOK.
                var status = user.ModifySignalRId(signalRId, garsonId);
                if (status)
                {
                    return JObject.FromObject(new Result { Message = "OK" });
                }
                return JObject.FromObject(new Result { Error = "NOK" });
            }
        }

        [Route("api/ChangeStateNotification")]
        [HttpGet]
        public JObject ChangeStateNotification(string model = "")
        {
            if (string.IsNullOrEmpty(model))
            {
                return JObject.FromObject(new Result { Error = "invalid parameters" });
            }
            // model is a JSON string taken from the query; a literal JSON null deserializes to
            // null, which skips the repository and reaches the NOK reply at the end.
            var notificationModel = Newtonsoft.Json.JsonConvert.DeserializeObject<NotificationStateModel>(model);
            if (notificationModel != null)
            {
                using (UserRepository user = new UserRepository())
                {
                    try
                    {
                        // A false result from UpdateNotification and a thrown exception both
                        // produce the same NOK reply.
                        if (!user.UpdateNotification(notificationModel)) return JObject.FromObject(new Result { Error = "NOK" });
                        return JObject.FromObject(new Result { Message = "OK" });
                    }
                    catch (Exception ex)
                    {
                        return JObject.FromObject(new Result { Error = "NOK" });
                    }
                }
            }
            return JObject.FromObject(new Result { Error = "NOK" });
        }

        [Route("api/RefreshCacheAllClients")]
        [HttpGet]
        public JObject RefreshCacheAllClients()
        {
            using (Hub.Notification hub = new Hub.Notification())
            {
                try
                {
                    // refreshCache is invoked on every connected client in one broadcast.
                    hub.RefreshCache();
                    return JObject.FromObject(new { status = true, message = "Tüm kullanıcıların önbelleği silindi." });
                }
                catch (Exception ex)
                {
                    return JObject.FromObject(new { status = false, message = "işlem sırasında hata oluştu önbellek silinemedi" });
                }
            }
        }

        [Route("api/RefreshCacheByUser")]
        [HttpGet]
        public JObject RefreshCacheByUser(string connId)
        {
            // connId is the SignalR connection id of the single client whose cache is refreshed.
            if (string.IsNullOrEmpty(connId))
                return JObject.FromObject(new { status = false, message = "SignalR Id boş olamaz" });

            using (Hub.Notification hub = new Hub.Notification())
            {
                try
                {
                    hub.RefreshCacheByUserId(connId);
                    return JObject.FromObject(new { status = true, message = "Tüm kullanıcıların önbelleği silindi." });
                }
                catch (Exception ex)
                {
                    return JObject.FromObject(new { status = false, message = "işlem sırasında hata oluştu önbellek silinemedi" });
                }
            }
        }

        [Route("api/GetMessages")]
        [HttpGet]
        public JObject GetMessages(string garsonId)
        {
            if (string.IsNullOrEmpty(garsonId))
                return JObject.FromObject(new { status = false, message = "SignalR Id boş olamaz" });

            using (UserRepository user = new UserRepository())
            {
                try
                {
                    // int.Parse runs inside the try, so a non-numeric garsonId such as "abc"
                    // returns the error Result instead of throwing.
                    return JObject.FromObject(new { data = user.GetMessages(int.Parse(garsonId)) });
                }
                catch (Exception ex)
                {
                    return JObject.FromObject(new Result { Error = "Hata oluştu" });
                }
            }
        }
    }
}
