using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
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

        public static Task<JObject> GetJson(string path, object data) => GetJson(path + Q(JsonConvert.SerializeObject(data)));

        /// <summary>POST api/AddOrder: the order list as a JSON string in the body, as [FromBody] string takes it.</summary>
        public static async Task<JObject> Order(string department, string desk, params object[] products)
        {
            var orders = new[] { new { UserId = 1, DepartmentNo = department, DeskNo = desk, Sezlong = false, Products = products } };
            var body = new StringContent(JsonConvert.SerializeObject(JsonConvert.SerializeObject(orders)), Encoding.UTF8, "application/json");
            var response = await Http.PostAsync("api/AddOrder", body);
            return JObject.Parse(await response.Content.ReadAsStringAsync());
        }

        public static object Product(int id, double quantity, double price) =>
            new { ID = id, Quantity = quantity, Price = price, Extras = new object[0] };

        /// <summary>A value straight from the database, for what no job reads back.</summary>
        public static object Db(string sql)
        {
            var pg = Environment.GetEnvironmentVariable("BEACHORDER_PG")
                ?? "Host=127.0.0.1;Port=5432;Username=beachorder;Password=beachorder;Database=beachorder";
            using var connection = new Npgsql.NpgsqlConnection(pg);
            connection.Open();
            using var command = new Npgsql.NpgsqlCommand(sql, connection);
            return command.ExecuteScalar();
        }
    }
}
