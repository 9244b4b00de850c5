/*
 * Row shape returned by DBEntities.MPOS_UrunTransfer, one object per row the procedure returns.
 * COUNTER is the only non-nullable value column, so a database null there makes EF throw while
 * materializing the row; every other value type arrives as Nullable. The function import matches
 * columns to these properties, so renaming or removing one needs a matching model change.
 */
namespace RalraVex.Data.Model
{
    using System;
    
    public partial class MPOS_UrunTransfer_Result
    {
        public int COUNTER { get; set; }
        public Nullable<int> FISCOUNTER { get; set; }
        public Nullable<int> STOKID { get; set; }
        public string ACIKLAMA { get; set; }
        public Nullable<double> ADET { get; set; }
        public Nullable<double> BIRIMFIYAT { get; set; }
        public Nullable<double> TUTAR { get; set; }
        public Nullable<bool> YAZ { get; set; }
        public string GARSONKODU { get; set; }
        public string BARKOD { get; set; }
        public Nullable<int> H { get; set; }
        public Nullable<bool> SIP { get; set; }
        public Nullable<double> INDORAN { get; set; }
        public string INDID { get; set; }
        public string GGRUP { get; set; }
        public Nullable<bool> HHOUR { get; set; }
        public Nullable<bool> ZAYII { get; set; }
        public Nullable<bool> GONDERILDI { get; set; }
        public Nullable<int> SERVIS { get; set; }
        public Nullable<System.DateTime> SAAT { get; set; }
        public Nullable<int> BEKLET { get; set; }
        public Nullable<int> ILKFISCOUNTER { get; set; }
        public string INDCODE { get; set; }
        public Nullable<double> MALIYET { get; set; }
    }
}
