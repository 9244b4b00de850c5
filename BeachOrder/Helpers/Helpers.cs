/*
 * Collects static helpers: null-tolerant string extensions, Base64 encoding of UTF-8 text, the
 * login cookie and a license lookup. SetLogin serializes a UserVM to JSON, protects it with
 * MachineKey under the purpose user and stores the Base64 result in the user cookie. GetLogin
 * reverses those steps and falls back to an empty UserVM whenever the cookie is absent, altered or
 * unreadable. LisansOku runs a stored procedure on the DBEntities connection string and maps its
 * Lisans column to a Models.Lisans value.
 */
using System;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Data.SqlClient;
using RalraVex.Data.Model;
using RalraVex.Service.ViewModels;

namespace BeachOrder.Helpers
{
    public static class Helpers
    {
        public static string ToExceptionString(this Exception ex)
        {
            // Prefers the inner exception's message, then the outer one, and yields Error when ex
            // is null.
            return ex?.InnerException?.Message ?? ex?.Message ?? "Error";
        }
        public static string ToSafeString(this object value)
        {
            return value == null ? "" : value.ToString();
        }
        public static bool HasValue(this string s)
        {
            return !string.IsNullOrEmpty(s);
        }
        
        public static string Encode(string plainText)
        {
            byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }
        public static string Decode(string base64EncodedData)
        {
            byte[] base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
            return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
        }

        public static UserVM GetLogin()
        {
            HttpCookieCollection cookies = HttpContext.Current.Request.Cookies;
            if (cookies.Count > 0)
            {
                string json = UnprotectLogin((cookies.Get("user") != null ? cookies["user"].Value : ""));
                // A missing or unreadable cookie leaves json empty, which deserializes to null and
                // is then replaced by an empty UserVM.
                UserVM model = JsonConvert.DeserializeObject<UserVM>(json);
                if (model == null)
                {
                    return new UserVM();
                }
                return model;
            }
            return new UserVM();
        }

        public static void SetLogin(UserVM model)
        {
            var serializeModel = JObject.FromObject(model).ToString();
            // The purpose argument user binds the protected bytes to this use, so only an
            // Unprotect call with the same purpose, as in UnprotectLogin, can read them back.
            var JsonModel = System.Convert.ToBase64String(MachineKey.Protect(System.Text.Encoding.UTF8.GetBytes(serializeModel), "user"));
            var authTicket = new HttpCookie("user", JsonModel);
            HttpContext.Current.Response.Cookies.Add(authTicket);
        }

        /// <summary>
        /// Returns an empty string for a missing value, for text that is not Base64, or for data
        /// that fails MachineKey validation.
        /// </summary>
        private static string UnprotectLogin(string value)
        {
            if (string.IsNullOrEmpty(value))
                return "";
            try
            {
                byte[] data = MachineKey.Unprotect(System.Convert.FromBase64String(value), "user");
                return data == null ? "" : System.Text.Encoding.UTF8.GetString(data);
            }
            catch (FormatException)
            {
                return "";
            }
            catch (CryptographicException)
            {
                return "";
            }
        }

        public static BeachOrder.Models.Lisans LisansOku()
        {
            var result = Models.Lisans.Lisanssiz;
            using (DBEntities db = new DBEntities())
            {
                // The procedure name is sent with CommandType.Text, so SQL Server runs it as a
                // batch that executes the procedure without parameters.
                string _sql = @"[dbo].[MPOS_LisansKontrol]";
                // A separate SqlConnection is opened on the Entity Framework connection string
                // instead of querying through the context.
                string conString = db.Database.Connection.ConnectionString;
                using (SqlConnection connection = new SqlConnection(conString))
                {
                    using (SqlCommand cmd = new SqlCommand(_sql, connection))
                    {
                        cmd.CommandType = CommandType.Text;
                        connection.Open();
                        using (SqlDataReader rdr = cmd.ExecuteReader())
                        {
                            string lisansstr = "";
                            // Each row overwrites result, so the last row decides: Lisans "0"
                            // gives Lisanssiz and any other value gives Lisansli, a row that fails
                            // to read gives Lisanssiz, and no rows leave the initial Lisanssiz.
                            while (rdr.Read())
                            {
                                try
                                {
                                    lisansstr = rdr["Lisans"].ToSafeString();
                                    if (lisansstr == "0")
                                    {
                                        result = Models.Lisans.Lisanssiz;
                                    }
                                    else
                                    {
                                        result = Models.Lisans.Lisansli;
                                    }
                                }
                                catch
                                {
                                    result = Models.Lisans.Lisanssiz;
                                }
                            }
                            connection.Close();
                            return result;
                        }
                    }
                }
            }
        }
    }
}
