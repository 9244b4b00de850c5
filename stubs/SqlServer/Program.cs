// Stand-in for Microsoft SQL Server, which can't be had here. It listens on 127.0.0.1 and speaks TDS 7.4
// as far as System.Data.SqlClient under Mono and Entity Framework 6 use it (see TdsConnection), and hands
// every statement to PostgreSQL through Npgsql (see SqlTranslator for the T-SQL forms it meets).
// Settings: BEACHORDER_SQL_PORT (default 1433), BEACHORDER_PG (an Npgsql connection string).
using System.Net;
using System.Net.Sockets;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static async Task Main()
        {
            var port = int.Parse(Environment.GetEnvironmentVariable("BEACHORDER_SQL_PORT") ?? "1433");
            var pg = Environment.GetEnvironmentVariable("BEACHORDER_PG")
                ?? "Host=127.0.0.1;Port=5432;Username=beachorder;Password=beachorder;Database=beachorder";
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + port);
            while (true)
            {
                var client = await listener.AcceptTcpClientAsync();
                client.NoDelay = true;
                _ = Task.Run(() => new TdsConnection(client, pg).Run());
            }
        }
    }
}
