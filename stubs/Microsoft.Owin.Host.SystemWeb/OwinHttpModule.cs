// Stand-in for Katana's System.Web host (Microsoft.Owin.Host.SystemWeb, not served by any registry here).
// Registered as an HTTP module in Web.config, it runs the site's OWIN startup class once (the class named
// by the appSetting owin:AppStartup, else "Startup" in the namespace named as its assembly) and serves
// every request through that OWIN pipeline first. The pipeline's end runs the handler that ASP.NET mapped
// for the request, so requests that no OWIN branch takes (all but SignalR's) go on to MVC and Web API.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Compilation;
using Microsoft.Owin.Builder;

namespace Microsoft.Owin.Host.SystemWeb
{
    using AppFunc = Func<IDictionary<string, object>, Task>;

    public class OwinHttpModule : IHttpModule
    {
        const string ContextKey = "System.Web.HttpContext", HandlerKey = "aspnet.Handler";
        static readonly object Gate = new object();
        static AppFunc pipeline;

        public void Init(HttpApplication application)
        {
            lock (Gate)
            {
                if (pipeline == null) pipeline = Build();
            }
            application.PostMapRequestHandler += (sender, e) =>
            {
                var context = ((HttpApplication)sender).Context;
                context.Handler = new OwinHandler(context.Handler);
            };
        }

        public void Dispose()
        {
        }

        static AppFunc Build()
        {
            var builder = new AppBuilder();
            builder.Properties["owin.Version"] = "1.0";
            builder.Properties["host.AppName"] = HttpRuntime.AppDomainAppId ?? "BeachOrder";
            // This token is never cancelled, so callbacks registered for app disposing never run.
            // Katana's host cancels it when the application shuts down.
            builder.Properties["host.OnAppDisposing"] = CancellationToken.None;
            builder.Properties["builder.DefaultApp"] = (AppFunc)RunAspNetHandler;
            var startup = FindStartup();
            startup.GetMethod("Configuration", new[] { typeof(global::Owin.IAppBuilder) })
                .Invoke(Activator.CreateInstance(startup), new object[] { builder });
            return (AppFunc)builder.Build(typeof(AppFunc));
        }

        /// <summary>
        /// Only the owin:AppStartup appSetting and the AssemblyName.Startup convention are tried
        /// here. Katana also takes the class named by an OwinStartup assembly attribute, which this
        /// stub ignores.
        /// </summary>
        static Type FindStartup()
        {
            var name = ConfigurationManager.AppSettings["owin:AppStartup"];
            var assemblies = BuildManager.GetReferencedAssemblies().Cast<System.Reflection.Assembly>();
            var type = string.IsNullOrEmpty(name)
                ? assemblies.Select(a => a.GetType(a.GetName().Name + ".Startup", false)).FirstOrDefault(t => t != null)
                : assemblies.Select(a => a.GetType(name, false)).FirstOrDefault(t => t != null);
            return type ?? throw new InvalidOperationException("No OWIN startup class was found.");
        }

        // The end of the pipeline: the handler that ASP.NET mapped, or 404 when there is none.
        static Task RunAspNetHandler(IDictionary<string, object> env)
        {
            var context = (HttpContext)env[ContextKey];
            var handler = (IHttpHandler)env[HandlerKey];
            ((ResponseStream)env["owin.ResponseBody"]).Passthrough = true;
            if (handler == null)
            {
                context.Response.StatusCode = 404;
                return Task.FromResult(0);
            }
            if (handler is IHttpAsyncHandler async)
                return Task.Factory.FromAsync(async.BeginProcessRequest, async.EndProcessRequest, context, null);
            handler.ProcessRequest(context);
            return Task.FromResult(0);
        }

        class OwinHandler : HttpTaskAsyncHandler
        {
            readonly IHttpHandler aspNetHandler;

            public OwinHandler(IHttpHandler aspNetHandler)
            {
                this.aspNetHandler = aspNetHandler;
            }

            public override bool IsReusable => false;

            public override async Task ProcessRequestAsync(HttpContext context)
            {
                var request = context.Request;
                var requestHeaders = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
                foreach (string key in request.Headers)
                    requestHeaders[key] = request.Headers.GetValues(key);
                var responseHeaders = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
                var env = new Dictionary<string, object>(StringComparer.Ordinal);
                var body = new ResponseStream(context.Response, env, responseHeaders);
                var pathBase = request.ApplicationPath == "/" ? "" : request.ApplicationPath;
                env["owin.Version"] = "1.0";
                // This token is never cancelled in this stub, so middleware here cannot notice a
                // dropped client. Katana cancels it when the client disconnects.
                env["owin.CallCancelled"] = CancellationToken.None;
                env["owin.RequestMethod"] = request.HttpMethod;
                env["owin.RequestScheme"] = request.Url.Scheme;
                env["owin.RequestPathBase"] = pathBase;
                env["owin.RequestPath"] = request.Path.Substring(pathBase.Length);
                env["owin.RequestQueryString"] = request.Url.Query.TrimStart('?');
                env["owin.RequestProtocol"] = request.ServerVariables["SERVER_PROTOCOL"] ?? "HTTP/1.1";
                env["owin.RequestHeaders"] = requestHeaders;
                env["owin.RequestBody"] = request.InputStream;
                env["owin.ResponseHeaders"] = responseHeaders;
                env["owin.ResponseBody"] = body;
                env["owin.ResponseStatusCode"] = 200;
                env["server.RemoteIpAddress"] = request.UserHostAddress;
                env["server.IsLocal"] = request.IsLocal;
                env["server.User"] = context.User;
                env["System.Web.HttpContextBase"] = new HttpContextWrapper(context);
                env[ContextKey] = context;
                env[HandlerKey] = aspNetHandler;
                await pipeline(env);
                body.Start();
            }
        }

        // The OWIN response body: the status and headers go to ASP.NET's response before the first byte.
        class ResponseStream : Stream
        {
            readonly HttpResponse response;
            readonly IDictionary<string, object> env;
            readonly IDictionary<string, string[]> headers;
            bool started;

            public ResponseStream(HttpResponse response, IDictionary<string, object> env, IDictionary<string, string[]> headers)
            {
                this.response = response;
                this.env = env;
                this.headers = headers;
            }

            public bool Passthrough { get; set; }

            public void Start()
            {
                if (started || Passthrough) return;
                started = true;
                response.BufferOutput = false;
                response.StatusCode = env.TryGetValue("owin.ResponseStatusCode", out var code) ? Convert.ToInt32(code) : 200;
                if (env.TryGetValue("owin.ResponseReasonPhrase", out var reason) && reason != null)
                    response.StatusDescription = (string)reason;
                foreach (var header in headers)
                {
                    if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                        response.ContentType = header.Value.FirstOrDefault();
                    else if (!string.Equals(header.Key, "Content-Length", StringComparison.OrdinalIgnoreCase))
                        response.AppendHeader(header.Key, string.Join(",", header.Value));
                }
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                Start();
                response.OutputStream.Write(buffer, offset, count);
            }

            public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
            {
                Write(buffer, offset, count);
                return Task.FromResult(0);
            }

            public override void Flush()
            {
                Start();
                response.Flush();
            }

            public override Task FlushAsync(CancellationToken cancellationToken)
            {
                Flush();
                return Task.FromResult(0);
            }

            public override bool CanRead => false;
            public override bool CanSeek => false;
            public override bool CanWrite => true;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
        }
    }
}
