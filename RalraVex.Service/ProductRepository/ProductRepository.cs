/*
 * Exposes point-of-sale operations over the product and table database: building the product menu,
 * adding ordered items to a table, showing and closing a table's bill, recording payments, moving
 * tables or items, and reading kitchen-ready notifications. Some methods go through the shared
 * `DBEntities` context and its imported procedure methods. Others open their own `SqlConnection`
 * with the context's connection string and call stored procedures by name. `View` is also the
 * existence check that `Close` runs before it records payments. Callers dispose the repository to
 * release the shared context.
 */
using RalraVex.Data.Model;
using RalraVex.Service.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Xml;
using STOK = RalraVex.Data.Model.STOK;

namespace RalraVex.Service.ProductRepository
{
    public class ProductRepository:IProductRepository, IDisposable
    {
        /// <summary>
        /// Shared context for the life of the repository, created in the constructor and released
        /// by `Dispose`; methods that open a separate `DBEntities` in a `using` block don't touch
        /// it.
        /// </summary>
        DBEntities db;
        public ProductRepository()
        {
            if (db == null)
            {
                db = new DBEntities();
            }
        }
        /// <summary>
        /// Inserts each ordered product into the table's open bill with one `MPOS_UrunEkle` call
        /// per product, all on one connection that the finally block closes.
        /// </summary>
        public void Add(RequestViewModel model)
        {
            SqlConnection con = new SqlConnection();
            con.ConnectionString = db.Database.Connection.ConnectionString;
            con.Open();
            try
            {
                // Products are only inserted when the shared context's own connection is not open;
                // otherwise the method returns without writing anything.
                if (db.Database.Connection.State != ConnectionState.Open)
                {
                    foreach (var product in model.Products)
                    {
                        int extraPrice = 0;
                        // Extras must be non-null here. Only extras with `IsOk` exactly true add
                        // to the price. For example, a product priced 20 with extras priced 2
                        // (true) and 3 (false) is sent with `@Fiyat` 22.
                        foreach (var item in product.Extras)
                        {
                            if (item.IsOk == true)
                            {
                                extraPrice += Convert.ToInt32(item.Price);
                            }
                        }
                        var cmd = new SqlCommand("MPOS_UrunEkle", con);
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@DepKodu", model.DepartmentNo);
                        cmd.Parameters.AddWithValue("@MasaNo", model.DeskNo);
                        cmd.Parameters.AddWithValue("@UrunId", product.ID);
                        cmd.Parameters.AddWithValue("@Adet", product.Quantity);
                        cmd.Parameters.AddWithValue("@Fiyat", product.Price + extraPrice);
                        // A product with no currency is sent as "TL".
                        cmd.Parameters.AddWithValue("@DovizKodu", product.Currency ?? "TL");
                        cmd.Parameters.AddWithValue("@Ozellik", GetExtras(product.Extras));
                        cmd.Parameters.AddWithValue("@GarsonId", model.UserId);
                        cmd.Parameters.AddWithValue("@KisiNo", product.AccNo);
                        cmd.Parameters.AddWithValue("@SezlongDurum", model.Sezlong);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            finally
            {
                con.Close();
            }

        }

        /// <summary>
        /// Builds the free-text feature note for an item by joining each extra's name with a yes or
        /// no suffix; a null or empty list gives an empty string.
        /// </summary>
        private string GetExtras(List<ExtrasViewModel> model)
        {
            if (model != null && model.Count() > 0)
            {
                string ext = "";
                foreach (var x in model)
                {
                    // An extra named "Onion" with `IsOk` true adds "Onion olsun ", with false adds
                    // "Onion olmasın ", and with null adds just "Onion". The compound assignment
                    // also stores the suffixed text back into `x.Name`.
                    ext += x.Name += x.IsOk == null ? "" : (x.IsOk == true ? " olsun " : " olmasın ");
                }
                return ext;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Records every payment and then closes the table, but only when `View` returns at least
        /// one row for the table; any exception text is returned as the result string.
        /// </summary>
        public string Close(SeeOrCloseModel model)
        {
            var check = View(model.DepartmentId, model.DeskNo);
            if (check.Count() > 0)
            {
                try
                {

                    foreach (PaymentModel m in model.PaymentInfo)
                    {
                        // A payment with no subtype is recorded as "Nakit"; the card and room
                        // numbers come from the close request, not from each payment.
                        db.MPOS_OdemeEkle(model.DepartmentId, model.DeskNo, string.IsNullOrEmpty(m.SubType) ? "Nakit" : m.SubType, m.Price, model.cartNo, model.odaNo);
                    }
                    db.MPOS_HesapKapat(model.DepartmentId, model.DeskNo);

                    return model.DeskNo + " numaralı masa kapatıldı.";
                }
                catch (Exception ex)
                {
                    return ex.ToString();
                }
            }
            else if (check.Count() == 0)
            {
                return "Bu masanın açık hesabı bulunamadı.";
            }

            return "";
        }

        public List<ResponseViewModel> GetList(string DepNo = "")
        {
            // Loads every product-type group together with all its products in memory, so the
            // department filter below runs on loaded entities.
            var data = db.STOKGRUP.Include(q => q.STOK).Where(x => x.TURU == "URUN").ToList();

            if (!string.IsNullOrEmpty(DepNo))
            {
                data.ForEach(q =>
                {
                    // Replaces each loaded group's product collection with only the products sold
                    // in the requested department.
                    q.STOK = q.STOK.Where(x => InDepartment(x, DepNo)).ToList();
                });
            }

            // Groups with no products left are dropped. A product's price is its `UFIYAT` entry
            // for this department when one exists, otherwise `SFIYAT1`. For example, with a
            // department price of 40 for department "3" and `SFIYAT1` 35, department "3" gets 40
            // and department "5" gets 35.
            return data.Where(x => x.STOK.Count() > 0).Select(x => new ResponseViewModel { Name = x.ADI.ToUpper(), GroupCode = x.KODU, BgColor = "#398a7d", TitleBgcolor = "#1783a7", Products = x.STOK.Select(s => new ProductViewModel { Name = s.ADI.ToUpper(), Price = s.UFIYAT.FirstOrDefault(uf => uf.DEPART == DepNo && uf.STOKID == s.STOKID)?.FIYAT ?? s.SFIYAT1, ProductCode = s.KODU, ID = s.STOKID, Extras = new List<ExtrasViewModel>(), Details = new DetailViewModel { Calori = s.KALORI, Description = s.HAZIRLIK ?? "", Name = s.ADI.ToUpper(), CookingTime = s.PISIRMESURE.ToString(), Interval = s.SUNUMSURE.ToString(), Heat = s.SUNUMSICAKLIK.ToString(), ImgPath = s.STOKRESIM } }).ToList() }).ToList();

        }

        // A product with no department list is sold in every department.
        private static bool InDepartment(STOK product, string depNo)
        {
            // Codes are compared exactly after splitting on commas with no trimming, so "1,3"
            // matches "3" but "1, 3" yields " 3" and does not.
            return product.SDEPART == null || product.SDEPART.Split(',').Contains(depNo);
        }

        /// <summary>
        /// Reads a table's open bill lines through `MPos_HesapGoster`, using a context of its own
        /// rather than the shared one.
        /// </summary>
        public List<ProductViewModel> View(string DepartmentId, string DeskNo)
        {
            using (DBEntities db = new DBEntities())
            {
                var data = new List<ProductViewModel>();
                if (db.Database.Connection.State != ConnectionState.Open)
                {
                    using SqlConnection con = new SqlConnection();
                    con.ConnectionString = db.Database.Connection.ConnectionString;
                    var cmd = new SqlCommand("MPos_HesapGoster", con);
                    cmd.CommandType = CommandType.StoredProcedure;

                    cmd.Parameters.AddWithValue("@MasaNo", DeskNo);
                    cmd.Parameters.AddWithValue("@DepKodu", DepartmentId);
                    con.Open();
                    // The procedure runs once here and again through `ExecuteReader` below; only
                    // the second run's rows are read.
                    cmd.ExecuteNonQuery();

                    using var dr = cmd.ExecuteReader();
                    try
                    {
                        // A row whose columns fail to parse ends the loop; the catch then returns
                        // the rows read before it, so callers can get a partial or empty list.
                        while (dr.Read())
                        {

                            data.Add(new ProductViewModel
                            {
                                Name = dr["URUNADI"].ToString(),
                                Description = dr["ACIKLAMA"].ToString(),
                                ID = int.Parse(dr["URUNID"].ToString()),
                                Price = Convert.ToDouble(dr["BIRIMFIYAT"].ToString()),
                                Currency = dr["DOVIZKODU"].ToString(),
                                Quantity = Convert.ToDouble(dr["ADET"].ToString()),
                                TotalWithOutDiscount = Convert.ToDouble(dr["STOPLAM"].ToString()),
                                TotalWithDiscount = Convert.ToDouble(dr["TOPLAM"].ToString()),
                                AccNo = int.Parse(dr["H"].ToString()),
                                Sezlong = bool.Parse(dr["SEZLONG"].ToString()),
                                FISCOUNTER = int.Parse(dr["FISCOUNTER"].ToString()),
                                Odenen = dr["ODENEN"].ToString()

                            });
                        }
                        con.Close();
                        return data;
                    }
                    catch (Exception)
                    {
                        con.Close();
                        return data;
                    }
                }
                else
                {
                    return data;
                }
            }
        }

        public void Dispose()
        {
            // `SuppressFinalize` is called because the managed context is released here.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed = false;

        /// <summary>
        /// The context is disposed only on an explicit `Dispose` call, and only once, because of
        /// the `disposed` flag.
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

        /// <summary>
        /// Updates an existing product's details by id, or creates a new product through
        /// `MPOS_UrunOlusturma` when no product has that id; any failure comes back as the
        /// exception message in `Error`.
        /// </summary>
        public Result AddDetail(ProductDetailViewModel model)
        {
            STOK data = null;
            try
            {
                data = db.STOK.Where(x => x.STOKID == model.Id).FirstOrDefault();
                if (data != null)
                {
                    data.STOKRESIM = model.File;
                    data.KALORI = model.Calori;
                    data.HAZIRLIK = model.Description;
                    // Both the cooking and serving temperature take `Sicaklik`, and serving time
                    // takes `HazirlanmaSuresi`.
                    data.PISIRMESICAKLIK = model.Sicaklik;
                    data.SUNUMSURE = model.HazirlanmaSuresi;
                    data.SUNUMSICAKLIK = model.Sicaklik;
                    data.SFIYAT = model.Price;
                    data.ADI = model.Name;
                    db.SaveChanges();
                }
                else
                {
                    using (var context = new DBEntities())
                    {
                        // This entity is only a holder for the values; it is never added to a
                        // context, and the insert happens through the procedure call below.
                        data = new STOK()
                        {
                            STOKRESIM = model.File,
                            KALORI = model.Calori,
                            SFIYAT = model.Price,
                            BIRIM = model.Currency,
                            ADI = model.Name,
                            STOKGRUPID = Convert.ToInt32(model.StokGrupID),
                            EKBILGI = model.Aciklama,
                        };
                        // Sent as a text command that runs the procedure with named parameters;
                        // group id and price are passed as strings.
                        var sqlQuery = "[dbo].[MPOS_UrunOlusturma] @StokGrupId, @Adi, @Fiyat, @Birim, @Resim, @Kalori, @EkBilgi";
                        var connectionString = context.Database.Connection.ConnectionString;
                        using (var connection = new SqlConnection(connectionString))
                        using (var command = new SqlCommand(sqlQuery, connection))
                        {
                            command.CommandType = CommandType.Text;
                            command.Parameters.AddWithValue("@StokGrupId", Convert.ToString(data.STOKGRUPID));
                            command.Parameters.AddWithValue("@Adi", data.ADI);
                            command.Parameters.AddWithValue("@Fiyat", Convert.ToString(data.SFIYAT));
                            command.Parameters.AddWithValue("@Birim", data.BIRIM);
                            command.Parameters.AddWithValue("@Resim", data.STOKRESIM);
                            command.Parameters.AddWithValue("@Kalori", data.KALORI);
                            command.Parameters.AddWithValue("@EkBilgi", data.EKBILGI);
                            connection.Open();
                            command.ExecuteNonQuery();
                            connection.Close();
                        }
                    }
                }

                return new Result
                {
                    Message = "OK"
                };
            }
            catch (Exception ex)
            {
                return new Result
                {
                    Error = ex.Message
                };
            }
        }

        /// <summary>
        /// Returns a JSON array of code and name for product-type groups. With no department every
        /// group is kept, even an empty one. Otherwise a group is kept if any of its products is
        /// sold in that department.
        /// </summary>
        public string GetCategories(string DepNo)
        {
            var data = db.STOKGRUP.Include(q => q.STOK).Where(x => x.TURU == "URUN").ToList();

            return JsonConvert.SerializeObject(data.Where(x => string.IsNullOrEmpty(DepNo) || x.STOK.Any(s => InDepartment(s, DepNo))).Select(x => new { x.KODU, x.ADI }));


        }

        public List<NotificationModel> GetNotification(string userId)
        {

            // Maps each ready-order row for the user into a notification, keeping the line counter
            // that `UpdateNotification` takes.
            return db.MPOS_HazirSiparisler(userId).Select(x => new NotificationModel { Adet = x.ADET, FisCounter = x.FISCOUNTER, SatirCounter = x.SATIRCOUNTER, MasaNo = x.MASANO, Urun = x.URUN }).ToList();
        }

        public void UpdateNotification(int satirCounter)
        {
            db.MPOS_UpdateNotification(satirCounter);
        }

        /// <summary>
        /// Runs `MPOS_URUNLIST` for a department, reads its result as XML, and returns it converted
        /// to JSON under a `response` key.
        /// </summary>
        public JObject GetJson(string depNo)
        {

            using (DBEntities db = new DBEntities())
            {
                var obj = new JObject();
                try
                {
                    XmlDocument doc = new XmlDocument();
                    string sSql = "exec [MPOS_URUNLIST] @DEPKODU=@depKodu";

                    if (db.Database.Connection.State != ConnectionState.Open)
                    {
                        using SqlConnection conn = new SqlConnection();
                        conn.ConnectionString = db.Database.Connection.ConnectionString;
                        using SqlCommand command = new SqlCommand(sSql, conn);
                        command.Parameters.AddWithValue("@depKodu", depNo);
                        conn.Open();
                        // `ExecuteXmlReader` requires the command to return XML; `Read` moves onto
                        // the first node so `Load` can start from it.
                        using (XmlReader reader = command.ExecuteXmlReader())
                        {
                            if (reader.Read())
                            {
                                doc.Load(reader);
                                string json = JsonConvert.SerializeXmlNode(doc);
                                obj = JsonConvert.DeserializeObject<JObject>(json);
                                return JObject.FromObject(new { response = obj });
                            }
                            else
                            {
                                // No content, an open context connection, or any exception all
                                // give `{ response: {} }`, so callers can't tell those cases
                                // apart.
                                return JObject.FromObject(new { response = obj });

                            }
                        }
                    }
                    else
                    {
                        return JObject.FromObject(new { response = obj });

                    }


                }
                catch (Exception ex)
                {

                    return JObject.FromObject(new { response = obj });
                }
            }

        }

        /// <summary>
        /// Moves a table's bill to another table, optionally in another department.
        /// </summary>
        public Result MasaTransfer(string DepNo, string From, string To, string YeniMasaDepKodu = "")
        {
            try
            {
                if (db.Database.Connection.State != ConnectionState.Open)
                {
                    using SqlConnection con = new SqlConnection();
                    con.ConnectionString = db.Database.Connection.ConnectionString;
                    var cmd = new SqlCommand("MPOS_MasaTransfer", con);
                    cmd.CommandType = CommandType.StoredProcedure;

                    cmd.Parameters.AddWithValue("@EskiMasaNo", From);
                    cmd.Parameters.AddWithValue("@YeniMasaNo", To);
                    // With no target department the table stays in its own one; for example
                    // `DepNo` "2", `From` "5", `To` "9" moves table 5 to table 9 in department 2.
                    cmd.Parameters.AddWithValue("@YeniMasaDepKodu", string.IsNullOrEmpty(YeniMasaDepKodu) ? DepNo : YeniMasaDepKodu);
                    cmd.Parameters.AddWithValue("@EskiMasaDepKodu", DepNo);
                    con.Open();
                    cmd.ExecuteNonQuery();
                    con.Close();
                    return new Result
                    {
                        Message = "Transfer işlemi başarı ile gerçekleştiildi."
                    };
                }
                else
                {
                    return new Result
                    {
                        Error = "Transfer işlemi sırasında hata oluştu."
                    };
                }
            }
            catch (Exception ex)
            {
                return new Result
                {
                    Error = (ex.InnerException ?? ex).Message
                };

            }
        }

        /// <summary>
        /// Moves a quantity of one product from one table to another with `MPOS_UrunTransfer`. It
        /// takes no department, and exceptions are not caught here.
        /// </summary>
        public Result UrunTransfer(string from, string to, int stokId, int adet)
        {
            using (DBEntities db = new DBEntities())
            {
                if (db.Database.Connection.State != ConnectionState.Open)
                {
                    using SqlConnection con = new SqlConnection();
                    con.ConnectionString = db.Database.Connection.ConnectionString;
                    var cmd = new SqlCommand("MPOS_UrunTransfer", con);
                    cmd.CommandType = CommandType.StoredProcedure;

                    cmd.Parameters.AddWithValue("@EskiMasaNo", from);
                    cmd.Parameters.AddWithValue("@YeniMasaNo", to);
                    cmd.Parameters.AddWithValue("@StokId", stokId);
                    cmd.Parameters.AddWithValue("@Adet", adet);
                    con.Open();
                    cmd.ExecuteNonQuery();
                    con.Close();
                    return new Result
                    {
                        Message = "OK"
                    };
                }
                else
                {
                    return new Result
                    {
                        Error = "NOK"
                    };
                }
            }
        }

        /// <summary>
        /// Closes a table's bill without recording any payment.
        /// </summary>
        public void OnlyClose(string DepNo, string TableNo)
        {
            db.MPOS_HesapKapat(DepNo, TableNo);
        }

        public Result AddPayment(PaymentModel model, string masano = "", string depNo = "")
        {
            try
            {


                // A single payment is recorded with empty card and room numbers, and a missing
                // subtype becomes "Nakit".
                var data = db.MPOS_OdemeEkle(depNo, masano, string.IsNullOrEmpty(model.SubType) ? "Nakit" : model.SubType, model.Price, "", "").ToList();

                // Success is decided by comparing the procedure's first returned row to the
                // success text. An empty result throws on `data[0]` and ends in the generic error
                // from the catch.
                if (data[0] == "Ödeme Eklendi")
                {
                    return new Result
                    {
                        Message = "OK"
                    };

                }
                else
                {
                    return new Result
                    {
                        Error = depNo + " nolu departmanın " + masano + " nolu masasına " + model.SubType + " tipli ödeme gerçekleştirilemedi "
                    };
                }
            }
            catch (Exception ex)
            {

                return new Result
                {
                    Error = "Hata Oluştu"
                };
            }
        }




    }
}
