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
            var ok = await GetJson("api/AddOrderWithQrCode?data=" + Q("{\"DeskNo\":\"5\"}"));
            Assert.Equal("OK", (string)ok["Message"]);
            Assert.Null((string)ok["Error"]);

            var empty = await GetJson("api/AddOrderWithQrCode?data=");
            Assert.Equal("Error", (string)empty["Error"]);
        }
    }
}
