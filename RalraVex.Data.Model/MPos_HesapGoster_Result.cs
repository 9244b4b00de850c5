/*
 * Row shape returned by DBEntities.MPos_HesapGoster. FISCOUNTER is the only non-nullable column,
 * so a null there makes materialization throw, while TOPLAM, STOPLAM, ADET and the other value
 * columns arrive as Nullable. Property names must stay aligned with the function import's column
 * mapping.
 */
namespace RalraVex.Data.Model
{
    using System;
    
    public partial class MPos_HesapGoster_Result
    {
        public int FISCOUNTER { get; set; }
        public Nullable<System.DateTime> TARIH { get; set; }
        public Nullable<int> FISNO { get; set; }
        public string MASANO { get; set; }
        public Nullable<double> TOPLAM { get; set; }
        public Nullable<double> STOPLAM { get; set; }
        public Nullable<System.DateTime> ASAATI { get; set; }
        public Nullable<int> URUNID { get; set; }
        public string URUNADI { get; set; }
        public Nullable<double> ADET { get; set; }
        public Nullable<double> BIRIMFIYAT { get; set; }
        public string ACIKLAMA { get; set; }
        public Nullable<int> YAZCOUNT { get; set; }
        public Nullable<int> H { get; set; }
        public Nullable<bool> SEZLONG { get; set; }
    }
}
