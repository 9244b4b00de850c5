/*
 * Reads and updates restaurant data for a point-of-sale front end: desks, payment types, table
 * authority, waiter calls, departments, app parameters and customer balances. Desk lists, payment
 * types and printing go through the generated procedure methods on the shared db context. Every
 * other method creates its own short-lived DBEntities only to borrow its connection string, then
 * runs raw ADO.NET commands on a separate SqlConnection. Room and card lookups both route through
 * BakiyeGoster, which fills one of the two procedure parameters. Most results come back as view
 * models or as a JObject with the payload under "data".
 */
using RalraVex.Data.Model;
using RalraVex.Service.Helpers;
using RalraVex.Service.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Xml;

namespace RalraVex.Service.RestaurantRepository
{
    /// <summary>
    /// Callers must Dispose the repository to release the shared context held in db.
    /// </summary>
    public class RestaurantRepository : IRestaurantRepository, IDisposable
    {
        /// <summary>
        /// Shared context created by the constructor and used only by GetDeskList, GetPaymentTypes
        /// and Yazdir.
        /// </summary>
        private DBEntities db;
        private bool disposed = false;
        /// <summary>
        /// Builds the shared context once per repository instance.
        /// </summary>
        public RestaurantRepository()
        {
            if (db == null)
            {
                db = new DBEntities();
            }
        }
        /// <summary>
        /// Releases db only when called with disposing true and not already disposed, so a repeated
        /// Dispose does not touch the context again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    db.Dispose();
                }
            }
            this.disposed = true;
        }
        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime not to run a finalizer for this object, since its resources were
            // released here.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The procedure can return several rows for one desk, so rows are reduced to four fields
        /// and Distinct merges rows whose four values match exactly, because anonymous types
        /// compare by value. For example, two rows (MASANO 5, FISCOUNTER 10, SEZLONG false,
        /// SATIRSAYI 2) become one desk, but rows that differ in SATIRSAYI stay separate.
        /// </summary>
        public List<DeskViewModel> GetDeskList(string DepartmentId)
        {
            List<MPOS_MasaListesi_Result1> deskList = db.MPOS_MasaListesi(DepartmentId).ToList();
            var desks = deskList.Select(x => new
            {
                MASANO = x.MASANO,
                FISCOUNTER = x.FISCOUNTER,
                SEZLONG = x.SEZLONG,
                SATIRSAYI = x.SATIRSAYI
            }).Distinct().ToList();
            var deskViewList = new List<DeskViewModel>();
            // ID is the position in the distinct list, not a database key, so it shifts if the
            // procedure returns rows in a different order.
            int index = 0;
            foreach (var item in desks)
            {
                // DOLU is true only when SATIRSAYI is non-null and non-zero, and SEZLONG maps null
                // to false.
                deskViewList.Add(new DeskViewModel
                {
                    ID = index,
                    MASANO = item.MASANO,
                    DOLU = item.SATIRSAYI != null && item.SATIRSAYI != 0,
                    SEZLONG = item.SEZLONG == true,
                    FISCOUTER = item.FISCOUNTER
                });
                index++;
            }
            return deskViewList;
        }
        /// <summary>
        /// Maps each procedure row to a PaymentViewModel one to one, keeping the procedure's order.
        /// </summary>
        public List<PaymentViewModel> GetPaymentTypes()
        {
            List<MPOS_OdemeTurleri_Result> odemeTurleri = db.MPOS_OdemeTurleri().ToList();
            return odemeTurleri.Select(x => new PaymentViewModel
            {
                Department = x.DEPT,
                Name = x.ODEMEADI,
                Type = x.ODEMETURU
            }).ToList();
        }
        /// <summary>
        /// Reports success when the value from the print procedure call is greater than zero; zero
        /// or a negative value gives false.
        /// </summary>
        public bool Yazdir(Nullable<int> Id)
        {
            var result = db.MPOS_AdisyonYazdir(Id);
            return result > 0;
        }
        /// <summary>
        /// Runs the authority procedure with null arguments sent as empty strings. It reads every
        /// row and keeps the last SONUC value, so no rows gives "". If reading SONUC throws, it
        /// returns the value read so far instead of failing.
        /// </summary>
        public string AuthorityCheck(string garsonId, string masaNo)
        {
            using (DBEntities _db = new DBEntities())
            {
                // With CommandType.Text, SQL Server runs a batch that starts with a procedure name
                // as a call to that procedure, with the named parameters as its arguments.
                string query = "[dbo].[MPOS_MasaYetkilisi] @garsonId, @masaNo";
                var connstring = _db.Database.Connection.ConnectionString;
                using (SqlConnection con = new SqlConnection(connstring))
                {
                    using (SqlCommand cmd = new SqlCommand(query, con))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Parameters.AddWithValue("@garsonId", garsonId ?? "");
                        cmd.Parameters.AddWithValue("@masaNo", masaNo ?? "");

                        con.Open();
                        using (var dr = cmd.ExecuteReader())
                        {
                            string sonuc = "";
                            while (dr.Read())
                            {
                                try
                                {
                                    sonuc = CodeHelper.ToSafeString(dr["SONUC"]);
                                }
                                catch
                                {
                                    return sonuc;
                                }
                            }
                            con.Close();
                            return sonuc;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Inserts one GARSONMSG row with GARSONID and FISCOUNTER set to -1 and STATU 0, carrying
        /// the table number and message, with nulls stored as empty strings. Callers get one fixed
        /// string after the insert and a different fixed string when any exception occurs, so they
        /// must compare the text to detect failure.
        /// </summary>
        public string CallGarson(string masaNo, string message)
        {
            using (DBEntities _db = new DBEntities())
            {
                string query = "insert into GARSONMSG (GARSONID,FISCOUNTER,MASANO,MESAJ,STATU) values(-1,-1,@masaNo,@message,0)";
                var connstring = _db.Database.Connection.ConnectionString;
                using (SqlConnection con = new SqlConnection(connstring))
                {
                    using (SqlCommand cmd = new SqlCommand(query, con))
                    {
                        try
                        {
                            cmd.CommandType = CommandType.Text;
                            cmd.Parameters.AddWithValue("@masaNo", masaNo ?? "");
                            cmd.Parameters.AddWithValue("@message", message ?? "");
                            con.Open();
                            cmd.ExecuteNonQuery();
                            con.Close();
                            return "Mesaj gönderildi";
                        }
                        catch
                        {
                            return "Veritabanına mesaj gönderirken bağlantıda hata oluştu";
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Prefixes each ADISYON MASANO that does not already start with Z, so "12" becomes "Z12".
        /// Rows already starting with Z are left alone, so a second run does not add another
        /// prefix. Rows with a NULL MASANO are skipped, because NOT LIKE on NULL is not true.
        /// Exceptions reach the caller unchanged.
        /// </summary>
        public void EmptyTables()
        {
            try
            {
                using (DBEntities _db = new DBEntities())
                {
                    string query = "update ADISYON set MASANO='Z'+MASANO where MASANO not like 'Z%'";
                    var connstring = _db.Database.Connection.ConnectionString;
                    using (SqlConnection con = new SqlConnection(connstring))
                    {
                        using (SqlCommand cmd = new SqlCommand(query, con))
                        {
                            cmd.CommandType = CommandType.Text;
                            con.Open();
                            cmd.ExecuteNonQuery();
                            con.Close();
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// The procedure's result is read as XML, so it must return an XML stream such as a FOR XML
        /// result. The XML is converted to JSON text with SerializeXmlNode and parsed back into a
        /// JObject. Whether the query runs or not, the caller gets an object with the result, or an
        /// empty object, under "data".
        /// </summary>
        public JObject GetDepartmentsWithTables()
        {
            using (DBEntities _db = new DBEntities())
            {
                var _data = new JObject();
                try
                {
                    string proc = "exec [MPOS_Departman_MasaListesi]";
                    // The query runs only when the context's own connection is not open. When it
                    // is open, the method returns an empty data object.
                    if (_db.Database.Connection.State != ConnectionState.Open)
                    {
                        using SqlConnection conn = new SqlConnection();
                        conn.ConnectionString = _db.Database.Connection.ConnectionString;
                        using SqlCommand cmd = new SqlCommand(proc, conn);
                        conn.Open();
                        XmlDocument xDoc = new XmlDocument();
                        using (XmlReader reader = cmd.ExecuteXmlReader())
                        {
                            // Read moves to the first node so an empty result can be detected.
                            // Load then builds the document from that position.
                            if (reader.Read())
                            {
                                xDoc.Load(reader);
                                string jresult = JsonConvert.SerializeXmlNode(xDoc);
                                _data = JsonConvert.DeserializeObject<JObject>(jresult);
                                return JObject.FromObject(new { data = _data });
                            }
                            else
                            {
                                return JObject.FromObject(new { data = _data });
                            }
                        }
                    }
                    else
                    {
                        return JObject.FromObject(new { data = _data });
                    }
                }
                catch (Exception)
                {
                    // Any failure, including connection or XML errors, returns the empty data
                    // object rather than throwing.
                    return JObject.FromObject(new { data = _data });
                }
            }
        }
        /// <summary>
        /// Reads the parameters procedure and returns a Parameters object. Each row overwrites the
        /// previous values, so the last row wins, and no rows gives a default Parameters.
        /// UYGULAMAMODU matching the bar or restoran value maps to that mode, and any other integer
        /// maps to otel. A DBNull in that column makes Convert.ToInt32 throw.
        /// </summary>
        public Parameters GetAppMode()
        {
            using (DBEntities _db = new DBEntities())
            {
                // The procedure name alone is sent as a text batch, which SQL Server runs as a
                // call to that procedure with no parameters.
                string query = "MPOS_Parametreler";
                var connstring = _db.Database.Connection.ConnectionString;
                using (SqlConnection con = new SqlConnection(connstring))
                {
                    using (SqlCommand cmd = new SqlCommand(query, con))
                    {
                        cmd.CommandType = CommandType.Text;
                        con.Open();
                        using (var dr = cmd.ExecuteReader())
                        {
                            var parameters = new Parameters();
                            while (dr.Read())
                            {
                                int appMode = Convert.ToInt32(dr["UYGULAMAMODU"]);
                                switch (appMode)
                                {
                                    case (int)Parameters.modlar.bar:
                                        parameters.Mode = Parameters.modlar.bar;
                                        break;
                                    case (int)Parameters.modlar.restoran:
                                        parameters.Mode = Parameters.modlar.restoran;
                                        break;
                                    default:
                                        parameters.Mode = Parameters.modlar.otel;
                                        break;
                                }
                                parameters.UseSezlong = CodeHelper.ToSafeString(dr["USESEZLONG"]);
                                parameters.UseCart = CodeHelper.ToSafeString(dr["USECART"]);
                                parameters.USEADD = CodeHelper.ToSafeString(dr["USEADD"]);
                                parameters.USECALLGARSON = CodeHelper.ToSafeString(dr["USECALLGARSON"]);
                            }
                            con.Close();
                            return parameters;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Looks up customers by room number only and wraps the list under "data". An empty room
        /// number gives an empty list.
        /// </summary>
        public JObject FindCustomerByRoomNo(string roomno)
        {
            return JObject.FromObject(new
            {
                data = BakiyeGoster(roomno, "room")
            });
        }
        /// <summary>
        /// Same as the room lookup but sends the value as the card number.
        /// </summary>
        public JObject FindCustomerByCartNo(string cartNo)
        {
            return JObject.FromObject(new
            {
                data = BakiyeGoster(cartNo, "cart")
            });
        }
        /// <summary>
        /// Sends both room and card numbers in one call, with nulls as empty strings. Unlike
        /// BakiyeGoster, it has no empty-input shortcut and no catch, so database errors reach the
        /// caller.
        /// </summary>
        public JObject FindCustomer(string cartNo, string roomNo)
        {
            using (DBEntities _db = new DBEntities())
            {
                string query = "MPos_BakiyeGoster";
                var connstring = _db.Database.Connection.ConnectionString;
                using (SqlConnection con = new SqlConnection(connstring))
                {
                    using (SqlCommand cmd = new SqlCommand(query, con))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@OdaNo", roomNo ?? "");
                        cmd.Parameters.AddWithValue("@KartNo", cartNo ?? "");
                        con.Open();
                        List<CustomerViewModel> customerList = new List<CustomerViewModel>();
                        using (var dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                customerList.Add(new CustomerViewModel
                                {
                                    Bakiye = CodeHelper.ToSafeString(dr["BAKIYE"]),
                                    CheckIn = CodeHelper.ToSafeString(dr["GELIS"]),
                                    CheckOut = CodeHelper.ToSafeString(dr["AYRILIS"]),
                                    Misafir = CodeHelper.ToSafeString(dr["MISAFIRADI"]),
                                    KNO = CodeHelper.ToSafeString(dr["KNO"]),
                                    OdaNo = CodeHelper.ToSafeString(dr["ODANO"]),
                                    Vip = CodeHelper.ToSafeString(dr["VIP"]),
                                    Limit = CodeHelper.ToSafeString(dr["LIMIT"])
                                });
                            }
                            con.Close();
                            return JObject.FromObject(new
                            {
                                data = customerList
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An empty param returns an empty list without touching the database. fromAction decides
        /// which procedure parameter gets param: "room" fills OdaNo, "cart" fills KartNo, and any
        /// other value sends both empty. Any exception also yields an empty list, so callers cannot
        /// tell a failure from no match.
        /// </summary>
        private List<CustomerViewModel> BakiyeGoster(string param = "", string fromAction = "")
        {
            if (CodeHelper.ToSafeString(param) == "")
            {
                return new List<CustomerViewModel>();
            }
            try
            {
                using (DBEntities _db = new DBEntities())
                {
                    var connstring = _db.Database.Connection.ConnectionString;
                    using (SqlConnection con = new SqlConnection(connstring))//kullanılarak(using) içindeki kaynaklar işini bitirince otomatik olarak geri veriliyor.
                    {
                        using (SqlCommand com = new SqlCommand("dbo.MPos_BakiyeGoster", con))
                        {
                            com.CommandType = CommandType.StoredProcedure;
                            com.Parameters.AddWithValue("@OdaNo", fromAction == "room" ? param : "");
                            com.Parameters.AddWithValue("@KartNo", fromAction == "cart" ? param : "");
                            con.Open();
                            List<CustomerViewModel> customerList = new List<CustomerViewModel>();
                            using (SqlDataReader dr = com.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    customerList.Add(new CustomerViewModel
                                    {
                                        Bakiye = CodeHelper.ToSafeString(dr["BAKIYE"]),
                                        CheckIn = CodeHelper.ToSafeString(dr["GELIS"]),
                                        CheckOut = CodeHelper.ToSafeString(dr["AYRILIS"]),
                                        Misafir = CodeHelper.ToSafeString(dr["MISAFIRADI"]),
                                        KNO = CodeHelper.ToSafeString(dr["KNO"]),
                                        OdaNo = CodeHelper.ToSafeString(dr["ODANO"]),
                                        Vip = CodeHelper.ToSafeString(dr["VIP"]),
                                        Limit = CodeHelper.ToSafeString(dr["LIMIT"])
                                    });
                                }
                                con.Close();
                                return customerList;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return new List<CustomerViewModel>();
            }
        }
    }
}
