using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using static BeachOrder.Tests.Site;

namespace BeachOrder.Tests
{
    public class PageTests
    {
        /// <summary>Runs the body with the licence renewed through api/lisansyenile, and refreshes it after.</summary>
        static async Task Licensed(Func<Task> body)
        {
            Assert.Equal("Ok", (string)(await GetJson("api/lisansyenile?day=1"))["Message"]);
            // finally runs the refresh even when an assertion in the body throws, so a failing
            // test does not leave the licence renewed for the tests after it.
            try { await body(); }
            finally { await GetJson("api/lisansyenile?refresh=true"); }
        }

        [Fact]
        public async Task Without_a_licence_pages_redirect_to_the_License_page_which_renders()
        {
            var home = await Http.GetAsync("");
            Assert.Equal(HttpStatusCode.Redirect, home.StatusCode);
            // The Location header holds the relative path.
            Assert.Equal("/Error/License", home.Headers.Location.OriginalString);
            Assert.Equal(HttpStatusCode.Redirect, (await Http.GetAsync("Home/GetAll?DepNo=1")).StatusCode);
            Assert.Contains("Lisans bulunamadı", await Http.GetStringAsync("Error/License"));
        }

        [Fact]
        public async Task Renewal_opens_the_pages_and_refresh_closes_them()
        {
            await Licensed(async () =>
            {
                Assert.Contains("<h1>BeachOrder</h1>", await Http.GetStringAsync(""));
                Assert.Contains("<h1>Menü</h1>", await Http.GetStringAsync("Menu"));
            });
            Assert.Equal(HttpStatusCode.Redirect, (await Http.GetAsync("Menu")).StatusCode);
        }

        [Fact]
        public async Task Home_GetAll_lists_menu_groups_with_department_prices()
        {
            await Licensed(async () =>
            {
                var groups = JObject.Parse(await Http.GetStringAsync("Home/GetAll?DepNo=1"))["value"];
                // Group names come back in upper case here, unlike api/GetAll's "İçecekler".
                Assert.Equal(new[] { "İÇECEKLER", "YEMEKLER" }, groups.Select(g => (string)g["Name"]).ToArray());
                var products = groups.SelectMany(g => g["Products"]).ToArray();
                Assert.Equal(30, (double)products.Single(p => (string)p["ProductCode"] == "S02")["Price"]); // UFIYAT for department 1
                Assert.Equal(15, (double)products.Single(p => (string)p["ProductCode"] == "S01")["Price"]); // SFIYAT1
                Assert.DoesNotContain(products, p => (string)p["ProductCode"] == "S03");
            });
        }

        [Fact]
        public async Task Home_Login_and_AddOrder_answer_GET_requests()
        {
            await Licensed(async () =>
            {
                var login = JObject.Parse(await Http.GetStringAsync("Home/Login?departmanCode=2&password=5678"));
                Assert.Equal("Ayşe", (string)login["value"]["UserName"]);
                Assert.Equal(8, login["roles"].Count());

                var orders = new[] { new { UserId = 2, DepartmentNo = "2", DeskNo = "R2", Products = new[] { Product(3, 1, 120) } } };
                // The order list is serialized to JSON and sent in the query string of a GET
                // request.
                var order = JObject.Parse(await Http.GetStringAsync("Home/AddOrder?data=" + Q(Newtonsoft.Json.JsonConvert.SerializeObject(orders))));
                Assert.Equal("R2, numaralı masa için sipariş gönderildi.", (string)order["Message"]);
                var desks = JObject.Parse(await Http.GetStringAsync("Home/DeskList?departmentId=2"))["datas"];
                Assert.True((bool)desks.Single(d => (string)d["MASANO"] == "R2")["DOLU"]);
                // R2 is closed again with no payment after the check.
                await GetJson("api/ViewOrClose?data=", new { IsViewOrClose = "close", DepartmentId = "2", DeskNo = "R2", PaymentInfo = new object[0] });
            });
        }

        [Fact]
        public async Task Home_UploadImage_saves_the_file_under_Upload()
        {
            await Licensed(async () =>
            {
                var form = new MultipartFormDataContent { { new ByteArrayContent(new byte[] { 1, 2, 3 }), "file", "kola foto.png" } };
                var response = await Http.PostAsync("Home/UploadImage", form);
                var file = JObject.Parse(await response.Content.ReadAsStringAsync())["value"].Single();
                // The saved name drops the space from "kola foto.png" and has a prefix before the
                // dash, so only its end is compared.
                Assert.EndsWith("-kolafoto.png", (string)file["Name"]);
                Assert.Equal("/Upload/" + (string)file["Name"], (string)file["Path"]);
                // The returned Path serves back the same three bytes; TrimStart makes it relative,
                // like every other request here.
                Assert.Equal(new byte[] { 1, 2, 3 }, await Http.GetByteArrayAsync(((string)file["Path"]).TrimStart('/')));
            });
        }

        [Fact]
        public async Task An_unknown_page_redirects_home_or_under_the_menu_to_the_menu()
        {
            // These requests run without a licence, yet they redirect to / or /Menu rather than to
            // the License page.
            var response = await Http.GetAsync("Nope/Nothing");
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.Equal("/", response.Headers.Location.OriginalString);
            Assert.Equal("/Menu", (await Http.GetAsync("Menu/a/b")).Headers.Location.OriginalString);
        }

        [Fact]
        public async Task A_failing_page_answers_with_an_error()
        {
            // The malformed JSON "{" in data makes the page answer 500.
            await Licensed(async () =>
                Assert.Equal(HttpStatusCode.InternalServerError, (await Http.GetAsync("Home/AddOrderWithQrCode?data=" + Q("{"))).StatusCode));
        }
    }
}
