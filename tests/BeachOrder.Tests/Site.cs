using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

// The tests share one started program and its data (and SignalR's connection count): one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BeachOrder.Tests
{
    /// <summary>The started program, at the port run/settings.sh gives.</summary>
    public static class Site
    {
        public static readonly string Root = "http://127.0.0.1:" +
            (Environment.GetEnvironmentVariable("BEACHORDER_HTTP_PORT") ?? "8080") + "/";

        public static readonly HttpClient Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false })
        {
            BaseAddress = new Uri(Root),
            Timeout = TimeSpan.FromMinutes(2)
        };

        public static async Task<JObject> GetJson(string pathAndQuery)
        {
            var response = await Http.GetAsync(pathAndQuery);
            var text = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, pathAndQuery + ": " + (int)response.StatusCode + " " + text);
            return JObject.Parse(text);
        }

        public static string Q(string value) => Uri.EscapeDataString(value);
    }
}
