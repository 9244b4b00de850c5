using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using static BeachOrder.Tests.Site;

namespace BeachOrder.Tests
{
    /// <summary>Calls that only users of the built libraries make: a small Mono program runs them with the site's config.</summary>
    public class LibraryTests
    {
        static string Run(string program, params string[] args)
        {
            var bin = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(bin, "001_BeachOrder"))) bin = Path.GetDirectoryName(bin.TrimEnd('/'));
            var site = Path.Combine(bin, "001_BeachOrder", "src");
            bin = Path.Combine(site, "bin");
            var dir = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(dir, "p.cs"), "using System; using System.Linq; using RalraVex.Data.Model; " +
                "using RalraVex.Service.ProductRepository; static class P { static void Main(string[] a) { " + program + " } }");
            File.Copy(Path.Combine(site, "Web.config"), Path.Combine(dir, "p.exe.config"));
            string Start(string file, string arguments)
            {
                var info = new ProcessStartInfo(file, arguments) { RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = dir };
                info.Environment["MONO_PATH"] = bin;
                using var process = Process.Start(info);
                var output = process.StandardOutput.ReadToEndAsync();
                var error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, output.Result + error);
                return output.Result;
            }
            Start("mcs", "-out:p.exe " + string.Join(" ", new[] { "EntityFramework", "RalraVex.Data.Model", "RalraVex.Service" }
                .Select(a => "-r:" + Path.Combine(bin, a + ".dll"))) + " p.cs");
            return Start("mono", "p.exe " + string.Join(" ", args));
        }

        [Fact]
        public async Task GetNotification_lists_the_waiters_unsent_lines_until_they_are_marked_sent()
        {
            Assert.Null((string)(await Order("1", "P9", Product(2, 3, 30)))["Error"]);
            const string program = "foreach (var n in new ProductRepository().GetNotification(a[0])) Console.WriteLine(n.SatirCounter + \";\" + n.MasaNo + \";\" + n.Urun + \";\" + n.Adet);";
            var line = Run(program, "G01").Split('\n').Last(l => l.Contains(";P9;"));
            Assert.EndsWith(";P9;Kola;3", line);
            Assert.DoesNotContain(";P9;", Run(program, "G02"));

            Assert.Equal("OK", (string)(await GetJson("api/ModifyNotification?counter=" + line.Split(';')[0]))["Message"]);
            Assert.DoesNotContain(line, Run(program, "G01"));
        }

        [Fact]
        public async Task DepartmanList_lists_departments_and_UrunOlustur_creates_a_product_for_the_menu()
        {
            Assert.Equal("1 Plaj|2 Restoran|", Run("using (var db = new DBEntities()) foreach (var d in db.MPOS_DepartmanList()) Console.Write(d.KODU + \" \" + d.ADI + \"|\");"));

            Run("using (var db = new DBEntities()) db.MPOS_UrunOlustur(\"2\", \"Mantı\", 55.5, \"TL\", \"manti.png\", \"400\", \"Yoğurtlu\", \"2\", \"P1\", \"1\");");
            var products = (await GetJson("api/GetAll?DepNo=2"))["response"]["GRUPLAR"]["GRUP"].Single(g => (string)g["GKODU"] == "02")["STOKLAR"]["STOK"];
            Assert.Contains(products, p => (string)p["SADI"] == "Mantı" && (string)p["F"] == "55.5" && (string)p["D"] == "TL");
            Assert.DoesNotContain("Mantı", (await GetJson("api/GetAll?DepNo=1")).ToString());
            Assert.Equal("P1/1", Db("SELECT posturu || '/' || ggrup FROM dbo.stok WHERE adi = 'Mantı'"));
        }
    }
}
