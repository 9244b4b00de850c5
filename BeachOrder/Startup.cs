/*
 * OWIN startup that maps the SignalR hubs at /signalr using the default hub configuration.
 */
using Microsoft.AspNet.SignalR;
using Owin;

namespace BeachOrder
{
    public class Startup
    {
        public void Configuration(IAppBuilder app)
        {
            app.MapSignalR("/signalr", new HubConfiguration());
            app.MapHubs();
        }
    }
}
