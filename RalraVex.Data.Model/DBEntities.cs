/*
 * Entity Framework 6 database-first context that reaches the database through the named connection
 * string "DBEntities". It exposes six table sets and wraps stored procedures as methods. Each
 * wrapper builds one ObjectParameter per argument, sending a typed null when the argument is null,
 * and runs the procedure through the ObjectContext behind this DbContext. Wrappers typed
 * ObjectResult stream rows mapped to a result class or scalar. Wrappers typed int return the
 * affected-row count the provider reports. The only state the members share is the context and its
 * connection, so a DBEntities instance should not be used from several threads at once.
 */
namespace RalraVex.Data.Model
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    
    public partial class DBEntities : DbContext
    {
        /// <summary>
        /// The "name=" form makes EF look the string up in the application's configured connection
        /// strings and throw if it is absent, instead of treating "DBEntities" as a database name.
        /// </summary>
        public DBEntities()
            : base("name=DBEntities")
        {
        }
    
        /// <summary>
        /// The model comes from EDMX metadata named in the connection string, so EF never calls
        /// this override in that mode. If it runs, the context has fallen into Code First mode, for
        /// example because the connection string lacks the metadata part, and this exception stops
        /// EF from building a model by convention.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        /// <summary>
        /// Each set maps an entity class to a table through the EDMX mapping, and LINQ over it is
        /// translated to SQL. They are virtual so a subclass or test double can replace them.
        /// OZELLIK entities can reach STOK rows through their STOK navigation property.
        /// </summary>
        public virtual DbSet<OZELLIK> OZELLIK { get; set; }
        public virtual DbSet<STOKGRUP> STOKGRUP { get; set; }
        public virtual DbSet<STOK> STOK { get; set; }
        public virtual DbSet<UFIYAT> UFIYAT { get; set; }
        public virtual DbSet<GARSON> GARSON { get; set; }
        public virtual DbSet<GARSONMSG> GARSONMSG { get; set; }
    
        /// <summary>
        /// Every wrapper below follows this shape. The procedure name and each parameter name must
        /// match the function import in the model exactly, or EF fails at call time. The result
        /// here is one string per returned row.
        /// </summary>
        public virtual ObjectResult<string> MPOS_HesapKapat(string depKodu, string masaNo)
        {
            // When the argument is null, the type-only constructor still declares the parameter as
            // string with no value, so the procedure receives a database null. For example,
            // depKodu "A1" sends DepKodu = 'A1', while depKodu null sends DepKodu = NULL.
            var depKoduParameter = depKodu != null ?
                new ObjectParameter("DepKodu", depKodu) :
                new ObjectParameter("DepKodu", typeof(string));
    
            var masaNoParameter = masaNo != null ?
                new ObjectParameter("MasaNo", masaNo) :
                new ObjectParameter("MasaNo", typeof(string));
    
            // The cast to IObjectContextAdapter reaches the underlying ObjectContext, which is the
            // only way to call ExecuteFunction here. The command runs on this call. The
            // ObjectResult reads rows as it is enumerated and can be enumerated only once, so
            // callers needing the rows twice must copy them, for example with ToList.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("MPOS_HesapKapat", depKoduParameter, masaNoParameter);
        }
    
        /// <summary>
        /// A procedure with no parameters. Each row is materialized into MPOS_OdemeTurleri_Result
        /// through the function import's column mapping.
        /// </summary>
        public virtual ObjectResult<MPOS_OdemeTurleri_Result> MPOS_OdemeTurleri()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<MPOS_OdemeTurleri_Result>("MPOS_OdemeTurleri");
        }
    
        /// <summary>
        /// All six arguments follow the null-to-typed-null rule independently, so any mix of
        /// supplied and missing values reaches the procedure. The result is one string per returned
        /// row.
        /// </summary>
        public virtual ObjectResult<string> MPOS_OdemeEkle(string depKodu, string masaNo, string odemeTuru, Nullable<double> tutar, string kartNo, string odaNo)
        {
            var depKoduParameter = depKodu != null ?
                new ObjectParameter("DepKodu", depKodu) :
                new ObjectParameter("DepKodu", typeof(string));
    
            var masaNoParameter = masaNo != null ?
                new ObjectParameter("MasaNo", masaNo) :
                new ObjectParameter("MasaNo", typeof(string));
    
            var odemeTuruParameter = odemeTuru != null ?
                new ObjectParameter("OdemeTuru", odemeTuru) :
                new ObjectParameter("OdemeTuru", typeof(string));
    
            // For the nullable double, HasValue chooses the branch. tutar = 12.5 sends Tutar =
            // 12.5, while tutar = null sends a parameter of type double with no value, keeping the
            // declared type the same in both cases.
            var tutarParameter = tutar.HasValue ?
                new ObjectParameter("Tutar", tutar) :
                new ObjectParameter("Tutar", typeof(double));
    
            var kartNoParameter = kartNo != null ?
                new ObjectParameter("KartNo", kartNo) :
                new ObjectParameter("KartNo", typeof(string));
    
            var odaNoParameter = odaNo != null ?
                new ObjectParameter("OdaNo", odaNo) :
                new ObjectParameter("OdaNo", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("MPOS_OdemeEkle", depKoduParameter, masaNoParameter, odemeTuruParameter, tutarParameter, kartNoParameter, odaNoParameter);
        }
    
        /// <summary>
        /// A null garsonGrupId still produces an int-typed parameter. The rows come back as
        /// MPOS_GarsonGrupYetki_Result.
        /// </summary>
        public virtual ObjectResult<MPOS_GarsonGrupYetki_Result> MPOS_GarsonGrupYetki(Nullable<int> garsonGrupId)
        {
            var garsonGrupIdParameter = garsonGrupId.HasValue ?
                new ObjectParameter("GarsonGrupId", garsonGrupId) :
                new ObjectParameter("GarsonGrupId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<MPOS_GarsonGrupYetki_Result>("MPOS_GarsonGrupYetki", garsonGrupIdParameter);
        }
    
        /// <summary>
        /// The parameter name is upper case here, "GARSONKODU", and must stay so to match the
        /// function import.
        /// </summary>
        public virtual ObjectResult<MPOS_HazirSiparisler_Result> MPOS_HazirSiparisler(string gARSONKODU)
        {
            var gARSONKODUParameter = gARSONKODU != null ?
                new ObjectParameter("GARSONKODU", gARSONKODU) :
                new ObjectParameter("GARSONKODU", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<MPOS_HazirSiparisler_Result>("MPOS_HazirSiparisler", gARSONKODUParameter);
        }
    
        /// <summary>
        /// Non-generic ExecuteFunction returns an int count of affected rows as reported by the
        /// provider, not a result set. Callers cannot read any rows the procedure selects through
        /// this method.
        /// </summary>
        public virtual int MPOS_UpdateNotification(Nullable<int> sATIRCOUNTER)
        {
            var sATIRCOUNTERParameter = sATIRCOUNTER.HasValue ?
                new ObjectParameter("SATIRCOUNTER", sATIRCOUNTER) :
                new ObjectParameter("SATIRCOUNTER", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("MPOS_UpdateNotification", sATIRCOUNTERParameter);
        }
    
        /// <summary>
        /// Same shape as MPOS_UpdateNotification. A null fISCOUNTER sends a typed null int and
        /// returns only the affected-row count.
        /// </summary>
        public virtual int MPOS_AdisyonYazdir(Nullable<int> fISCOUNTER)
        {
            var fISCOUNTERParameter = fISCOUNTER.HasValue ?
                new ObjectParameter("FISCOUNTER", fISCOUNTER) :
                new ObjectParameter("FISCOUNTER", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("MPOS_AdisyonYazdir", fISCOUNTERParameter);
        }
    
        /// <summary>
        /// The procedure name is spelled "MPos_HesapGoster" with mixed case, unlike the other
        /// "MPOS_" names. The string must match the function import exactly. Rows are materialized
        /// into MPos_HesapGoster_Result.
        /// </summary>
        public virtual ObjectResult<MPos_HesapGoster_Result> MPos_HesapGoster(string depKodu, string masaNo)
        {
            var depKoduParameter = depKodu != null ?
                new ObjectParameter("DepKodu", depKodu) :
                new ObjectParameter("DepKodu", typeof(string));
    
            var masaNoParameter = masaNo != null ?
                new ObjectParameter("MasaNo", masaNo) :
                new ObjectParameter("MasaNo", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<MPos_HesapGoster_Result>("MPos_HesapGoster", depKoduParameter, masaNoParameter);
        }
    
        /// <summary>
        /// All four arguments are strings passed by position into differently named parameters, so
        /// swapping table number and department code arguments compiles but sends the wrong values.
        /// The return is the affected-row count.
        /// </summary>
        public virtual int MPOS_MasaTransfer(string eskiMasaNo, string eskiMasaDepKodu, string yeniMasaNo, string yeniMasaDepKodu)
        {
            var eskiMasaNoParameter = eskiMasaNo != null ?
                new ObjectParameter("EskiMasaNo", eskiMasaNo) :
                new ObjectParameter("EskiMasaNo", typeof(string));
    
            var eskiMasaDepKoduParameter = eskiMasaDepKodu != null ?
                new ObjectParameter("EskiMasaDepKodu", eskiMasaDepKodu) :
                new ObjectParameter("EskiMasaDepKodu", typeof(string));
    
            var yeniMasaNoParameter = yeniMasaNo != null ?
                new ObjectParameter("YeniMasaNo", yeniMasaNo) :
                new ObjectParameter("YeniMasaNo", typeof(string));
    
            var yeniMasaDepKoduParameter = yeniMasaDepKodu != null ?
                new ObjectParameter("YeniMasaDepKodu", yeniMasaDepKodu) :
                new ObjectParameter("YeniMasaDepKodu", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("MPOS_MasaTransfer", eskiMasaNoParameter, eskiMasaDepKoduParameter, yeniMasaNoParameter, yeniMasaDepKoduParameter);
        }
    
        /// <summary>
        /// Unlike MPOS_MasaTransfer, this takes no department codes. A null stokId or adet is sent
        /// as a typed null int or double. The procedure's rows come back as
        /// MPOS_UrunTransfer_Result.
        /// </summary>
        public virtual ObjectResult<MPOS_UrunTransfer_Result> MPOS_UrunTransfer(string eskiMasaNo, string yeniMasaNo, Nullable<int> stokId, Nullable<double> adet)
        {
            var eskiMasaNoParameter = eskiMasaNo != null ?
                new ObjectParameter("EskiMasaNo", eskiMasaNo) :
                new ObjectParameter("EskiMasaNo", typeof(string));
    
            var yeniMasaNoParameter = yeniMasaNo != null ?
                new ObjectParameter("YeniMasaNo", yeniMasaNo) :
                new ObjectParameter("YeniMasaNo", typeof(string));
    
            var stokIdParameter = stokId.HasValue ?
                new ObjectParameter("StokId", stokId) :
                new ObjectParameter("StokId", typeof(int));
    
            var adetParameter = adet.HasValue ?
                new ObjectParameter("Adet", adet) :
                new ObjectParameter("Adet", typeof(double));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<MPOS_UrunTransfer_Result>("MPOS_UrunTransfer", eskiMasaNoParameter, yeniMasaNoParameter, stokIdParameter, adetParameter);
        }
    
        public virtual ObjectResult<MPOS_DepartmanList_Result> MPOS_DepartmanList()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<MPOS_DepartmanList_Result>("MPOS_DepartmanList");
        }
    
        /// <summary>
        /// Ten parameters, each turned into a typed parameter or a typed null. With urunId 5, adet
        /// 2, fiyat 10 and the rest null, only UrunId, Adet and Fiyat carry values. Each returned
        /// row gives a FISCOUNTER and MASANO.
        /// </summary>
        public virtual ObjectResult<MPOS_UrunEkle_Result> MPOS_UrunEkle(string depKodu, string masaNo, Nullable<int> urunId, Nullable<double> adet, Nullable<double> fiyat, string dovizKodu, string ozellik, Nullable<int> garsonId, Nullable<bool> sezlongDurum, Nullable<int> kisiNo)
        {
            var depKoduParameter = depKodu != null ?
                new ObjectParameter("DepKodu", depKodu) :
                new ObjectParameter("DepKodu", typeof(string));
    
            var masaNoParameter = masaNo != null ?
                new ObjectParameter("MasaNo", masaNo) :
                new ObjectParameter("MasaNo", typeof(string));
    
            var urunIdParameter = urunId.HasValue ?
                new ObjectParameter("UrunId", urunId) :
                new ObjectParameter("UrunId", typeof(int));
    
            var adetParameter = adet.HasValue ?
                new ObjectParameter("Adet", adet) :
                new ObjectParameter("Adet", typeof(double));
    
            var fiyatParameter = fiyat.HasValue ?
                new ObjectParameter("Fiyat", fiyat) :
                new ObjectParameter("Fiyat", typeof(double));
    
            var dovizKoduParameter = dovizKodu != null ?
                new ObjectParameter("DovizKodu", dovizKodu) :
                new ObjectParameter("DovizKodu", typeof(string));
    
            var ozellikParameter = ozellik != null ?
                new ObjectParameter("Ozellik", ozellik) :
                new ObjectParameter("Ozellik", typeof(string));
    
            var garsonIdParameter = garsonId.HasValue ?
                new ObjectParameter("GarsonId", garsonId) :
                new ObjectParameter("GarsonId", typeof(int));
    
            // The nullable bool is sent with type bool even when null, so the procedure sees NULL
            // rather than false.
            var sezlongDurumParameter = sezlongDurum.HasValue ?
                new ObjectParameter("SezlongDurum", sezlongDurum) :
                new ObjectParameter("SezlongDurum", typeof(bool));
    
            var kisiNoParameter = kisiNo.HasValue ?
                new ObjectParameter("KisiNo", kisiNo) :
                new ObjectParameter("KisiNo", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<MPOS_UrunEkle_Result>("MPOS_UrunEkle", depKoduParameter, masaNoParameter, urunIdParameter, adetParameter, fiyatParameter, dovizKoduParameter, ozellikParameter, garsonIdParameter, sezlongDurumParameter, kisiNoParameter);
        }
    
        /// <summary>
        /// Both strings may be null and are then sent as typed nulls. Only the affected-row count
        /// is returned.
        /// </summary>
        public virtual int MPOS_ModifySignalRID(string garsonKodu, string signalRID)
        {
            var garsonKoduParameter = garsonKodu != null ?
                new ObjectParameter("GarsonKodu", garsonKodu) :
                new ObjectParameter("GarsonKodu", typeof(string));
    
            var signalRIDParameter = signalRID != null ?
                new ObjectParameter("SignalRID", signalRID) :
                new ObjectParameter("SignalRID", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("MPOS_ModifySignalRID", garsonKoduParameter, signalRIDParameter);
        }
    
        /// <summary>
        /// Rows are mapped into MPOS_MasaListesi_Result1, which has the SATIRSAYI column on top of
        /// the eight columns of MPOS_MasaListesi_Result. The parameter name here is "DepKod", not
        /// "DepKodu".
        /// </summary>
        public virtual ObjectResult<MPOS_MasaListesi_Result1> MPOS_MasaListesi(string depKod)
        {
            var depKodParameter = depKod != null ?
                new ObjectParameter("DepKod", depKod) :
                new ObjectParameter("DepKod", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<MPOS_MasaListesi_Result1>("MPOS_MasaListesi", depKodParameter);
        }

        /// <summary>
        /// Each row's single column is read as a string, so the caller receives a sequence of
        /// strings, not typed rows.
        /// </summary>
        public virtual ObjectResult<string> MPOS_URUNLIST(string dEPKODU)
        {
            var dEPKODUParameter = dEPKODU != null ?
                new ObjectParameter("DEPKODU", dEPKODU) :
                new ObjectParameter("DEPKODU", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("MPOS_URUNLIST", dEPKODUParameter);
        }
    
        /// <summary>
        /// gARSONID is passed as a string, although GARSON.ID is an int. Each row yields a nullable
        /// int, and a database null in the row becomes a null element.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> MPOS_MasaYetkilisi(string gARSONID, string mASANO)
        {
            var gARSONIDParameter = gARSONID != null ?
                new ObjectParameter("GARSONID", gARSONID) :
                new ObjectParameter("GARSONID", typeof(string));
    
            var mASANOParameter = mASANO != null ?
                new ObjectParameter("MASANO", mASANO) :
                new ObjectParameter("MASANO", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("MPOS_MasaYetkilisi", gARSONIDParameter, mASANOParameter);
        }
    
        /// <summary>
        /// No parameters. The procedure's rows are read as nullable ints.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> MPOS_LisansKontrol()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("MPOS_LisansKontrol");
        }
    
        /// <summary>
        /// stokGrupId is a string, and fiyat is the only numeric argument. Every argument may be
        /// null and is then sent as a typed null. The return is the affected-row count, not the
        /// created row.
        /// </summary>
        public virtual int MPOS_UrunOlustur(string stokGrupId, string name, Nullable<double> fiyat, string paraBirimi, string stokResim, string kalori, string aciklama, string departman, string posTuru, string gGrup)
        {
            var stokGrupIdParameter = stokGrupId != null ?
                new ObjectParameter("StokGrupId", stokGrupId) :
                new ObjectParameter("StokGrupId", typeof(string));
    
            var nameParameter = name != null ?
                new ObjectParameter("Name", name) :
                new ObjectParameter("Name", typeof(string));
    
            var fiyatParameter = fiyat.HasValue ?
                new ObjectParameter("Fiyat", fiyat) :
                new ObjectParameter("Fiyat", typeof(double));
    
            var paraBirimiParameter = paraBirimi != null ?
                new ObjectParameter("ParaBirimi", paraBirimi) :
                new ObjectParameter("ParaBirimi", typeof(string));
    
            var stokResimParameter = stokResim != null ?
                new ObjectParameter("StokResim", stokResim) :
                new ObjectParameter("StokResim", typeof(string));
    
            var kaloriParameter = kalori != null ?
                new ObjectParameter("Kalori", kalori) :
                new ObjectParameter("Kalori", typeof(string));
    
            var aciklamaParameter = aciklama != null ?
                new ObjectParameter("Aciklama", aciklama) :
                new ObjectParameter("Aciklama", typeof(string));
    
            var departmanParameter = departman != null ?
                new ObjectParameter("Departman", departman) :
                new ObjectParameter("Departman", typeof(string));
    
            var posTuruParameter = posTuru != null ?
                new ObjectParameter("PosTuru", posTuru) :
                new ObjectParameter("PosTuru", typeof(string));
    
            var gGrupParameter = gGrup != null ?
                new ObjectParameter("GGrup", gGrup) :
                new ObjectParameter("GGrup", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("MPOS_UrunOlustur", stokGrupIdParameter, nameParameter, fiyatParameter, paraBirimiParameter, stokResimParameter, kaloriParameter, aciklamaParameter, departmanParameter, posTuruParameter, gGrupParameter);
        }
    
        /// <summary>
        /// Both arguments are strings sent as typed nulls when missing. Rows come back as
        /// MPOS_GarsonGiris_Result, which carries the GARSON columns plus MAXUSERCOUNT and GRUPADI.
        /// </summary>
        public virtual ObjectResult<MPOS_GarsonGiris_Result> MPOS_GarsonGiris(string depKod, string sifre)
        {
            var depKodParameter = depKod != null ?
                new ObjectParameter("DepKod", depKod) :
                new ObjectParameter("DepKod", typeof(string));
    
            var sifreParameter = sifre != null ?
                new ObjectParameter("Sifre", sifre) :
                new ObjectParameter("Sifre", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<MPOS_GarsonGiris_Result>("MPOS_GarsonGiris", depKodParameter, sifreParameter);
        }
    }
}
