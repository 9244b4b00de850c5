/*
 * Tests call the site's menu, department, guest lookup, waiter-call and SignalR endpoints over
 * HTTP and compare the JSON answers with fixed expected values, such as department 1's groups and
 * prices. Values are read by the answers' own field names (GRUPLAR, STOK, SADI, F) and compared as
 * text. The waiter-call test is one sequence: a call is created, found again by its ID, taken with
 * state 1 and finished with state 2, and each step needs the one before.
 */
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using static BeachOrder.Tests.Site;

namespace BeachOrder.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// A group's STOK entry may be a JSON array or a single object; a single object is wrapped
        /// in a one-element array, so SelectMany flattens every group into one product list either
        /// way.
        /// </summary>
        static async Task<JToken[]> MenuProducts(string department) =>
            (await GetJson("api/GetAll?DepNo=" + department))["response"]["GRUPLAR"]["GRUP"]
                .SelectMany(g => g["STOKLAR"]["STOK"] is JArray a ? a.ToArray() : new[] { g["STOKLAR"]["STOK"] }).ToArray();

        [Fact]
        public async Task GetAll_gives_the_department_menu_with_its_prices()
        {
            var groups = (await GetJson("api/GetAll?DepNo=1"))["response"]["GRUPLAR"]["GRUP"];
            Assert.Equal(new[] { "İçecekler", "Yemekler" }, groups.Select(g => (string)g["GADI"]).ToArray());
            var products = await MenuProducts("1");
            // Kola is 30 here and 25 in department 2, so the price depends on the department asked
            // for.
            Assert.Equal("30", (string)products.Single(p => (string)p["SADI"] == "Kola")["F"]);  // department price
            Assert.DoesNotContain(products, p => (string)p["SADI"] == "Hamburger");              // sold in department 2 only
            Assert.Equal("25", (string)(await MenuProducts("2")).Single(p => (string)p["SADI"] == "Kola")["F"]);
        }

        [Fact]
        public async Task AddDetail_updates_a_product_or_creates_a_new_one_and_the_menu_shows_it()
        {
            // Id 1 updates an existing product, while Id 0 below creates one in group 1; the
            // renamed product must still carry SID 1.
            var update = await GetJson("api/AddDetail?data=", new { Id = 1, Name = "Yayık Ayran", Price = 18.0, Calori = "80", Description = "Soğuk" });
            Assert.Equal("OK", (string)update["Message"]);
            var create = await GetJson("api/AddDetail?data=", new { Id = 0, StokGrupID = "1", Name = "Limonata", Price = 40.0, Currency = "TL", Aciklama = "Ev yapımı" });
            Assert.Equal("OK", (string)create["Message"]);
            var products = await MenuProducts("1");
            Assert.Contains(products, p => (string)p["SADI"] == "Yayık Ayran" && (string)p["SID"] == "1");
            Assert.Contains(products, p => (string)p["SADI"] == "Limonata" && (string)p["F"] == "40");
            // With nothing after data= the endpoint answers with an Error text instead of failing.
            Assert.Equal("model boş olamaz", (string)(await GetJson("api/AddDetail?data="))["Error"]);
        }

        [Fact]
        public async Task GetDepartments_lists_every_department_with_its_tables()
        {
            var departments = (await GetJson("api/GetDepartments"))["Data"]["data"]["DEPARTMANLAR"]["DEPARTMAN"];
            // The order 1 then 2 is required, so departments[1] below is department 2, with tables
            // R1 to R3.
            Assert.Equal(new[] { "1", "2" }, departments.Select(d => (string)d["KODU"]).ToArray());
            Assert.Equal(new[] { "R1", "R2", "R3" }, departments[1]["MASALAR"]["MASA"].Select(m => (string)m["MASANO"]).ToArray());
        }

        [Fact]
        public async Task FindCustomer_finds_a_guest_by_room_or_card()
        {
            // Single() requires room 101 to match exactly one guest; an empty room gives an empty
            // array, and no parameters give the Error text.
            var byRoom = (await GetJson("api/FindCustomer?RoomNo=101"))["data"].Single();
            Assert.Equal("K1001", (string)byRoom["KNO"]);
            Assert.Equal("Ali Veli", (string)byRoom["Misafir"]);
            Assert.Equal("250.5", (string)byRoom["Bakiye"]);
            Assert.Equal("102", (string)(await GetJson("api/FindCustomer?CartNo=K1002"))["data"].Single()["OdaNo"]);
            Assert.Empty((await GetJson("api/FindCustomer?RoomNo=999"))["data"]);
            Assert.Equal("Oda No veya Kart No dolu olmalıdır.", (string)(await GetJson("api/FindCustomer"))["Error"]);
        }

        [Fact]
        public async Task A_guest_call_reaches_the_messages_and_its_state_changes()
        {
            // CallGarson answers with a bare JSON string, so the raw body is compared with its
            // quotes.
            Assert.Equal("\"Mesaj gönderildi\"", await Http.GetStringAsync("api/CallGarson?masaNo=P2&message=" + Q("Hesap lütfen")));
            Assert.Equal("\"Garson Çağırırken Hata Oluştu!\"", await Http.GetStringAsync("api/CallGarson?masaNo=P2"));
            // Last() takes the call just made as the newest; its ID drives every later step.
            var call = (await GetJson("api/GetMessages?garsonId=-1"))["data"]["messages"].Last();
            Assert.Equal("Hesap lütfen", (string)call["MESAJ"]);
            string id = (string)call["ID"];

            var taken = new { GarsonMsgId = id, GarsonId = 1, FisCounter = 0, MasaNo = "P2", Message = "Hesap lütfen", State = "1" };
            Assert.Equal("OK", (string)(await GetJson("api/ChangeStateNotification?model=", taken))["Message"]);
            Assert.Contains((await GetJson("api/GetMessages?garsonId=1"))["data"]["messages"], m => (string)m["ID"] == id && (int)m["STATU"] == 1);

            // A non-numeric State and an unknown ID both give NOK, and the message stays with
            // waiter 1.
            Assert.Equal("NOK", (string)(await GetJson("api/ChangeStateNotification?model=", new { GarsonMsgId = id, GarsonId = 2, State = "x" }))["Error"]);
            Assert.Equal("NOK", (string)(await GetJson("api/ChangeStateNotification?model=", new { GarsonMsgId = "99999", State = "1" }))["Error"]);
            Assert.Contains((await GetJson("api/GetMessages?garsonId=1"))["data"]["messages"], m => (string)m["ID"] == id);

            // State 2 takes the message off waiter 1's list.
            await GetJson("api/ChangeStateNotification?model=", new { GarsonMsgId = id, GarsonId = 1, FisCounter = 0, MasaNo = "P2", Message = "Hesap lütfen", State = "2" });
            Assert.DoesNotContain((await GetJson("api/GetMessages?garsonId=1"))["data"]["messages"], m => (string)m["ID"] == id);
            Assert.Equal(false, (bool)(await GetJson("api/GetMessages?garsonId="))["status"]);
        }

        [Fact]
        public async Task ModifySignalR_stores_the_connection_id_on_the_waiter()
        {
            Assert.Equal("OK", (string)(await GetJson("api/modifySignalR?signalRId=conn-42&garsonId=2"))["Message"]);
            Assert.Equal("conn-42", Db("SELECT signalid FROM dbo.garson WHERE id = 2"));
        }
    }
}
