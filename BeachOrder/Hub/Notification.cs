/*
 * Implements the SignalR hub that pushes notifications and cache-refresh calls to connected
 * clients. The connection ids of connected clients are kept in the static UserHandler set, which
 * OnConnected and OnDisconnected update under a lock so that activeUserCount reads a consistent
 * count. The send methods are also called from controller code, so each one lazily fetches the hub
 * context from GlobalHost into ctx and pushes through it.
 */
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace BeachOrder.Hub
{
    public static class UserHandler
    {
        /// <summary>
        /// The set is shared by all hub instances, and every access shown locks on the set itself.
        /// </summary>
        public static HashSet<string> ConnectedIds = new HashSet<string>();
    }
    public class Notification : global::Microsoft.AspNet.SignalR.Hub
    {
        IHubContext ctx = null;

        public bool SendToClient(string senderName, string message, string connId, string garsonMsgId = "")
        {
            if (ctx == null)
                ctx = GlobalHost.ConnectionManager.GetHubContext<Notification>();

            var client = ctx.Clients.Client(connId);
            if (client != null)
            {
                // receiveNotification is a dynamic call, so the client-side handler name must
                // match exactly, and it receives the sender, the text and garsonMsgId.
                client.receiveNotification(senderName, message, garsonMsgId);
                return true;
            }
            return false;
        }

        [Authorize]
        public override Task OnConnected()
        {
            lock (UserHandler.ConnectedIds) UserHandler.ConnectedIds.Add(Context.ConnectionId);
            return base.OnConnected();
        }

        public override Task OnDisconnected(bool stopCalled)
        {
            lock (UserHandler.ConnectedIds) UserHandler.ConnectedIds.Remove(Context.ConnectionId);
            return base.OnDisconnected(stopCalled);
        }

        public int activeUserCount()
        {
            lock (UserHandler.ConnectedIds) return UserHandler.ConnectedIds.Count;
        }

        public void SendToAllClients(string senderName = "", string message = "", string garsonMsgId = "")
        {
            if (ctx == null)
                ctx = GlobalHost.ConnectionManager.GetHubContext<Notification>();

            // Broadcasts go to the sendAll handler, which is separate from the receiveNotification
            // handler used for single clients.
            ctx.Clients.All.sendAll(senderName, message, garsonMsgId);
        }

        public void SendToClientByName(string who, string message, string senderName, string garsonMsgId = "")
        {
            if (ctx == null)
                ctx = GlobalHost.ConnectionManager.GetHubContext<Notification>();
            using (var db = new RalraVex.Data.Model.DBEntities())
            {
                // who may match either GKODU or GADI; the SIGNALID of the first matching row is
                // used, and a null or empty id sends nothing.
                var connId = db.GARSON.Where(x => x.GKODU == who || x.GADI == who).Select(x => x.SIGNALID).FirstOrDefault();
                if (!string.IsNullOrEmpty(connId))
                    ctx.Clients.Client(connId).receiveNotification(senderName, message, garsonMsgId);
            }
        }

        public void RefreshCache()
        {
            if (ctx == null)
                ctx = GlobalHost.ConnectionManager.GetHubContext<Notification>();

            ctx.Clients.All.refreshCache();
        }

        public void RefreshCacheByUserId(string connId)
        {
            if (ctx == null)
                ctx = GlobalHost.ConnectionManager.GetHubContext<Notification>();

            // If the lookup yields null, the call is silently skipped and nothing reports failure.
            var client = ctx.Clients.Client(connId);
            if (client != null)
            {
                client.refreshCacheByUserId();
            }
        }
    }
}
