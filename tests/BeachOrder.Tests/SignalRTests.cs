/*
 * Drives the program's SignalR hub "notification" and its HTTP push endpoints from test clients,
 * checking which client receives which push. Client wraps a connection and hub proxy whose
 * handlers turn each push into one text line in a queue, and Next takes the oldest line. The first
 * test ties the hub's count of connected clients to Login refusing at the group's user limit. The
 * others send through the API and through hub methods, then read each client's own queue. Because
 * the count is shared state, the tests depend on running one at a time.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;
using Xunit;
using static BeachOrder.Tests.Site;

namespace BeachOrder.Tests
{
    public class SignalRTests
    {
        /// <summary>A client of the hub "notification" that records every push it receives.</summary>
        class Client : IDisposable
        {
            /// <summary>
            /// useDefaultUrl false keeps the URL as given, so the hub lives at Root + "signalr"
            /// with nothing appended.
            /// </summary>
            public readonly HubConnection Connection = new HubConnection(Root + "signalr", useDefaultUrl: false);
            public readonly IHubProxy Hub;
            /// <summary>
            /// The handlers add from the connection's threads while the test thread waits in Next;
            /// the queue keeps arrival order per client.
            /// </summary>
            public readonly BlockingCollection<string> Received = new BlockingCollection<string>();

            public Client()
            {
                // Proxies and handlers must exist before the connection starts, which is why the
                // constructor sets them up and Connect starts afterwards.
                Hub = Connection.CreateHubProxy("notification");
                // The method name and the three arguments are joined with spaces, so sender
                // "Mutfak", message "Hazir" and id "7" become "receiveNotification Mutfak Hazir
                // 7".
                Hub.On<string, string, string>("receiveNotification", (s, m, g) => Received.Add("receiveNotification " + s + " " + m + " " + g));
                Hub.On<string, string, string>("sendAll", (s, m, g) => Received.Add("sendAll " + s + " " + m + " " + g));
                Hub.On("refreshCache", () => Received.Add("refreshCache"));
                Hub.On("refreshCacheByUserId", () => Received.Add("refreshCacheByUserId"));
            }

            public static async Task<Client> Connect(Microsoft.AspNet.SignalR.Client.Transports.IClientTransport transport = null)
            {
                var client = new Client();
                // Without a transport the client negotiates its own. One test passes long polling
                // so that a second transport kind is covered.
                await (transport == null ? client.Connection.Start() : client.Connection.Start(transport));
                return client;
            }

            public string Next()
            {
                // The 20-second wait fails the test with a message instead of blocking forever
                // when a push never comes.
                Assert.True(Received.TryTake(out var push, TimeSpan.FromSeconds(20)), "no push arrived");
                return push;
            }

            /// <summary>
            /// After Stop the server may still count the connection for a while, which is why
            /// LoginWhenFree retries.
            /// </summary>
            public void Dispose() => Connection.Stop(TimeSpan.FromSeconds(10));
        }

        /// <summary>Login, retried while disconnected clients are still counted.</summary>
        static async Task<Newtonsoft.Json.Linq.JObject> LoginWhenFree()
        {
            // The loop makes at most 101 attempts 100 ms apart, about ten seconds. On the last
            // attempt it returns the answer even if it was refused, so the caller's read of Data
            // then fails.
            for (int i = 0; ; i++)
            {
                var answer = await GetJson("api/Login?departmanCode=1&password=1234");
                if (answer["Data"] != null || i == 100) return answer;
                await Task.Delay(100);
            }
        }

        [Fact]
        public async Task Connecting_and_disconnecting_change_the_count_and_Login_answers_by_it()
        {
            var first = await Client.Connect();
            Assert.Equal(1, await first.Hub.Invoke<int>("activeUserCount"));
            // The waiter's group allows one user (MAXUSERCOUNT has no value), and one client is connected.
            Assert.Equal("Maksimum kullanıcı sayısı aşıldı!", (string)(await GetJson("api/Login?departmanCode=1&password=1234"))["Error"]);
            // The second client lifts the count to 2. Leaving the using block stops it, and the
            // count is checked right after to be back at 1.
            using (var second = await Client.Connect())
                Assert.Equal(2, await second.Hub.Invoke<int>("activeUserCount"));
            Assert.Equal(1, await first.Hub.Invoke<int>("activeUserCount"));
            first.Dispose();
            // With no client left, the count drops to zero and Login succeeds again, once the
            // server notices the stop.
            Assert.Equal(1, (int)(await LoginWhenFree())["Data"]["ID"]);
        }

        [Fact]
        public async Task The_API_pushes_to_one_client_or_to_all()
        {
            using var one = await Client.Connect();
            using var other = await Client.Connect();
            // ConnectionId is known only after Start, which Connect has already awaited.
            var id = one.Connection.ConnectionId;

            var sent = await GetJson($"api/SendToClientById?connectionId={id}&senderName=Mutfak&message=Hazir&garsonMsgId=7");
            Assert.True((bool)sent["status"]);
            Assert.Equal("receiveNotification Mutfak Hazir 7", one.Next());
            // A missing senderName or garsonMsgId still gives a success status, with the reason in
            // message and status left unchecked.
            Assert.Equal("Mesajınız iletilemedi senderName boş olamaz", (string)(await GetJson($"api/SendToClientById?connectionId={id}&message=m&garsonMsgId=1"))["message"]);
            Assert.Equal("Mesajınız iletilemedi garsonMsgId boş olamaz", (string)(await GetJson($"api/SendToClientById?connectionId={id}&senderName=s&message=m"))["message"]);

            Assert.True((bool)(await GetJson("api/SendToAllClients?senderName=Kasa&message=Duyuru&garsonMsgId=1"))["status"]);
            Assert.Equal("sendAll Kasa Duyuru 1", one.Next());
            Assert.Equal("sendAll Kasa Duyuru 1", other.Next());
            Assert.Equal("invalid parameters", (string)(await GetJson("api/SendToAllClients?senderName=&message="))["message"]);

            Assert.True((bool)(await GetJson("api/RefreshCacheAllClients"))["status"]);
            Assert.Equal("refreshCache", one.Next());
            Assert.Equal("refreshCache", other.Next());
            Assert.True((bool)(await GetJson("api/RefreshCacheByUser?connId=" + other.Connection.ConnectionId))["status"]);
            Assert.Equal("refreshCacheByUserId", other.Next());
            Assert.Equal("SignalR Id boş olamaz", (string)(await GetJson("api/RefreshCacheByUser?connId="))["message"]);
            // Next already took every earlier push for this client, so an empty queue proves the
            // per-user refresh went only to the other client.
            Assert.Empty(one.Received);
        }

        [Fact]
        public async Task Hub_methods_reach_the_named_clients()
        {
            using var one = await Client.Connect();
            // Each client has its own queue, so the order in which the two clients are checked
            // below does not matter.
            using var other = await Client.Connect(new Microsoft.AspNet.SignalR.Client.Transports.LongPollingTransport());
            await one.Hub.Invoke("SendToClient", "Bar", "Siparis", other.Connection.ConnectionId, "3");
            Assert.Equal("receiveNotification Bar Siparis 3", other.Next());
            await one.Hub.Invoke("SendToAllClients", "Bar", "Herkese", "4");
            Assert.Equal("sendAll Bar Herkese 4", one.Next());
            Assert.Equal("sendAll Bar Herkese 4", other.Next());
            await one.Hub.Invoke("RefreshCache");
            Assert.Equal("refreshCache", other.Next());
            Assert.Equal("refreshCache", one.Next());
            await one.Hub.Invoke("RefreshCacheByUserId", other.Connection.ConnectionId);
            Assert.Equal("refreshCacheByUserId", other.Next());

            // The waiter G02 stored its connection id; a message by its name reaches it alone.
            await GetJson("api/modifySignalR?garsonId=2&signalRId=" + other.Connection.ConnectionId);
            await one.Hub.Invoke("SendToClientByName", "Ayşe", "Masa R1", "Mutfak", "5");
            Assert.Equal("receiveNotification Mutfak Masa R1 5", other.Next());
            // An empty queue shows that the message sent by name reached only the connection
            // stored for that waiter, not the sender.
            Assert.Empty(one.Received);
        }
    }
}
