/*
 * Calls the running program's login, desk list, payment type and settings endpoints through
 * Site.GetJson and checks the parsed JSON against the seeded test data. GetJson fails the test on
 * any non-success status, so every refusal checked here comes back as a success response carrying
 * an Error text.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using static BeachOrder.Tests.Site;

namespace BeachOrder.Tests
{
    public class SignInTests
    {
        [Fact]
        public async Task Login_returns_the_waiter_with_its_roles_mapped_from_the_permission_names()
        {
            var answer = await GetJson("api/Login?departmanCode=1&password=1234");
            Assert.False((bool)answer["HasError"]);
            Assert.Equal(1, (int)answer["Data"]["ID"]);
            Assert.Equal("Ahmet", (string)answer["Data"]["UserName"]);
            Assert.Equal("Garsonlar", (string)answer["Data"]["RoleName"]);
            Assert.Equal(1, (int)answer["Data"]["UserCount"]);
            // ToDictionary throws on a repeated key, so this line also asserts that no two
            // permissions end up with the same name.
            var roles = answer["UserRoles"].ToDictionary(r => (string)r["Name"], r => (bool)r["UseRole"]);
            // Eight permission names are kept and renamed; "RAPOR" is left out.
            Assert.Equal(new[] { "Birlestir", "Ekle", "Fiyat Değiştir", "Iptal", "Tahsilat", "Transfer", "Yazdır", "uTransfer" },
                roles.Keys.OrderBy(k => k, System.StringComparer.Ordinal).ToArray());
            // Each boolean comes from that permission's stored flag, so a changed seed row changes
            // these assertions.
            Assert.True(roles["Ekle"]);
            Assert.False(roles["Iptal"]);      // SATIR IADE IPTAL, YETKIVAR 0
            Assert.False(roles["Birlestir"]);  // MASA BIRLESTIR, YETKIVAR 0
        }

        [Fact]
        public async Task Login_refuses_a_wrong_password_and_an_empty_field()
        {
            // The wrong password and the empty password are told apart only by their Error text,
            // since both return a success status.
            Assert.Equal("Kullanıcı Bulunamadı", (string)(await GetJson("api/Login?departmanCode=1&password=0000"))["Error"]);
            Assert.Equal("Kulanıcı bilgileri boş olamaz!", (string)(await GetJson("api/Login?departmanCode=1&password="))["Error"]);
        }

        [Fact]
        public async Task DeskList_lists_the_department_tables_and_refuses_an_empty_id()
        {
            var answer = await GetJson("api/DeskList?departmentId=2");
            Assert.Equal(3, (int)answer["Count"]);
            // The names are compared in the order the endpoint returns them, so a change in its
            // sorting fails this line.
            Assert.Equal(new[] { "R1", "R2", "R3" }, answer["Data"].Select(d => (string)d["MASANO"]).ToArray());
            Assert.All(answer["Data"], d => Assert.False((bool)d["SEZLONG"]));

            // An empty departmentId gives an Error answer rather than an empty Data list.
            Assert.Equal("DepartmanId null olamaz!", (string)(await GetJson("api/DeskList?departmentId="))["Error"]);
        }

        [Fact]
        public async Task GetPaymentTypes_lists_the_payment_types()
        {
            var answer = await GetJson("api/GetPaymentTypes");
            Assert.Equal(3, (int)answer["Count"]);
            Assert.Contains(answer["Data"], p => (string)p["Type"] == "Kredi" && (string)p["Name"] == "Kredi Kartı");
        }

        [Fact]
        public async Task GetAppConfig_reads_the_mode_and_flags_from_the_settings_row()
        {
            var answer = await GetJson("api/GetAppConfig");
            Assert.Equal(1, (int)answer["Mode"]); // restoran
            // The flags are compared as lowercase text, so the endpoint must send them as JSON
            // strings; a JSON boolean cast to string would read "True".
            Assert.Equal("true", (string)answer["UseSezlong"]);
            Assert.Equal("false", (string)answer["UseCart"]);
        }
    }
}
