/*
 * Tests take bills through the waiter API: an order opens a bill on a table, which DeskList then
 * shows as DOLU, and view, print, payment, transfer and close calls act on that open bill. Some
 * results are checked straight in the dbo tables. Bills are found by department and table (P1 to
 * P3 in department 1, R1 to R3 in department 2), so a bill left open on a table changes what
 * another test on that table sees; several tests close their table again at the end.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using static BeachOrder.Tests.Site;

namespace BeachOrder.Tests
{
    public class OrderTests
    {
        [Fact]
        public async Task AddOrderWithQrCode_accepts_an_order_and_refuses_empty_data()
        {
            // The data value is a JSON object carrying only DeskNo; success gives Message OK and
            // no Error.
            var ok = await GetJson("api/AddOrderWithQrCode?data=" + Q("{\"DeskNo\":\"5\"}"));
            Assert.Equal("OK", (string)ok["Message"]);
            Assert.Null((string)ok["Error"]);

            var empty = await GetJson("api/AddOrderWithQrCode?data=");
            Assert.Equal("Error", (string)empty["Error"]);
        }

        [Fact]
        public async Task A_waiter_orders_views_prints_pays_and_closes_a_table()
        {
            // Buz has IsOk true and Limon false: each Kola is expected to cost 30 + 5 = 35, so
            // only the chosen extra adds to the price, while both appear in the Description.
            var extras = new[] { new { Name = "Buz", Price = 5.0, IsOk = (bool?)true }, new { Name = "Limon", Price = 3.0, IsOk = (bool?)false } };
            var order = await Order("1", "P1", new { ID = 2, Quantity = 2.0, Price = 30.0, AccNo = 1, Extras = extras }, Product(4, 1, 60));
            Assert.Equal("P1, numaralı masa için sipariş gönderildi.", (string)order["Message"]);
            Assert.True((bool)(await GetJson("api/DeskList?departmentId=1"))["Data"].Single(d => (string)d["MASANO"] == "P1")["DOLU"]);

            var view = await GetJson("api/ViewOrClose?data=", new { IsViewOrClose = "view", DepartmentId = "1", DeskNo = "P1" });
            var lines = view["Data"].ToArray();
            Assert.Equal(2, lines.Length);
            Assert.Equal("Kola", (string)lines[0]["Name"]);
            Assert.Equal(35, (double)lines[0]["Price"]);             // price plus the chosen extra
            Assert.Equal("Buz olsun Limon olmasın ", (string)lines[0]["Description"]);
            // TotalWithDiscount on the second line is the whole bill: 2 × 35 + 60 = 130, not that
            // line's 60.
            Assert.Equal(130, (double)lines[1]["TotalWithDiscount"]); // 2 x 35 + 60
            // FISCOUNTER is the bill number that the print, payment and close checks below look
            // up.
            int bill = (int)lines[0]["FISCOUNTER"];

            Assert.Equal("OK", (string)(await GetJson("api/Yazdir?Id=" + bill))["Message"]);
            Assert.Equal(1, Db("SELECT yazcount FROM dbo.adisyon WHERE fiscounter = " + bill));

            // A card payment of 30 on the open bill shows as Odenen "30" in the next view.
            var payment = await GetJson("api/AddPayment?depno=1&masaNo=P1&paymentListModel=", new[] { new { Price = 30.0, SubType = "Kredi" } });
            Assert.Equal("OK", (string)payment["Data"][0]["Message"]);
            Assert.Equal("30", (string)(await GetJson("api/ViewOrClose?data=", new { IsViewOrClose = "view", DepartmentId = "1", DeskNo = "P1" }))["Data"][0]["Odenen"]);

            var close = await GetJson("api/ViewOrClose?data=", new { IsViewOrClose = "close", DepartmentId = "1", DeskNo = "P1", PaymentInfo = new[] { new { Price = 100.0, SubType = "Nakit" } } });
            Assert.Equal("P1 numaralı masa kapatıldı.", (string)close["Message"]);
            // The earlier card payment of 30 plus the 100 in cash at closing make 130, which also
            // equals the bill.
            Assert.Equal(130.0, Db("SELECT sum(tutar) FROM dbo.odeme WHERE fiscounter = " + bill));
            Assert.False((bool)(await GetJson("api/DeskList?departmentId=1"))["Data"].Single(d => (string)d["MASANO"] == "P1")["DOLU"]);
        }

        [Fact]
        public async Task Closing_paying_or_moving_products_from_a_table_without_an_open_bill_is_refused()
        {
            // R2 must have no open bill here; the AuthorityCheck and Home_Login tests close it
            // after ordering on it.
            var close = await GetJson("api/ViewOrClose?data=", new { IsViewOrClose = "close", DepartmentId = "2", DeskNo = "R2", PaymentInfo = new object[0] });
            Assert.Equal("Bu masanın açık hesabı bulunamadı.", (string)close["Message"]);
            var payment = await GetJson("api/AddPayment?depno=2&masaNo=R2&paymentListModel=", new[] { new { Price = 10.0, SubType = "Nakit" } });
            Assert.NotNull((string)payment["Data"][0]["Error"]);
            Assert.Contains("açık hesabı yok", (string)(await GetJson("api/UrunTransfer?From=R2&To=R3&ProductId=3&Quantity=1&DepNo=2"))["Error"]);
        }

        [Fact]
        public async Task Order_and_bill_requests_with_missing_values_are_refused()
        {
            // The body is the JSON string "", so AddOrder gets no order and answers with its
            // refusal text.
            var empty = await Http.PostAsync("api/AddOrder", new System.Net.Http.StringContent("\"\"", System.Text.Encoding.UTF8, "application/json"));
            Assert.Contains("Herhangi bir sipariş isteği bulunamadı!", await empty.Content.ReadAsStringAsync());
            Assert.NotNull((string)(await Order("1", "P1", new { ID = 1, Quantity = 1.0, Price = 15.0 }))["Error"]); // a product without its Extras list
            Assert.Equal("DeparmanId ve Masa numarası boş olamaz!", (string)(await GetJson("api/ViewOrClose?data=", new { IsViewOrClose = "view", DepartmentId = "1" }))["Error"]);
            // An unknown IsViewOrClose value is answered in Message, not in Error.
            Assert.Equal("Tanımsız istek!", (string)(await GetJson("api/ViewOrClose?data=", new { IsViewOrClose = "print", DepartmentId = "1", DeskNo = "P1" }))["Message"]);
            Assert.Equal("NOK", (string)(await GetJson("api/ModifyNotification?counter=abc"))["Error"]);
            Assert.Equal("invalid parameters!", (string)(await GetJson("api/AuthorityCheck?garsonId=1&masaNo="))["Error"]);
        }

        [Fact]
        public async Task Tables_and_products_move_between_tables()
        {
            // P2 gets 3 of product 2 at 30 and 1 of product 4 at 60. Moving 2 of product 2 leaves
            // P3 with one line of quantity 2, and leaves P2 with 1 of product 2 plus product 4.
            await Order("1", "P2", Product(2, 3, 30), Product(4, 1, 60));
            Assert.Equal("OK", (string)(await GetJson("api/UrunTransfer?From=P2&To=P3&ProductId=2&Quantity=2&DepNo=1"))["Message"]);
            var p3 = (await GetJson("api/ViewOrClose?data=", new { IsViewOrClose = "view", DepartmentId = "1", DeskNo = "P3" }))["Data"];
            Assert.Equal(2, (double)p3.Single()["Quantity"]);

            // The whole of P3 moves to R3, in the other department.
            var transfer = await GetJson("api/Transfer?From=P3&To=R3&DepNo=1&YeniMasaDepKodu=2");
            Assert.Null((string)transfer["Error"]);
            Assert.Empty((await GetJson("api/ViewOrClose?data=", new { IsViewOrClose = "view", DepartmentId = "1", DeskNo = "P3" }))["Data"]);
            // R3 now holds the moved line: 2 × 30 = 60.
            Assert.Equal(60, (double)(await GetJson("api/ViewOrClose?data=", new { IsViewOrClose = "view", DepartmentId = "2", DeskNo = "R3" }))["Data"][0]["TotalWithDiscount"]);

            // Every product left on P2 moves to P3; P2 is then free.
            Assert.Equal("OK", (string)(await GetJson("api/BulkTransfer?DepNo=1&From=P2&To=P3"))["Message"]);
            var moved = (await GetJson("api/ViewOrClose?data=", new { IsViewOrClose = "view", DepartmentId = "1", DeskNo = "P3" }))["Data"];
            // The IDs are sorted before comparing, so the order of lines after the bulk move does
            // not matter.
            Assert.Equal(new[] { 2, 4 }, moved.Select(l => (int)l["ID"]).OrderBy(i => i).ToArray());
            Assert.False((bool)(await GetJson("api/DeskList?departmentId=1"))["Data"].Single(d => (string)d["MASANO"] == "P2")["DOLU"]);
            // P2 has no bill left, so moving it gives an Error.
            Assert.NotNull((string)(await GetJson("api/Transfer?From=P2&To=P1&DepNo=1"))["Error"]);

            // Without a new department the table moves within its own.
            Assert.Null((string)(await GetJson("api/Transfer?From=P3&To=P2&DepNo=1"))["Error"]);
            Assert.Equal(2, (await GetJson("api/ViewOrClose?data=", new { IsViewOrClose = "view", DepartmentId = "1", DeskNo = "P2" }))["Data"].Count());
        }

        [Fact]
        public async Task AuthorityCheck_allows_the_waiter_who_opened_the_bill()
        {
            await Order("2", "R2", Product(3, 1, 120));
            // For the same bill, waiter 1 gets "1" and waiter 2 gets "0".
            Assert.Equal("1", (string)(await GetJson("api/AuthorityCheck?garsonId=1&masaNo=R2"))["Message"]);
            Assert.Equal("0", (string)(await GetJson("api/AuthorityCheck?garsonId=2&masaNo=R2"))["Message"]);
            // Closing with no payment leaves R2 without a bill again.
            await GetJson("api/ViewOrClose?data=", new { IsViewOrClose = "close", DepartmentId = "2", DeskNo = "R2", PaymentInfo = new object[0] });
        }

        [Fact]
        public async Task ModifyNotification_marks_the_bill_line_as_sent()
        {
            await Order("2", "R1", Product(3, 1, 120));
            // The highest counter in dbo.adisyonsatir is taken as the line just ordered.
            var line = Db("SELECT max(counter) FROM dbo.adisyonsatir");
            Assert.Equal("OK", (string)(await GetJson("api/ModifyNotification?counter=" + line))["Message"]);
            Assert.Equal(true, Db("SELECT gonderildi FROM dbo.adisyonsatir WHERE counter = " + line));
        }

        [Fact]
        public async Task EmptyTables_clears_every_table()
        {
            await Order("2", "R1", Product(3, 1, 120));
            // The response is not read; only the effect on the tables is checked.
            await Http.GetAsync("api/EmptyTables");
            Assert.All((await GetJson("api/DeskList?departmentId=2"))["Data"], d => Assert.False((bool)d["DOLU"]));
            // Bills on tables whose number starts with Z are left out of this count.
            Assert.Equal(0L, Db("SELECT count(*) FROM dbo.adisyon WHERE masano NOT LIKE 'Z%'"));
        }
    }
}
